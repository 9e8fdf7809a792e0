#define CALL_PLUGIN
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

internal class Capturer : IDisposable {
  internal Capturer(LANBEVOView view) {
    if (view == null) {
      return;
    }

    LanbevoView = view;
    var parent = view.gameObject;   // 親のゲームオブジェクトを取得しておく.

    // 座標系取得用のカメラを作成する.
    var captureObj = new GameObject("captureCamera");
    captureObj.transform.SetParent(parent.transform, false);
    Camera = captureObj.AddComponent<Camera>();
    RenderTexture = new RenderTexture(view.TextureWidth, view.TextureHeight, 0, RenderTextureFormat.ARGB32);
    Camera.targetTexture = RenderTexture;

    // Viewのスクリーンとして使用するキャンバスを作成する.
    var captureCanvasObj = new GameObject("captureCanvas");
    captureCanvasObj.transform.SetParent(parent.transform, false);
    Canvas = captureCanvasObj.AddComponent<Canvas>();
    var scaler = captureCanvasObj.AddComponent<CanvasScaler>();
    Canvas.worldCamera = Camera;
    Canvas.renderMode = RenderMode.ScreenSpaceCamera;
    Canvas.pixelPerfect = true;

    var renderImageObj = new GameObject("image");
    renderImageObj.transform.SetParent(captureCanvasObj.transform, false);
    var image = renderImageObj.AddComponent<Image>();
    image.sprite = Sprite.Create(LanbevoView.TargetTexture, new Rect(0f, 0f, LanbevoView.TextureWidth, LanbevoView.TextureHeight), Vector2.zero);
    var rt = renderImageObj.GetComponent<RectTransform>();
    rt.sizeDelta = view.TextureSize;

    CopyTexture = new Texture2D(view.TextureWidth, view.TextureHeight, TextureFormat.RGB24, false);
    CopyTexture.wrapMode = TextureWrapMode.Clamp;
    CopyTexture.filterMode = FilterMode.Point;
  }

  public IEnumerator WaitForSnapShot(Action<Texture2D> onSnapShot) {
    if (null == onSnapShot) {
      yield break;
    }

    bool request = true;
    Action callback = () => {
      if (request) {
        var renderTextureBackup = RenderTexture.active;
        try {
          RenderTexture.active = Camera.targetTexture;
          Camera.Render();
          CopyTexture.ReadPixels(new Rect(0f, 0f, CopyTexture.width, CopyTexture.height), 0, 0);
          CopyTexture.Apply();
          onSnapShot(CopyTexture);
        }
        finally {
          RenderTexture.active = renderTextureBackup;
          request = false;
        }
      }
    };
    LanbevoView.OnRenderComplete += callback;

    while (request) {
      yield return null;
    }

    LanbevoView.OnRenderComplete -= callback;
  }

  // 解放処理.
  public void Dispose() {
    UnityEngine.Object.Destroy(Camera.gameObject);
    UnityEngine.Object.Destroy(Canvas.gameObject);
    UnityEngine.Object.Destroy(RenderTexture);
    UnityEngine.Object.Destroy(CopyTexture);
  }

  public Camera Camera {
    get;
    private set;
  }
  public Canvas Canvas {
    get;
    private set;
  }
  public RenderTexture RenderTexture {
    get;
    private set;
  }
  private Texture2D CopyTexture {
    get;
    set;
  }

  private LANBEVOView LanbevoView {
    get;
    set;
  }
}

public abstract class ScraperBase : CustomYieldInstruction {

  public abstract IEnumerable<Color32> Product2Color();
  protected abstract IEnumerator Do();

  public ScraperBase(LANBEVOView view, Location centerLocation, int zoomLevel, double latiSideMeter, double longSideMeter) {
    LanbevoView = view;
    SideMeter = new Point<double>(latiSideMeter, longSideMeter);
    RequirePos = new LanbevoCameraPosition(centerLocation.latitude_, centerLocation.longitude_, zoomLevel);
    Observable.FromCoroutine(Do).Subscribe();
  }

  // 分割製図に使用するサイズ.
  public virtual Point<int> ProductSize {
    get {
      return EntireTextureSize;
    }
  }

  public Point<int> EntireTextureSize {
    get;
    protected set;
  }

  protected LANBEVOView LanbevoView {
    get;
    set;
  }

  public Location CenterLocation {
    get {
      return new Location(RequirePos.lat_, RequirePos.lng_);
    }
  }

