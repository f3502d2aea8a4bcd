using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCAD.Windows.Data;
using ResourceStrings = Autodesk.Civil.BelretecDrainageDesignUI.Resources.Resources;

namespace Autodesk.Civil.BelretecDrainageDesignUI
{
    /// <summary>
    /// Single binding source for the drainage design ribbon images. It raises "Images" whenever
    /// the COLORTHEME system variable changes.
    /// </summary>
    class ObservableThemedImageSource : INotifyPropertyChanged
    {
        private static ObservableThemedImageSource mInstance = null;
        private ColorThemeEnum mCurrentTheme;
        private ThemedResourceImageSource mThemedImageSource = null;

        public static ObservableThemedImageSource Instance
        {
            get
            {
                if (mInstance == null)
                {
                    mInstance = new ObservableThemedImageSource();
                }
                return mInstance;
            }
        }

        private ObservableThemedImageSource()
        {
            if (Autodesk.AutoCAD.ApplicationServices.Application.UIBindings.SystemVariables["COLORTHEME"] is SystemVariable colorThemeSV)
            {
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
            // Bindings on Images[...] query the indexer again.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Images"));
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

    /// <summary>
    /// Builds the image of a resource name for the current theme: "NAME_16" reads "NAME_16_DARK"
    /// under the dark theme.
    /// </summary>
    class ThemedResourceImageSource
    {
        [DllImport("gdi32.dll", EntryPoint = "DeleteObject")]
        public static extern bool DeleteObject(IntPtr hObject);

        internal static ImageSource ToImageSource(System.Drawing.Bitmap bitmap)
        {
            IntPtr hBitmap = bitmap.GetHbitmap();
            ImageSource result = Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, System.Windows.Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
            DeleteObject(hBitmap);
            return result;
        }

        internal static ImageSource ToImageSource(string resourceName)
        {
            // Null when the resource is missing or is not a Bitmap.
            if (ResourceStrings.ResourceManager.GetObject(resourceName, ResourceStrings.Culture) is System.Drawing.Bitmap bitmap)
            {
                return ToImageSource(bitmap);
            }
            return null;
        }

        public ImageSource this[string value]
        {
            get
            {
                bool darkmode = (ObservableThemedImageSource.Instance.CurrentTheme == ColorThemeEnum.Dark);
                return ToImageSource(value + (darkmode ? "_DARK" : ""));
            }
        }
    }
}
