/*
 * Tracks one guide target, an action point, for one player. It places a flag on the point's icon
 * and, for the local player, an edge arrow with a distance readout. The target clears itself once
 * its action data reports finished, and all guide checks go through IsValidGuide.
 * SetGuideActionPoint sets or clears the target. One of the Update overloads runs each frame to
 * keep the flag and arrow in step and to play the flag's Out once the target is gone.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MapGuide
{
    private Transform flagTransform_;
    private Transform arrowTransform_;
    private CachedComponentFinder<Animator> cachedFlagAnimator_ = new CachedComponentFinder<Animator>(string.Empty);
    private CachedComponentFinder<Image> cachedFlagImage_ = new CachedComponentFinder<Image>("FlagGroup/Flag");
    private CachedComponentFinder<Transform> cachedArrowObject_ = new CachedComponentFinder<Transform>(string.Empty);
    private CachedComponentFinder<Transform> cachedArrow_ = new CachedComponentFinder<Transform>("ArrowGroup");
    private CachedComponentFinder<TextMeshProUGUI> cachedMeterValue_ = new CachedComponentFinder<TextMeshProUGUI>("DistanceGroup/ValGroup/Val");

    public MapGuide(Transform flagTransform, Transform flagPos, Transform arrowTransform)
    {
        FlagPos = flagPos;
        flagTransform_ = flagTransform;
        arrowTransform_ = arrowTransform;
        // The arrow starts hidden, and the flag image ignores raycasts so the flag does not take
        // touches meant for the map beneath it.
        ArrowObject.gameObject.SetActive(false);
        FlagImage.raycastTarget = false;
    }

    private MapActionPoint CurrentGuideActionPoint { get; set; }
    /// <summary>
    /// Reading this has a side effect: a target whose action is finished is dropped here, so later
    /// reads and the Update methods treat it as no guide.
    /// </summary>
    public bool IsValidGuide
    {
        get
        {
            if (CurrentGuideActionPoint != null)
            {
                if (CurrentGuideActionPoint.ActionData.IsFinished)
                {
                    CurrentGuideActionPoint = null;
                }
            }
            return CurrentGuideActionPoint != null;
        }
    }

    public int CurrentGuideActionPointUniqueId
    {
        get
        {
            return IsValidGuide ? CurrentGuideActionPoint.UniqueID : -1;
        }
    }

    private Animator FlagAnimator { get { return cachedFlagAnimator_.GetComponent(flagTransform_); } }
    private Image FlagImage { get { return cachedFlagImage_.GetComponent(flagTransform_); } }
    private Transform ArrowObject { get { return cachedArrowObject_.GetComponent(arrowTransform_); } }
    private Transform Arrow { get { return cachedArrow_.GetComponent(arrowTransform_); } }
    private TextMeshProUGUI MeterValue { get { return cachedMeterValue_.GetComponent(arrowTransform_); } }

    public Transform FlagPos { get; set; }

    private Vector2 GetGuideWorldPos()
    {
        CurrentGuideActionPoint.GetWorldIconPos(out var worldPos);
        return worldPos;
    }

    public void OnEnable()
    {
        if (IsValidGuide)
        {
            FlagAnimator.SetTrigger("In");
        }
    }

    public void Update(bool isMine)
    {
        if (IsValidGuide)
        {
            UpdateGuide(isMine);
        }
        else
        {
            if (FlagAnimator.IsState("Show"))
            {
                FlagAnimator.SetTrigger("Out");
                ArrowObject.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// When forceVisible is false, the flag is hidden even with a valid target. When it is true,
    /// the flag is brought back from Out or Hide.
    /// </summary>
    public void Update(bool isMine, bool forceVisible)
    {
        if (forceVisible)
        {
            if (IsValidGuide)
            {
                UpdateGuide(isMine);
                if (FlagAnimator.IsState("Out") || FlagAnimator.IsState("Hide"))
                {
                    FlagAnimator.SetTrigger("In");
                }
            }
            else
            {
                if (FlagAnimator.IsState("Show"))
                {
                    FlagAnimator.SetTrigger("Out");
                    ArrowObject.gameObject.SetActive(false);
                }
            }
        }
        else
        {
            if (FlagAnimator.IsState("Show"))
            {
                FlagAnimator.SetTrigger("Out");
                ArrowObject.gameObject.SetActive(false);
            }
        }
    }

    public void SetGuideActionPoint(MapActionPoint actionPoint, bool isMine, bool isOn)
    {
        CurrentGuideActionPoint = actionPoint;

        if (IsValidGuide && isOn)
        {
            var worldPos = GetGuideWorldPos();

            FlagPos.SetPos2D(worldPos);

            // The state check and trigger run only while the flag is active in the hierarchy;
            // OnEnable sets In again later if the guide is still valid.
            if (FlagAnimator.gameObject.activeInHierarchy)
            {
                if (FlagAnimator.IsState("Out") || FlagAnimator.IsState("Hide"))
                {
                    FlagAnimator.SetTrigger("In");
                }
            }

            ArrowObject.gameObject.SetActive(isMine);

            UpdateGuide(isMine);
        }
        else
        {
            if (FlagAnimator.gameObject.activeInHierarchy)
            {
                if (FlagAnimator.IsState("Show"))
                {
                    FlagAnimator.SetTrigger("Out");
                }
            }

            // Cleared explicitly because this branch also runs when the point is valid but isOn is
            // false.
            CurrentGuideActionPoint = null;
            ArrowObject.gameObject.SetActive(false);
        }
    }

    private void UpdateGuide(bool isMine)
    {
        var worldPos = GetGuideWorldPos();

        FlagPos.SetPos2D(worldPos);

        if (isMine)
        {
            var measuringReelPos = SingletonBehaviour<GpsPoint>.Instance.N(Vector2.zero, t => t.transform.GetPos2D());

            // The readout uses real-world distance from the point's initial location to the last
            // known location, not map-unit distance. For example, 123.456 is shown as "123.46".
            var v = CurrentGuideActionPoint.InitLocation.DistanceToLocation(MapField.GetLastLocation());
            var meters = v.magnitude;

            MeterValue.text = $"{meters:F2}";

            // The arrow sits on a circle of the radar radius, converted to map units, around the
            // measuring point, in the flag's direction. For example, a flag straight above gives
            // rad = π/2, an offset of (0, radius) and a z rotation of 0°.
            var radius = SingletonBehaviour<MapField>.Instance.Meter2Unit(MapBody.Parameter.RaderRadius);
            var rad = Mathf.Atan2(worldPos.y - measuringReelPos.y, worldPos.x - measuringReelPos.x);
            var x = Mathf.Cos(rad) * radius;
            var y = Mathf.Sin(rad) * radius;

            ArrowObject.SetPos2D(new Vector2(x, y) + measuringReelPos);
            // Shown only when the target lies beyond the radar radius in meters.
            ArrowObject.gameObject.SetActive(meters > MapBody.Parameter.RaderRadius);

            Arrow.eulerAngles = new Vector3(0f, 0f, rad * Mathf.Rad2Deg - 90f);
        }
    }

    public bool IsSameActionPoint(MapActionPoint actionPoint)
    {
        return CurrentGuideActionPoint == actionPoint;
    }
}
