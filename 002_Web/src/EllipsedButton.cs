/*
 * Button that accepts taps only inside the ellipse inscribed in its sprite's texture rect,
 * measured in screen pixels around the button's position.
 */
using UnityEngine;
using UnityEngine.UI;

public class EllipsedButton : ExButton, ICanvasRaycastFilter {
  public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera) {
    //タップ位置カメラ位置をスクリーン座標変換
    Vector2 scale = new Vector2
    (
      Screen.width / CameraUtility.Width,
      Screen.height / CameraUtility.Height
    );

    //タッチ方向円の半径
    float radX = image.sprite.textureRect.width / 2f * scale.x;
    float radY = image.sprite.textureRect.height / 2f * scale.y;

    Vector3 pos = eventCamera.WorldToScreenPoint(transform.GetPos2D());

    //タッチ位置計算
    var dx = sp.x - pos.x;
    var dy = sp.y - pos.y;
    var px = dx;
    // Stretching dy by radX/radY turns the ellipse into a circle of radius radX. For example, radX
    // 100, radY 50, dx 50 and dy 40 give py 80, and 2500 + 6400 <= 10000 counts as a hit.
    var py = (radX /radY) * dy;

    if (px * px + py * py <= radX * radX) //円の内外にタッチ位置情報を含んでいる
    {
      return true;
    }
    return false;
  }
}
