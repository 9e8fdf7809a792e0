/*
 * Serialized component holding two layout sizes, a list box size and an attached-button size, both
 * defaulting to zero.
 */
using UnityEngine;

public class MenuLayoutSizeIndicator : MonoBehaviour
{
    [SerializeField]
    private Vector2 listBox_ = new Vector2(0f, 0f);
    [SerializeField]
    private Vector2 listBoxAttachedBtn_ = new Vector2(0f, 0f);

    public Vector2 ListBoxSize { get { return listBox_; } }
    public Vector2 ListBoxAttachSize { get { return listBoxAttachedBtn_; } }
}
