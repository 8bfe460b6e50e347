/*
 * Contract mapping a library path string to a resource path string.
 */
namespace Lanbevel.Utils.Wpf
{
    public interface IResourceProvider
    {
        string GetResourcePath(string libraryPath);
    }
}
