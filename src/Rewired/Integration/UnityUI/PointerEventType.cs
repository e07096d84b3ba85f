/*
 * Lists the two pointer sources, with mouse as 0 and touch as 1.
 */
using UnityEngine;
using Rewired;
using Rewired.Integration.UnityUI;

namespace Rewired.Integration.UnityUI {
	public enum PointerEventType {
		Mouse = 0,
		Touch = 1,
	}
}
