/*
 * Wraps a pooled hit text instance whose Play places, labels and scales it, then waits out its
 * "Normal" animation.
 */
using UnityEngine;

using TMPro;
using starling;
using System.Collections;
using System.Collections.Generic;

internal class HitText : ActivatableGameObject
{
    internal HitText( GameObject instance ) : base( instance )
    {
        Anim = I.GetComponentInChildren<Animator>();
        Content = I.GetComponentInChildren<TextMeshProUGUI>();
        Rect = I.GetComponent<RectTransform>();
    }

    public Animator Anim { get; private set; }
    public TextMeshProUGUI Content { get; private set; }
    public RectTransform Rect { get; private set; }

    public string Text { set { Content.text = value; } }

    public IEnumerator Play( Vector2 anchoredPos, string text, float scale )
    {
        Rect.anchoredPosition = anchoredPos;

        // Null or empty text keeps the previous label.
        if( !text.IsNullOrEmpty() )
        {
            Text = text;
        }

        I.transform.SetLocalScale2D( Vector2.one * scale );

        const string triggerAndState = "Normal";
        Anim.SetTrigger( triggerAndState );
        // One frame lets the trigger take effect, so the WaitWhile check does not see the old
        // state and end at once.
        yield return null;
        yield return new WaitWhile( () => Anim.IsState( triggerAndState ) );

        // Scale returns to 1 so a reused instance does not keep this call's scale.
        I.transform.SetLocalScale2D( Vector2.one );
    }
}
