/*
 * Four image format choices: JPEG, PNG, BMP and GIF, in that order.
 */
namespace Lanbevel.Utils.Wpf
{
    public enum ImageType
    {
        Jpeg,
        Png,
        Bmp,
        Gif
    }
}
