using TMPro;
using UnityEngine;
using UnityEngine.UI;

/*********************************************************
	
	@class	フィルターベースクラス
	@note	

 *********************************************************/
public abstract class MenuFilterBase : MonoBehaviour
{
    //! フィルターへのアクセス
    public IMenuFilter Filter { get; protected set; }

    //! セットアップ
    public abstract void Initialize();
}
