/*
 * HDR bloom setting, Auto, On or Off, valued 0 to 2.
 */
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	public enum HDRBloomMode
	{
		Auto = 0,
		On = 1,
		Off = 2,
	}
}
