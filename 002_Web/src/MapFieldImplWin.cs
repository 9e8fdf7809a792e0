/*
 * Stands in for the map in the PC editor with a fixed image under a Content RectTransform whose
 * extent in meters comes from a MapDebugWinParameter. A location maps linearly onto that image
 * with the image center at zero, is converted to units, rotated by the bearing, scaled by the zoom
 * ratio against the captured zoom, and shifted by Content's position. ApplyUpdateCamera scales,
 * rotates and offsets Content so that the camera target sits at Content's anchored position.
 * Loading does nothing, and candidate points come from bit data held by the parameter object.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

//========================================
// プラットフォームごとのマップ描画実装
// PCエディタ上での動作のみ、のみで必要な処理を実装。
//========================================
public class MapFieldImplWin : MapFieldImpl
{
  //==============================
  // キャッシュ
  //==============================
  CachedComponentFinder<RectTransform> cachedMapContents_ = new CachedComponentFinder<RectTransform>("Content");

  //==============================
  // プロパティ
  //==============================
  // 制作用パラメータ
  MapDebugWinParameter DebugParam { get; set; }
  /// <summary>
  /// Every conversion below reads this sizeDelta as the full image size in pixels.
  /// </summary>
  RectTransform MapContents { get { return cachedMapContents_.GetComponent(transform); } }
  // 読み込み画像の大きさ
  // 今回の仕様では、常に解放済みの縮尺として振る舞うため、解放縮尺に対する比率を取得する必要がある。
  float CaptureImageScale { get { return GetCaptureImageScale( CurrentCamera.zoom_ ); } }
  // 開始位置のワールド座標
  protected override Vector2 StartWorldPosImpl { get { return MapContents.GetPos2D(); } }
  // セットアップ完了判定
  protected override bool IsReadyImpl
  {
    get
    {
      // Ready as soon as MapField has a play region, because nothing needs loading.
      return PlayRegion != null;
    }
  }
  // Meter -> Unit座標変換係数
  protected override float Meter2WorldUnitCoef
  {
    get
    {
      // canvasのスケールが1倍の時マップ画像のサイズが幅1853ピクセルになるように制作しているので次の計算式が成り立つ。
      var basePixel = MapContents.sizeDelta.x / CanvasExtensions.PixelPerUnit;
      // This is units per meter at the captured zoom. For example, a 3706-pixel Content at 100
      // pixels per unit over 2500 m gives 37.06 / 2500 ≈ 0.0148. That value is then multiplied by
      // the current zoom ratio.
      var ratio = basePixel / DebugParam.sizeMeter_.x;
      return ratio * CaptureImageScale;
    }
  }
  // プレイ可能範囲
  public PlayableRegion PlayRegion
  {
    get { return MapField.Instance.PlayRegion; }
  }

  //==============================
  // 地図操作
  //==============================
  // 初期地図から見た縮尺比率を取得
  float GetCaptureImageScale( double targetZoom )
  {
    // 初期の縮尺値から現在の縮尺値の比率を比較
    return LanbevoUtil.CalcZoom2Scale( LanbevoUtil.CalcScale2Zoom( DebugParam.capturedZoom_, CameraUtility.ViewportScale ), (float)targetZoom );
  }

  //==============================
  // Location <-> ワールド座標
  //==============================
  // ２次元平面にMapを広げた時の座標に変換
  Vector2 Location2Pixel( Location location )
  {
    // meters is the offset from the image's minimum corner. Dividing by the image size in meters
    // gives 0..1 inside the image, and subtracting 0.5 centers it. The image center becomes (0,0)
    // and the corners become ± half of sizeDelta.
    var meters = DebugParam.Min.DistanceToLocation( location );
    var x = ( meters.x / DebugParam.sizeMeter_.x ) - 0.5f; // 半分ずらす
    var y = ( meters.y / DebugParam.sizeMeter_.y ) - 0.5f; // 半分ずらす
    return new Vector2( x * MapContents.sizeDelta.x, y * MapContents.sizeDelta.y);
  }
  // ２次元平面にMapを広げた時の座標をLocationに変換
  Location Pixel2Location( Vector2 pixel )
  {
    // Inverse of Location2Pixel: adding half the size moves the origin back to the minimum corner
    // before pixels are scaled to meters.
    var pos = pixel + MapContents.sizeDelta / 2f; // anchorを左下にずらす
    // 1ピクセルが何メートルか
    var meters = Vector2.Scale( pos, DebugParam.sizeMeter_.ScaleRev( MapContents.sizeDelta ) );
    return DebugParam.Min.MovedMeterLocation( meters );
  }

  // Location → ローカルスケール単位に変換
  Vector2 Location2LocalUnit( Location location )
  {
    var self = Location2Pixel( location );
    var center = Location2Pixel( DebugParam.Center );
    // The result is relative to DebugParam.Center, so that location maps to zero even when it is
    // not the image center.
    return ( self - center ) / CanvasExtensions.PixelPerUnit;
  }
  // ローカルスケール単位 → Location座標に変換
  Location LocalUnit2Location( Vector2 localUnit )
  {
    var diff = localUnit * CanvasExtensions.PixelPerUnit;
    var center = Location2Pixel( DebugParam.Center );
    return Pixel2Location( center + diff );
  }

  // ワールド座標[Unity]変換
  public override Vector2 Location2Unit( Location location )
  {
    var pos = Location2LocalUnit( location );
    // The order is rotate in unscaled local units, then scale by the zoom ratio, then translate by
    // the start position. Unit2Location undoes these steps in reverse order.
    pos = pos.Rotate( Bearing ) * CaptureImageScale + StartWorldPos;
    return pos;
  }
  public override Location Unit2Location( Vector2 pos )
  {
    // ローカルスケールに落とし込む
    var localUnit = ( ( pos - StartWorldPos ) / CaptureImageScale ).Rotate( -Bearing );
    return LocalUnit2Location( localUnit );
  }

  //==============================
  // [実装]読み込み
  //==============================
  protected override IEnumerator LoadMapImpl( PlayableRegion region )
  {
    yield break;
  }

  // 画像から候補点取得
  protected override IEnumerator GetCandidateFromPictureImpl( PlayableRegion region, Ref<CandidatePointDataSet> refCandidates )
  {
    // 候補点は20mおきに取得
    var pixelInterval = Mathf.CeilToInt( 20f * MapContents.sizeDelta.x / DebugParam.sizeMeter_.x );

    // pixelInterval above is pixels per 20 m, rounded up: 3706 pixels over 2500 m gives
    // ceil(29.648) = 30. The sizes are truncated to whole pixels because they serve as the width
    // of the flat index.
    int w = (int)MapContents.sizeDelta.x;
    int h = (int)MapContents.sizeDelta.y;
    ulong[] unlockImage;
    var candidateIndex = DebugParam.FindCandidates(w,h,pixelInterval,out unlockImage);

    // Indexから座標への変換を作成
    var pixelToMeterCoef = DebugParam.sizeMeter_.ScaleRev( MapContents.sizeDelta );
    // ２次元上での度の位置かに使う。
    var locations = candidateIndex.Select( c => ImageWorker.Index2Point( c, w ).ToVector2() ).Select( t => region.Min.MovedMeterLocation( Vector2.Scale( t, pixelToMeterCoef ) ) ).Where( l => region.Contain( l ) ).ToList();
    // Each index becomes an (x, y) pixel, then meters through the meters-per-pixel ratio, then a
    // location offset from region.Min. Points outside the region are dropped, so the list can be
    // empty.
    refCandidates.Set( new CandidatePointDataSet( locations, null ) );
    yield break;
  }

  //==============================
  // [実装]地図終了
  //==============================
  public override IEnumerator UnloadMap()
  {
    yield break;
  }

  //==============================
  // [実装]キャプチャ情報
  //==============================
  protected override IEnumerator ScrapTextureImpl( PlayableRegion region, Point<int> splitNum, System.Action<Texture2D> onFinish )
  {
    onFinish?.Invoke( DebugParam.ScrapTexture );
    yield break;
  }

  //==============================
  // [実装]地図終了
  //==============================
  public override void DestroyMap()
  {
  }

  //==============================
  // [実装]情報取得
  //==============================
  public override MapFieldOperator GetOperator()
  {
    return new MapFieldWinOperator();
  }

  //==============================
  // [実装]カメラ設定
  //==============================
  // 指定したカメラ位置に設定
  // 描画を待機する
  protected override IEnumerator WaitForSetCameraPosition( LanbevoCameraPosition cameraPos )
  {
    // Applies at once and waits one frame, because no render signal exists to wait for.
    ApplyUpdateCamera( cameraPos );
    yield return null;
  }

  //==============================
  // 地図描画
  //==============================
  // 直接MapFieldから値が変更されたときの用意。
  protected override void ApplyUpdateCamera( LanbevoCameraPosition updateCamera )
  {
    // カメラの倍率に合わせて、解放した画像の大きさをMapContentsに設定
    var conditionedScale = GetCaptureImageScale( updateCamera.zoom_ );
    // moveDiff is the target's pixel offset from DebugParam.Center on the unscaled image.
    var moveDiff = Location2LocalUnit( updateCamera.TargetLocation ) * CanvasExtensions.PixelPerUnit;

    MapContents.SetLocalScale2D( Vector2.one * conditionedScale );
    MapContents.localEulerAngles = Vector3.forward * updateCamera.bearing_;
    // Content is scaled and rotated, so its offset is the target's pixel offset rotated by the
    // same bearing, scaled by the same ratio and negated. That puts the target at Content's
    // anchored position.
    MapContents.anchoredPosition = -( moveDiff.Rotate( updateCamera.bearing_ ) ) * conditionedScale;
  }

  //==============================
  // 処理
  //==============================
  void Awake()
  {
    // スークリプタブルオブジェクトのデータから情報を取得
    DebugParam = Load<MapDebugWinParameter>( "Debug/Map/FieldImplWin/MapDebugWinParameter" );
    // 無い時は仮のパラメータを作成する
    if (DebugParam == null)
    {
      // Load returns null for every path, so this branch runs each time and yields a blank
      // parameter sized 2500 m on each side.
      DebugParam = ScriptableObject.CreateInstance<MapDebugWinParameter>();
      DebugParam.sizeMeter_ = Vector2.one * 2500f;
    }
  }
  protected override void Start()
  {
    base.Start();
  }

  //==============================
  // テスト
  //==============================
  // 取得したスクラップ画像の確認
  [System.Diagnostics.Conditional( "TL_DEBUG_" )]
  void SET_SCRAP_TEXTURE( PlayableRegion region, Vector2 sizeMeter, Texture2D texture )
  {
    // 地図リージョンの大きさに合わせてきる
    // スクラップ時のちぢみ値
    var modifiedSize = region.SizeMeter.ScaleRev( sizeMeter );
    // Modifiedは小さくなるので
    var scrapOffsetRatio = ( ( Vector2.one - modifiedSize ) / 2 );
    // modifiedSize is the region's size as a fraction of the scrapped size, and the crop is
    // centered. For example, a fraction of 0.8 of a 1000-pixel texture starts at 100 and is 800
    // wide. Calls compile away unless TL_DEBUG_ is defined.
    var modifiedOffset = Vector2.Scale( scrapOffsetRatio, texture.GetSizeOrDefault() );
    var modifiedCutSize = Vector2.Scale( modifiedSize, texture.GetSizeOrDefault() );
    var modifiedTexture = ImageWorker.GetPartTexture( texture, (int)modifiedOffset.x, (int)modifiedOffset.y, (int)modifiedCutSize.x, (int)modifiedCutSize.y );
    if (modifiedTexture != null)
    {
      // 画像として変換
      MapDebugScrapImage.SET_SCRAP_TEXTURE( modifiedTexture.GetPixels32().ToArray(), modifiedTexture.GetSizeOrDefault().ToPoint() );
      // The cropped copy is destroyed once its pixels are handed off.
      Destroy( modifiedTexture );
    }
  }
  // スクラップ画面から立ち入れるかどうかのビットを把握
  [System.Diagnostics.Conditional( "TL_DEBUG_" )]
  void SET_SCRAP_TEXTURE( PlayableRegion region, Vector2 sizeMeter, ulong[] bits, Point<int> textureSize )
  {
    Color32[] textureColor = PictureWork.Bit2Color( bits, textureSize.x_, b => b ? Color32Ex.green_ : Color32Ex.black_ );
    textureColor = PictureWork.ExpandColor( textureColor, textureSize.x_, Color32Ex.green_ );
    textureColor = PictureWork.ExpandColor( textureColor, textureSize.x_, Color32Ex.green_ );

    var texture = new Texture2D( textureSize.x_, textureSize.y_ );
    texture.SetPixels32( textureColor );
    texture.filterMode = FilterMode.Point;
    texture.Apply();
  }

  // 見つかったインデックスが全部適切な間隔を持ってるかどうかチェック
  [System.Diagnostics.Conditional( "TL_DEBUG_" )]
  void PIXEL_INTERVAL_CHECK( List<int> candidateIndex, int pixelInterval, int width )
  {
    // 1番近い物を探して、width以内ならOKとする
    for (int i = 0; i < candidateIndex.Count; ++i)
    {
      var nearestIndex = width;
      var nearestIndex_i = -1;

      var point_i = ImageWorker.Index2Point( candidateIndex[i], width );
      for (int j = 0; j < candidateIndex.Count; ++j)
      {
        if (i == j) continue;

        var point_j = ImageWorker.Index2Point( candidateIndex[j], width );
        var diff_x = Mathf.Abs( point_i.x_ - point_j.x_ );
        var diff_y = Mathf.Abs( point_i.y_ - point_j.y_ );
        // diff is the larger of the x and y pixel gaps between two candidates.
        var diff = Mathf.Max( diff_x, diff_y );
        if (diff_x < pixelInterval && diff_y < pixelInterval)
        {

        }

        if (diff < nearestIndex)
        {
          nearestIndex = diff;
          nearestIndex_i = j;
        }
      }

      if (nearestIndex > pixelInterval * 2)
      {
        // 2倍ある
      }
    }
  }

  /// <summary>
  /// Compiles away unless TL_DEBUG_ is defined. Pixels within the tolerance given to Equal24 of the
  /// road color become set bits.
  /// </summary>
  [System.Diagnostics.Conditional( "TL_DEBUG_" )]
  void CREATE_ROAD_BITS()
  {
    // 既にビットデータを持っている場合は何もしない
    if (DebugParam.HasBitData) return;

    var textures = new List<Texture2D>();

    foreach (var trans in MapContents.transform.GetChildren())
    {
      var image = trans.GetComponent<UnityEngine.UI.Image>();
      var texture = image.sprite.texture;
      if (texture == null) continue;
      textures.Add( texture );
    }
    
    // 合成して４枚取り出して色配列に変換して、新しい配列を作る
    var merged = ImageWorker.MergeTexture( textures.ToArray(), 2 );
    // １チャンネルだけのビットデータ配列の作る
    DebugParam.SetBits(PictureWork.Color2Bit( merged.GetPixels32(), merged.width, c => Color32Ex.Equal24( c, ScraperLong.roadColor_, 20 ) ));
  }

  //========================================
  // 追加処理
  //========================================
  // MapFieldImplWinの追加
  public static MapFieldImplWin AddWinComponent( Transform mapFieldParent )
  {
    // MapInputを取得し、dragのやりとりをする
    var mapInput = mapFieldParent.Find("MapInput");
    // イベントを別に受け取るスクリプトをミニマップに追加
    mapInput.gameObject.AddComponent<MapInputWin>();

    // Load returns null, so this call returns null too and the layout below is built by hand.
    var impl = LoadAndInstantiate<MapFieldImplWin>( "Debug/Map/FieldImplWin/MapFieldImplWin", mapFieldParent, false, false );
    if (impl == null)
    {
      // 制作用の見た目が無い場合は良しなにする
      // 制作用の情報なので決め打ち。
      var implObj = GameObjectEx.NewGameObject( "MapFieldImplWin", mapFieldParent, false, typeof( RectTransform ) );
      var content = GameObjectEx.NewGameObject( "Content", implObj.transform, false, typeof( GridLayoutGroup ), typeof( ContentSizeFitter ) );
      var group = content.GetComponent<GridLayoutGroup>();
      // Four 1853-pixel cells in two fixed columns form a 2×2 grid, and the fitter sizes Content
      // to it. After layout, sizeDelta is 3706×3706.
      group.cellSize = Vector2.one * 1853f;
      group.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
      group.constraintCount = 2;
      var fitter = content.GetComponent<ContentSizeFitter>();
      fitter.horizontalFit = ContentSizeFitter.FitMode.PreferredSize;
      fitter.verticalFit = ContentSizeFitter.FitMode.PreferredSize;
      foreach (var i in Enumerable.Range( 0, 4 ))
      {
        var image = GameObjectEx.NewGameObject( "Image" + i, content.transform, false, typeof( Image ) );
      }

      // The component is added after Content exists, so its cached lookup of the child named
      // Content succeeds.
      impl = implObj.AddComponent<MapFieldImplWin>();
    }
    return impl;
  }

  // データがなくてもうまいこと動くように。
  // 制作用のデータを読み込む
  static T Load<T>( string path ) where T : UnityEngine.Object
  {
    return null;
  }

  // データがなくてもうまいこと動くように。
  static T LoadAndInstantiate<T>( string path, Transform parent, bool instantiateInWorldSpace = true, bool removeCloneSuffix = false ) where T : UnityEngine.Object
  {
    var resource = Load<T>( path );
    if (resource == null)
    {
      return null;
    }
    return resource.Instantiate<T>( parent, instantiateInWorldSpace, removeCloneSuffix );
  }
}
