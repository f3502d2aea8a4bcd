/*
 * Supplies theme-aware ribbon images. A singleton, created on first use, reads the COLORTHEME
 * system variable, stores the current theme and raises PropertyChanged for "Images" whenever that
 * variable changes. Its Images property hands out one ThemedResourceImageSource. That object's
 * string indexer appends "_DARK" to a resource name under the dark theme, loads the Bitmap from
 * the resource manager and converts it to a WPF ImageSource through a GDI handle. The indexer
 * reads the theme from the singleton on every get, so bindings refreshed by the event pick up the
 * new theme.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCAD.Windows.Data;

namespace Autodesk.Civil.BelretecDrainageDesignUI
{
    class ObservableThemedImageSource : INotifyPropertyChanged
    {
        private static ObservableThemedImageSource mInstance = null;
        private ColorThemeEnum mCurrentTheme;
        private ThemedResourceImageSource mThemedImageSource = null;

        public static ObservableThemedImageSource Instance
        {
            get
            {
                // The private constructor runs only here on first access, and it is the only place
                // the theme subscription is made.
                if (mInstance == null)
                {
                    mInstance = new ObservableThemedImageSource();
                }
                return mInstance;
            }
        }

        private ObservableThemedImageSource()
        {
            // If COLORTHEME is not found as a SystemVariable, the theme stays at the enum's
            // default value and no change event is ever raised.
            if (Autodesk.AutoCAD.ApplicationServices.Application.UIBindings.SystemVariables["COLORTHEME"] is SystemVariable colorThemeSV)
            {
                // The boxed value is unboxed as short and then converted to the theme enum.
                mCurrentTheme = (ColorThemeEnum)(short)colorThemeSV.Value;
                colorThemeSV.PropertyChanged += NotifyColorThemeChanged;
            }
        }

        public ColorThemeEnum CurrentTheme
        {
            get { return mCurrentTheme; }
        }

        private void NotifyColorThemeChanged(object sender, PropertyChangedEventArgs e)
        {
            if (sender is SystemVariable sysVar)
            {
                mCurrentTheme = (ColorThemeEnum)(short)sysVar.Value;
            }
            if (PropertyChanged != null)
            {
                // The event names Images, so bindings on paths such as Images[POND_STYLE_16]
                // re-run the indexer and rebuild their images for the new theme.
                PropertyChanged(this, new PropertyChangedEventArgs("Images"));
            }
        }

        public ThemedResourceImageSource Images
        {
            get
            {
                if (mThemedImageSource == null)
                {
                    mThemedImageSource = new ThemedResourceImageSource();
                }
                return mThemedImageSource;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }

    // Generates theme specific resource image.
    class ThemedResourceImageSource
    {
        [DllImport("gdi32.dll", EntryPoint = "DeleteObject")]
        public static extern bool DeleteObject(IntPtr hObject);

        internal static ImageSource ToImageSource(System.Drawing.Bitmap bitmap)
        {
            IntPtr hBitmap = bitmap.GetHbitmap();
            ImageSource result = Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, System.Windows.Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
            // The GDI handle from GetHbitmap is freed once the WPF source has been built from it;
            // without this, every indexer get would leave one handle behind.
            DeleteObject(hBitmap);
            return result;
        }

        internal static ImageSource ToImageSource(string resourceName)
        {
            // Returns null when the resource is missing or is not a Bitmap.
            object image = Resources.Resources.ResourceManager.GetObject(resourceName, Resources.Resources.Culture);
            if (image is System.Drawing.Bitmap)
            {
                return ToImageSource((System.Drawing.Bitmap)image);
            }
            return null;
        }

        public ImageSource this[string value]
        {
            get
            {
                bool darkmode = (ObservableThemedImageSource.Instance.CurrentTheme == ColorThemeEnum.Dark);
                // For example, "POND_STYLE_16" becomes "POND_STYLE_16_DARK" under the dark theme. A
                // new ImageSource is built on every get.
                return ToImageSource(value + (darkmode ? "_DARK" : ""));
            }
        }
    }
}
