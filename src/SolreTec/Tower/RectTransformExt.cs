/*
 * Converts a RectTransform's pivot between a world-space point and Unity's normalized pivot, and
 * can move the pivot without moving what is drawn.
 */
using UnityEngine;

namespace SolreTec.Tower
{
    public static class RectTransformExt
    {
		public static Vector3 GetPivotInWorldSpace(this RectTransform source)
		{
			// Rect coordinates are relative to the pivot, so xMin plus pivot times width gives the
			// pivot's local position.
			var pivotInLocalSpace = new Vector2(
				source.rect.xMin + source.pivot.x * source.rect.width,
				source.rect.yMin + source.pivot.y * source.rect.height
			);
			return source.TransformPoint(new Vector3(pivotInLocalSpace.x, pivotInLocalSpace.y, 0));
		}

		public static void SetPivotInWorldSpace(this RectTransform source, Vector3 pivot)
		{
			// save delta position
			pivot = source.InverseTransformPoint(pivot);
			// Normalizes the local point into fractions of the rect; points outside it give values
			// below 0 or above 1.
			var pivotInLocalSpace = new Vector2(
				(pivot.x - source.rect.xMin) / source.rect.width,
				(pivot.y - source.rect.yMin) / source.rect.height
			);

			// set pivot
			var oldPivot = source.pivot;
			source.pivot = pivotInLocalSpace;

			// fix delta position
			var positionDelta = pivotInLocalSpace - oldPivot;
			// Changing the pivot shifts the drawn rect, so position is moved back by the same
			// amount: width 100 and pivot 0.5 to 1 give a local delta of 50.
			positionDelta.Scale(source.rect.size);
			source.position += source.TransformVector(positionDelta);
		}
    }
}
