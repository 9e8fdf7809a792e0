/*
 * Holds the display data for one notice: id, category, title, banner sprite, update date, body
 * text and up to two external links. Setup fills it from a server information record.
 * SetupForTitle fills only the title, contents and one link, and leaves the constructor's defaults
 * for the rest: empty category, no banner, and the construction time as the date.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MenuNoticeParameter
{
  public class Link
  {
    private string title_;
    private string url_;
    private bool isEnable_;

    public Link(string title, string url)
    {
      title_ = title;
      url_ = url;
    }

    public string Title { get { return title_; } }
    public string URL { get { return url_; } }
  }

  private int noticeId_;
  private string category_;
  private string title_;
  private Sprite bannerImage_;
  private DateTime date_;
  private string contents_;
  private List<Link> linkList_;
  private bool isEnable_;

  public MenuNoticeParameter()
  {
    category_ = string.Empty;
    title_ = string.Empty;
    bannerImage_ = null;
    date_ = DateTime.Now;
    contents_ = string.Empty;
    linkList_ = new List<Link>();
    isEnable_ = false;
  }

  public int NoticeId { get { return noticeId_;  } }
  public string Category { get { return category_; } }
  public string Title { get { return title_; } }
  public Sprite BannerImage { get { return bannerImage_; } }
  public DateTime UpdateTime { get { return date_;  } }
  public string Contents { get { return contents_; } }
  public List<Link> LinkList { get { return linkList_; } }
  public bool IsEnable { get { return isEnable_; } }

  // レスポンスデータから全部取ってセットアップ
  public void Setup(Web.ResponseInformationGetViewable.Information data)
  {
    noticeId_ = data.id;
    category_ = data.category;
    title_ = data.title;
    bannerImage_ = ResourceLoader.Load<Sprite>(data.banner_filename, ResourceLoader.DataFolder.BannerImage);
    // If release_date fails to parse, TryParse sets date_ to DateTime.MinValue rather than keeping
    // the constructor's DateTime.Now.
    DateTime.TryParse(data.release_date, out date_);
    contents_ = data.content;
    // A link is added only when its name is non-empty. Its URL is stored as given, even if it is
    // empty.
    if (StringExtensions.IsNullOrEmpty(data.external_link_01_name) == false)
    {
      linkList_.Add(new Link(data.external_link_01_name, data.external_link_01_url));
    }
    if (StringExtensions.IsNullOrEmpty(data.external_link_02_name) == false)
    {
      linkList_.Add(new Link(data.external_link_02_name, data.external_link_02_url));
    }
  }
  // タイトル用セットアップ
  public void SetupForTitle( string title, string content, string linkTitle, string linkUrl)
  {
    title_ = title;
    contents_ = content;

    // This link is added unconditionally, so an empty title or URL still produces a visible slot
    // in the dialog.
    linkList_.Add(new Link(linkTitle, linkUrl));
  }
}
