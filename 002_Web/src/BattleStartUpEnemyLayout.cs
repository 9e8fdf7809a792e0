/*
 * Builds an on-screen editing view of one wave's layout. Each enemy in a BattleWaveData and each
 * party member is instantiated from its battle prefab and set up as a UI element in the enemy or
 * ally area; enemies also get a drag handler and two number labels. While the view is active,
 * every enemy's vertical position is watched each frame, and a change re-sorts the enemies' draw
 * order and raises IsNeedSave. UpdateEnemyPos copies dragged positions back into the wave data by
 * list position. DisActive undoes OnActive by destroying the instances and disposing the watchers
 * it created.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using TMPro;

public class BattleStartUpEnemyLayout : MonoBehaviour 
{
    public Transform alliesArea_;

    public Transform enemiesArea_;

    public RectTransform fieldFrame_;

    public Text textObject_;

    public Camera fieldCamera_;

    private const string RootPath = "Setting/Top/";

    /// <summary>
    /// Spawned enemy instances, in the same order as the wave's EnemyDataList; UpdateEnemyPos
    /// relies on this so that index i in this list maps back to entry i of the wave data.
    /// </summary>
    private List<GameObject> enemies_ = new List<GameObject>();

    private List<GameObject> allies_ = new List<GameObject>();

    /// <summary>
    /// Per-enemy position watchers created in OnActive; DisActive disposes and clears them so none
    /// outlive the instances they read.
    /// </summary>
    private List<IDisposable> updateObservables_ = new List<IDisposable>();


    /// <summary>
    /// Raised when an enemy's y position changes after spawning;
    /// BattleStartUpWaveSetting.SaveLayout reads it and resets it to false.
    /// </summary>
    public bool IsNeedSave
    {
        get;
        set;
    }

    /// <summary>
    /// Instantiates prefab under parent at pos, measured from the parent's bottom-left corner
    /// because both anchors are zero, then adds UI hit-testing and, when canDrag is true, drag
    /// support; the final scale depends on where the sprite ends up.
    /// </summary>
    private GameObject SpawnPrefab(GameObject prefab, Transform parent, Vector2 pos, bool canDrag)
    {
        GameObject instance = Instantiate(prefab, parent);

        instance.transform.Find(RootPath).SetLocalScale2D(Vector2.one * CanvasExtensions.PixelPerUnit);

        RectTransform rect = instance.AddComponent<RectTransform>();
        rect.localScale = Vector2.one;

        rect.anchorMin = Vector2.zero;
        rect.anchorMax = Vector2.zero;
        Vector2 anchored = pos;
        rect.anchoredPosition3D = anchored;

        // フィールドの初期サイズよりもオブジェクトが飛び出ていたら収まるところまで移動
        if (rect.offsetMax.x < fieldFrame_.offsetMin.x)
        {
            // Example: if the frame's left offset is 100 and the instance's left offset is 40, x
            // grows by 60, which lines the two left edges up.
            anchored.x += fieldFrame_.offsetMin.x - rect.offsetMin.x;
        }
        if (rect.offsetMax.y < fieldFrame_.offsetMin.y)
        {
            anchored.y += fieldFrame_.offsetMin.y - rect.offsetMin.y;
        }
        rect.anchoredPosition3D = anchored;

        // 当たり判定が取れないので一旦箱だけcomponent付けて位置合わせ
        const string Path = "Setting/Top/AnimScale/ChaGroup/ChaOffset/ChaBottomOffset/ChaBottom/ChaBottomInvOffset/ChaCenter/ChaAnimInvScale/ChaSpriteScale/Cha";
        // The sprite is copied into a UI Image and the SpriteRenderer is hidden, so the character
        // is drawn and hit-tested through the UI instead of the renderer.
        Image box = instance.transform.Find(Path).gameObject.AddComponent<Image>();
        Transform transform = box.transform;
        box.sprite = transform.GetComponent<SpriteRenderer>().sprite;
        transform.GetComponent<SpriteRenderer>().enabled = false;

        // Only enemies pass true here; they get a button that targets the copied image, a 2D
        // collider and a DragTracer.
        if (canDrag)
        {
            // 味方の時はドラッグさせないため見た目のみ
            var exButton = instance.AddComponent<ExButton>();
            exButton.targetGraphic = box;
            instance.AddComponent<BoxCollider2D>();
            instance.AddComponent<DragTracer>();
        }

        const string ImagePath = "Setting/Top/AnimScale/ChaGroup/ChaOffset/ChaBottomOffset/ChaBottom/ChaBottomInvOffset/ChaCenter/ChaAnimInvScale/ChaSpriteScale/Cha";
        SpriteRenderer spriteRenderer = instance.transform.GetChildComponent<SpriteRenderer>(ImagePath);
        // The scale comes from the battle parameters for the y of the sprite's bottom edge, which
        // is the centre y minus half the sprite's world height.
        instance.transform.SetLocalScale2D(Vector2.one * BattleParameter.Param.GetCharaScale(instance.transform.position.y - spriteRenderer.bounds.size.y / 2));

        return instance;
    }

    /// <summary>
    /// Rescales an enemy from the size implied by its sprite to the requested size; it has to run
    /// after SpawnPrefab, because it reads the Image that SpawnPrefab adds.
    /// </summary>
    private void SetAragamiSize(GameObject instance, EnemySize requested)
    {
        const string ImagePath = "Setting/Top/AnimScale/ChaGroup/ChaOffset/ChaBottomOffset/ChaBottom/ChaBottomInvOffset/ChaCenter/ChaAnimInvScale/ChaSpriteScale/Cha";
        Image image = instance.transform.Find(ImagePath).GetComponent<Image>();
        EnemySize defaultSizeFromResource = BattleModelUtility.GetBaseAragamiSizeFrom(image.sprite);
        BattleAragamiModel.SetAragamiSizeScale(instance.transform, defaultSizeFromResource, requested);
    }

    /// <summary>
    /// Clones the template text, activates it under parent at anchorPosition and applies the colour
    /// and text; passing false to SetParent keeps the template's local layout values.
    /// </summary>
    private void AddText(Transform parent, Color color, string text, Vector2 anchorPosition)
    {
        Text t = Instantiate(textObject_);
        t.transform.SetParent(parent, false);
        t.gameObject.SetActive(true);
        t.color = color;
        t.GetComponent<RectTransform>().anchoredPosition = anchorPosition;
        t.text = text;
    }

    public void Initialize()
    {
    }

    /// <summary>
    /// Rebuilds the whole view from waveData; calling it while already active tears down the
    /// previous instances first, so it also serves as a refresh.
    /// </summary>
    public void OnActive(BattleWaveData waveData)
    {
        if (IsActive())
        {
            DisActive();
        }

        SetActive(true);

        int index = 0;
        foreach (BattleAragamiData defense in waveData.EnemyDataList)
        {
            GameObject prefab = ResourceLoader.Load<GameObject>(defense.MasterData.id_, ResourceLoader.DataFolder.BattleAragami);
            GameObject instance = SpawnPrefab(prefab, enemiesArea_, defense.Pos, true);
            SetAragamiSize(instance, defense.AragamiData.Size);

            // ラベルのテキスト追加
            AddText(instance.transform, Color.blue, defense.TagNumber.ToString(), new Vector2(70, 0));

            // ラベルのテキスト追加
            AddText(instance.transform, new Color(0, 0.5f, 0), defense.AlignmentOrder.ToString(), new Vector2(70, 50));

            enemies_.Add(instance);
            index++;
        }

        // Ally i is placed at the screen projection of the i-th player position, so
        // PlayerPositionTbl needs at least as many entries as PartyList.
        for(int i = 0;i< SingletonBehaviour<BattleStartUpEditor>.Instance.PartyList.Count;i++)
        {
            BattleCharacterData data = SingletonBehaviour<BattleStartUpEditor>.Instance.PartyList[i];
            Vector2 pos = CameraUtility.WorldToScreenPoint(fieldCamera_, BattleParameter.Param.PlayerPositionTbl[i]);
            GameObject prefab = ResourceLoader.Load<GameObject>(data.MasterData.id_, ResourceLoader.DataFolder.BattleYaorozu);
            GameObject item = SpawnPrefab(prefab, alliesArea_, pos, false);

            allies_.Add(item);
        }

        foreach (GameObject enemy in enemies_)
        {
            Transform tempTransform = enemy.transform;
            // Skip(1) drops the first reading, which is the spawn position, so only later movement
            // re-sorts and flags a save.
            IDisposable subScriber = this.UpdateAsObservable().Select(_ => tempTransform.localPosition.y).DistinctUntilChanged().Skip(1).Subscribe(_ =>
            {
                SortEnemy();
                IsNeedSave = true;
            });
            updateObservables_.Add(subScriber);
        }

        // Sorts once now so the initial draw order matches the spawn positions.
        SortEnemy();
    }

    /// <summary>
    /// When nothing is spawned, the loops do nothing and the object is only hidden.
    /// </summary>
    public void DisActive()
    {
        SetActive(false);

        foreach (GameObject enemy in enemies_)
        {
            Destroy(enemy);
        }
        foreach (GameObject instance in allies_)
        {
            Destroy(instance);

        }

        enemies_.Clear();
        allies_.Clear();

        foreach (IDisposable obs in updateObservables_)
        {
            obs.Dispose();
        }

        updateObservables_.Clear();
    }

    public void SetActive(bool enable)
    {
        base.gameObject.SetActive(enable);
    }

    public bool IsActive()
    {
        return base.gameObject.activeSelf;
    }

    /// <summary>
    /// Writes each enemy's current world position, projected through fieldCamera_, into waveData at
    /// the same index.
    /// </summary>
    public void UpdateEnemyPos(BattleWaveData waveData)
    {
        // 座標を取っておく
        var itOrg = enemies_.Select((v, i) => new { i, v });
        foreach (var itValue in itOrg)
        {
            Vector2 screenPos = CameraUtility.WorldToScreenPoint(fieldCamera_, (Vector2)itValue.v.transform.position);
            waveData.SetEnemyPosition(itValue.i, screenPos);
        }
    }

    /// <summary>
    /// Sets the sibling order by descending local y. With enemies at y 200 and 100, the one at 200
    /// gets index 0 and the one at 100 gets index 1, so the lower enemy is drawn later and appears
    /// in front.
    /// </summary>
    private void SortEnemy()
    {
        List<Transform> chairList = enemies_.Select(x => x.transform).ToList();

        chairList.Sort((a, b) =>
        {
            if (a.transform.localPosition.y < b.transform.localPosition.y)
            {
                return 1;
            }
            else if (a.transform.localPosition.y > b.transform.localPosition.y)
            {
                return -1;
            }
            else
            {
                return 0;
            }
        } );

        for (int i = 0; i < chairList.Count; i++)
        {
            chairList[i].SetSiblingIndex(i);
        }
    }
}
