/*
 * Serves as the base for the item menu's modes. Initialize stores the back action before starting
 * the subclass's ProcInitialize as a coroutine on a component added to the parent, so
 * ProcInitialize can read action_. Update, FadeIn and FadeOut are left to each mode.
 */
using System;
using UnityEngine;
using System.Collections;

public abstract class MenuItemModeBase {

  protected Transform parent_ = null;
  protected Action action_ = null;

  protected abstract IEnumerator ProcInitialize();
  public abstract void Update();
  public abstract IEnumerator FadeIn();
  public abstract IEnumerator FadeOut();

  public MenuItemModeBase(Transform parent) {
    parent_ = parent;
  }

  public void Initialize(Action action) {
    action_ = action;
    MenuCoroutineComponent cor = parent_.gameObject.AddComponent<MenuCoroutineComponent>();
    cor.SetCoroutine(new MenuCoroutineFunc(ProcInitialize));
  }
}
