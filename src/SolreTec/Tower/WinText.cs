/*
 * Shows the win amount in an animated banner: "GameWon" shows it at once with the Win trigger,
 * while "TakeMoney" does so after 0.33 s with the Take trigger. PlayPS plays the coin particles
 * and asks for the win sum to be shown.
 */
using UnityEngine;
using ZalmeNo.Base;
using TMPro;

namespace SolreTec.Tower
{
	public class WinText : MonoBehaviourLight
	{
		public Animator Anima;
		public TextMeshProUGUI WinAmountText;
		public ParticleSystem Coins;

        private void Start()
        {
			Model.EventManager.AddAction("TakeMoney", OnTake);
			Model.EventManager.AddAction("GameWon", OnWin);
		}

        private void OnDestroy()
        {
			Model.EventManager.RemoveAction("TakeMoney", OnTake);
			Model.EventManager.RemoveAction("GameWon", OnWin);
		}

        private void OnTake()
        {
			// Invoke finds the method by its name, so renaming take breaks the delayed call.
			Invoke("take", .33f);
        }

		private void take()
        {
			WinAmountText.text = GameUtils.FormatValue(Model.Get<ulong>("WinAmount"));
			Anima.SetTrigger("Take");
			
		}

		private void OnWin()
		{
			WinAmountText.text = GameUtils.FormatValue(Model.Get<ulong>("WinAmount"));
			Anima.SetTrigger("Win");
			
		}

		public void PlayPS()
        {
			Coins.Play();
			Model.EventManager.Invoke("UI_ShowWinSum", Model.Get<ulong>("WinAmount"), 3f);
		}
	} // WinText
}
