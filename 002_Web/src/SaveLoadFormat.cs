/*
 * Save and load formats: JSON at zero, CSV at one.
 */
using UnityEngine;

public enum SaveLoadFormat
{
	Json	 	= 0,
	Csv 		= 1
}
