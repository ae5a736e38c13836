/*
 * Star rating row: Awake hides every star, and a click lights the stars up to the clicked one and
 * raises the static onNewratingEvent with its index.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TalroDor.VSRATE {
	public class StarsManager : MonoBehaviour {

		public GameObject[] stars;

		public delegate void OnNewratingEventHandler(int index);
		public static event OnNewratingEventHandler onNewratingEvent;

		void Awake () {
			for (int i = 0; i < stars.Length; i++)
			{
				SetColorAlpha (stars[i] , 0f);
			}
		}

		/// <summary>
		/// num is zero-based and must be below stars.Length; with five stars, num 2 lights three
		/// and dims two.
		/// </summary>
		public void OnClicked(int num){
			for (int i = 0; i <= num; i++)
			{
				SetColorAlpha(stars[i] , 1f);
			}
			for (int i = num + 1; i < stars.Length; i++) {
				SetColorAlpha (stars [i], 0f);
			}
			if (onNewratingEvent != null) {
				onNewratingEvent (num);
			}
		}

		void SetColorAlpha(GameObject obj , float alpha)
		{
			Color color = obj.GetComponent<Image> ().color;
			color.a = alpha;
			obj.GetComponent<Image> ().color = color;
		}

	}

}
