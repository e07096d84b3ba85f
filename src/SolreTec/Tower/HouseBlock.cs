/*
 * Animates a tower block from where it is released onto the shared "TowerAnchor" position, then
 * either records it as the new top block or tips it off an edge. DropAnimation eases straight in,
 * while DropAnimationSlip lands short and then slides across; both append AddFallToPath when the
 * block misses. Floor values, the anchor and the last placed block all pass through the shared
 * Model. AddFallToPath pivots around the top corner of the block stored there, so a successful
 * drop must have set "LastPlacedBlock" first. A fall raises "OutL_UI" or "OutR_UI" for
 * MissUIHandler.
 */
using System;
using UnityEngine;
using ZalmeNo.Base;
using ZalmeNo.Path;
using TMPro;
using UnityEngine.UI;

namespace SolreTec.Tower
{
	public class HouseBlock : MonoBehaviourLight
	{
		[NonSerialized] private RectTransform m_tr;
		/// <summary>
		/// Looks the component up on first access and caches it in m_tr.
		/// </summary>
		public RectTransform rectTransform => m_tr == null ? m_tr = GetComponent<RectTransform>() : m_tr;
		public RectTransform TopPoint;
		public RectTransform ImageTr;
        public bool RoofObj;
		public Animator Anima;
		public TextMeshProUGUI ValueText;
        public Vector2 WireAnchoredPos;

		private AnimationCurve xEasing;
		private AnimationCurve yEasing;

        /// <summary>
        /// Shows value as hundredths with two decimals, e.g. 1234 becomes "12.34", and sets the
        /// "ShowFlag" animator bool; each part is skipped when its component is unassigned.
        /// </summary>
        public void SetFlagText(ulong value, bool callShowFlag = false)
		{
			if (ValueText)
				ValueText.text = $"{value / 100d:F2}";
			if (Anima)
				Anima.SetBool("ShowFlag", callShowFlag);
		}

		public void DropAnimation(Vector3 endPos, AnimationCurve x, AnimationCurve y, bool rightSide, bool fall)
		{
			// The label takes the "KfValues" entry at "CurrentFloor", so that floor index must be
			// within the array.
			SetFlagText(Model.Get<ulong[]>("KfValues")[Model.GetInt("CurrentFloor")]);
			var anchor = Model.Get<RectTransform>("TowerAnchor");
			anchor.position = endPos;

			// Reparenting keeps the world position, so the easing starts from where the block
			// currently is.
			transform.SetParent(Model.Get<GameLogic>("GameLogicInstance").HousePartsParent, true);
			transform.GetPositionAndRotation(out var startPos, out var startRot);
			xEasing = x;
			yEasing = y;

			// Over 0.24 s each axis follows its own curve from the start toward the anchor, which
			// is re-read every frame, while rotation straightens to identity; LerpUnclamped lets
			// the curves overshoot past either end.
			Path = EasingPath.EasingLinear(CPath.Create(), 0.24f, action: t =>
			{
				var pos = new Vector3(
					Mathf.LerpUnclamped(startPos.x, anchor.position.x, xEasing.Evaluate(t)),
					Mathf.LerpUnclamped(startPos.y, anchor.position.y, yEasing.Evaluate(t)),
					anchor.position.z
				);
				transform.SetPositionAndRotation(pos, Quaternion.Lerp(startRot, Quaternion.identity, t));
			}).Action(() =>
			{
				// A falling block is never stored as LastPlacedBlock, so the next fall still
				// pivots on the last block that stayed.
				if (fall)
					return;
				Model.Set("LastPlacedBlock", this);
				if(Anima)
					Anima.SetBool("ShowFlag", true);
			});
			if (fall)
				AddFallToPath(rightSide);
				
		}

