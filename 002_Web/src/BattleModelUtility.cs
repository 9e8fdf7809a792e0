/*
 * Classifies an enemy sprite into a size class by its pixel size and provides lookup tables for
 * scale ratios between size classes and for animation scale.
 */
using UnityEngine;
using System.Collections.Generic;

public static class BattleModelUtility
{
    private static readonly Dictionary<EnemySize, Point<int>> aragamiSizeTextureSizeTable_ =
        new Dictionary<EnemySize, Point<int>>
        {
            { EnemySize.S, new Point<int>(450, 338) },
            { EnemySize.M, new Point<int>(526, 394) },
            { EnemySize.L, new Point<int>(600, 450) }
        };

    /// <summary>
    /// 投げられた画像をターゲットの型とみなして一番近い型を返す
    /// </summary>
    public static EnemySize GetBaseAragamiSizeFrom(Sprite sprite)
    {
        // Exact matches compare the rounded rect size. The fallback uses textureRect, picking the
        // smallest sum of width and height differences: 460x340 gives S at 10+2=12, against 66+54
        // for M.
        var result = aragamiSizeTextureSizeTable_.DefaultKeyValue();
        var width = Mathf.Round(sprite.rect.width);
        var height = Mathf.Round(sprite.rect.height);
        if (!aragamiSizeTextureSizeTable_.TryFirst(x => x.Value.x_ == width && x.Value.y_ == height, out result)) {
            // 無い場合は誤差が最小のを返す
            result = aragamiSizeTextureSizeTable_.FindMin(x => Mathf.Abs(sprite.textureRect.width - x.Value.x_) + Mathf.Abs(sprite.textureRect.height - x.Value.y_));
        }

        return result.Key;
    }

    /// <summary>
    /// サイズの倍率を求める。
    /// </summary>
    public static float SizeRate(EnemySize original, EnemySize after)
    {
        // Rows are indexed by the original size and columns by the target size. An entry of -1
        // marks a pair with no ratio, and values outside 0-2 for rows or 0-3 for columns throw
        // IndexOutOfRangeException.
        var baseTable = new float[,] { //   S     M     L     LL
        /* S  */ { 0.44f, 0.56f, -1.00f, -1.00f },
        /* M  */ { 0.36f, 0.56f, 0.74f, -1.00f },
        /* L  */ { -1.00f, 0.49f, 0.65f, 0.90f },
    };
        var o = (int)original;
        var w = (int)after;
        return baseTable[o, w];
    }

    public static float GetAnimScale(EnemySize size)
    {
        switch (size)
        {
            case EnemySize.S: return 1.49f;
            case EnemySize.M: return 2.2f;
            case EnemySize.L: return 2.92f;
            // Any size other than S, M or L gets the largest scale.
            default: return 4.05f;
        }
    }
}
