// Stand-in for the host's web-page dialog: no browser is shown, so showing and ending it change nothing here.
namespace Autodesk.Civil.IDDA.Mgd
{
    public partial class HtmlDialog
    {
        public string DialogId { get; set; }

        public void ShowDialog(string uri, int width, int height, bool modal)
        {
        }

        // The host restores the size and position it saved under DialogId; the stand-in saves none.
        public void RestoreSizeAndPosition()
        {
        }

        public void EndDialog(bool result)
        {
        }
    }
}
