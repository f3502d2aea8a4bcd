// Stand-in for the host's web-page palette set: it keeps its visibility; no browser is shown. Once disposed, as the
// host's palette it can no longer be read or shown.
using System;

namespace Autodesk.Civil.IDDA.Mgd
{
    public partial class HtmlPaletteSet : IDisposable
    {
        private bool _visible;
        private bool _disposed;

        public HtmlPaletteSet(string title, Uri uri, int x, int y, int width, int height)
        {
        }

        public bool Visible
        {
            get { ObjectDisposedException.ThrowIf(_disposed, this); return _visible; }
            set { ObjectDisposedException.ThrowIf(_disposed, this); _visible = value; }
        }

        public void Dispose()
        {
            _visible = false;
            _disposed = true;
        }
    }
}
