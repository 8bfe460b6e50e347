using System.Drawing;

namespace Lanbevel.Communication.SendReceiveRestartPwd.Properties
{
	/// <summary>
	/// The image of the SIS assignment dialog's remove menu item; the art is not in the repository,
	/// so it is a blank placeholder.
	/// </summary>
	internal static class Resources
	{
		internal static Bitmap Delete_01_red_16x16 => new Bitmap(16, 16);
	}
}
