/*
 * Holds one player's "unplugged" banner and tracks when that player was last seen connected, with
 * SetDisconnect as the single place that changes the state.
 */
using System;
using SolreTec.Common.Device;
using ZalmeNo;
using TMPro;
using UnityEngine;
using ZalmeNo.Text;

namespace SolreTec
{
    [Serializable]
    public class PlayerDisconnectMessage
    {
        /// <summary>
        /// Starts at construction time and is refreshed by SetDisconnect only while the player is
        /// not marked disconnected.
        /// </summary>
        public DateTime LastConnectTime { get; protected set; } = DateTime.Now;

        [SerializeField]
        private GameObject _disconnectMessage;
        [SerializeField]
        private TMP_Text _tDisconnectMessage;

        public bool DisconnectVisible => _disconnected;

        private bool _disconnected;

        /// <summary>
        /// Number in the title of the disconnect message
        /// </summary>
        public void Init(int index)
        {
            // The player index is passed into the localized text.
            _tDisconnectMessage.text = Text.Get("app.ui.unplugged", index);
        }

        public void PlayerDeviceUpdate(APlayerDevice device)
        {
            SetDisconnect(!device.IsConnected);
        }

        public void SetDisconnect(bool active)
        {
            // While connected, each call stamps the time, including the call that marks the
            // disconnect. Later calls while disconnected keep that stamp, so it stays at the
            // moment the disconnect was first recorded.
            if (!_disconnected)
            {
                LastConnectTime = DateTime.Now;
            }

            _disconnected = active;
            _disconnectMessage.SetActive(active);
        }
    }
}
