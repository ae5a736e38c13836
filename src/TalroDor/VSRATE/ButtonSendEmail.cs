/*
 * UI click handler that forwards to RateUsManager.SendEmail.
 */
using UnityEngine;

namespace TalroDor.VSRATE
{
	public class ButtonSendEmail : MonoBehaviour {

		public void OnClikedSendEmail(){
			RateUsManager.SendEmail();
		}
	}
}
