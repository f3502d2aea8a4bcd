// Stand-in for the host's web-page palette set: it keeps its visibility; no browser is shown.
using System;

namespace Autodesk.Civil.IDDA.Mgd
{
    public partial class HtmlPaletteSet : IDisposable
    {
        public HtmlPaletteSet(string title, Uri uri, int x, int y, int width, int height)
        {
        }

        public bool Visible { get; set; }

        public void Dispose()
        {
            Visible = false;
        }
    }
}
