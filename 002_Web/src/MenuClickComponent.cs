using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// クリック検知オブジェクト
/// </summary>
public class MenuClickComponent : MonoBehaviour, IPointerClickHandler
{
    /// <summary>
    /// アクション取得
    /// </summary>
    private UnityEngine.Events.UnityAction action_;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public MenuClickComponent()
    {
    }

    /// <summary>
    /// クリック時に呼び出されるメソッド
    /// </summary>
    public UnityEngine.Events.UnityAction ClickEvent
    {
        get { return action_; }
        set { action_ = value; }
    }

    /// <summary>
    /// Button コンポーネントへの登録
    /// </summary>
    private void Start()
    {
        Button button = gameObject.GetComponent<Button>();
        // With a Button present, the action goes to onClick and this component removes itself.
        // Without one, clicks come through OnPointerClick. The action used is the one set before
        // Start.
        if (button != null)
        {
            button.onClick.AddListener(action_);
            Destroy(this);
            return;
        }
    }

    /// <summary>
    /// クリック時の呼び出しメソッド
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        // Throws if no action was set.
        action_.Invoke();
    }
}
