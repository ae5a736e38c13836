/*
 * Raycast filter that rejects every point, so clicks pass through this graphic; each query is
 * printed.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TalroDor.VSRATE
{
	public class GraphicIgnoreRaycast : MonoBehaviour, ICanvasRaycastFilter {
		
		public bool IsRaycastLocationValid(Vector2 screenPoint, Camera eventCamera)
		{ 
			print ("screenPoint = " + screenPoint);
			return false;
		}
	}
}
