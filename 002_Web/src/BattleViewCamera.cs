/*
 * Fits the orthographic camera to the field sprite on Start, and caches the Camera component for
 * FieldCamera on first access.
 */
using UnityEngine;

public class BattleViewCamera : SingletonBehaviour<BattleViewCamera>
{
    [SerializeField]
    private SpriteRenderer field_ = null;

    private Camera cachedCamera_ = null;

    public Camera FieldCamera
    {
        get
        {
            if (cachedCamera_ == null)
            {
                cachedCamera_ = GetComponent<Camera>();
            }
            return cachedCamera_;
        }
    }

    private void Start()
    {
        // フィールドを画面内の全フィールド・ターゲットが入るようにカメラを調整する
        var sprite = field_.sprite;
        Vector2 spriteSize = sprite.rect.size / sprite.pixelsPerUnit;
        // Uses half the sprite's larger world-space side: 1024×512 pixels at 100 pixels per unit
        // is 10.24×5.12 units, giving an orthographic size of 5.12.
        GetComponent<Camera>().orthographicSize = Mathf.Max(spriteSize.x, spriteSize.y) / 2f;
    }
}