  // 縦横のメートルでの長さ.
  public Point<double> SideMeter {
    get;
    set;
  }

  // 使用前のカメラの場所を保存しておく.
  public LanbevoCameraPosition RestorePos {
    get;
    protected set;
  }

  // マップの中心座標.
  public LanbevoCameraPosition RequirePos {
    get;
    private set;
  }

  public Texture2D GetScrapTexture() {
    var pix = Product2Color().ToArray();
    Texture2D ret = new Texture2D(EntireTextureSize.x_, EntireTextureSize.y_);
    ret.SetPixels32(pix);
    ret.Apply();
    return ret;
  }

  public Texture2D[,] GetScrapTextures(int oneTextureWidth, int oneTextureHeight) {
    var colors = Product2Color().ToArray();
    return ImageWorker.SplitTextures(colors, EntireTextureSize.x_, EntireTextureSize.y_, oneTextureWidth, oneTextureHeight);
  }

  public IEnumerable<Texture2D> IGetScrapTextures(int oneTextureWidth, int oneTextureHeight) {
    var colors = Product2Color().ToArray();
    return ImageWorker.ISplitTextures(colors, EntireTextureSize.x_, EntireTextureSize.y_, oneTextureWidth, oneTextureHeight);
  }

  public IEnumerator EntireTextureIndex2Location(IEnumerable<int> indices, Action<Location[]> onResult) {
    int offsetX = ((int)LanbevoView.TextureSize.x - EntireTextureSize.x_) / 2;
    int offsetY = ((int)LanbevoView.TextureSize.y - EntireTextureSize.y_) / 2;
    var screens = indices
      .Select(i => new LanbevoPoint(i % EntireTextureSize.x_ + offsetX, i / EntireTextureSize.x_ + offsetY)).ToArray();

    var cam = LanbevoView.GetCameraPosition();
    LanbevoView.SetCameraPosition(RequirePos);
    yield return null;
    yield return WaitToRenderComplete();
    var ret = LanbevoView.Screen2Location(screens);
    if (null != onResult) {
      onResult(ret);
    }
    LanbevoView.SetCameraPosition(cam);
    yield return WaitToRenderComplete();
  }

  protected IEnumerator WaitToRenderComplete() {
    yield return LanbevoView.RenderCompleteAsObservable().First().StartAsCoroutine();
  }
}

// ScrapBaseから抽象的な型を取得したり単一の色だけを取得する処理を実装.
public abstract class ScraperBase<T> : ScraperBase {

  public ScraperBase(LANBEVOView view, Location centerLocation, int zoomLevel, double latiSideMeter, double longSideMeter)
    : base(view, centerLocation, zoomLevel, latiSideMeter, longSideMeter) {
  }

  // 色から抽象的な型を取得する.
  protected abstract T ConvertFromColor(Color32 color);

  // 製図した結果(型付き).
  public T[] Product { get; protected set; }

  public abstract override IEnumerable<Color32> Product2Color();

  // 現在のズーム度を取得.
  private double ZoomLevel {
    get {
      return RequirePos.zoom_;
    }
  }

  // 取得が終わったか.
  public bool Finish {
    get;
    protected set;
  }

  protected virtual void OnSnapShot(Color32[] pixels, int row, int column, Point<int> productPointOnTile, Point<int> texMin, Point<int> texMax) {
    Point<int> tileSize = LanbevoView.TextureSize.ToPoint();
    Point<int> tileTopLeft = new Point<int>(column * tileSize.x_, row * tileSize.y_);
    foreach (int texIndexY in Enumerable.Range(texMin.y_, texMax.y_ - texMin.y_)) {
      int lineOffset = (texIndexY - tileTopLeft.y_) * tileSize.x_;
      int y = texIndexY - productPointOnTile.y_;
      int yOffset = y * ProductSize.x_;
      foreach (int texIndexX in Enumerable.Range(texMin.x_, texMax.x_ - texMin.x_)) {
        int x = texIndexX - productPointOnTile.x_;
        int indexFromTileTexture = lineOffset + (texIndexX - tileTopLeft.x_);
        int indexToOutput = yOffset + x;
        Product[indexToOutput] = ConvertFromColor(pixels[indexFromTileTexture]);
      }
    }
  }

