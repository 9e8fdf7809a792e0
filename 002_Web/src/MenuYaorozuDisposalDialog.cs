/*
 * Specializes the disposal dialog for MenuYaorozuInfo candidates, using the character icon prefab
 * for its slots. Construction hands a MenuCoroutineComponent the coroutine that fetches a blank
 * icon and, when a MenuImageManager exists, paints it into every slot. Setup copies each
 * candidate's character data into Infos and fills one slot per candidate. It lights the highlight
 * for SR and UR, returns whether any did, and blanks the rest. SellCoroutine runs the whole
 * confirmation and, on OK, sends the sell request and reloads user data through Sell.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MenuYaorozuDisposalDialog : MenuDisposalDialog<MenuYaorozuInfo>
{
    private Sprite blankIcon_;

    //----------------------------------------------------------------
    // メソッド
    //----------------------------------------------------------------
    public MenuYaorozuDisposalDialog(Transform parent, MenuDisposalCandidate<MenuYaorozuInfo> candidate)
        : base(parent, CharaIconUtility.IconPrefab, candidate)
    {
        // blankIcon_ stays null until GetBlankImageCoroutine receives the image.
        blankIcon_ = null;

        // 空アイコン
        var coroutine = parent.gameObject.AddComponent<MenuCoroutineComponent>();
        coroutine.SetCoroutine(new MenuCoroutineFunc(GetBlankImageCoroutine));

        Infos = new List<MenuCharacterData>();
    }

    //! PT情報へのアクセス
    public List<MenuCharacterData> Infos { get; private set; }

    //! セットアップ
    protected override bool Setup()
    {
        bool res = false;

        // Slots are used in candidate order, so candidate_.Count must not exceed bundle_.Length; 3
        // candidates in a 10-slot layout fill slots 0 to 2 and blank 3 to 9.
        int bundleCnt = 0;

        Infos.Clear();

        // 設定
        for (int i = 0; i < candidate_.Count; ++i) {
            var info = candidate_[i];

            Infos.Add(info.CharacterData);

            // アイコン情報
            GameObject icon = bundle_[bundleCnt].icon_.GetObject();
            SetIcon(icon, info);

            // ハイライト情報
            GameObject highLight = bundle_[bundleCnt].highLight_.GetObject();

            var animator = bundle_[bundleCnt].animator_;
            // N and R hide the highlight, while SR and UR show it and make the method return true,
            // which selects the rarity alert. Any other rarity leaves the slot's highlight as it
            // was.
            switch (info.CharacterData.Data.Rarity)
            {
            case RarityValue.Type.N:
                animator.Out();
                break;
            case RarityValue.Type.R:
                animator.Out();
                break;
            case RarityValue.Type.SR:
                animator.In();
                res = true;
                break;
            case RarityValue.Type.UR:
                animator.In();
                res = true;
                break;
            }

            ++bundleCnt;
        }

        // 残りのアイコンを無効に
        for (int i = bundleCnt; i < bundle_.Length; ++i) {
            GameObject icon = bundle_[i].icon_.GetObject();
            GameObject highLight = bundle_[i].highLight_.GetObject();

            var animator = bundle_[i].animator_;
            animator.Out();

            // Leftover slots get blankIcon_, which is still null if the coroutine has not
            // finished.
            CharaIconUtility.SetIcon(icon.transform, null, blankIcon_);
        }

        return res;
    }

    //! 売却確認を開き、OKなら売却する
    public IEnumerator SellCoroutine()
    {
        ClearSelect();
        // Price 0 is shown and true selects the Yaorozu title and alert texts; Setup also
        // refreshes Infos from the current candidates.
        Setup(0, true);
        SetActive(true);
        // Waits until OK or cancel sets IsSelect; only Ok goes on to sell.
        yield return new WaitWhile(() => IsSelect == Select.None);
        SetActive(false);
        if (IsSelect == Select.Ok) {
            yield return Sell(Infos);
            candidate_.Clear();
            SingletonBehaviour<MenuResidentData>.Instance.SortBy();
        }
    }

    //! 売却（八百万は所持から外せないので、成功したらセーブデータを取り直す）
    public static IEnumerator Sell(List<MenuCharacterData> infos)
    {
        var webOp = new MenuWebUtility<Web.RequestYaorozuSell, Web.ResponseYaorozuSell>();
        // The request carries the MasterId of each listed character, and user data is reloaded
        // only when the request reports IsComplete.
        yield return webOp.ExecuteCoroutine(new Web.RequestYaorozuSell { target_yaorozu_ids = infos.Select(x => x.Data.MasterId).ToArray() });
        if (webOp.IsComplete) {
            yield return Singleton<LoadUserData>.Instance.Load();
        }
    }

    //! アイコン設定
    private void SetIcon(GameObject obj, MenuYaorozuInfo info)
    {
        var coroutine = obj.AddComponent<MenuCoroutineComponent>();
        coroutine.SetCoroutine(new MenuCoroutineFunc<Transform, YaorozuData>(MenuIconSetUtility.SetIconSync, obj.transform, info.CharacterData.Data));
    }

    //! 空の情報作ったのでもらって来る
    private IEnumerator GetBlankImageCoroutine()
    {
        // 空
        if (Singleton<MenuImageManager>.Instance != null) {
            var data = Singleton<MenuImageManager>.Instance.GetIconChara(0, MenuImageLoadType.Sync);

            if (data.IsSetImage == false) {
                yield return new WaitUntil(() => { return data.IsSetImage; });
            }

            blankIcon_ = data.Image;

            foreach (var bd in bundle_) {
                MenuInstantiateObject icon = bd.icon_;
                CharaIconUtility.SetIcon(icon.GetObject().transform, null, blankIcon_);
            }
        }
    }
}
