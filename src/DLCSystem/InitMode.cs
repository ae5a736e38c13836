/*
 * Lists three modes, ON_Enable, On_Start and Other, valued 0, 1 and 2.
 */
using UnityEngine;

namespace DLCSystem
{
		public enum InitMode
		{
			ON_Enable,
			On_Start,
			Other
		}
}
