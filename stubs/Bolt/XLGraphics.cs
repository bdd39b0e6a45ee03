// Stand-in for the Bolt host engine's bitmap calls (XLGraphics): no renderer. A bitmap handle is a
// reference-counted System.Drawing.Bitmap; the handle is 0 when loading fails.
using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace IxbeVo.UI.Core.Bolt
{
    public static class XLGraphics
    {
        private sealed class XLBitmap
        {
            public Bitmap Bitmap;
            public int Refs = 1;
        }

        private static IntPtr Create(Bitmap bitmap)
        {
            return GCHandle.ToIntPtr(GCHandle.Alloc(new XLBitmap { Bitmap = bitmap }));
        }

        private static XLBitmap Get(IntPtr bitmap)
        {
            return (XLBitmap)GCHandle.FromIntPtr(bitmap).Target;
        }

        // bmp, first gif frame, jpeg and png alike: GDI+ decodes them all.
        private static IntPtr Load(string file)
        {
            try
            {
                using (var image = Image.FromFile(file))
                {
                    return Create(new Bitmap(image));
                }
            }
            catch (Exception)
            {
                return IntPtr.Zero;
            }
        }

        public static IntPtr XLGP_LoadBmpFromFile(this string file)
        {
            return Load(file);
        }

        public static IntPtr XLGP_LoadFirstGifFrame(this string file)
        {
            return Load(file);
        }

        public static IntPtr XLGP_LoadJpegFromFile(this string file)
        {
            return Load(file);
        }

        public static IntPtr XL_LoadPngFromFile(this string file)
        {
            return Load(file);
        }

        public static IntPtr XL_StretchBitmap(IntPtr bitmap, int width, int height)
        {
            return Create(new Bitmap(Get(bitmap).Bitmap, width, height));
        }

        public static void XL_AddRefBitmap(IntPtr bitmap)
        {
            Get(bitmap).Refs++;
        }

        public static void XL_ReleaseBitmap(this IntPtr bitmap)
        {
            var xlBitmap = Get(bitmap);
            if (--xlBitmap.Refs == 0)
            {
                xlBitmap.Bitmap.Dispose();
                GCHandle.FromIntPtr(bitmap).Free();
            }
        }
    }
}
