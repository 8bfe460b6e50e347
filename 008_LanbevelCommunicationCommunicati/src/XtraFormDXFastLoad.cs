using System;
using System.Windows.Forms;

namespace Lanbevel.Communication.CommunicationCCT
{
  /// <summary>
  /// Shown once, invisibly, on a thread of its own at start-up: creating the form and its DevExpress
  /// controls loads their assemblies and skins ahead of time, so the first real dialog opens fast.
  /// It closes itself as soon as it is loaded.
  /// </summary>
  public class XtraFormDXFastLoad : DevExpress.XtraEditors.XtraForm
  {
    public XtraFormDXFastLoad()
    {
      Opacity = 0;
      ShowInTaskbar = false;
      FormBorderStyle = FormBorderStyle.None;
      Controls.Add(new DevExpress.XtraEditors.SimpleButton());
      Controls.Add(new DevExpress.XtraEditors.MarqueeProgressBarControl());
    }

    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);
      Close();
    }
  }
}
