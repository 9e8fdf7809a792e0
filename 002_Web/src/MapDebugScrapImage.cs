/*
 * Debug view that shows a scraped texture as a grid of image tiles. SET_SCRAP_TEXTURE stores the
 * pixels and total size and destroys any existing tiles. The tiles are built by the Create
 * coroutine, which starts on the next OnEnable when no textures exist. Create splits the pixels
 * into textures, adds one child Image per tile and scales the grid to fit the camera. The generic
 * overload is compiled away unless SCRAP_TEXTURE is defined.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(GridLayoutGroup), typeof(ContentSizeFitter))]
public class MapDebugScrapImage : SingletonBehaviour<MapDebugScrapImage>
{
    private CachedComponentFinder<GridLayoutGroup> cachedGrid_ = new CachedComponentFinder<GridLayoutGroup>(string.Empty);

    private GridLayoutGroup CachedGrid
    {
        get
        {
            return cachedGrid_.GetComponent(transform);
        }
    }

    /// <summary>
    /// Kept as an enumerable and turned into an array with ToArray only when the tiles are built.
    /// </summary>
    private IEnumerable<Color32> pixels_;
    private Point<int> entireSize_;

    private Texture2D[,] textures_;

    private IEnumerator createCoroutine_;

    [System.Diagnostics.Conditional("SCRAP_TEXTURE")]
    public static void SET_SCRAP_TEXTURE<T>(ScraperBase<T> scrap)
    {
        if (SingletonBehaviour<MapDebugScrapImage>.IsValid)
        {
            SingletonBehaviour<MapDebugScrapImage>.Instance.SetScrapTexture(scrap.Product2Color(), scrap.EntireTextureSize);
        }
    }

    public static void SET_SCRAP_TEXTURE(Color32[] pixels, Point<int> size)
    {
        if (SingletonBehaviour<MapDebugScrapImage>.IsValid && pixels != null)
        {
            SingletonBehaviour<MapDebugScrapImage>.Instance.SetScrapTexture(pixels, size);
        }
    }

    private void SetScrapTexture(IEnumerable<Color32> pixels, Point<int> textureSize)
    {
        if (pixels == null)
            return;

        pixels_ = pixels;
        entireSize_ = textureSize;

        // Destroys the old textures, and the null afterwards marks that the grid must be rebuilt
        // on the next enable.
        if (textures_ != null)
        {
            foreach (Texture2D tex in textures_)
            {
                Destroy(tex);
            }
        }
        textures_ = null;
    }

    void OnEnable()
    {
        // When createCoroutine_ is still set from an earlier enable, that same enumerator is
        // started again instead of a new one.
        if (textures_ == null && pixels_ != null)
        {
            createCoroutine_ = Create();
        }

        if (createCoroutine_ != null)
        this.StartCoroutine(createCoroutine_, () => createCoroutine_ = null);
    }

    IEnumerator Create()
    {
        // Gridレイアウトが一旦整う
        yield return null;

        // 子オブジェクトを一旦破棄
        transform.DestroyChildren();

        // Tile size is the span divided by the number of whole 512-pixel tiles, plus one; e.g.
        // width 1300 gives 1300/2=650, so 651. Under 512 pixels a single tile is used.
        Point<int> size = new Point<int>(Mathf.CeilToInt(entireSize_.x_ / Mathf.Max(1, Mathf.FloorToInt(entireSize_.x_ / 512f))) + 1, Mathf.CeilToInt(entireSize_.y_ / Mathf.Max(1, Mathf.FloorToInt(entireSize_.y_ / 512f))) + 1);
        // 画像はセルサイズに等倍となっているため
        CachedGrid.cellSize = size.ToVector2();

        // 等分割してテクスチャを作成
        textures_ = ImageWorker.SplitTextures(pixels_.ToArray(), entireSize_.x_, entireSize_.y_, size.x_, size.y_);
        // Uses the first dimension of the tile array as the grid constraint, matching the outer x
        // loop below.
        CachedGrid.constraintCount = textures_.GetLength(0);

        // 各テクスチャをイメージとして追加していく
        foreach (int x in Enumerable.Range(0, textures_.GetLength(0)))
        {
            foreach (int y in Enumerable.Range(0, textures_.GetLength(1)))
            {
                GameObject obj = new GameObject(StringExtensions.Formats("img{0}-{1}", x, y));
                obj.transform.SetParent(transform, false);
                // Yields once per tile, so the images are created across several frames.
                yield return null;

                Image img = obj.GetOrAddComponent<Image>();

                Texture2D tex = textures_[x, y];
                img.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.zero);
            }
        }

        // 拡大率調整
        float scale = Mathf.Min(CameraUtility.Width / (float)entireSize_.x_, CameraUtility.Height / (float)entireSize_.y_);

        // Takes the smaller of the width and height ratios so the whole image fits; e.g. a
        // 1080x1920 camera and a 2160x2160 image give min(0.5, 0.889) = 0.5.
        transform.SetLocalScale2D(Vector2.one * scale);
    }
}
