/*
 * Clones a prefab under a new named RectTransform holder and scales the holder so that the clone's
 * sizeDelta matches a requested size. The constructor builds the holder and parents it. It then
 * lets the attached MenuInstantiateObjectComponent clone the prefab through the static
 * Instantiate, which keeps the prefab's local position and scale under the new parent. GetObject
 * reads the clone back through that component, and DestroyObject removes the holder together with
 * the clone.
 */
using UnityEngine;

/// <summary>
/// 生成したオブジェクトを親の下に登録する
/// </summary>
public class MenuInstantiateObject
{
	/// <summary>
	/// Transform of the holder; parenting and scaling act on it, not on the clone.
	/// </summary>
	private readonly Transform	root_;
	private readonly GameObject	object_;
	private readonly MenuInstantiateObjectComponent	component_;
	/// <summary>
	/// SetParent reapplies this scale after every reparent, so it must hold a value before Parent
	/// is first assigned.
	/// </summary>
	private readonly Vector2 size_;
	
	/// <summary>
	/// 複製処理
	/// </summary>
	public MenuInstantiateObject( Transform parent, GameObject origin, string name, Vector2 size )
	{
		// 箱を作る
		object_ = new GameObject( name );
		object_.AddComponent<RectTransform>();
		// Neutral scale for the first SetParent call below, made before the clone's size is known.
		size_ = new Vector3( 1, 1, 1 );

		// Transform取得
		root_ = object_.transform;
		
		// 親指定
		Parent = parent;

		// 箱にコンポーネント登録
		component_ = object_.AddComponent<MenuInstantiateObjectComponent>();

		// Instantiate System.
		component_.Instantiate( origin, name );

		// 生成したオブジェクトの大きさから指定サイズになる倍率を求める
		RectTransform origin_trans = GetObject().transform as RectTransform;
		// Ratio of the requested size to the clone's size on each axis; e.g. a 200x100 request on
		// a 100x50 clone gives a scale of 2,2.
		size_ = new Vector3(size.x / origin_trans.sizeDelta.x, size.y / origin_trans.sizeDelta.y, 1);
		root_.localScale = size_;
	}
	
	/// <summary>
	/// 有効無効
	/// </summary>
	public bool IsActive
	{
		get
		{
			return object_.activeSelf;
		}
		set
		{
			object_.SetActive( value );
		}
	}
	
	/// <summary>
	/// 親の設定
	/// </summary>
	public Transform Parent
	{
		get
		{
			return root_.parent;
		}
		set
		{
			// 指定を行なう
			SetParent( value );
		}
	}
	
	/// <summary>
	/// ルートオブジェクト
	/// </summary>
	public GameObject RootObject
	{
		get
		{
			return object_;
		}
	}

	/// <summary>
	/// 生成したオブジェクトを取得
	/// </summary>
	public GameObject GetObject()
	{
		return component_.GetObject();
	}

	/// <summary>
	/// 親の設定
	/// </summary>
	private void SetParent( Transform parent )
	{
		root_.SetParent( parent );
		// Each reparent puts the holder at the parent's origin and reapplies the stored scale, so
		// the computed size survives a move.
		root_.localPosition = new Vector3( 0.0f, 0.0f, 0.0f );
		root_.localScale = size_;
	}

	/// <summary>
	/// 消去
	/// </summary>
	public void DestroyObject()
	{
		// The clone sits under the holder, so it is destroyed with it.
		Object.Destroy( root_.gameObject );
	}

	/// <summary>
	/// 生成処理
	/// </summary>
	static public GameObject Instantiate( Transform parent, GameObject origin, string name )
	{
		// originに設定されている座標をparent直下の座標として設定したいので退避しておく
		Vector3 localPosition = origin.transform.localPosition;
		// SetParent(parent) keeps world values by default and would change the local ones, so both
		// position and scale are saved here and restored after parenting.
		Vector3 localSize = origin.transform.localScale;

		// 複製する
		GameObject obj = Object.Instantiate( origin ) as GameObject;

		// 親を指定
		obj.transform.SetParent( parent );
		
		// 退避しておいた座標を再設定
		obj.transform.localPosition = new Vector3( localPosition.x, localPosition.y, localPosition.z );
		obj.transform.localScale = new Vector3(localSize.x, localSize.y, localSize.z);
		// 生成したオブジェクトは元になったオブジェクトの名前が (clone) となるので、わかりやすくする。
		obj.name = name;
		
		// 返す
		return obj;
	}

	/// <summary>
	/// 生成と同時に登録を行なう
	/// </summary>
	static public MenuInstantiateObject Create( Transform parent, GameObject origin, string name, Vector2 size )
	{
		// 登録用のオブジェクトを作成して返す
		MenuInstantiateObject work = new MenuInstantiateObject( parent, origin, name, size );

		// 作成した先を返す
		return work;
	}
}

/// <summary>
/// 生成したオブジェクトを参照しやすくするためのコンポーネント
/// </summary>
public class MenuInstantiateObjectComponent : MonoBehaviour
{
	/// <summary>
	/// Clone made by Instantiate; null until that method has run.
	/// </summary>
	private GameObject object_;
		
	/// <summary>
	/// 生成を行なう
	/// </summary>
	public void Instantiate( GameObject origin, string name )
	{
		// 指定情報から複製を行なう
		object_ = MenuInstantiateObject.Instantiate( transform, origin, name );
	}
	
	/// <summary>
	/// 生成したオブジェクトを取得する
	/// </summary>
	public GameObject GetObject()
	{
		return object_;
	}
}