  protected virtual IEnumerator Execute(Point<int> tileSize, Point<int> tileNum) {
    Vector2 halfTileNum = new Vector2(tileNum.x_ - 1, tileNum.y_ - 1) / 2f;
    Point<int> halfEntireTextureSize = new Point<int>(EntireTextureSize.x_ >> 1, EntireTextureSize.y_ >> 1);
    Point<int> halfEntireTileSize = new Point<int>(tileNum.x_ * tileSize.x_ >> 1, tileNum.y_ * tileSize.y_ >> 1);

    Product = new T[ProductSize.y_ * ProductSize.x_];

    Point<int> productPointOnTile = new Point<int>(halfEntireTileSize.x_ - halfEntireTextureSize.x_, halfEntireTileSize.y_ - halfEntireTextureSize.y_);

    using (var capture = new Capturer(LanbevoView)) {
      yield return null;

      foreach (int row in Enumerable.Range(0, tileNum.y_)) {
        float offsetRow = -row + halfTileNum.y;
        var tileY = row * tileSize.y_;
        foreach (int column in Enumerable.Range(0, tileNum.x_)) {
          float offsetColumn = column - halfTileNum.x;
          int tileX = column * tileSize.x_;
          var tilePos = new Point<int>(tileX, tileY);

          LanbevoView.NewLatLng(CenterLocation.latitude_, CenterLocation.longitude_);
          LanbevoView.ScrollBy((int)(tileSize.x_ * offsetColumn), (int)(tileSize.y_ * offsetRow));

          yield return capture.WaitForSnapShot((texture) => {
            var product_Tex_min = new Point<int>(Math.Max(tilePos.x_, productPointOnTile.x_), Math.Max(tilePos.y_, productPointOnTile.y_));
            var product_Tex_max = new Point<int>(Math.Min(tilePos.x_ + tileSize.x_, EntireTextureSize.x_ + productPointOnTile.x_), Math.Min(tilePos.y_ + tileSize.y_, EntireTextureSize.y_ + productPointOnTile.y_));
            OnSnapShot(texture.GetPixels32(), row, column, productPointOnTile, product_Tex_min, product_Tex_max);
          });
        }
      }
    }
  }

  protected override IEnumerator Do() {
    Finish = false;

    RestorePos = LanbevoView.GetCameraPosition();
    try {
      LanbevoView.SetCameraPosition(CenterLocation.latitude_, CenterLocation.longitude_, ZoomLevel, 0);
      yield return WaitToRenderComplete();

      Point<int> tileSize = LanbevoView.TextureSize.ToPoint();

      var center = CenterLocation;
      var screens = LanbevoView.Location2Screen(center.GetRectFromSideMeter(SideMeter.x_, SideMeter.y_));
      EntireTextureSize = new Point<int>(Math.Abs(screens[1].x_ - screens[0].x_), Math.Abs(screens[0].y_ - screens[1].y_));

      Point<int> tileNum = new Point<int>(
                               Mathf.CeilToInt(1f * EntireTextureSize.x_ / tileSize.x_),
                               Mathf.CeilToInt(1f * EntireTextureSize.y_ / tileSize.y_)
      );

      var lastTime = Time.realtimeSinceStartup;

      yield return Execute(tileSize, tileNum);

      LanbevoView.SetCameraPosition(CenterLocation.latitude_, CenterLocation.longitude_, ZoomLevel, 0);
      yield return WaitToRenderComplete();
    }
    finally {
      Finish = true;
    }

    yield return WaitToRenderComplete();
  }

  public override bool keepWaiting {
    get {
      return !Finish;
    }
  }
}

public class LANBEVOView : MonoBehaviour {

  const string dllName_ = "javabridge";

