namespace Lanbevel.Utils.Application
{
    /// <summary>
    /// Marks a set of command line options; CommandLineOptions parses every registered set.
    /// </summary>
    public interface ICommandLineOptions
    {
    }
}
