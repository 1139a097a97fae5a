using System;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;

using Microsoft.Win32;

namespace cyviRix.Prm.Client.UtilityLibrary
{
    /// <summary>
    /// Gets the shell icon for a file extension by creating an empty temp file with that extension.
    /// </summary>
    public class AssociatedIcon
    {
        // Path/Fileinfo attributes
        private const int MAX_PATH = 260;
        private const int MAX_TYPE = 80;

        [Flags]
        private enum SHGFI : int
        {
            Icon = 0x000000100,
            DisplayName = 0x000000200,
            TypeName = 0x000000400,
            Attributes = 0x000000800,
            IconLocation = 0x000001000,
            ExeType = 0x000002000,
            SysIconIndex = 0x000004000,
            LinkOverlay = 0x000008000,
            Selected = 0x000010000,
            Attr_Specified = 0x000020000,
            LargeIcon = 0x000000000,
            SmallIcon = 0x000000001,
            OpenIcon = 0x000000002,
            ShellIconize = 0x000000004,
            PIDL = 0x000000008,
            UseFileAttributes = 0x000000010,
            AddOverlays = 0x000000020,
            OverlayIndex = 0x000000040
        }
        [StructLayout(LayoutKind.Sequential)]
        internal struct SHFILEINFO
        {
            public IntPtr hIcon;
            public IntPtr iIcon;
            public uint dwAttributes;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_PATH)]
            public string szDisplayName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_TYPE)]
            public string szTypeName;
        }

        [DllImport("shell32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr SHGetFileInfo(string pszPath,
                                            uint dwFileAttributes,
                                            ref SHFILEINFO psfi,
                                            uint cbfileInfo,
                                            SHGFI uFlags);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern bool DestroyIcon(IntPtr handle);

        public AssociatedIcon() { }

        /// <summary>
        /// Strips invalid file name and path characters from both ends and adds a leading dot, so
        /// "txt" and ".txt" give the same result.
        /// </summary>
        private string CleanupExtension(string extension)
        {
            if (!Uty.IsStringEmpty(extension))
            {
                extension = extension.Trim(Path.GetInvalidFileNameChars());
                extension = extension.Trim(Path.GetInvalidPathChars());
                if (extension.Length > 0 &&
                    extension[0] != '.')
                {
                    extension = "." + extension;
                }
                return (extension);
            }
            return (string.Empty);
        }

        /// <summary>
        /// A 96x96 canvas cleared to transparent pixel by pixel.
        /// </summary>
        private Bitmap CreateBitmap()
        {
            Bitmap newBitmap;
            newBitmap = new Bitmap(96, 96);
            for(int x=0 ; x < newBitmap.Width ; x++)
            {
                for(int y=0 ; y < newBitmap.Height ; y++)
                {
                    newBitmap.SetPixel(x, y, Color.Transparent);
                }
            }
            return newBitmap;
        }

        /// <summary>
        /// Places the icon at offset 32,32, which centres it only when the icon is 32x32; larger
        /// icons would run past the 96-pixel edge.
        /// </summary>
        private Bitmap ConvertBitmap32To96(Bitmap orginalBitmap)
        {
            Bitmap extendedBitmap = CreateBitmap();
            for(int x = 0 ; x < orginalBitmap.Width ; x++)
            {
                for (int y = 0; y < orginalBitmap.Height; y++)
                {
                    extendedBitmap.SetPixel(x + 32, y + 32, orginalBitmap.GetPixel(x, y));
                }
            }
            return extendedBitmap;
        }

        private Bitmap GetAssociatedIcon(string extension)
        {
            // A new Guid in the name keeps concurrent calls from sharing a temp file.
            string tmpFilename = Guid.NewGuid().ToString() + CleanupExtension(extension);
            string tmpFilenamePath = Path.Combine(Path.GetTempPath(), tmpFilename);

            // Create the temp file
            File.Create(tmpFilenamePath).Dispose();

            // The icon is read before the temp file is deleted; the bitmap is copied out before
            // the icon is disposed.
            using (Icon icon = Icon.ExtractAssociatedIcon(tmpFilenamePath)) 
            {
                File.Delete(tmpFilenamePath);
                return icon.ToBitmap();
            }
        }

        public Bitmap GetAssociatedIcon32(string extension)
        {
            return GetAssociatedIcon(extension);
        }

        /// <summary>
        /// Returns a 96x96 bitmap with the 32-pixel icon centred on a transparent border.
        /// </summary>
        public Bitmap GetAssociatedIcon96(string extension)
        {
            Bitmap icon32 = GetAssociatedIcon(extension);
            Bitmap icon96 = ConvertBitmap32To96(icon32);
            return icon96;
        }
    } // close class AssociatedIcon

} // close namespace cyviRix.Prm.Client.UtilityLibrary
