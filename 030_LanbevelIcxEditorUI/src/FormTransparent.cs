using System.Windows.Forms;

namespace Lanbevel.IcxEditor.UI
{
    /// <summary>
    /// Borderless window laid over the editor's mask box; it paints the overlay regions (white is
    /// made transparent by the caller through TransparencyKey).
    /// </summary>
    public class FormTransparent : Form
    {
        private OverlayRegion[] overlayRegions = new OverlayRegion[0];

        public FormTransparent()
        {
            this.FormBorderStyle = FormBorderStyle.None;
            this.ShowInTaskbar = false;
            this.BackColor = System.Drawing.Color.White;
        }

        public void ClearOverlayRegions()
        {
            this.CreateOverlayRegions(new OverlayRegion[0]);
        }

        public void CreateOverlayRegions(OverlayRegion[] regions)
        {
            this.overlayRegions = regions;
            this.Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            foreach (OverlayRegion region in this.overlayRegions)
            {
                e.Graphics.FillRectangle(region.Brush, region.Left, 0, region.Width, this.Height);
            }
        }
    }
}
