/*
 * Draws the radar range as a ring of 40 line points around the GPS point every frame while the map
 * field is available. The radar radius parameter is converted from meters to field units first.
 * RaderRadius returns the same converted radius, or 1 when the field is unavailable.
 */
using System.Linq;
using UniRx;
using UniRx.Triggers;
using UnityEngine;

[RequireComponent(typeof(LineRenderer))]
public class MapDebugRaderRenderer : MonoBehaviour
{
    private CachedComponentFinder<LineRenderer> line_ = new CachedComponentFinder<LineRenderer>(string.Empty);

    private Vector3[] vertices_;

    private LineRenderer Renderer
    {
        get
        {
            return line_.GetComponent(transform);
        }
    }

    void Start()
    {
        Renderer.positionCount = 40;
        Renderer.startWidth = Renderer.endWidth = 0.03f;
        // The array is reused every frame, so it is allocated once here.
        vertices_ = new Vector3[Renderer.positionCount];

        Renderer.SetPositions(vertices_);

        this.UpdateAsObservable()
            .Where(_ => MapField.Available)
            .Subscribe(_ =>
            {
                float radius = SingletonBehaviour<MapField>.Instance.Meter2Unit(MapBody.Parameter.RaderRadius);

                Vector3 v = SingletonBehaviour<GpsPoint>.Instance.transform.position;

                foreach (var n in Enumerable.Range(0, vertices_.Length))
                {
                    // Dividing by length minus 1 puts the last point at 2π, the same spot as the
                    // first, so the ring closes; with 40 points each step is 2π/39.
                    float theta = 2 * Mathf.PI * n / (vertices_.Length - 1);
                    // The -1 in z is scaled by the radius too, so every point sits at the GPS z
                    // minus the radius.
                    vertices_[n] = new Vector3(Mathf.Cos(theta), Mathf.Sin(theta), -1) * radius + v;
                }

                Renderer.SetPositions(vertices_);
            });
    }

    public float RaderRadius()
    {
        if (!MapField.Available)
            return 1f;

        int radius = MapBody.Parameter.RaderRadius;

        return SingletonBehaviour<MapField>.Instance.Meter2Unit(radius);
    }
}
