/*
 * Base for dialogs that hold at most one request on a Tapguard, which is found among the children
 * when none is assigned. requested_ pairs each add with one release, and destruction releases any
 * request still held.
 */
using UnityEngine;

public abstract class DialogBase : MonoBehaviour {
  [SerializeField]
  private Tapguard tapguard_;
  private bool requested_;

  public Tapguard CachedTapguard {
    get {
      if (tapguard_ == null) {
        tapguard_ = GetComponentInChildren<Tapguard>();
      }
      return tapguard_;
    }
    set {
      tapguard_ = value;
    }
  }

  protected void AddGuardRequest() {
    if (CachedTapguard && !requested_) {
      CachedTapguard.AddRequest();
      requested_ = true;
    }
  }

  protected void SubGuardRequest() {
    if (CachedTapguard && requested_) {
      CachedTapguard.SubRequest();
      requested_ = false;
    }
  }

  protected virtual void OnDestroy() {
    SubGuardRequest();
  }
}
