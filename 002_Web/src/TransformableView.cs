/*
 * Animates a UI view open and closed by scaling its RectTransform between a closed and an open
 * scale, firing a UnityEvent as each animation starts. Open and Close build an animation through
 * GateWithScale, which runs Gate and keeps the position fixed. The two stored enumerators act as
 * busy flags: Open does nothing while either is set, and Close does nothing while a close is
 * running. Closing ends by deactivating the object, and OnDisable then clears both enumerators, so
 * the view can open again.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// アニメーションで開く・閉じる見た目を定義したView
/// </summary>
public class TransformableView : ViewBase
{
    public const float DefaultTime = 0.3f;

    [SerializeField] Vector2 scaleOnClosed_ = new Vector2(1, 0);

    [SerializeField] Vector2 scaleOnOpend_ = Vector2.one;

    [SerializeField] float animationTime_ = DefaultTime;

    public UnityEvent onOpenStart_;
    public UnityEvent onCloseStart_;

    IEnumerator startCoroutine_;
    IEnumerator endCoroutine_;

    protected struct TransformInfo
    {
        public Vector2 scale_;
        public Vector2 pos_;

        public TransformInfo(Vector2 scale, Vector2 position)
        {
            scale_ = scale;
            pos_ = position;
        }

        public TransformInfo(float scale, Vector3 position)
        {
            scale_ = Vector2.one * scale;
            pos_ = new Vector2(position.x, position.y);
        }
    }

    /// <summary>
    /// Moves scale and position in a straight line from st to en as time passes, keeping the
    /// current z values. For example, a scale going from (1,0) to (1,1) is (1,0.5) halfway through.
    /// If time is zero or less, the loop is skipped and the end values are set at once. onEnd runs
    /// only after the end values are in place.
    /// </summary>
    protected IEnumerator Gate(TransformInfo st, TransformInfo en, float time, Action onEnd = null)
    {
        var rect = CachedRectTransform;

        var scale1 = new Vector3(st.scale_.x, st.scale_.y, rect.localScale.z);
        var scale2 = new Vector3(en.scale_.x, en.scale_.y, rect.localScale.z);
        var deltaScale = scale2 - scale1;

        var pos1 = new Vector3(st.pos_.x, st.pos_.y, rect.position.z);
        var pos2 = new Vector3(en.pos_.x, en.pos_.y, rect.position.z);
        var deltaPos = pos2 - pos1;

        float elapsedTime = 0;
        while (elapsedTime < time)
        {
            float p = Mathf.Clamp(0f, elapsedTime / time, 1f);
            rect.localScale = scale1 + deltaScale * p;
            rect.position = pos1 + deltaPos * p;
            elapsedTime += Time.deltaTime;
            yield return null;
        }
        rect.localScale = scale2;
        rect.position = pos2;

        if (onEnd != null)
        {
            onEnd();
        }
        yield return 1;
    }

    /// <summary>
    /// Both infos take the current position, so only the scale changes. The enumerator is returned
    /// without being started.
    /// </summary>
    public IEnumerator GateWithScale(Vector2 start, Vector2 end, float time = DefaultTime, Action onEnd = null)
    {
        var st = new TransformInfo(start, CachedRectTransform.position);
        var en = new TransformInfo(end, CachedRectTransform.position);
        return Gate(st, en, time, onEnd);
    }

    /// <summary>
    /// Clearing both here is the only thing that lets Open run again after an animation has been
    /// started.
    /// </summary>
    protected virtual void OnDisable()
    {
        startCoroutine_ = null;
        endCoroutine_ = null;
    }

    public void Open()
    {
        // The object is activated before the busy check, because a coroutine cannot start on an
        // inactive object.
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }

        if (startCoroutine_ != null || endCoroutine_ != null)
        {
            return;
        }

        OnOpen();
    }

    protected virtual void OnOpen()
    {
        startCoroutine_ = GateWithScale(scaleOnClosed_, scaleOnOpend_, animationTime_);
        StartCoroutine(startCoroutine_);
        onOpenStart_.Invoke();
    }

    public void Close()
    {
        if (!gameObject.activeSelf)
        {
            return;
        }

        if (endCoroutine_ != null)
        {
            return;
        }

        // Stopping an opening animation leaves startCoroutine_ set. Open stays blocked until the
        // close deactivates the object.
        if (startCoroutine_ != null)
        {
            StopCoroutine(startCoroutine_);
        }

        OnClose();
    }

    protected virtual void OnClose()
    {
        // The close starts from the current scale, so interrupting an opening animation closes
        // from wherever it stopped.
        var scale = CachedRectTransform.localScale;

        endCoroutine_ = GateWithScale(new Vector2(scale.x, scale.y), scaleOnClosed_, animationTime_,
            () => gameObject.SetActive(false)
        );
        StartCoroutine(endCoroutine_);
        onCloseStart_.Invoke();
    }

    public void SetEnable(bool enable)
    {
        if (enable)
        {
            Open();
            return;
        }

        Close();
    }
}
