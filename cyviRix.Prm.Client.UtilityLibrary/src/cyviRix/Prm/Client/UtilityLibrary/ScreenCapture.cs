using System;
using System.Runtime.InteropServices;
using System.Drawing.Imaging;
using System.Drawing;

namespace cyviRix.Prm.Client.UtilityLibrary
{
    public class ScreenCapture
    {
        public Image CaptureScreen()
        {
            // The desktop window gives a capture of the whole primary screen.
            return CaptureWindow(User32.GetDesktopWindow(), 0, 0, 0, 0);
        }

        public Image CaptureWindow(IntPtr handle, int xOffset = 0, int yOffset = 0, int rightTrim = 0, int bottomTrim = 0)
        {
            IntPtr hdcSrc = User32.GetWindowDC(handle);
            User32.RECT windowRect = new User32.RECT();
            User32.GetWindowRect(handle, ref windowRect);
            int width = windowRect.right - windowRect.left;
            int height = windowRect.bottom - windowRect.top;
            IntPtr hdcDest = GDI32.CreateCompatibleDC(hdcSrc);
            // The bitmap is cut by offset and trim on each side, while the copy below uses only
            // the offsets; the extra area falls outside the bitmap.
            IntPtr hBitmap = GDI32.CreateCompatibleBitmap(hdcSrc, width - xOffset - rightTrim, height - yOffset - bottomTrim);
            IntPtr hOld = GDI32.SelectObject(hdcDest, hBitmap);
            GDI32.BitBlt(hdcDest, 0, 0, width - xOffset, height - yOffset, hdcSrc, xOffset, yOffset, GDI32.SRCCOPY);
            // The old bitmap is selected back before the DC is deleted, so hBitmap is free to
            // convert.
            GDI32.SelectObject(hdcDest, hOld);
            GDI32.DeleteDC(hdcDest);
            User32.ReleaseDC(handle, hdcSrc);
            // FromHbitmap copies the pixels, so the GDI bitmap can be deleted right after.
            Image img = System.Drawing.Image.FromHbitmap(hBitmap);
            GDI32.DeleteObject(hBitmap);
            return img;
        }

        public void CaptureWindowToFile(IntPtr handle, string filename, ImageFormat format, int xOffset = 0, int yOffset = 0, int rightTrim = 0, int bottomTrim = 0)
        {
            Image img = CaptureWindow(handle, xOffset, yOffset, rightTrim, bottomTrim);
            img.Save(filename, format);
        }

        public Image CaptureWindowToImage(IntPtr handle, ImageFormat format, int xOffset = 0, int yOffset = 0, int rightTrim = 0, int bottomTrim = 0)
        {
            Image img = CaptureWindow(handle, xOffset, yOffset, rightTrim, bottomTrim);

            return img;
        }

        public void CaptureScreenToFile(string filename, ImageFormat format)
        {
            Image img = CaptureScreen();
            img.Save(filename, format);
        }

        private class GDI32
        {

            /// <summary>
            /// Raster operation that copies source pixels as they are.
            /// </summary>
            public const int SRCCOPY = 0x00CC0020; // BitBlt dwRop parameter

            [DllImport("gdi32.dll")]
            public static extern bool BitBlt(IntPtr hObject, int nXDest, int nYDest,
                int nWidth, int nHeight, IntPtr hObjectSource,
                int nXSrc, int nYSrc, int dwRop);
            [DllImport("gdi32.dll")]
            public static extern IntPtr CreateCompatibleBitmap(IntPtr hDC, int nWidth,
                int nHeight);
            [DllImport("gdi32.dll")]
            public static extern IntPtr CreateCompatibleDC(IntPtr hDC);
            [DllImport("gdi32.dll")]
            public static extern bool DeleteDC(IntPtr hDC);
            [DllImport("gdi32.dll")]
            public static extern bool DeleteObject(IntPtr hObject);
            [DllImport("gdi32.dll")]
            public static extern IntPtr SelectObject(IntPtr hDC, IntPtr hObject);
        }

        private class User32
        {
            [StructLayout(LayoutKind.Sequential)]
            public struct RECT
            {
                public int left;
                public int top;
                public int right;
                public int bottom;
            }

            [DllImport("user32.dll")]
            public static extern IntPtr GetDesktopWindow();
            [DllImport("user32.dll")]
            public static extern IntPtr GetWindowDC(IntPtr hWnd);
            [DllImport("user32.dll")]
            public static extern IntPtr ReleaseDC(IntPtr hWnd, IntPtr hDC);
            [DllImport("user32.dll")]
            public static extern IntPtr GetWindowRect(IntPtr hWnd, ref RECT rect);
        }
    }
}
