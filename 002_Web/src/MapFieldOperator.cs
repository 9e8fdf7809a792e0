/*
 * Puts the map renderer behind a small interface: setting and reading zoom, rendering, waiting for
 * a render to finish, and the sprite the map is drawn into. The mobile operator forwards each call
 * to a LANBEVOView. The Win operator ignores zoom and render calls, reports a zoom of 16, finishes
 * waiting at once and uses a sprite from a debug resource path.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using UniRx;
using UniRx.Triggers;

abstract public class MapFieldOperator
{
    public MapFieldOperator(Sprite sprite)
    {
        MapSprite = sprite;
    }

    public Sprite MapSprite { get; private set; }

    abstract public void SetZoom(float zoom);
    abstract public float GetZoom();
    abstract public IEnumerator WaitForRenderComplete();
    abstract public void Render();
}

public class MapFieldMobileOperator : MapFieldOperator
{
    public MapFieldMobileOperator(Sprite sprite, LANBEVOView lanbevoView)
        : base(sprite)
    {
        LanbevoView = lanbevoView;
    }

    LANBEVOView LanbevoView{ get; set; }
    
    override public IEnumerator WaitForRenderComplete()
    {
        // Completes on the first render-complete notification. FirstOrDefault also ends the wait
        // if the stream completes without one.
        yield return Observable.FirstOrDefault(LanbevoView.RenderCompleteAsObservable())
            .StartAsCoroutine();
    }

    public override void SetZoom(float zoom)
    {
        LanbevoView.ZoomTo(zoom);
    }

    public override float GetZoom()
    {
        // The view's zoom is narrowed to float.
        return (float)LanbevoView.GetZoom();
    }

    public override void Render()
    {
        LanbevoView.Render();
    }
}

public class MapFieldWinOperator : MapFieldOperator
{
    public MapFieldWinOperator()
        :base(DefaultSprite)
    {
    }

    static UnityEngine.Sprite DefaultSprite
    {
        get
        {
            // Read once, in the constructor, and passed to the base.
            return DebugResourceLoader.LOAD_OR_NULL<Sprite>("Map/FieldImplWin/MapFieldScrapImageWin");
        }
    }

    public override void SetZoom(float zoom)
    {
    }

    public override float GetZoom()
    {
        return 16f;
    }

    public override IEnumerator WaitForRenderComplete()
    {
        yield break;
    }

    public override void Render()
    {
    }
}
