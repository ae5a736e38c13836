/*
 * Two game modes, Time and Rivals, with values 0 and 1.
 */
using UnityEngine;
public enum GameMode
{
	Time,
	Rivals
}
