/*
 * Serializable reward presentation choice: Random at zero or All at one.
 */
using UnityEngine;

[System.Serializable]
public enum RewardPresentType
{
	Random,
	All
}
