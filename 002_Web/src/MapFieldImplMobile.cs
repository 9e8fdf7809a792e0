/*
 * Drives the map on mobile through a LANBEVO view: LoadMapImpl creates the view for a region and
 * waits until it is ready or reports an error. Every conversion then runs Location → LANBEVO
 * screen pixels → Unity screen → world through the map camera, and back the same way. Readiness
 * gates the conversions, which return zero or Location.null_ until the view and camera exist.
 * Camera changes go to the view, and the waiting variants yield until its next render-complete
 * signal. Candidate points come from scrapping the region into an image, scanning it in the
 * background and mapping pixel indices back to locations.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;

//========================================
// プラットフォームごとのマップ描画実装
// スマホのみで必要な処理を実装。
//========================================
public class MapFieldImplMobile : MapFieldImpl
{
  //==============================
  // キャッシュ
  //==============================
  CachedComponentFinder<UnityEngine.UI.Image> cachedImage_ = 
    new CachedComponentFinder<UnityEngine.UI.Image>(string.Empty);

  //==============================
  // プロパティ
  //==============================
  static Camera MapCamera { get { return MapBody.GetMapCamera(); } }
  // セットアップ完了判定
  protected override bool IsReadyImpl
  {
    get
    {
      // Ready needs the LANBEVO view to exist and finish its first load, and the map camera to exist,
      // because every conversion below goes through both.
      return LanbevoView != null && 
        LanbevoView.Ready && 
        MapCamera != null;
    }
  }
  // LANBEVO
  LANBEVOView LanbevoView { get; set; }
  // 描画に使用するImage
  UnityEngine.UI.Image CachedImage { get { return cachedImage_.GetComponentInChildren(transform); } }
  // 開始位置のワールド座標
  protected override Vector2 StartWorldPosImpl
  { 
    get 
    {
      // The start location comes back in LANBEVO screen pixels, so it passes through the same
      // screen-to-world step as any other point.
      var start = LanbevoView.GetStartLocationScreen();
      return ViewPoint2World(start);
    }
  }
  // Meter -> Unit座標変換係数
  protected override float Meter2WorldUnitCoef
  {
    get
    {
      return CalcMeter2WorldUnitCoef();
    }
  }
  /// <summary>
  /// Converts both play-region corners to world units and divides that extent by the region's size
  /// in meters per axis, which gives units per meter on each axis. The length of that vector is
  /// divided by √2, so equal axes give back one of them. For example, 0.5 and 0.5 give a length of
  /// about 0.707, and the result is 0.5. Before the map is ready both corners convert to zero, so
  /// the coefficient is zero.
  /// </summary>
  float CalcMeter2WorldUnitCoef()
  {
    var region = MapField.Instance.PlayRegion;
    var min = Location2Unit(region.LeftDown);
    var max = Location2Unit(region.RightUp);
    var regionSizeUnitXY = max - min;
    var regionSizeUnit2D = regionSizeUnitXY.ScaleRev( region.SizeMeter );
    var regionSizeUnit = regionSizeUnit2D.magnitude;
    var cornerLength = 1.4142f; // 対角線の長さなので1辺の√2倍の数値になっている
    return regionSizeUnit / cornerLength;
  }

  //==============================
  // Location <-> ワールド座標
  //==============================
  public override Vector2 Location2Unit( Location location )
  {
    // Before setup completes the caller gets the zero vector rather than a converted point.
    if (IsReady == false) return Vector2.zero;
    var screenPoint = LanbevoView.Location2Screen( location );
    return ViewPoint2World( screenPoint );
  }
  public override Location Unit2Location( Vector2 pos )
  {
    if (IsReady == false) return Location.null_;
    // This reverses Location2Unit: world to LANBEVO screen pixels first, then the view turns the
    // pixels into a location.
    var screenPoint = World2ViewPoint( pos );
    return LanbevoView.Screen2Location( screenPoint );
  }
  //==============================
  // [実装]読み込み、破棄
  //==============================
  protected override IEnumerator LoadMapImpl( PlayableRegion region )
  {
    // 初回の読み込みでなかった場合、いったん作ったのを削除
    if (LanbevoView != null)
    {
      // A second load removes the earlier view first, so only one LANBEVO object is ever live under
      // this component.
      Destroy(LanbevoView.gameObject);
      LanbevoView = null;
    }
    // The view is built from the game screen size, the region's center and initial zoom, the
    // cached child Image and the map camera.
    LanbevoView = LANBEVOView.Added( CameraUtility.GameScreenSize, 
      new GameObject("LANBEVO"), 
      region.Center, 
      region.InitZoom, 
      CachedImage,
      MapCamera);

    // 初期ロードに失敗したかどうか。
    var error = false;
    // OnError only sets a local flag, so a failed first load ends the wait below instead of
    // leaving it pending. The coroutine ends normally either way, and callers need IsReady to tell
    // the two cases apart.
    LanbevoView.OnError = () => { error = true; };
    // 初期ロードに失敗したか、初期ロード完了まで待つ
    yield return new WaitUntil(() => {
      return LanbevoView.Ready || error;
    });
  }
  public override IEnumerator UnloadMap()
  {
    if (LanbevoView != null)
    {
      yield return LanbevoView.Destroy();
    }
  }
  protected override IEnumerator ScrapTextureImpl( PlayableRegion region, Point<int> splitNum, System.Action<Texture2D> onFinish )
  {
    // プレイ領域対応にしている
    var scrap = LanbevoView.ScrapLong( region.Center, Param.MiniMapZoomForMulti, region.SizeMeter.y, region.SizeMeter.x );
    // The scrap is yielded as a coroutine step, so the texture is read only after scrapping
    // finishes.
    yield return scrap;
    onFinish?.Invoke( scrap.GetScrapTexture() );
  }
  // 画像から候補点取得
  protected override IEnumerator GetCandidateFromPictureImpl( PlayableRegion region, Ref<CandidatePointDataSet> refCandidates )
  {
    // 読み込み完了を確認して
    yield return new WaitUntil(()=> IsReadyImpl);
    var scrap = LanbevoView.ScrapEnum( region.Center, 16, region.SizeMeter.y, region.SizeMeter.x );
    // A null scrap ends the coroutine without setting refCandidates, which keeps whatever value it
    // already held.
    if (scrap == null) yield break;
    yield return scrap;

    if (scrap.Product == null) {
      // productがなくなった場合はnoDataで正常終了したと解釈する
      refCandidates.Set(new CandidatePointDataSet( new List<Location>(), null ));
      yield break;
    }
    
    List<int> candidateIndices = new List<int>();
    // 候補点は20mおきに取得
    // ZDCに必要な情報が完成しないと実行できない処理
    var pixelInterval = Mathf.FloorToInt( (float)( scrap.EntireTextureSize.x_ / scrap.SideMeter.x_ * 20.0 ) );
    // pixelInterval is the texture's pixels per meter times 20, floored. For example, a 2000-pixel
    // texture spanning 1000 m gives 40. Observable.Start runs FindCandidates on a UniRx background
    // scheduler, and the coroutine resumes with the index list.
    yield return Observable.Start( () => PictureWork.FindCandidates(scrap.Product, scrap.EntireTextureSize.x_, scrap.EntireTextureSize.y_, pixelInterval) ).StartAsCoroutine(
      c => { candidateIndices = c; } );

    List<Location> candidateLocations = new List<Location>();
    // Indices are flat pixel positions in the whole scrapped texture, and the scrap turns them
    // into locations asynchronously. candidateLocations stays empty if the callback never runs.
    yield return scrap.EntireTextureIndex2Location( candidateIndices, ret => candidateLocations = ret.ToList() );

    // Indexをカメラ位置を戻しておく
    LanbevoView.SetCameraPosition( scrap.RestorePos );
    yield return null;  // SetCameraPositionの一歩待つ必要がある

    // 描画が完了するのをまつ
    yield return LanbevoView.RenderCompleteAsObservable().First().StartAsCoroutine();
    // refCandidates is set only after the camera is restored and redrawn, so a caller polling it
    // also gets the restored view.
    refCandidates.Set( new CandidatePointDataSet( candidateLocations, null ));
  }

  //==============================
  // [実装]地図終了
  //==============================
  public override void DestroyMap()
  {
    if (LanbevoView != null)
    {
      Destroy(LanbevoView.gameObject);
    }
  }

  //==============================
  // [実装]更新
  //==============================
  // カメラ情報を適用する
  protected override void ApplyUpdateCamera( LanbevoCameraPosition updateCamera )
  {
    // Camera updates that arrive before setup completes are dropped, not queued.
    if (IsReady)
    {
      // ZDCに渡して実装
      LanbevoView.SetCameraPosition( updateCamera );
    }
  }

  //==============================
  // [実装]情報取得
  //==============================
  public override MapFieldOperator GetOperator()
  {
    // The Image's sprite is read at call time, together with the current view.
    return new MapFieldMobileOperator( CachedImage.sprite, LanbevoView );
  }

  //==============================
  // [実装]カメラ設定
  //==============================
  // 指定したカメラ位置に設定
  // 描画を待機する
  protected override IEnumerator WaitForSetCameraPosition( LanbevoCameraPosition cameraPos )
  {
    // もし他のオブジェクトでカメラの移動が遅い場合は待ってから動くようにしたいので。。。
    yield return new WaitForEndOfFrame();
    // Unlike ApplyUpdateCamera, this line sets the camera without checking readiness.
    LanbevoView.SetCameraPosition( cameraPos );
    // 描画が完了するのをまつ
    // 値を１つだけほしい
    yield return LanbevoView.RenderCompleteAsObservable().FirstOrDefault().StartAsCoroutine();
  }

  //==============================
  // 関数
  //==============================
  // 座標変換
  // Unityのスクリーン -> ZDCのスクリーン変換を間に挟んで変換を行う。
  // Unityのスクリーン左下を原点にして表示しているので原点から離れたところにあったりするので、
  // 一致する位置をとる必要がある。
  Vector2 ViewPoint2World( LanbevoPoint screen )
  {
    // LANBEVO screen coordinates start at the game area's lower-left corner, not at the Unity screen
    // origin, so that offset is added before unprojecting.
    return MapCamera.ScreenToWorldPoint( CameraUtility.GameScreenLB + new Vector2( screen.x_, screen.y_ ) ); // LANBEVO → Unityスクリーン → ワールド座標変換
  }
  /// <summary>
  /// Inverse of ViewPoint2World: projects to Unity screen pixels and removes the game-area offset.
  /// The projected z is dropped.
  /// </summary>
  Vector2 World2ViewPoint( Vector2 pos )
  {
    return (Vector2)MapCamera.WorldToScreenPoint( pos ) - CameraUtility.GameScreenLB;               // ワールド → Unity → ZDCスクリーン座標変換
  }

  //========================================
  // 追加処理
  //========================================
  // MapFieldImplMobileの追加
  public static MapFieldImpl AddMobileComponent( Transform mapFieldParent )
  {
    // MapInputを取得し、dragのやりとりをする
    var mapInput = mapFieldParent.Find("MapInput");
    // Find looks for a direct child named MapInput, and this line throws if there is none.
    mapInput.gameObject.AddComponent<MapInputMobile>();
    
    return ResourceLoader.LoadAndInstantiate<MapFieldImplMobile>( "MapFieldImplMobile", ResourceLoader.DataFolder.MapField, mapFieldParent, false, false );
  }
}
