/*
 * Builds a square map image around a center point by requesting a grid of static-map tiles,
 * caching each download as a PNG named by zoom, row and column under the temporary cache path.
 * When every download has finished and one more frame has passed, the tiles are read back from
 * that cache and stitched into one Color32 array, with the corner locations worked out from the
 * center pixel. The request is a CustomYieldInstruction, so a coroutine can yield on it until
 * done_ is set by either the success or the error path.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using System.IO;
using UnityEngine;
using UniRx;


public class GoogleStaticMapLoader
{
    public static readonly Point<int> defaultTextureSize_ = new Point<int>(512, 512);

    #region local_cache
    internal static string CacheDirectory
    {
        get { return Path.Combine(Application.temporaryCachePath, "maptile"); }
    }

    public static string GetCachePath(int row, int column, int mapZoom)
    {
        // Row 1, column 12 becomes "001012.png" in the folder for that zoom.
        return Path.Combine(GetCacheZoomDirectory(mapZoom), string.Format("{0:D3}{1:D3}.png", row, column));
    }

    public static string GetCacheZoomDirectory(int mapZoom)
    {
        return Path.Combine(CacheDirectory, mapZoom.ToString());
    }

    /// <summary>
    /// Deletes the cache for every zoom, then recreates the empty root folder.
    /// </summary>
    public static void LocalCacheClear()
    {
        if (Directory.Exists(CacheDirectory))
        {
            Directory.Delete(CacheDirectory, true);
        }

        Directory.CreateDirectory(CacheDirectory);
    }

    public static void CacheTexture(int row, int column, int mapZoom, Texture2D texture)
    {
        string cacheDir = GetCacheZoomDirectory(mapZoom);
        if (!Directory.Exists(cacheDir))
        {
            Directory.CreateDirectory(cacheDir);
        }

        string cachePath = GetCachePath(row, column, mapZoom);
        // An existing file is never overwritten, and a null texture writes nothing.
        if (!File.Exists(cachePath) && texture != null)
        {
            File.WriteAllBytes(cachePath, texture.EncodeToPNG());
        }
    }

    public static Texture2D CreateTextureFromCache(int row, int column, int mapZoom)
    {
        string path = GetCachePath(row, column, mapZoom);
        // File.ReadAllBytes throws if the tile was never cached, for example when its download
        // produced nothing.
        var bytes = File.ReadAllBytes(path);
        // LoadImage resizes this 0x0 texture to the decoded image's size.
        var texture = new Texture2D(0, 0);

        texture.LoadImage(bytes);
        return texture;
    }
    #endregion

    /// <summary>
    /// Returns an odd count, one center texture plus pairs, which keeps the center on the middle
    /// tile. With textureSize 512 and pixelSize 1500: 988 left, 988/1024 = 0 pairs, and a remainder
    /// adds 2, giving 3. With 3000: 2488/1024 = 2, giving 4 tiles, and the remainder adds 2, giving
    /// 7. Sizes up to 512 give 1.
    /// </summary>
    static int CalcTextureNum(int textureSize, int pixelSize)
    {
        int result = 1;
        pixelSize -= textureSize;
        if (0 < pixelSize)
        {
            int textureTimes2 = textureSize * 2;
            result += (pixelSize / textureTimes2 * 2) + ((pixelSize % textureTimes2 != 0) ? 2 : 0);
        }

        return result;
    }

    /// <summary>
    /// The static map server: the setting GAME_STATIC_MAP_HOST, the public server without it.
    /// </summary>
    public static string Host { get { return Environment.GetEnvironmentVariable("GAME_STATIC_MAP_HOST") ?? "http://maps.google.com"; } }

    /// <summary>
    /// googleマップ画像のURLを作る
    /// </summary>
    public static string BuildURL(Location center, int zoom, int width, int height)
    {
        // %2C and %7C are URL-encoded "," and "|". The style parameter hides every label, and the
        // map type is terrain.
        return string.Format(Host + "/maps/api/staticmap?center={0}%2C{1}" +
                "&zoom={2}" +
                "&size={3}x{4}" +
                "&sensor=false" +
                "&maptype=terrain" +
                "&style=feature:all%7Celement:labels%7Cvisibility:off" +
                "&key=YOUR_GOOGLE_MAPS_API_KEY",
                center.latitude_, center.longitude_, zoom, width, height);
    }

    /// <summary>
    /// Downloads start at once inside the constructor; the caller only waits on the returned
    /// object.
    /// </summary>
    public LoadSquareRequest LoadSquare(Location center, int zoom, Point<int> textureSize, double sideMeter)
    {
        return new LoadSquareRequestImpl(center, zoom, textureSize, sideMeter);
    }

    public abstract class LoadSquareRequest : CustomYieldInstruction, IDisposable
    {
        /// <summary>
        /// Unity keeps the yielding coroutine suspended while this is true.
        /// </summary>
        public override bool keepWaiting { get { return !isDone; } }
        public abstract bool isDone { get; }

        public Success Result { get; protected set; }
        public void Dispose()
        {
        }

        public class Success
        {
            /// <summary>
            /// アプリ用なので。サーバで使っている地図画像と違う
            /// </summary>
            public Location centerLocation_;
            /// <summary>
            /// アプリ用なので。サーバで使っている地図画像と違う
            /// </summary>
            public Location leftUpLocation_;
            /// <summary>
            /// アプリ用なので。サーバで使っている地図画像と違う
            /// </summary>
            public Location rightDownLocationn_;
            public Texture2D texture_;
            public Color32[,] texels_;
            public int zoom_;
        }
    }

    internal class LoadSquareRequestImpl : LoadSquareRequest
    {
        bool done_;
        public LoadSquareRequestImpl(Location centerLocation, int zoom, Point<int> textureSize, double sideMeter)
        {
            // Zoom must be between 0 and 20 inclusive.
            if (zoom < 0 || 20 < zoom)
            {
                throw new Exception(string.Format("zoom={0}の値が不正です", zoom));
            }

            Location[] locations = centerLocation.GetSquareFromSideMeter(sideMeter);
            Location leftDown = locations[0];
            Location rightUp = locations[1];
            Point<int> googleMapPixelCenter = GoogleMapUtility.Location2Pixeli(centerLocation, zoom);
            Point<double> pixelLeftDown = GoogleMapUtility.Location2Pixeld(leftDown, zoom);
            Point<double> pixelUpRight = GoogleMapUtility.Location2Pixeld(rightUp, zoom);
            int widthPixel = (int)(pixelUpRight.x_ - pixelLeftDown.x_);
            // Pixel y grows southward, so the lower-left corner has the larger y and this order
            // gives a positive height.
            int heightPixel = (int)(pixelLeftDown.y_ - pixelUpRight.y_);
            int rawRowTextureNum = CalcTextureNum(textureSize.y_, heightPixel);
            int rawColumnTextureNum = CalcTextureNum(textureSize.x_, widthPixel);
            int rawTextureWidth = rawColumnTextureNum * textureSize.x_;
            int rawTextureHeight = rawRowTextureNum * textureSize.y_;
            var tasks = new List<IObservable<WWW>>(rawRowTextureNum * rawColumnTextureNum);

            // The cache is emptied first because CacheTexture skips files that already exist, and
            // tiles from an earlier request would otherwise be read back as this one's.
            GoogleStaticMapLoader.LocalCacheClear();

            foreach (int row in Enumerable.Range(0, rawRowTextureNum))
            {
                // Offsets are counted from the middle index. Tile centers step by exactly one
                // texture size, so neighbouring tiles meet edge to edge.
                int offsetRow = row - (rawRowTextureNum >> 1);
                foreach (int column in Enumerable.Range(0, rawColumnTextureNum))
                {
                    int offsetColumn = column - (rawColumnTextureNum >> 1);
                    Location offsetLocation = new Location(
                        GoogleMapUtility.PixelY2Latitude(googleMapPixelCenter.y_ + offsetRow * textureSize.y_, zoom),
                        GoogleMapUtility.PixelX2Longitude(googleMapPixelCenter.x_ + offsetColumn * textureSize.x_, zoom));
                    // Each response is written to the cache as it arrives. The stitching step
                    // later reads only from disk.
                    var task = ObservableWWW.GetWWW(BuildURL(offsetLocation, zoom, textureSize.x_, textureSize.y_)
                        ).Do(CreateCallback(row, column, zoom));

                    tasks.Add(task);
                }
            }

            // WhenAll waits for every download, and NextFrame defers the stitching by one frame.
            Observable.WhenAll(tasks)
                .Last()
                .SelectMany(Observable.NextFrame())
                .Subscribe(_ =>
                {
                    // done_ is set first, but Result is assigned later in this same synchronous
                    // callback, before a coroutine can poll keepWaiting again.
                    done_ = true;

                    Color32[,] textureColor = new Color32[rawTextureHeight, rawTextureWidth];
                    foreach (int row in Enumerable.Range(0, rawRowTextureNum))
                    {
                        foreach (int column in Enumerable.Range(0, rawColumnTextureNum))
                        {
                            // Row 0 is the northernmost tile. Texture rows count upward from the
                            // bottom, so it goes in the top band: with 3 rows of 512 it starts at
                            // y 1024, and texels_[0, x] is the southern edge.
                            var dstPoint = new Point<int>(column * textureSize.x_, (rawRowTextureNum - 1 - row) * textureSize.y_);
                            var www = GoogleStaticMapLoader.CreateTextureFromCache(row, column, zoom);
                            foreach (int textureRow in Enumerable.Range(0, www.height))
                            {
                                foreach (int textureColumn in Enumerable.Range(0, www.width))
                                {
                                    // GetPixel's y also counts from the bottom, so no flip is
                                    // needed within a tile. The Color converts to Color32.
                                    textureColor[dstPoint.y_ + textureRow, dstPoint.x_ + textureColumn] = www.GetPixel(textureColumn, textureRow);
                                }
                            }
                            // The temporary texture is destroyed right away so each tile's memory
                            // is released before the next one loads.
                            GameObject.DestroyImmediate(www);
                        }
                    }
                    // The corners sit half the stitched size from the center pixel. The upper-left
                    // corner subtracts from y because north has the smaller pixel y.
                    var rawPoint = new Vector2(rawTextureWidth * 0.5f, rawTextureHeight * 0.5f);
                    Result = new Success
                    {
                        centerLocation_ = centerLocation,
                        leftUpLocation_ = new Location(
                            GoogleMapUtility.PixelY2Latitude(googleMapPixelCenter.y_ - rawPoint.y, zoom),
                            GoogleMapUtility.PixelX2Longitude(googleMapPixelCenter.x_ - rawPoint.x, zoom)),
                        rightDownLocationn_ =  new Location(
                            GoogleMapUtility.PixelY2Latitude(googleMapPixelCenter.y_ + rawPoint.y, zoom),
                            GoogleMapUtility.PixelX2Longitude(googleMapPixelCenter.x_ + rawPoint.x, zoom)),
                        texels_ = textureColor,
                        zoom_ = zoom
                    };
                }, onError);
        }

        public override bool isDone { get { return done_; } }

        /// <summary>
        /// Each closure captures its own row, column and zoom, so each response lands in its own
        /// cache file.
        /// </summary>
        Action<WWW> CreateCallback(int row, int column, int zoom)
        {
            return www => GoogleStaticMapLoader.CacheTexture(row, column, zoom, www.texture);
        }

        void onError(Exception exception)
        {
            // On error the request finishes with Result still null, so callers must check Result
            // after waiting.
            done_ = true;

            var wwwErrorException = exception as WWWErrorException;
            if (wwwErrorException != null)
            {
            }
        }
    }
}
