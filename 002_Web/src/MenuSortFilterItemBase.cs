/*
 * Loads a ScriptableObject of type T from the given resource path on construction and exposes it
 * as ItemData. Setup instantiates the filter/sort button prefab under parent with the given name
 * and returns its "Btn/Toggle" child for a subclass to wire up.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/*********************************************************

	@class	ソートフィルターアイテムベースクラス
	@note	

 *********************************************************/
public abstract class MenuSortFilterItemBase<T> where T : ScriptableObject
{
    //! アイテムデータ
    private T itemData_;

    //! 定数
    private starling.CachedGameObject cacheObj_ = new starling.CachedGameObject("UI/_Common/SortFilter/BtnFilterSort");

    //! コンストラクタ
    public MenuSortFilterItemBase(string path)
    {
        // アイテムデータ読み込み
        itemData_ = ResourceLoader.Load<T>(path);
    }

    //! アイテムデータへのアクセス
    public T ItemData { get { return itemData_; } }

    //! セットアップ
    protected Transform Setup(Transform parent, string name)
    {
        GameObject obj = MenuInstantiateObject.Instantiate(parent, cacheObj_.I, name);

        return obj.transform.Find("Btn/Toggle");
    }
}
