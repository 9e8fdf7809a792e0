// Stand-in for the native map view plugin "javabridge" behind LANBEVOView: a blank map picture under a Web-Mercator camera (centre, zoom, bearing) that converts between locations and picture pixels; the game's DllImports resolve to javabridge.c, built beside Game.dll, which hands each call to the functions here.
using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using UniRx;
using UnityEngine;

internal static unsafe class LanbevoPlugin
{
    static string name_;
    static int width_;
    static int height_;
    static LanbevoCameraPosition camera_;
    static double minZoom_ = 0;
    static double maxZoom_ = 21;

    [ModuleInitializer]
    internal static void Register()
    {
        NativeLibrary.SetDllImportResolver(typeof(LanbevoPlugin).Assembly, Resolve);
    }

    static IntPtr Resolve(string name, Assembly assembly, DllImportSearchPath? path)
    {
        if (name != "javabridge")
        {
            return IntPtr.Zero;
        }
        var library = NativeLibrary.Load(Path.Combine(Path.GetDirectoryName(assembly.Location), "libjavabridge.so"));
        var set = (delegate* unmanaged<int, IntPtr, void>)NativeLibrary.GetExport(library, "JavabridgeSet");
        var functions = new IntPtr[]
        {
            (IntPtr)(delegate* unmanaged<IntPtr>)&GetRenderEventFunc,
            (IntPtr)(delegate* unmanaged<int>)&GetOffscreenTexture,
            (IntPtr)(delegate* unmanaged<IntPtr, int, int, double, double, float, void>)&Initialize,
            (IntPtr)(delegate* unmanaged<void>)&Nothing,
            (IntPtr)(delegate* unmanaged<void>)&Nothing,
            (IntPtr)(delegate* unmanaged<void>)&Destroy,
            (IntPtr)(delegate* unmanaged<double, double, void>)&NewLatLng,
            (IntPtr)(delegate* unmanaged<float, float, void>)&ScrollBy,
            (IntPtr)(delegate* unmanaged<float, void>)&Bearing,
            (IntPtr)(delegate* unmanaged<double, void>)&ZoomBy,
            (IntPtr)(delegate* unmanaged<double, void>)&ZoomTo,
            (IntPtr)(delegate* unmanaged<float>)&RetinaScale,
            (IntPtr)(delegate* unmanaged<double>)&GetZoom,
            (IntPtr)(delegate* unmanaged<double, double, double, float, void>)&SetCameraPosition,
            (IntPtr)(delegate* unmanaged<LanbevoCameraPosition*, void>)&GetCameraPosition,
            (IntPtr)(delegate* unmanaged<LanbevoPoint*, Location*, int, void>)&Location2Screen,
            (IntPtr)(delegate* unmanaged<Location*, LanbevoPoint*, int, void>)&Screen2Location,
            (IntPtr)(delegate* unmanaged<double, double, void>)&ClampZoom,
        };
        for (var i = 0; i < functions.Length; i++)
        {
            set(i, functions[i]);
        }
        return library;
    }

    /// The plugin answers on the main thread a frame later, as UnitySendMessage does.
    static void Post(string target, string method)
    {
        Observable.NextFrame().Subscribe(_ => GameObject.Find(target)?.SendMessage(method, string.Empty, SendMessageOptions.DontRequireReceiver));
    }

    [UnmanagedCallersOnly] static IntPtr GetRenderEventFunc() { return IntPtr.Zero; }
    [UnmanagedCallersOnly] static int GetOffscreenTexture() { return 1; }
    [UnmanagedCallersOnly] static void Nothing() { }

    [UnmanagedCallersOnly]
    static void Initialize(IntPtr name, int width, int height, double lat, double lng, float zoom)
    {
        width_ = width;
        height_ = height;
        camera_ = new LanbevoCameraPosition(lat, lng, zoom);
        name_ = Marshal.PtrToStringUTF8(name);
        Post(name_, "onReady");
    }

    [UnmanagedCallersOnly] static void Destroy() { Post(name_, "onCompletedDestroy"); }
    [UnmanagedCallersOnly] static void NewLatLng(double lat, double lng) { camera_.lat_ = lat; camera_.lng_ = lng; }
    [UnmanagedCallersOnly] static void Bearing(float degree) { camera_.bearing_ = degree; }
    [UnmanagedCallersOnly] static void ZoomBy(double delta) { camera_.zoom_ = Math.Clamp(camera_.zoom_ + delta, minZoom_, maxZoom_); }
    [UnmanagedCallersOnly] static void ZoomTo(double value) { camera_.zoom_ = Math.Clamp(value, minZoom_, maxZoom_); }
    [UnmanagedCallersOnly] static float RetinaScale() { return 1f; }
    [UnmanagedCallersOnly] static double GetZoom() { return camera_.zoom_; }
    [UnmanagedCallersOnly] static void GetCameraPosition(LanbevoCameraPosition* position) { *position = camera_; }
    [UnmanagedCallersOnly] static void ClampZoom(double min, double max) { minZoom_ = min; maxZoom_ = max; }

    [UnmanagedCallersOnly]
    static void SetCameraPosition(double lat, double lng, double zoom, float bearing)
    {
        camera_ = new LanbevoCameraPosition(lat, lng, Math.Clamp(zoom, minZoom_, maxZoom_), bearing);
    }

    [UnmanagedCallersOnly]
    static void ScrollBy(float x, float y)
    {
        var center = ToLocation(width_ / 2.0 + x, height_ / 2.0 + y);
        camera_.lat_ = center.latitude_;
        camera_.lng_ = center.longitude_;
    }

    [UnmanagedCallersOnly]
    static void Location2Screen(LanbevoPoint* dst, Location* src, int num)
    {
        for (var i = 0; i < num; i++)
        {
            // Pixels from the picture's top-left corner, y downwards, the map turned by the bearing about its centre.
            double x = WorldX(src[i].longitude_) - WorldX(camera_.lng_), y = WorldY(src[i].latitude_) - WorldY(camera_.lat_);
            Rotate(ref x, ref y, -camera_.bearing_);
            dst[i] = new LanbevoPoint((int)Math.Round(width_ / 2.0 + x), (int)Math.Round(height_ / 2.0 + y));
        }
    }

    [UnmanagedCallersOnly]
    static void Screen2Location(Location* dst, LanbevoPoint* src, int num)
    {
        for (var i = 0; i < num; i++)
        {
            dst[i] = ToLocation(src[i].x_, src[i].y_);
        }
    }

    static Location ToLocation(double screenX, double screenY)
    {
        double x = screenX - width_ / 2.0, y = screenY - height_ / 2.0;
        Rotate(ref x, ref y, camera_.bearing_);
        var worldY = WorldY(camera_.lat_) + y;
        var lat = Math.Atan(Math.Sinh(Math.PI * (1 - 2 * worldY / WorldSize))) * 180 / Math.PI;
        return new Location(lat, (WorldX(camera_.lng_) + x) / WorldSize * 360 - 180);
    }

    static double WorldSize { get { return 256 * Math.Pow(2, camera_.zoom_); } }
    static double WorldX(double lng) { return (lng + 180) / 360 * WorldSize; }

    static double WorldY(double lat)
    {
        var sin = Math.Sin(lat * Math.PI / 180);
        return (0.5 - Math.Log((1 + sin) / (1 - sin)) / (4 * Math.PI)) * WorldSize;
    }

    static void Rotate(ref double x, ref double y, double degree)
    {
        double r = degree * Math.PI / 180, c = Math.Cos(r), s = Math.Sin(r);
        double rx = x * c - y * s, ry = x * s + y * c;
        x = rx;
        y = ry;
    }
}
