/*
 * Shows or hides the radar circle together with the heading indicator, and sizes the circle once
 * from the map parameters.
 */
using UnityEngine;
using UniRx;
using UniRx.Triggers;

public class MapRaderEffect : SingletonBehaviour<MapRaderEffect>
{
    CachedComponentFinder<Transform> cachedCircleObj_ = new CachedComponentFinder<Transform>("UiMapRadarA");

    Transform CircleObj
    {
        get
        {
            return cachedCircleObj_.GetComponentInChildren(transform);
        }
    }

    CachedComponentFinder<Transform> cachedScale_ = new CachedComponentFinder<Transform>("AllScale");

    Transform ScaleTransform
    {
        get
        {
            // AllScale is searched under the circle object, not under this object.
            return cachedScale_.GetComponentInChildren(CircleObj);
        }
    }

    float RaderScale
    {
        get
        {
            var p = MapBody.Parameter;
            if (p == null)
            {
                return 0f;
            }

            //メートル単位での半径から、画面サイズ基準のscaleを計算してスケール値に反映する
            float z = p.RaderRadius / Mathf.Max(1f, p.RaderBaseMeter);
            float zoomCoef = LanbevoUtil.CalcZoom2Scale(p.RaderBaseZoom, p.BaseZoom);
            // The scale is the radius over the base metres, times a zoom factor: a radius of 300
            // at a base of 100 gives 3 times the factor. The Max keeps a base below 1 from
            // dividing by zero or inflating the scale.
            return z * zoomCoef;
        }
    }
    void Start()
    {
        SetActive(false);

        // Waits for the first frame where the map and its parameters exist, applies the scale
        // once, then stops listening.
        this.UpdateAsObservable().Where(_ => MapField.Available && MapBody.Parameter != null).FirstOrDefault().Subscribe(_ =>
        {
            ScaleTransform.localScale = Vector3.one * RaderScale;
        });
    }

    public void SetActive(bool isActive)
    {
        CircleObj.gameObject.SetActive(isActive);
        if (isActive)
        {
            MapHeadingDir.Instance.Show();
        }
        else
        {
            MapHeadingDir.Instance.Hide();
        }
    }
}
