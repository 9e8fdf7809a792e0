/*
 * Covers the parts of the display outside the game screen with two margin panels, either above and
 * below it or to its left and right. OnAwake finds the margin camera and the two panels under this
 * object, sizes the camera, and sets the canvas reference resolution to the display's pixel size.
 * Start then compares aspect ratios and places the panels in those units. Both steps read the
 * display chosen by the camera's targetDisplay.
 */
using UnityEngine;
using UnityEngine.UI;

public class AspectMarginComponent : SingletonBehaviour<AspectMarginComponent> {
  private RectTransform panel1_;
  private RectTransform panel2_;
  private Camera camera_;
  private int width_;
  private int height_;

  protected override void OnAwake() {
    base.OnAwake();
    camera_ = transform.Find("MarginCamera").GetComponent<Camera>();
    panel1_ = transform.Find("MarginCanvas/MarginPanel1") as RectTransform;
    panel2_ = transform.Find("MarginCanvas/MarginPanel2") as RectTransform;

    camera_.orthographicSize = CameraFitter.OrthographicSize();

    int displayIdx = camera_.targetDisplay;
    var display = Display.displays[displayIdx];
    var scaler = transform.Find("MarginCanvas").GetComponent<CanvasScaler>();
    scaler.referenceResolution = new Vector2(display.systemWidth, display.systemHeight);
  }

  void Start() {
    int displayIdx = camera_.targetDisplay;
    var display = Display.displays[displayIdx];
    float displayRatio = (float)display.systemWidth / display.systemHeight;
    float gameScreenRatio = CameraUtility.GameScreenWidth / CameraUtility.GameScreenHeight;
    width_ = display.systemWidth;
    height_ = display.systemHeight;
    panel1_.localScale = Vector3.one;
    panel2_.localScale = Vector3.one;

    // When the game screen is at least as wide for its height as the display, the spare space is
    // vertical, so the bars go top and bottom; otherwise they go at the sides.
    if (gameScreenRatio >= displayRatio) {
      SetPortraitMargin();
    }
    else {
      SetLandscapeMargin();
    }
  }

  void Update() {
  }

  private void SetPortraitMargin() {
    float width = width_;
    // Example: a display height of 2400 and a game height of 1920 give two bars of (2400 - 1920) *
    // 0.5 = 240 each. They are centred at ±(1920 + 240) * 0.5 = ±1080, just outside the game
    // area's edge at ±960.
    float height = (height_ - CameraUtility.GameScreenHeight) * 0.5f;
    float pos = (CameraUtility.GameScreenHeight + height) * 0.5f;

    panel1_.localPosition = new Vector3(0f, -pos, 0f);
    panel1_.sizeDelta = new Vector2(width, height);
    panel2_.localPosition = new Vector3(0f, pos, 0f);
    panel2_.sizeDelta = new Vector2(width, height);
  }

  private void SetLandscapeMargin() {
    float width = (width_ - CameraUtility.GameScreenWidth) * 0.5f;
    float height = height_;
    float pos = (CameraUtility.GameScreenWidth + width) * 0.5f;

    panel1_.localPosition = new Vector3(-pos, 0f, 0f);
    panel1_.sizeDelta = new Vector2(width, height);
    panel2_.localPosition = new Vector3(pos, 0f, 0f);
    panel2_.sizeDelta = new Vector2(width, height);
  }
}
