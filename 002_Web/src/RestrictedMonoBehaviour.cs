/*
 * Forces subclasses to define Awake and OnDestroy. A generic singleton seals both to keep one
 * static instance, and routes startup and teardown to the OnAwake and OnFinalize hooks.
 */
using UnityEngine;

public abstract class RestrictedMonoBehaviour : MonoBehaviour {
	protected RestrictedMonoBehaviour() {}

	protected virtual void OnAwake() {}
	protected abstract void Awake();

    protected virtual void OnFinalize() {}
	protected abstract void OnDestroy();
}

public class SingletonBehaviour<T> : RestrictedMonoBehaviour where T : SingletonBehaviour<T> {
	public static T Instance {
        get {
            if (instance_ == null) {
                instance_ = (T)FindObjectOfType(typeof(T));
            }
            return instance_;
        }
    }

    public static bool IsValid => instance_ != null;

	/// <summary>
	/// A second instance destroys its own GameObject and skips OnAwake. Its OnDestroy still calls
	/// OnFinalize but leaves the registered instance in place.
	/// </summary>
	protected override sealed void Awake() {
        if (instance_ == null) {
            instance_ = (T)this;
        } else if (Instance != this) {
            Destroy(gameObject);
            return;
        }

		OnAwake();
	}

	protected override sealed void OnDestroy() {
		if (instance_ == this) {
            instance_ = null;
        }

        OnFinalize();
	}

    private static T instance_;
}
