// Stand-in for SkiaSharp.Views.Forms (not served here): a canvas view that paints on a real SkiaSharp raster surface.
using System;
using SkiaSharp;

namespace SkiaSharp.Views.Forms
{
    public class SKCanvasView : Xamarin.Forms.View
    {
        public event EventHandler<SKPaintSurfaceEventArgs> PaintSurface;
        public event EventHandler<SKTouchEventArgs> Touch;

        public bool EnableTouchEvents { get; set; }

        // Paints now, on a surface of the view's size (its requested size, as no layout is done here).
        public void InvalidateSurface()
        {
            var info = new SKImageInfo(Math.Max(1, (int)(Width > 0 ? Width : WidthRequest)), Math.Max(1, (int)(Height > 0 ? Height : HeightRequest)));
            using var surface = SKSurface.Create(info);
            PaintSurface?.Invoke(this, new SKPaintSurfaceEventArgs(surface, info));
        }

        // Host hook: the user touches the canvas at this point.
        public void SendTouch(SKPoint location)
        {
            if (EnableTouchEvents) Touch?.Invoke(this, new SKTouchEventArgs(location));
        }
    }

    public class SKPaintSurfaceEventArgs : EventArgs
    {
        public SKPaintSurfaceEventArgs(SKSurface surface, SKImageInfo info) { Surface = surface; Info = info; }

        public SKSurface Surface { get; }
        public SKImageInfo Info { get; }
    }

    public class SKTouchEventArgs : EventArgs
    {
        public SKTouchEventArgs(SKPoint location) => Location = location;

        public SKPoint Location { get; }
    }
}