  /**
        * マップの状態を更新する処理

        * @method GetRenderEventFunc
        * @return GetRenderEventFunc関数のポインタ
        */
#if CALL_PLUGIN
  [DllImport(dllName_, EntryPoint = "GetRenderEventFunc")]
  static extern System.IntPtr GetRenderEventFunc();
#endif
  /**
        * マップ用のテクスチャを取得する
        *
        * @method GetOffscreenTexture
        * @return オフスクリーンテクスチャのID
        */
#if CALL_PLUGIN
  [DllImport(dllName_, EntryPoint = "GetOffscreenTexture")]
  static extern int GetOffscreenTexture();
#endif
  // マップクラスの処理を呼び出す.
#if CALL_PLUGIN
  [DllImport(dllName_, EntryPoint = "RequetChangeInitializeState"), Conditional("CALL_PLUGIN")]
  static extern void RequetChangeInitializeState(string noticeName, int width, int height, double lat, double lng, float zoomLevel);
  [DllImport(dllName_, EntryPoint = "RequetChangeRenderState"), Conditional("CALL_PLUGIN")]
  static extern void RequetChangeRenderState();
  [DllImport(dllName_, EntryPoint = "RequetNoneState"), Conditional("CALL_PLUGIN")]
  static extern void RequetNoneState();
  [DllImport(dllName_, EntryPoint = "RequestDestroyState"), Conditional("CALL_PLUGIN")]
  static extern void RequestDestroyState();
  [DllImport(dllName_, EntryPoint = "LANBEVONewLatLng"), Conditional("CALL_PLUGIN")]
  static extern void LANBEVONewLatLng(double lat, double lng);
  [DllImport(dllName_, EntryPoint = "LANBEVOScrollBy"), Conditional("CALL_PLUGIN")]
  static extern void LANBEVOScrollBy(float x, float y);
  [DllImport(dllName_, EntryPoint = "LANBEVOBearing"), Conditional("CALL_PLUGIN")]
  static extern void LANBEVOBearing(float degree);
  [DllImport(dllName_, EntryPoint = "LANBEVOZoomBy"), Conditional("CALL_PLUGIN")]
  static extern void LANBEVOZoomBy(double delta);
  [DllImport(dllName_, EntryPoint = "LANBEVOZoomTo"), Conditional("CALL_PLUGIN")]
  static extern void LANBEVOZoomTo(double value);
#endif
  [DllImport(dllName_, EntryPoint = "LANBEVORetinaScale")]
  static extern float LANBEVORetinaScale();
  [DllImport(dllName_, EntryPoint = "LANBEVOGetZoom")]
  static extern double LANBEVOGetZoom();
#if CALL_PLUGIN
  [DllImport(dllName_, EntryPoint = "LANBEVOSetCameraPosition"), Conditional("CALL_PLUGIN")]
  static extern void LANBEVOSetCameraPosition(double lat, double lng, double zoomLevel, float bearing);
  [DllImport(dllName_, EntryPoint = "LANBEVOGetCameraPosition", CallingConvention = CallingConvention.Cdecl)]
  static extern LanbevoCameraPosition LANBEVOGetCameraPosition();
  [DllImport(dllName_, EntryPoint = "LANBEVOLocation2Screen", CallingConvention = CallingConvention.Cdecl), Conditional("CALL_PLUGIN")]
  static extern void LANBEVOLocation2Screen(IntPtr dst, IntPtr src, int elementNum);
  [DllImport(dllName_, EntryPoint = "LANBEVOScreen2Location", CallingConvention = CallingConvention.Cdecl), Conditional("CALL_PLUGIN")]
  static extern void LANBEVOScreen2Location(IntPtr dst, IntPtr src, int elementNum);
  [DllImport(dllName_, EntryPoint = "LANBEVOClampZoom"), Conditional("CALL_PLUGIN")]
  static extern void LANBEVOClampZoom(double min, double max);
#endif
  [DllImport(dllName_, EntryPoint = "LANBEVOIsRenderComplete")]
  static extern bool LANBEVOIsRenderComplete();

  // 描画完了通知.
  public Action OnRenderComplete { get; set; }
  public IObservable<Unit> RenderCompleteAsObservable() { return renderCompleteSubject_.AsObservable(); }
  private Subject<Unit> renderCompleteSubject_ = new Subject<Unit>();

  // エラー通知
  public Action OnError { get; set; }
  public IObservable<Unit> OnErrorAsObservable { get { return onErrorSubject_.AsObservable(); } }
  private Subject<Unit> onErrorSubject_ = new Subject<Unit>();

  // 高解像度モニタの拡大率を取得する.
  static public float GetRetinaScale() {
    return LANBEVORetinaScale();
  }

  static public float GetViewportScale() {
    return viewportScale_;
  }

  public bool Ready {
    get;
    private set;
  }

  public System.Action<Texture2D> OnReadyHandle;

  public Texture2D TargetTexture {
    get;
    private set;
  }

  public Vector2 TextureSize {
    get;
    private set;
  }

  public int TextureWidth {
    get {
      return (int)TextureSize.x;
    }
  }

  public int TextureHeight {
    get {
      return (int)TextureSize.y;
    }
  }

