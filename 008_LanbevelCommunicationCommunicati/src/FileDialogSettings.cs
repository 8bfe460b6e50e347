using Lanbevel.MultiLanguage;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

namespace Lanbevel.Communication.CommunicationCCT
{
    public class FileDialogSettings
    {
        #region -- Fields --

        private bool addExtension;

        private string defaultExtension;

        private string initialDirectory;

        private string fileName;

        private Dictionary<string, string> filters;

        /// <summary>
        /// The current filter. This property specifies the paramters
        /// used to filter the dialog.
        /// </summary>
        /// <remarks>The property is one based.</remarks>
        private int filterIndex;

        #endregion

        #region -- Construction --

        /// <summary>
        ///     Initializes a new instance of the <see cref="FileDialogSettings"/> class.
        /// </summary>
        public FileDialogSettings()
        {
            // Extensions are added by default, and the default extension is empty.
            PreCreate(true, string.Empty);
        }

        public FileDialogSettings(bool addExtension)
        {
            PreCreate(addExtension, string.Empty);
        }

        public FileDialogSettings(bool addExtension, string defaultExtension)
        {
            PreCreate(addExtension, defaultExtension);
        }

        private void PreCreate(bool addExtension, string defaultExtension)
        {
            this.addExtension = addExtension;
            this.defaultExtension = defaultExtension;
            this.initialDirectory = string.Empty;
            this.fileName = string.Empty;
            this.filters = new Dictionary<string, string>();
            // The dialog treats FilterIndex as one-based, so 0 does not name any entry in the
            // filter list.
            this.filterIndex = 0;
        }
        
        #endregion

        #region -- Methods --

        /// <summary>
        /// Builds one filter entry for several extensions, e.g. {"txt","csv"} gives "(*.txt)
        /// (*.csv) |*.txt;*.csv".
        /// </summary>
        public bool AddMultipleFilters(List<string> extensions)
        {
            StringBuilder extensionsBuilder = new StringBuilder();
            StringBuilder filterExtensions = new StringBuilder();

            // append all extensions in "(*.extenstion)" format
            // together with the matching filter part
            int counter = 0;

            foreach (string extension in extensions)
            {
                extensionsBuilder.Append("(*.");
                extensionsBuilder.Append(extension);
                extensionsBuilder.Append(") ");

                // The bar is written only before the first pattern, so one description is paired
                // with all patterns.
                if (0 == counter)
                {
                    // Separate the description from the filter part
                    filterExtensions.Append("|");
                }

                filterExtensions.Append("*.");
                filterExtensions.Append(extension);
                
                ++counter;

                // Patterns are joined with ';', with none after the last one.
                if (counter < extensions.Count)
                {
                    filterExtensions.Append(";");
                }
            }

            string fullFilter = extensionsBuilder.ToString() + filterExtensions.ToString();

            // The description text is the key, so adding the same extension list twice returns
            // false; true is returned in every other case.
            if (this.filters.ContainsKey(extensionsBuilder.ToString()))
            {
                return false;
            }

            this.filters.Add(extensionsBuilder.ToString(), fullFilter);
            return true;
        }

        /// <summary>
        ///     Adds the filter for the given <paramref name="extension"/> to
        ///     the <see cref="FileDialog"/>.
        /// </summary>
        /// <param name="extension">
        ///     Filter extension.
        /// </param>
        /// <param name="languageIndex">
        ///     Language index to create the description of the filter.
        /// </param>
        /// <returns>
        ///     <b>true</b> if the add filter was successful;
        ///     otherwise <b>false</b>.
        /// </returns>
        public bool AddFilter(string extension, string languageIndex)
        {
            // The extension is the key, so each extension can appear only once; a multi-extension
            // entry uses its description as key and does not block it.
            if (string.IsNullOrEmpty(extension) ||
                filters.ContainsKey(extension))
            {
                // Don't add filters with empty or duplicate keys
                return false;
            }

            // The following format is required to create filters:
            // Description|*.extension
            
            StringBuilder filterBuilder = new StringBuilder();

            // Add description
            filterBuilder.Append(MultiLang.Text(languageIndex));

            // Add extension part of the description
            filterBuilder.Append(" (*.");
            // For extension "xml" the entry becomes "<text> (*.xml)|*.xml", with the description
            // taken from the language table.
            filterBuilder.Append(extension);
            filterBuilder.Append(")");

            // Add filter part
            filterBuilder.Append("|*.");
            filterBuilder.Append(extension);

            filters.Add(extension, filterBuilder.ToString());

            return true;
        }

        public void SetFileDialogValues(FileDialog dlg)
        {
            dlg.AddExtension = AddExtension;
            dlg.DefaultExt = DefaultExtension;
            dlg.InitialDirectory = InitialDirectory;
            dlg.FileName = FileName;

            // Filter must be set before FilterIndex so the index refers to the new list.
            dlg.Filter = Filter;
            dlg.FilterIndex = FilterIndex;
        }

        #endregion

        #region -- Properties --

        public bool AddExtension
        {
            get { return addExtension; }
            set { addExtension = value; }
        }

        public string DefaultExtension
        {
            get { return defaultExtension; }
            set { defaultExtension = value; }
        }

        public string InitialDirectory
        {
            get { return initialDirectory; }
            set { initialDirectory = value; }
        }

        public string FileName
        {
            get { return fileName; }
            set { fileName = value; }
        }

        public int FilterIndex
        {
            get { return filterIndex; }
            set { filterIndex = value; }
        }

        public string Filter
        {
            get
            {
                // Join all filters and add | to create one string,
                // that is then used in the FileDialog

                StringBuilder filterBuilder = new StringBuilder();

                // Dictionary enumeration order is not guaranteed, so FilterIndex positions depend
                // on it matching the order filters were added.
                foreach (KeyValuePair<string, string> kvp in filters)
                {
                    if (filterBuilder.Length > 0)
                    {
                        // Entries are joined with '|', giving "desc1|pat1|desc2|pat2" as the
                        // dialog requires.
                        filterBuilder.Append("|");
                    }

                    filterBuilder.Append(kvp.Value);
                }

                return filterBuilder.ToString();
            }
        }
        #endregion
    }
}
