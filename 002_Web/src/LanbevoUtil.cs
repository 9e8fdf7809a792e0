/*
 * Converts between zoom levels and scale factors. Each whole zoom step doubles the scale, and the
 * two conversions are exact inverses.
 */
using UnityEngine;

public static class LanbevoUtil
{
    //==================================================================================================================================
    //  static

    //--------------------------------------------------------------------------------------------------------------------------
    //  zoom scale conversion.
    //      zoom      scale
    //      ...        ...
    //      2         4.0
    //      1         2.0
    //      0         1.0
    //      -1        0.5
    //      -2        0.25
    //      ...        ...

    public static float CalcZoom2Scale( float fromZoom, float toZoom )
    {
        //  check exception
        if( toZoom < 1f || fromZoom < 1f || toZoom > 30f || fromZoom > 30f )
        {
            // If either zoom lies outside 1 to 30, the result is a neutral ratio of 1.
            return 1f;
        }

        int toL = Mathf.FloorToInt( toZoom );
        int fromL = Mathf.FloorToInt( fromZoom );
        // Integer parts contribute a power of two and fractional parts the curve, so the result
        // equals Zoom2Scale(to)/Zoom2Scale(from). Example: from 2 to 3.5 gives 2 * 1.333 / 1 =
        // 2.667.
        return (Mathf.Pow( 2, (toL-fromL) ) * CalcZoom2Scale(toZoom-toL)) / CalcZoom2Scale(fromZoom-fromL) ;
    }

    public static float CalcZoom2Scale( float zoom )
    {
        if( zoom < 0f )
        {
            return 1.0f/CalcZoom2Scale(-zoom);
        }
        
        int l = Mathf.FloorToInt( zoom );
        float f = zoom - l;
        // At a whole zoom l this is 2^l; between whole zooms it follows 1/(2-f). So zoom 0.5 gives
        // 2/1.5 = 1.333 rather than the geometric 1.414.
        return Mathf.Pow( 2, l+1 ) / (2f-f);
    }

    public static float CalcScale2Zoom( float scale )
    {
        if( scale < Mathf.Epsilon )
        {
            return 0;
        }

        if( scale < 1f )
        {
            return -CalcScale2Zoom( 1f/scale );
        }

        int l = Mathf.FloorToInt( Mathf.Log( scale, 2f ) );
        float f = scale/Mathf.Pow( 2, l );
        // Inverse of 2^(l+1)/(2-f). Example: scale 3 gives l = 1, f = 1.5, z = 0.667, so zoom
        // 1.667.
        float z = 2f * (1f - 1/f);
        return l+z;

    }

    public static float CalcScale2Zoom( float zoom, float scale )
    {
        float oldScale = CalcZoom2Scale( zoom );
        return CalcScale2Zoom( oldScale*scale );
    }

    public static float CalcViewportScaledZoom( float zoom )
    {
        float newZoom = CalcScale2Zoom( zoom, LANBEVOView.GetViewportScale() );
        return newZoom;
    }
}
