namespace Lanbevel.Communication.PreAudioClient
{
    /// <summary>
    /// Version of firmware to choose with the "Transfer" button
    /// </summary>
    internal enum DownloadVersionSelect
    {
	    /// <summary>
	    /// Completely invalid value
	    /// </summary>
	    Unknown = -1,

	    /// <summary>
	    /// Chose all higher versions (default)
	    /// </summary>
	    Higher = 0,

	    /// <summary>
	    /// Choose higher or same versions
	    /// </summary>
	    SameOrHigher = 1,

	    /// <summary>
	    /// Choose all versions
	    /// </summary>
	    All = 2
    }
}