  public Location StartCenterLocation {
    get;
    private set;
  }

  private Camera PreRenderCamera { get; set; }

  public void NewLatLng(double lat, double lng) {
    if (!Ready) return;
    LANBEVONewLatLng(lat, lng);
  }

  public void ScrollBy(float x, float y) {
    if (!Ready) return;
    LANBEVOScrollBy(x, y);
  }

  public void Bearing(float degree) {
    if (!Ready) return;
    LANBEVOBearing(degree);
  }

  public void ZoomBy(double delta) {
    if (!Ready) return;
    LANBEVOZoomBy(delta);
  }

  public void ZoomTo(double value) {
    if (!Ready) return;
    LANBEVOZoomTo(value);
  }

  public double GetZoom() {
    return Ready ? LANBEVOGetZoom() : 1.0;
  }

  public LanbevoCameraPosition GetCameraPosition() {
    var pos = new LanbevoCameraPosition();
    if (Ready) {
      pos = LANBEVOGetCameraPosition();
    }
    return pos;
  }

  public void RenderStart() {
    RequetChangeRenderState();
  }

  public void SetCameraPosition(double lat, double lng, double zoomLevel, float bearing) {
    LANBEVOSetCameraPosition(lat, lng, zoomLevel, bearing);
  }

  public void SetCameraPosition(LanbevoCameraPosition cam) {
    SetCameraPosition(cam.lat_, cam.lng_, cam.zoom_, cam.bearing_);
  }

  public void Location2Screen(LanbevoPoint[] dst, Location[] src) {
    if (Ready) {
      var dsth = GCHandle.Alloc(dst, GCHandleType.Pinned);
      var srch = GCHandle.Alloc(src, GCHandleType.Pinned);
      try {
        LANBEVOLocation2Screen(dsth.AddrOfPinnedObject(), srch.AddrOfPinnedObject(), dst.Length);
      }
      finally {
        dsth.Free();
        srch.Free();
      }
    }

    // 戻り値のY軸は、左上のy座標が小さくなる形式です.
    // 左下のy座標が小さく指定したいので、反転させておく.
    foreach (int i in Enumerable.Range(0, dst.Length)) {
      dst[i].y_ = (int)TextureSize.y - dst[i].y_;
    }
  }

  public LanbevoPoint[] Location2Screen(Location[] src) {
    if (src.Length == 0 || !Ready) {
      return new LanbevoPoint[0];
    }

    LanbevoPoint[] ret = new LanbevoPoint[src.Length];
    Location2Screen(ret, src);
    return ret;
  }

  public LanbevoPoint Location2Screen(Location src) {
    return Location2Screen(new Location[] { src })[0];
  }

  public Location Screen2Location(Vector2 screen) {
    return Screen2Location(new LanbevoPoint((int)screen.x, (int)screen.y));
  }

  public Location Screen2Location(LanbevoPoint screen) {
    return Screen2Location(new[] { screen })[0];
  }

  public Location[] Screen2Location(LanbevoPoint[] screens) {
    foreach (int i in Enumerable.Range(0, screens.Length)) {
      screens[i].y_ = (int)TextureSize.y - screens[i].y_;
    }
    var dst = new Location[screens.Length];
    if (Ready) {
      var dsth = GCHandle.Alloc(dst, GCHandleType.Pinned);
      var srch = GCHandle.Alloc(screens, GCHandleType.Pinned);
      try {
        LANBEVOScreen2Location(dsth.AddrOfPinnedObject(), srch.AddrOfPinnedObject(), dst.Length);
      }
      finally {
        dsth.Free();
        srch.Free();
      }
    }
    return dst;
  }

  public LanbevoPoint GetStartLocationScreen() {
    var ret = new LanbevoPoint();
    if (Ready) {
      ret = Location2Screen(StartCenterLocation);
    }
    return ret;
  }

  public void ClampZoom(double min, double max) {
    if (Ready) {
      LANBEVOClampZoom(min, max);
    }
  }

  public ScraperByte ScrapByte(Location centerLocation, int zoomLevel, double latiSideMeter, double longSideMeter) {
    ScraperByte ret = null;
    if (Ready && null != TargetTexture) {
      ret = new ScraperByte(this, centerLocation, zoomLevel, latiSideMeter, longSideMeter);
    }
    return ret;
  }

