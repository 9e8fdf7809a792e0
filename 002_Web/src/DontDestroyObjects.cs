/*
 * Keeps one shared object alive across scene loads. LoadIfNotExits instantiates it from resources
 * only when no instance is valid. Its Start disables debug logging, marks it persistent, attaches
 * a tap effect to the margin canvas and runs one further init call. CreateMultiChatLogsOrSkip adds
 * chat logs to TopCanvas only when an instance exists and no MultiChatLogs is valid yet.
 */
using UnityEngine;

/// <summary>
/// シーンをまたいで破棄されないオブジェクト
/// </summary>
public class DontDestroyObjects : SingletonBehaviour<DontDestroyObjects>
{
    void Start()
    {
        // デバッグログの表示/非表示の設定
        DebugLogger.LogEnable(false);

        // 破棄されないように設定
        DontDestroyOnLoad(gameObject);

        // データ読み込みの前にタップエフェクトを出しておく
        CreateTapEffect();

        // AppsFlyerの初期化
        AppsFlyerEx.Init();
    }

    /// <summary>
    /// マルチ通信のログを生成し、他のシーンへ持ち越す
    /// </summary>
    public static void CreateMultiChatLogsOrSkip()
    {
        // DontDestroyObjectsが有効であり
        // マルチ通信のログが有効でない
        if (Instance != null && !MultiChatLogs.IsValid)
        {
            // 初めて表示される場合はログを作成する
            Instance.CreateMultiChatLogs();
        }
    }

    /// <summary>
    /// Expects a TopCanvas child, and adds the log component to it directly.
    /// </summary>
    private void CreateMultiChatLogs()
    {
        // 描画ログはTopCanvasから作成する
        var parent = transform.Find("TopCanvas");
        var chatObject = parent.gameObject.AddComponent<MultiChatLogs>();
        chatObject.Initialize();
    }

    /// <summary>
    /// シーン遷移後も残るタップエフェクトを生成
    /// </summary>
    private void CreateTapEffect()
    {
        // エフェクトはMarginCanvasから作成する
        var parent = transform.Find("AspectMarginObject/MarginCanvas");
        
        // Expects an AspectMarginObject/MarginCanvas path with a CanvasScaler, which is handed to
        // the new effect.
        var effectObject = parent.gameObject.AddComponent<TapEffect>();
        effectObject.SetCanvasScaler(parent.GetComponent<UnityEngine.UI.CanvasScaler>());
    }

    /// <summary>
    /// DontDestroyObjectが無ければ、生成
    /// </summary>
    public static void LoadIfNotExits()
    {
        // IsValid prevents a second copy when this is called from several scenes, such as from
        // ActionSimulator.Start.
        if (!IsValid)
        {
            ResourceLoader.LoadAndInstantiate<DontDestroyObjects>(
                "_Common/DontDestroyObjects",
                ResourceLoader.DataFolder.Root,
                true);
        }
    }
}
