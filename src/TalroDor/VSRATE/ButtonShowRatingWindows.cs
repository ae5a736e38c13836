/*
 * Toggles the rate-us window on click and rewrites the label every frame to match RateUsManager's
 * current visibility.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TalroDor.VSRATE
{
	public class ButtonShowRatingWindows : MonoBehaviour {

		public Text text;
		
		void Update () {
			SetText();
		}
		public void OnClicked(){
			RateUsManager.ShowRateUs(!RateUsManager.RateUsIsVisible());
		}

		void SetText(){
			if(RateUsManager.RateUsIsVisible ()){
				text.text = "Hide Rating Windows";
			}else{
				text.text = "Show Rating Windows";
			}
		}
	}
}
