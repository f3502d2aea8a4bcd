// Stand-in for the host's web-page dialog: it keeps the page address and whether it is shown; no browser is shown.
namespace Autodesk.Civil.IDDA.Mgd
{
    public partial class HtmlDialog
    {
        public string DialogId { get; set; }
        public string Uri { get; private set; }
        public bool Visible { get; private set; }

        public void ShowDialog(string uri, int width, int height, bool modal)
        {
            Uri = uri;
            Visible = true;
        }

        // The host restores the size and position it saved under DialogId; the stand-in saves none.
        public void RestoreSizeAndPosition()
        {
        }

        public void EndDialog(bool result)
        {
            Visible = false;
        }
    }
}
