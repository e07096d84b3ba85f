/*
 * Listens for "OutL_UI" and "OutR_UI" events carrying a world position and plays a hint from the
 * left or right pool at that height. It removes both listeners on destroy so they no longer fire
 * for a destroyed handler.
 */
using ZalmeNo;
using ZalmeNo.Base;
using UnityEngine;

namespace SolreTec.Plinko
{
    public class OutUIHandler : MonoBehaviourLight
    {
        public OutUIPool LeftPool;
        public OutUIPool RightPool;

        private void Start()
        {
            Model.EventManager.AddAction<Vector3>("OutL_UI", OnOutL);
            Model.EventManager.AddAction<Vector3>("OutR_UI", OnOutR);
        }
        
        private void OnDestroy()
        {
            Model.EventManager.RemoveAction<Vector3>("OutL_UI", OnOutL);
            Model.EventManager.RemoveAction<Vector3>("OutR_UI", OnOutR);
        }

        public void OnOutL(Vector3 pos)
        {
            LeftPool.GetItem().Play(pos);
        }

        public void OnOutR(Vector3 pos)
        {
            RightPool.GetItem().Play(pos);
        }
    }
}
