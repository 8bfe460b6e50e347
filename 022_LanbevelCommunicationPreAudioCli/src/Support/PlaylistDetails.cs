/*
 * Holds totals for one playlist: file count, length, destination size, status and header text.
 */
namespace Lanbevel.Communication.PreAudioClient.Support
{
    /// <summary>
    /// Because this is a struct, assignment makes a copy, so setters or Reset called on a copy
    /// leave the original unchanged.
    /// </summary>
    public struct PlaylistDetails
    {
        private int _fileCount;

        public int FileCount
        {
            get { return _fileCount; }
            set { _fileCount = value; }
        }

        private double _totalLength;

        public double TotalLength
        {
            get { return _totalLength; }
            set { _totalLength = value; }
        }

        private int _totalDestinationSize;

        public int TotalDestinationSize
        {
            get { return _totalDestinationSize; }
            set { _totalDestinationSize = value; }
        }

        private PlaylistStatus _status;

        public PlaylistStatus Status
        {
            get { return _status; }
            set { _status = value; }
        }

        private string _headerData;

        public string HeaderData
        {
            get { return _headerData; }
            set { _headerData = value; }
        }

        /// <summary>
        /// totalLength comes in as an int and is widened to double, so a fractional length can only
        /// be set through the TotalLength property.
        /// </summary>
        public PlaylistDetails(int fileCount, int totalLength, int totalDestinationSize, PlaylistStatus status)
        {
            _fileCount = fileCount;
            _totalLength = totalLength;
            _totalDestinationSize = totalDestinationSize;
            _status = status;
            // Header data starts as an empty string, while a default-constructed value has null
            // instead.
            _headerData = string.Empty;
        }

        /// <summary>
        /// Puts every field back to its starting value, with status set to None and header data to
        /// an empty string.
        /// </summary>
        public void Reset()
        {
            _fileCount = 0;
            _totalLength = 0;
            _totalDestinationSize = 0;
            _status = PlaylistStatus.None;
            _headerData = string.Empty;
        }
    }
}
