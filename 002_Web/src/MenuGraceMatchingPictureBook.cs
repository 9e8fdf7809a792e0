/*
 * Opens the grace picture book. It shows the grace tutorial image when that has not been viewed,
 * waits for the owned-character data, then creates and activates the MenuGraceMatchingTable.
 * FadeIn and FadeOut wait until that table exists before switching it on or off, while SetActive
 * is ignored until setup finishes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using starling;
using UnityEngine.UI;

public class MenuGraceMatchingPictureBook
{
  private Transform parent_;
  private readonly MenuYaorozuPictureBookDataList dataList_;
  private MenuGraceMatchingTable matching_;
  private bool isSetup_;

  public MenuGraceMatchingPictureBook(Transform parent, MenuYaorozuPictureBookDataList dataList)
  {
    parent_ = parent;
    dataList_ = dataList;
    isSetup_ = false;
  }

  public MenuGraceMatchingTable MatchingTable { get { return matching_; } }

  public bool IsSetup { get { return isSetup_; } }

  public IEnumerator ProcInitialize()
  {
    MenuTutorialImage.Type typeId = MenuTutorialImage.Type.GraceMatching;
    if (!Singleton<MenuLocalDataUtility>.Instance.IsViewedTutorial(typeId))
    {
      MenuTutorialImage tutorial = MenuTutorialImage.GetTutorialImage(parent_.gameObject);
      tutorial.Show(typeId);
    }

    // IsSetup stays false across the wait, so SetActive calls made during it are dropped.
    isSetup_ = false;
    yield return new WaitUntil(()=> {return dataList_.IsSetup;});

    matching_ = new MenuGraceMatchingTable();
    matching_.Initialize(parent_, dataList_);
    matching_.SetActive(true);
    isSetup_ = true;

    yield return null;
  }

  public IEnumerator FadeIn()
  {
    // matching_ is assigned in ProcInitialize, so this waits for that coroutine to reach its
    // creation step.
    yield return new WaitWhile(()=> { return matching_ == null; });

    matching_.SetActive(true);
  }

  public IEnumerator FadeOut()
  {
    yield return new WaitWhile(()=> { return matching_ == null; });

    matching_.SetActive(false);
  }

  public void SetActive(bool isActive)
  {
    if (!isSetup_)
      return;

    matching_.SetActive(isActive);
  }
}
