/*
 * Base for one reward row in a dialog: Create hands the index to the subclass's Setup, and Destroy
 * removes the created object.
 */
using UnityEngine;

//! ダイアログ：報酬一行分のプレート
public abstract class MenuInboxDialogPlate
{
	protected Transform parent_;
	protected MenuGiftItem.ItemInfo itemInfo_;
	protected GameObject object_;
	protected float height_;

	public MenuInboxDialogPlate(Transform parent, MenuGiftItem.ItemInfo itemInfo)
	{
		parent_ = parent;
		itemInfo_ = itemInfo;
	}

	/// <summary>
	/// Reads height_, which stays 0 unless a subclass sets it.
	/// </summary>
	public float Height { get { return height_; } }

	//--------------------------------------------------------------------------------------------//
	public void Create(int index)
	{
		Setup(index);
	}

	//--------------------------------------------------------------------------------------------//
	public void Destroy()
	{
		if (object_ != null)
		{
			GameObject.Destroy(object_);
			// Cleared so that a second Destroy does nothing.
			object_ = null;
		}
	}

	protected abstract void Setup(int index);
}
