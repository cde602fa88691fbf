/*
 * Input modes: none, or one for each of yard, workshop and kitchen.
 */
using UnityEngine;


public enum InputManagerMode
{
	NONE,
	Yard,
	Workshop,
	Kitchen
}
