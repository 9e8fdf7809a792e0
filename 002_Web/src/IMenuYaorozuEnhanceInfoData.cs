/*
 * Builds an enhance plate under a parent from enhance info data.
 */
using UnityEngine;


public interface IMenuYaorozuEnhanceInfoData
{
	EnhancePlateUtility MakeEnhancePlate(Transform parent, MenuYaorozuEnhanceInfoDataList enhanceInfo);
}
