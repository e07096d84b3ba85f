/*
 * Gives this player's camera a vertical strip of the screen and a draw depth, both based on player
 * count and camera index, and stores the camera in the model when "RedrawScopeCameras" fires.
 */
using ZalmeNo.Base;
using ZalmeNo.Model;
using UnityEngine;
using Model = ZalmeNo.Settings.Model;

namespace SolreTec.Frogger.Components
{
    [RequireComponent(typeof(Camera))]
    public class PlayerCamera : MonoBehaviourExtBind
    {
        
        [Bind("RedrawScopeCameras")]
        public void InitMainCamera()
        {
            int count = ZalmeNo.Settings.Model.GetInt("PlayersCount");
            var index = MiniGamesController.GetCameraIndexFromID(Model.GetInt("PlayerIndex"));

            var cam = GetComponent<Camera>();
            
            Model.Set("PlayerCamera", cam);
            
            cam.depth = count - index;
            
            float width = 1f / count;
            // The index is treated as 1-based. With 3 players, index 2 covers x from 1/3 to 2/3
            // and gets depth 3 - 2 = 1.
            cam.rect = new Rect(width * (index - 1), 0f, width, 1f); 
        }
    }
}