		public void DropAnimationSlip(Vector3 endPos, AnimationCurve x, AnimationCurve y, bool rightSide, bool fall)
		{
			SetFlagText(Model.Get<ulong[]>("KfValues")[Model.GetInt("CurrentFloor")]);
			var anchor = Model.Get<RectTransform>("TowerAnchor");
			anchor.position = endPos;

			transform.SetParent(Model.Get<GameLogic>("GameLogicInstance").HousePartsParent, true);
			transform.GetPositionAndRotation(out var startPos, out var startRot);
			xEasing = x;
			yEasing = y;

			// The first leg stops 70% of the way in x: from x 0 toward 10 it lands at 7.
			var slipX = Mathf.Lerp(startPos.x, endPos.x, 0.7f);
			// The slide lasts 0.5 s, or a random 0.1 to 0.2 s when the block is going to fall, and
			// uses a circ ease-out.
			var timeWait = 0.5f;
			if(fall)
				timeWait = UnityEngine.Random.Range(0.100f, .2f);
			Path = EasingPath.EasingCircEaseOut(EasingPath.EasingLinear(CPath.Create(), 0.24f, action: t =>
				{
					var pos = new Vector3(
						Mathf.LerpUnclamped(startPos.x, slipX, xEasing.Evaluate(t)),
						Mathf.LerpUnclamped(startPos.y, anchor.position.y, yEasing.Evaluate(t)),
						anchor.position.z
					);
					transform.SetPositionAndRotation(pos, Quaternion.Lerp(startRot, Quaternion.identity, t));
				}).Action(() => 
				{
					// The second leg's lambda captures this same variable, so it slides from the
					// landing point rather than from the release point.
					startPos = transform.position;

				})
				, timeWait, action: t =>
				{
					var pos = new Vector3(
					Mathf.LerpUnclamped(startPos.x, anchor.position.x, t),
					anchor.position.y,
					anchor.position.z
				);
					transform.position = pos;
				}).Action(() =>
			{
				if (fall)
					return;
				Model.Set("LastPlacedBlock", this);
				if(Anima)
					Anima.SetBool("ShowFlag", true);
			});
			if (fall)
				AddFallToPath(rightSide);
		}

		private void AddFallToPath(bool rightSide)
		{
			Vector3 posStart = Vector3.zero;
			Vector3 posEnd = Vector3.zero;
			// The pivot moves to the top-right corner (index 2 of GetWorldCorners) for a
			// right-side miss or to the top-left (index 1) otherwise, so the block hinges over
			// that edge of the block below.
			Path.Action(() => // rotates around this end
			{
				var b = Model.Get<HouseBlock>("LastPlacedBlock");
				var pointsArray = new Vector3[4];
				b.TopPoint.GetWorldCorners(pointsArray);
				if (rightSide)
					ImageTr.SetPivotInWorldSpace(pointsArray[2]);
				else
					ImageTr.SetPivotInWorldSpace(pointsArray[1]);
			})
			.EasingLinear(0.30f, action: t =>
			{
				// Over 0.30 s the block tips to 80 degrees, turning clockwise for the right side.
				if (rightSide)
					ImageTr.rotation = Quaternion.Lerp(Quaternion.identity, Quaternion.Euler(0, 0, -80), t);
				else
					ImageTr.rotation = Quaternion.Lerp(Quaternion.identity, Quaternion.Euler(0, 0, 80), t);
			}).Action(() =>
			{
				// The start is captured only here because the position is known only after the
				// tip; the block then drops 5 units and drifts 0.5 outward.
				posStart = transform.position;
				if (rightSide)
				{
					posEnd = posStart + new Vector3(0.5f, -5f, 0);
					Model.EventManager.Invoke("OutR_UI");
				}
				else
				{
					posEnd = posStart + new Vector3(-0.5f, -5f, 0);
					Model.EventManager.Invoke("OutL_UI");
				}
			})
			.EasingLinear(1f, action: t =>
			{
				// Over 1 s it keeps turning to 125 degrees while moving from posStart to posEnd.
				if (rightSide)
					ImageTr.rotation = Quaternion.Lerp(Quaternion.Euler(0, 0, -80), Quaternion.Euler(0, 0, -125), t);
				else
					ImageTr.rotation = Quaternion.Lerp(Quaternion.Euler(0, 0, 80), Quaternion.Euler(0, 0, 125), t);
				transform.position = Vector3.Lerp(posStart, posEnd, t);
			});
		}
	} // HouseBlock
}
