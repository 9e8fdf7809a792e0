/*
 * Base for option sub-screens. Create builds an empty GameObject under the stored parent at zero
 * local position and unit scale, then adds a coroutine component that runs the subclass's
 * SetupCoroutine. Create and Destroy both reset isSetup_ to false, so IsActive stays false until a
 * subclass sets it.
 */
using System.Collections;
using UnityEngine;

public abstract class MenuOptionBase {
	private Transform parent_;
	private string name_;
	protected GameObject object_;

	protected bool isSetup_;

	public MenuOptionBase(Transform parent, string name) {
		parent_ = parent;
		name_ = name;
		object_ = null;

		isSetup_ = false;
	}

	public bool IsActive {
		get { return isSetup_; }
	}

	public bool Create() {
		// If the object already exists, Create returns false and does nothing. Destroy clears the
		// object so Create can run again.
		if( object_ != null ) {
			return false;
		}

		object_ = new GameObject(name_);
		var transform = object_.transform;
		transform.SetParent(parent_);
		transform.localPosition = new Vector3(0f, 0f, 0f);
		transform.localScale = new Vector3(1f, 1f, 1f);

		isSetup_ = false;

		var coroutine = object_.AddComponent<MenuCoroutineComponent>();
		coroutine.SetCoroutine(new MenuCoroutineFunc(SetupCoroutine));

		return true;
	}

	public abstract IEnumerator FadeIn();
	public abstract IEnumerator FadeOut();

	public virtual IEnumerator Destroy() {
		if( object_ != null ) {
			UnityEngine.Object.Destroy(object_);
			object_ = null;
		}

		isSetup_ = false;

		yield return null;
	}

	protected abstract IEnumerator SetupCoroutine();
}
