namespace Lanbevel.ComLog
{
    using System;
    using System.Linq;
    using System.Windows.Forms;
    using System.Xml.Serialization;

    /// <summary>
    /// Several general parameters.
    /// </summary>
    public class General
    {
        // Internal data
        private int startupWidth = -1;

        /// <summary>
        /// Milliseconds between grid updates.
        /// </summary>
        private int gridRefreshInterval = 250;

        public General()
        {
        }

        /// <summary>
        /// Gets or sets the command history.
        /// </summary>
        public string[] CommandHistory
        {
            get { return this.commandHistory; }
            set { this.commandHistory = value; }
        }

        /// <summary>
        /// Gets or sets the startup height of the window.
        /// </summary>
        /// <value>The startup height.</value>
        public int StartupHeight { get; set; }

        /// <summary>
        /// Gets or sets the startup left position.
        /// </summary>
        /// <value>The startup left.</value>
        public int StartupLeft { get; set; }

        /// <summary>
        /// Gets or sets the startup top position.
        /// </summary>
        /// <value>The startup top.</value>
        public int StartupTop { get; set; }

        /// <summary>
        /// Gets or sets the startup width.
        /// If no size was ever stored or the stored size was not visible, the size will be read from the screen.
        /// </summary>
        /// <value>The width of the startup.</value>
        public int StartupWidth
        {
            // -1 means no width was ever stored. The summary above says the size is then taken
            // from the screen.
            get { return this.startupWidth; }
            set { this.startupWidth = value; }
        }

        /// <summary>
        /// Delay for grid updates in milliseconds
        /// </summary>
        public int GridRefreshInterval
        {
            get { return this.gridRefreshInterval; }
            set { this.gridRefreshInterval = value; }
        }

        /// <summary>
        /// Gets or sets the window state.
        /// </summary>
        /// <value>The state of the window.</value>
        public FormWindowState WindowState { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether data IO is suspended on startup.
        /// </summary>
        /// <value><c>true</c> if suspend DataIO; otherwise, <c>false</c>.</value>
        public bool SuspendDataIO
        {
            get { return this.suspendDataIO; }
            set { this.suspendDataIO = value; }
        }

        public FormProperties.LogFileMode LogFileMode
        {
            get
            {
                return this.logFileMode;
            }
            set
            {
                this.logFileMode = value;
            }
        }

        public bool LogToFileActive
        {
            get
            {
                return this.logToFileActive;
            }
            set
            {
                this.logToFileActive = value;
            }
        }

        public int MaxLogEntriesPerFile
        {
            get
            {
                return this.maxLogEntriesPerFile;
            }
            set
            {
                this.maxLogEntriesPerFile = value;
            }
        }

        public int MaxLogEntriesPerGrid
        {
            get
            {
                return this.maxLogEntriesPerGrid;
            }
            set
            {
                this.maxLogEntriesPerGrid = value;
            }
        }

        public int MaxLogFiles
        {
            get
            {
                return this.maxLogFiles;
            }
            set
            {
                this.maxLogFiles = value;
            }
        }

        public string NewLogFileAtHours
        {
            get
            {
                return this.newLogFileAtHours;
            }
            set
            {
                this.newLogFileAtHours = value;
            }
        }

        /// <summary>
        /// XmlIgnore: only the string form NewLogFileAtHours is stored in the settings file. This
        /// list is derived from it.
        /// </summary>
        [XmlIgnore]
        public int[] NewLogFileAtHoursList
        {
            get
            {
                if (this.newLogFileAtHours != this.lastNewLogFileAtHours)
                {
                    // Each comma-separated entry becomes one hour. An entry int.Parse rejects
                    // becomes -1. Example: "0, 6,x" gives [0, 6, -1]. An empty string gives [-1].
                    string[] parts = this.newLogFileAtHours.Split(',');
                    this.newLogFileAtHoursList = new int[parts.Length];
                    for (int i = 0; i < parts.Length; i++)
                    {
                        try
                        {
                            this.newLogFileAtHoursList[i] = int.Parse(parts[i]);
                        }
                        catch
                        {
                            this.newLogFileAtHoursList[i] = -1;
                        }
                    }
                }

                return this.newLogFileAtHoursList;
            }

            set
            {
                // The setter rebuilds the string form. Example: [0, 12] gives "0, 12". An empty
                // array gives an empty string.
                this.newLogFileAtHoursList = value;
                this.newLogFileAtHours = string.Empty;
                for (int i = 0; i < this.newLogFileAtHoursList.Length; i++)
                {
                    this.newLogFileAtHours += this.newLogFileAtHoursList[i].ToString() + ", ";
                }

                // Removes the trailing ", " that the loop adds after the last entry.
                this.newLogFileAtHours = this.newLogFileAtHours.TrimEnd(' ', ',');
            }
        }

        public bool ShowDateActive
        {
            get
            {
                return this.showDateActive;
            }
            set
            {
                this.showDateActive = value;
            }
        }

        // Internal data
        private string[] commandHistory;

        private FormProperties.LogFileMode logFileMode;

        private bool logToFileActive;

        private int maxLogFiles;

        private bool showDateActive;

        private string lastNewLogFileAtHours = string.Empty;

        /// <summary>
        /// The default file limit is ten times the default grid limit.
        /// </summary>
        private int maxLogEntriesPerFile = 100000;

        private int maxLogEntriesPerGrid = 10000;

        /// <summary>
        /// Parses to hour 0.
        /// </summary>
        private string newLogFileAtHours = "00";

        private int[] newLogFileAtHoursList = new int[1];

        /// <summary>
        /// True by default, so data IO starts suspended until a stored setting says otherwise.
        /// </summary>
        private bool suspendDataIO = true;
    }
}
