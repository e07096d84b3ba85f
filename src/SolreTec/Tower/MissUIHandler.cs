/*
 * Reacts to a block falling off the tower, announced by HouseBlock through "OutL_UI" or "OutR_UI",
 * by firing the matching animator trigger and lifting the left or right marker to just above the
 * tower. Handlers are registered in Start and removed in OnDestroy.
 */
using UnityEngine;
using ZalmeNo.Base;

namespace SolreTec.Tower
{
	public class MissUIHandler : MonoBehaviourLight
	{
		public Animator Anima;
		public RectTransform LeftObj;
		public RectTransform RightObj;

        private void Start()
        {
			Model.EventManager.AddAction("OutL_UI", OnOutL);
			Model.EventManager.AddAction("OutR_UI", OnOutR);
		}

        private void OnDestroy()
        {
            Model.EventManager.RemoveAction("OutL_UI", OnOutL);
            Model.EventManager.RemoveAction("OutR_UI", OnOutR);
        }

		public void OnOutL()
		{
			Anima.SetTrigger("L");
			// Only y changes: it becomes GameLogic's TotalHeight plus 0.5.
			LeftObj.transform.position = new Vector3(LeftObj.transform.position.x, Model.Get<GameLogic>("GameLogicInstance").TotalHeight + .5f, LeftObj.transform.position.z);
						
		}

		public void OnOutR()
		{
			Anima.SetTrigger("R");
			RightObj.transform.position = new Vector3(RightObj.transform.position.x, Model.Get<GameLogic>("GameLogicInstance").TotalHeight + .5f, RightObj.transform.position.z);
			
		}
	} // MissUIHandler
}
