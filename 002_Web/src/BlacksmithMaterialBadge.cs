/*
 * Manages numbered badges that mark the material items picked in a list, plus a count text under
 * the parent. Setup creates a fixed pool of hidden badges, one per needed material. Add attaches
 * the first free badge to an item's plate and numbers it from 1. Remove frees a badge and shifts
 * the later ones down so the numbers stay in a row. After each change the count text shows how
 * many badges are still free.
 */
using System.Linq;
using starling;
using TMPro;
using UnityEngine;

// 素材装備番号バッチ
public class BlacksmithMaterialBadge
{
	/// <summary>
	/// One pool entry: a null data_ marks the badge as free.
	/// </summary>
	class Impl
	{
		public EquipmentData data_;			// 装備データ
		public GameObject    number_;		// 表示オブジェ
		public TextMeshProUGUI  numText_;	// 表示オブジェのコンポネント
	}

	private CachedGameObject  cacheObj_ = new CachedGameObject("UI/Equipment/Parts/EquipNumberBadge");
	private Impl[] impls_ = null;
	private TextMeshProUGUI numText_ = null;
	private TextMeshProUGUI maxText_ = null;

	public BlacksmithMaterialBadge()
	{}

	/// <summary>
	/// Destroys any earlier pool, then creates count hidden badges. With count 0 the pool is empty
	/// and Add does nothing.
	/// </summary>
	public void Setup( Transform parent, int count )
	{
		if (impls_ != null)
		{
			foreach( var  impl in impls_ )
			{
				impl.data_ = null;
				impl.numText_ = null;
				GameObject.Destroy( impl.number_ );
			}
			impls_ = null;
		}

		impls_ = new Impl[ count ];
		for (int i = 0; i < impls_.Length; i++)
		{
			var obj = GameObject.Instantiate( cacheObj_.I );
			Impl impl = new Impl();
			impl.data_ = null;
			impl.numText_ = obj.transform.Find("Layout/Text").GetComponent<TextMeshProUGUI>();
			impl.number_ = obj;
			
			SetParent( obj.transform, parent );
			obj.name = "NumberBadge" + i;
			obj.SetActive(false);

			impls_[i] = impl;
		}

		// 装備カウントを表示する
		numText_ = parent.Find("Val").GetComponent<TextMeshProUGUI>();
		maxText_ = parent.Find("MaxVal").GetComponent<TextMeshProUGUI>();
		// Both texts start at count because every badge is free at this point.
		numText_.text = count.ToString();
		maxText_.text = count.ToString();
		
		// 必要数はないときは表示しない
		ShowNumber(false);
	}

	/// <summary>
	/// Takes the first free badge, so numbers follow pick order. If none is free, nothing is
	/// attached but the count is still refreshed. The plate must have a Btn/PosNumberBadge child.
	/// </summary>
	public void Add( Transform parent, EquipmentData data )
	{
		if ( data == null )
		{
			return;
		}

		// 置き場所を探す
		for (int i = 0; i < impls_.Length; i++)
		{
			if( impls_[i].data_ == null )
			{
				var info = impls_[i];

				// ペアレントを指定する
				SetParent( info.number_.transform, parent.Find("Btn/PosNumberBadge") );

				info.data_ = data;
				info.number_.SetActive(true);
				info.numText_.text = (i + 1).ToString();	// 表示順は設定を合わせるため 1 から始める
				break;
			}
		}

		// カウントを更新する
		var count = impls_.Count( impl => impl.data_ == null );
		numText_.text = count.ToString();
	}

	/// <summary>
	/// Matches by UniqueId. For example, with badges A, B, C, removing A gives B as 1, C as 2 and
	/// the freed badge moved to the end. Data that is not found changes nothing.
	/// </summary>
	public void Remove( EquipmentData data )
	{
		if ( data == null )
		{
			return;
		}

		// バッチを消し込む
		for (int i = 0; i < impls_.Length; i++)
		{
			if( impls_[i].data_ != null && impls_[i].data_.UniqueId == data.UniqueId  )
			{
				var info = impls_[i];

				info.data_ = null;
				info.number_.SetActive(false);

				// バッジ数を繰り上げる
				for ( int j = i+1; j < impls_.Length; j++ )
				{
					impls_[j-1] = impls_[j];
					impls_[j-1].numText_.text = (j).ToString();	// 表示順は設定を合わせるため 1 から始める
				}
				impls_[impls_.Length-1] = info;
				break;
			}
		}

		// カウントを更新する
		var count = impls_.Count( impl => impl.data_ == null );
		numText_.text = count.ToString();
	}

	/// <summary>
	/// Reparenting keeps the prefab's local position and scale, so the badge sits the same way on
	/// any plate.
	/// </summary>
	void SetParent( Transform root, Transform parent)
	{
		var pos = cacheObj_.I.transform.localPosition;
		var scale = cacheObj_.I.transform.localScale;
		root.SetParent( parent );
		root.localPosition = new Vector3( pos.x, pos.y, pos.z );
		root.localScale = new Vector3( scale.x, scale.y, scale.z );
	}

	public void ShowNumber( bool isActive )
	{
		numText_.gameObject.SetActive( isActive );
		maxText_.gameObject.SetActive( isActive );
	}
}