  public ScraperLong ScrapLong(Location centerLocation, int zoomLevel, double latiSideMeter, double longSideMeter) {
    ScraperLong ret = null;
    if (Ready && null != TargetTexture) {
      ret = new ScraperLong(this, centerLocation, zoomLevel, latiSideMeter, longSideMeter);
    }
    return ret;
  }

  public ScraperEnum ScrapEnum(Location centerLocation, int zoomLevel, double latiSideMeter, double longSideMeter) {
    if (!Ready || null == TargetTexture) { // 描画準備ができていないか描画ターゲット未指定.
      return null;
    }
    var ret = new ScraperEnum(this, centerLocation, zoomLevel, latiSideMeter, longSideMeter);
    return ret;
  }

  public ScraperColor ScrapColor(Location centerLocation, int zoomLevel, double latiSideMeter, double longSideMeter) {
    if (!Ready || null == TargetTexture) {
      return null;
    }
    var ret = new ScraperColor(this, centerLocation, zoomLevel, latiSideMeter, longSideMeter);
    return ret;
  }

  public IEnumerator Destroy() {
    destroy_ = false;
    Ready = false;
    TargetTexture.UpdateExternalTexture(IntPtr.Zero);
    RequestDestroyState();
    while (!destroy_) {
      yield return null;
    }
  }

  private void onCompletedDestroy(string value) {
    destroy_ = true;
  }

  static public LANBEVOView Added(Vector2 screenSize, GameObject target, Location center, float zoomLevel, Image targetImage = null, Camera preRenderCamera = null) {
    if (null == target) {
      throw new ArgumentNullException();
    }
    var ret = target.AddComponent<LANBEVOView>();
    ret.Init(screenSize, center, zoomLevel);
    if (null != targetImage) {
      ret.OnReadyHandle += (t) => {
        targetImage.sprite = Texture2DEx.CreateSprite(t, Vector2.one * 0.5f);
      };
    }
    ret.PreRenderCamera = preRenderCamera;
    return ret;
  }

  void OnCameraPreRender(Camera camera) {
    if (PreRenderCamera == camera) {
      Render();
    }
  }

  protected void Init(Vector2 screen, Location center, float zoomLevel) {
    RequetChangeInitializeState(name, (int)screen.x, (int)screen.y, center.latitude_, center.longitude_, zoomLevel);
    StartCenterLocation = center;
    TextureSize = screen;
  }

  protected virtual void OnEnable() {
    if (!Ready) return;
    RequetChangeRenderState();
  }

  protected virtual void OnDisable() {
    if (!Ready) return;
    RequetNoneState();
  }

  protected virtual void OnDestroy() {
    if (null != TargetTexture) {
      TargetTexture.UpdateExternalTexture(IntPtr.Zero);
    }
    RequestDestroyState();
    Camera.onPreRender -= OnCameraPreRender;
  }

  protected virtual void Awake() {
    Camera.onPreRender += OnCameraPreRender;
  }

  private void onReady(string param) {
    var tex = new IntPtr(GetOffscreenTexture());
    TargetTexture = Texture2D.CreateExternalTexture(
      (int)TextureSize.x, (int)TextureSize.y,
      TextureFormat.ARGB32, false, true, tex
    );
    // バグなのか、わざわざここで呼ばないとテクスチャの中身が空になっている事がある. 
    TargetTexture.UpdateExternalTexture(tex);

    Ready = true;
    if (enabled) {
      RequetChangeRenderState();
    }
    if (null != OnReadyHandle) {
      OnReadyHandle(TargetTexture);
    }
  }

  private void onErrorLoadMap() {
    if (null != OnError) {
      OnError();
    }

    onErrorSubject_.OnNext(Unit.Default);
  }

  public void Render() {
    var complete = false;
    GL.IssuePluginEvent(GetRenderEventFunc(), 0);
    complete = LANBEVOIsRenderComplete();
    if(complete) {
      renderCompleteSubject_.OnNext(Unit.Default);
      if (null != OnRenderComplete){
        OnRenderComplete();
      }
    }
  }

  bool destroy_;

  static private readonly float viewportScale_ = CameraUtility.GetViewportScale() / LANBEVOView.GetRetinaScale();

  override public string ToString() {
    var cam = GetCameraPosition();
    var start = GetStartLocationScreen();

    return string.Format("StartScreen = ({0},{1}), {2},{3}, {4}", start.x_, start.y_, cam.lat_, cam.lng_, cam.zoom_);
  }
}
