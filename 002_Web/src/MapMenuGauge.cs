/*
 * Drives the purify button's four layered bars and its spinning jewel from the quest's purify
 * point. Update applies a drop to all bars at once, but a rise moves only the fog bar. A coroutine
 * on the button then notices that the fog bar is ahead of the current bar. It carries the rise
 * through the convert bar to the current and light bars, with a jewel spin.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class MapMenuGauge
{
    private GradualBar fogGauge_;
    private GradualBar convertGauge_;
    private GradualBar currentGauge_;
    private GradualBar lightGauge_;
    private Animator convertAnimator_;
    private RectTransform jewel_;
    private Interp interp_ = new Interp(0f, Interp.Type.EaseOut);
    private const float ConvertWaitTime = 1.5f;
    private const float JewelRadianSpeedMax = 1080f;
    private const float JewelRadianStartSecond = 0.5f;
    private const float JewelRadianEndSecond = 2.5f;
    private IEnumerator routine_;

    public MapMenuGauge(Transform parent)
    {
        Button = parent.Find("BtnPurify").GetComponent<Button>();
        fogGauge_ = parent.Find("BtnPurify/Normal/BarFog").GetComponent<GradualBar>();
        convertGauge_ = parent.Find("BtnPurify/Normal/BarFogConvert").GetComponent<GradualBar>();
        currentGauge_ = parent.Find("BtnPurify/Normal/BarStamina").GetComponent<GradualBar>();
        lightGauge_ = parent.Find("BtnPurify/Normal/BarLight").GetComponent<GradualBar>();
        convertAnimator_ = convertGauge_.GetComponent<Animator>();
        jewel_ = parent.Find("BtnPurify/Normal/Jewel").GetComponent<RectTransform>();

        var max = MapBody.Parameter.N(100, (p) => p.MaxPurifyPoint);
        var purify = GameData.PurifyPoint;

        fogGauge_.Initialize(purify, max, Interp.Type.EaseOut, false);
        convertGauge_.Initialize(purify, max, Interp.Type.EaseOut, false);
        currentGauge_.Initialize(purify, max, Interp.Type.EaseOut, false);
        lightGauge_.Initialize(purify, max, Interp.Type.EaseOut, false);

        routine_ = UpdateGauge();
        Button.StartCoroutine(routine_);
    }

    public Button Button { get; private set; }
    private QuestGameData GameData { get { return SingletonBehaviour<MapBody>.Instance.GameData; } }

    public void OnEnable()
    {
        if (routine_ != null)
        {
            Button.StartCoroutine(routine_);
        }
    }

    public void Update()
    {
        if (fogGauge_.DestValue > GameData.PurifyPoint)
        {
            fogGauge_.SetAnimValue(GameData.PurifyPoint);
            currentGauge_.SetAnimValue(GameData.PurifyPoint);
            lightGauge_.SetAnimValue(GameData.PurifyPoint);
            convertGauge_.Value = GameData.PurifyPoint;
        }
        else
        {
            fogGauge_.SetAnimValue(GameData.PurifyPoint);
        }

        interp_.Update();

        var eulerAngles = jewel_.eulerAngles;
        // The interpolated value is added per unscaled second to the z angle. The peak of 1080
        // gives three full turns a second, and the spin keeps going while time is scaled or
        // paused.
        eulerAngles.z += interp_.Value * Time.unscaledDeltaTime;

        jewel_.eulerAngles = eulerAngles;
    }

    private IEnumerator UpdateGauge()
    {
        while (true)
        {
            // Sleeps while the fog target is not above the current target. For example, with the
            // current bar at 40, a rise of the point to 55 wakes it.
            yield return new WaitWhile(() => fogGauge_.DestValue <= currentGauge_.DestValue);

            interp_.SetAnimValue(JewelRadianSpeedMax);
            interp_.AnimationSec = JewelRadianStartSecond;
            yield return new WaitForSeconds(ConvertWaitTime);

            // After the 1.5 s wait, the convert bar jumps to the fog target, and the spin then
            // eases to zero over 2.5 s while Convert plays. Current and light then animate to that
            // value, for example 55, which puts the loop back to sleep.
            convertGauge_.Value = fogGauge_.DestValue;

            interp_.SetAnimValue(0f);
            interp_.AnimationSec = JewelRadianEndSecond;

            yield return convertAnimator_.PlayUpdate("Convert");

            currentGauge_.SetAnimValue(convertGauge_.Value);
            lightGauge_.SetAnimValue(convertGauge_.Value);
        }
    }
}
