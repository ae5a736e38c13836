/*
 * UI click handler that asks RateUsManager to open the rating URL.
 */
using UnityEngine;

namespace TalroDor.VSRATE
{
	public class ButtonRateUs : MonoBehaviour {

		public void OnClikedRateUs(){
			RateUsManager.OpenRateUsURL ();
		}
	}


}
