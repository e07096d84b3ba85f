using System;
using UniRx;
using ZalmeNo;
using ZalmeNo.Base;
using ZalmeNo.Internal.Proto.QuadaNia;

namespace SolreTec.Common
{
    /// <summary>
    /// Every Period seconds of game time sends Request() and hands each reply to ApplyResponse.
    /// </summary>
    public abstract class GameUpdater : MonoBehaviourExt
    {
        public float Period = 1f;

        [OnAwake]
        private void StartUpdates()
        {
            OnRefresh(SendRequest, Period);
        }

        private void SendRequest()
        {
            Request().ObserveOnMainThread().Subscribe(ApplyResponse, e => Log.Warn("Update request failed: " + e.Message));
        }

        public abstract IObservable<PClientResponse> Request();

        public abstract void ApplyResponse(PClientResponse res);
    }
}
