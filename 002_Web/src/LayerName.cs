/*
 * Unity layer indices paired with bitmasks; each Mask constant is one shifted left by its layer
 * index.
 */
using UnityEngine;

public static class LayerName
{
    /// <summary>
    /// A const initialiser may refer to a constant declared later, so each mask can precede its
    /// index.
    /// </summary>
    public const int DefaultMask                = (1 << Default);
    public const int Default                    = 0;
    public const int TransparentFXMask          = (1 << TransparentFX);
    public const int TransparentFX              = 1;
    public const int IgnoreRaycastMask          = (1 << IgnoreRaycast);
    public const int IgnoreRaycast              = 2;
    public const int WaterMask                  = (1 << Water);
    /// <summary>
    /// Water is layer 4, so WaterMask is 1 &lt;&lt; 4 = 16.
    /// </summary>
    public const int Water                      = 4;
    public const int UIMask                     = (1 << UI);
    public const int UI                         = 5;
    public const int CharacterMask              = (1 << Character);
    public const int Character                  = 8;
    public const int MapActionPointMask         = (1 << MapActionPoint);
    public const int MapActionPoint             = 9;
}
