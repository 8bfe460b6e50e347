using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using log4net;
using log4net.Util;

namespace Lanbevel.MultiLanguage
{
    /// <summary>
    /// Process-wide culture state and translation lookup. Texts fall back through the main culture,
    /// its parent, the installed UI language and English.
    /// </summary>
    public static class MultiLang
    {
        #region Fields

        private static readonly object LockLoadAllAvailableCultures;
        private static readonly ILog Logger;
        private static readonly TranslationManager TranslationMngr;
        private static string satelliteAssemblyFilter;

        /// Field used for lazy initation
        private static MultiLangWrapper bindableInstance;

        /// Defines the culture fallback list. Will be initialized in the static constructor.
        private static List<CultureInfo> cultureFallback;

        private static CultureInfo currentCulture;

        /// Culture used when system default is not loaded
        private static CultureInfo defaultCulture;

        private static CultureInfo nonNeutralCulture;
        #endregion

        #region constructor
        /// <summary>
        /// Static constructor
        /// </summary>
        static MultiLang()
        {
            // The static constructor initialises in this order: filter, lock and logger before the
            // TranslationManager; DefaultCulture reads the manager; the Culture setter logs and
            // loads satellites.
            satelliteAssemblyFilter = "Lanbevel.*.resources.dll";   // Default
            LockLoadAllAvailableCultures = new object();
            Logger = LogManager.GetLogger(typeof (MultiLang));
            TranslationMngr = new TranslationManager();

            // The Culture setter also runs here, so the thread cultures are changed and
            // CultureChanged is raised during type initialisation.
            Culture = DefaultCulture;
            LoadSatelliteAssemblies(Culture);
        }
        #endregion
        #region events

        public static event EventHandler<CultureChangedEventArgs> CultureChanged;

        #endregion

        #region Properties
        public static List<CultureInfo> AvailableCultures
        {
            get { return TranslationMngr.AvailableCultures; }
        }

        /// <summary>
        /// gets an instance that can be used for data binding
        /// </summary>
        public static MultiLangWrapper BindableInstance
        {
            get { return bindableInstance ?? (bindableInstance = new MultiLangWrapper()); }
        }


        /// <summary>
        /// Gets or sets culture. If method LoadSatelliteAssemblies fails the culture is not set and remains the old one.
        /// </summary>
        public static CultureInfo Culture
        {
            get { return currentCulture; }
            set
            {
                Logger.DebugFormatExt("try to set culture {0}", value);

                // Setting the same culture again is a no-op: no reload and no event.
                if (currentCulture != null &&currentCulture.Equals(value))
                    return;

                currentCulture = value;
                // Computed before the thread cultures are set below, because
                // CalculateNonNeutralCulture reads Culture.
                nonNeutralCulture = CalculateNonNeutralCulture();

                // A missing culture directory only logs a warning; the culture is still set.
                LoadSatelliteAssemblies(value);

                Thread.CurrentThread.CurrentUICulture = NonNeutralCulture;
                Thread.CurrentThread.CurrentCulture = NonNeutralCulture;

                // The fallback list is rebuilt after loading, because CreateCultureFallback checks
                // AvailableCultures.
                cultureFallback = CreateCultureFallback(value);

                // Raise the event after all translations are in place
                RaiseCultureChanged(value);
            }
        }

        /// <summary>
        /// Gets or Sets a flag which indicates if a missing translation should be indicated by special characters
        /// </summary>
        public static bool IndicateMissing { get; set; }

        public static string SatelliteAssemblyFilter
        {
            get { return satelliteAssemblyFilter; }
            set
            {
                // Null, empty or unchanged values are ignored; a new filter drops every loaded
                // translation and reloads only the current culture.
                if (!String.IsNullOrEmpty(value) && satelliteAssemblyFilter != value)
                {
                    satelliteAssemblyFilter = value;

                    // clear the loaded satellites
                    TranslationMngr.Translations.Clear();

                    // Die Satelittenassemblies werden geladen
                    LoadSatelliteAssemblies(Culture);
                }
            }

        }



        /// <summary>
        /// Gets a flag wether the default culture is loaded or not
        /// </summary>
        public static bool IsDefaultCultureLoaded
        {
            // DefaultCulture becomes invariant when the UI language was not among the loaded
            // cultures.
            get { return !CultureInfo.InvariantCulture.Equals(DefaultCulture); }
        }


        public static List<CultureInfo> LoadedCultures
        {
            get { return TranslationMngr.AvailableCultures; }
        }

        public static CultureInfo NonNeutralCulture
        {
            get
            {
                //NOTE: lock is meant on the field so be careful
                lock (nonNeutralCulture)
                {
                    return nonNeutralCulture ?? (nonNeutralCulture = CalculateNonNeutralCulture());
                }
            }
        }

        internal static List<CultureInfo> CultureFallback
        {
            get { return cultureFallback; }
        }

        internal static CultureInfo DefaultCulture
        {
            get
            {
                // Computed once and cached; later culture changes or loads do not change it.
                if (defaultCulture == null)
                {
                    List<CultureInfo> loadedCultures = TranslationMngr.AvailableCultures;
                    CultureInfo culture = Thread.CurrentThread.CurrentUICulture;

                    // Walks up to the neutral culture, for example de-AT to de. An invariant UI
                    // culture is itself neutral, so the loop stops.
                    while (!culture.IsNeutralCulture && !culture.Equals(CultureInfo.InvariantCulture))
                    {
                        culture = culture.Parent;
                    }

                    defaultCulture = loadedCultures.Contains(culture) ? culture : CultureInfo.InvariantCulture;
                }

                return defaultCulture;
            }
        }

        internal static CultureInfo EnCulture
        {
            get { return CultureInfo.GetCultureInfo("en"); }
        }

        internal static TranslationManager TranslationManager
        {
            get { return TranslationMngr; }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Used to get translations by type to bind to components eg. DataBindingPropertyDescriptor.
        /// Returns Key-Translations Pair for a given type which is usually a 'require' attribut.
        /// </summary>
        /// <param name="translationContext">type used as filter for translations.</param>
        /// <returns>dictionary containing keys and translations</returns>
        public static Dictionary<string, string> GetTranslationsByType(Type translationContext)
        {
            // Uses the fallback list of the current culture.
            return GetTranslationsByType(translationContext, cultureFallback);
        }

        /// <summary>
        /// Used to get translations by type to bind to components eg. DataBindingPropertyDescriptor.
        /// Returns Key-Translations Pair for a given type which is usually a 'require' attribut.
        /// </summary>
        /// <param name="translationContext">type used as filter for translations.</param>
        /// <param name="cultureInfo">culture used for Translations</param>
        /// <returns>dictionary containing keys and translations</returns>
        public static Dictionary<string, string> GetTranslationsByType(Type translationContext, CultureInfo cultureInfo)
        {
            return GetTranslationsByType(translationContext, CreateCultureFallback(cultureInfo));
        }
        /// <summary>
        /// Used to pull Translations by keypart to bind to comboboxes etc
        /// </summary>
        /// <param name="f">keypart filter function</param>
        /// <returns>dictionary containing keys and translations</returns>
        public static Dictionary<string, string> GetTranslationsByKeyPart(Func<string, bool> f)
        {
            return GetTranslationsByKeyPart(f, cultureFallback);
        }

        /// <summary>
        /// Used to pull Translations by keypart to bind to comboboxes etc
        /// </summary>
        /// <param name="f">keypart filter function</param>
        /// <param name="cultureInfo">used culure for translations</param>
        /// <returns>dictionary containing keys and translations</returns>
        public static Dictionary<string, string> GetTranslationsByKeyPart(Func<string, bool> f, CultureInfo cultureInfo)
        {
            return GetTranslationsByKeyPart(f, CreateCultureFallback(cultureInfo));
        }

        /// <summary>
        /// Loads all Translations from ressource containing assemlbies
        /// </summary>
        /// <param name="path">The path to the assembly</param>
        /// <param name="filter">Not used</param>
        [Obsolete("use Load(Assembly)")]
        public static void Load(string path, string filter)
        {
            // The filter argument is ignored.
            Load(Assembly.LoadFile(path));
        }

        /// <summary>
        /// Loads all Translations from ressource containing assemlbies
        /// </summary>
        public static void Load(Assembly assembly)
        {
            if (assembly == null)
                throw new ArgumentNullException(nameof(assembly));

            try
            {
                // Load errors are logged and swallowed, so callers never see a failed load.
                TranslationMngr.LoadTranslationsFromAssembly(assembly);
            }
            catch (Exception e)
            {
                Logger.ErrorFormat("loading assembly failed: {0}", e.Message);
            }
        }

        public static void LoadAvailableCultureTranslations()
        {
            lock (LockLoadAllAvailableCultures)
            {
                // ToList copies the list first, because loading assemblies can add cultures to
                // AvailableCultures while it is being iterated.
                AvailableCultures.ToList().ForEach(LoadSatelliteAssemblies);
            }
        }

        /// <summary>
        /// Used to convert a StandardValueEnum in the displaystring
        /// for the currentCulture.
        /// </summary>
        /// <param name="value">Die Enumeration to translate.</param>
        /// <returns>The translation for the enumeration.</returns>
        public static string Text(Enum value)
        {
            return MultiLangEnumeration<Enum>.Text(value);
        }

        /// <summary>
        /// Used to get the Translation for a given key in the current culture.
        /// </summary>
        /// <param name="key">key to translate</param>
        /// <param name="args">optional params used to replace placeholders in translation</param>
        /// <returns>returns the translation or the key. This depends if the IndicateMissing flag was set or not.</returns>
        public static string Text(string key, params object[] args)
        {
            // An empty default is passed, so what a missing key returns is decided by the
            // TranslationManager.
            return TextWithDefault(key, string.Empty, args);
        }

        public static string TextWithDefault(string key, string defaultValue, params object[] args)
        {
            return TextInternal(key, defaultValue, cultureFallback, args);
        }

        /// <summary>
        /// Used to get the Translation for a given key with a given culture
        /// </summary>
        /// <param name="key">key to translate</param>
        /// <param name="culture">culture used to translate</param>
        /// <param name="args">optional params used to replace placeholders in translation</param>
        /// <returns>returns the translation or the key. This depends if the IndicateMissing flag was set or not.</returns>
        public static string Text(string key, CultureInfo culture, params object[] args)
        {
            return TextWithDefault(key, string.Empty, culture, args);
        }

        public static string TextWithDefault(string key, string defaultValue, CultureInfo culture, params object[] args)
        {
            // Null is rejected here, unlike the current-culture overloads, which would fail inside
            // CreateCultureFallback.
            if (culture == null)
                throw new ArgumentNullException("culture");
            return TextInternal(key, defaultValue, CreateCultureFallback(culture), args);
        }

        /// <summary>
        /// Used to retrive KeyWords in the current culture, without parsing placeholders.
        /// </summary>
        /// <param name="key">key to translate</param>
        /// <returns>returns the translation or the key. This depends if the IndicateMissing flag was set or not.</returns>
        public static string TextRaw(string key)
        {
            return TextRaw(key, string.Empty);
        }

        public static string TextRaw(string key, string defaultValue)
        {
            return TextRawInternal(key, defaultValue, cultureFallback);
        }

        /// <summary>
        /// Used to retrive KeyWords in a specific language, without parsing placeholders.
        /// </summary>
        /// <param name="key">key to translate</param>
        /// <param name="culture">culture used to translate</param>
        /// <returns>returns the translation or the key. This depends if the IndicateMissing flag was set or not.</returns>
        public static string TextRaw(string key, CultureInfo culture)
        {
            return TextRaw(key, string.Empty, culture);
        }

        public static string TextRaw(string key, string defaultValue, CultureInfo culture)
        {
            if (culture == null)
                throw new ArgumentNullException("culture");
            return TextRawInternal(key, defaultValue, CreateCultureFallback(culture));
        }

        /// <summary>
        /// translates strings in the give component/control to the current language
        /// </summary>
        public static void Translate(Component component)
        {
            Translate(component, Culture);
        }

        /// <summary>
        /// translates strings in the give component/control to the given language.
        /// This call can be slow.
        /// </summary>
        public static void Translate(Component component, CultureInfo culture)
        {
            if (component == null)
                throw new ArgumentNullException("component");

            if (culture == null)
                throw new ArgumentNullException("culture");

            var startTime = DateTime.Now;
            // Sets the UI culture of the thread to Culture, not to the culture argument.
            Thread.CurrentThread.CurrentUICulture = Culture;

            var componentTranslator = new ComponentTranslator(component);
            componentTranslator.Translate(CreateCultureFallback(culture));

            var duration = DateTime.Now - startTime;
            // Only translations slower than 250 ms are logged.
            if (Logger.IsDebugEnabled && duration.TotalMilliseconds > 250)
            {
                Logger.DebugFormat("Translation of {0} took {1} ms. Culture: {2}",
                          component.GetType().FullName,
                          Math.Round(duration.TotalMilliseconds, 0),
                          Culture.Name);
            }
        }

        /// <summary>
        /// Translates a component using the given context, thus only keeing Translations defined in the context.
        /// </summary>
        /// <param name="context">Type used to filter the Translations.</param>
        /// <param name="componentToTranslate">The component to translate</param>
        public static void TranslateComponent(Component context, Component componentToTranslate)
        {
            if (context == null)
                throw new ArgumentNullException("context");

            if (componentToTranslate == null)
                throw new ArgumentNullException("componentToTranslate");

            // Uses the current Culture; context decides which translations are considered.
            var componentTranslator = new ComponentTranslator(context, componentToTranslate);
            componentTranslator.Translate(CreateCultureFallback(Culture));
        }

        internal static void RaiseCultureChanged(CultureInfo newCulture)
        {
            // The handler is copied first so an unsubscribe between the check and the call cannot
            // cause a null call. The sender is null because the class is static.
            var handler = CultureChanged;
            if (handler != null)
            {
                handler(null, new CultureChangedEventArgs(newCulture));
            }
        }

        // Sprachressourcen werden in Liste zwischengespeichert
        private static Dictionary<string, string> GetTranslationsByType(Type translationContext, List<CultureInfo> fallback)
        {
            return GetTranslations(TranslationMngr.GetTranslationByType(translationContext), fallback);
        }

        // Sprachressourcen werden in Liste zwischengespeichert
        private static Dictionary<string, string> GetTranslationsByKeyPart(Func<string, bool> f, List<CultureInfo> fallback)
        {
            return GetTranslations(TranslationMngr.GetTranslationsByKeyPart(f), fallback);
        }

        private static Dictionary<string, string> GetTranslations(List<Translation> translations,
                                                                  List<CultureInfo> fallback)
        {
            var result = new Dictionary<string, string>();
            foreach (Translation translation in translations)
            {
                foreach (CultureInfo cultureInfo in fallback)
                {
                    // The first culture in fallback order that has a value wins. A duplicate key
                    // among the translations makes Add throw.
                    if (!translation.Values.ContainsKey(cultureInfo)) continue;
                    result.Add(translation.Key, translation.Values[cultureInfo]);
                    break;
                }
            }
            return result;
        }

        private static CultureInfo CalculateNonNeutralCulture()
        {
            // For a neutral culture, the specific culture comes from the embedded
            // CultureMapping.xml, keyed by the two-letter code.
            if (!Culture.IsNeutralCulture)
            {
                return Culture;
            }
            var nonNeutralCulture = Culture;
            using (var ds = new DataSet())
            {
                ds.ReadXml(Assembly.GetExecutingAssembly()
                                   .GetManifestResourceStream("Lanbevel.MultiLanguage.CultureMapping.xml"));
                // The two-letter code is inserted straight into the filter expression, so the
                // table needs a "key" and a "value" column.
                DataRow[] rows = ds.Tables[0].Select(string.Format("key = '{0}'", Culture.TwoLetterISOLanguageName));
                if (rows.Length == 1)
                {
                    nonNeutralCulture = CultureInfo.GetCultureInfo(rows[0]["value"].ToString());
                }
                // Zero or several rows, or a mapped value that is still neutral, give
                // InvariantCulture.
                if (rows.Length != 1 || nonNeutralCulture.IsNeutralCulture)
                {
                    return CultureInfo.InvariantCulture;
                }
            }
            return nonNeutralCulture;
        }

        private static List<CultureInfo> CreateCultureFallback(CultureInfo mainCulture)
        {
            CultureInfo normalizedCulture = LanguageMapper.MapOldToNewChinese(mainCulture);

            // The order of this list is the lookup order: main culture, its parent, the installed
            // UI language's parent, then English. No culture appears twice.
            var cultureFallback = new List<CultureInfo> { normalizedCulture };   // main language

            // we can not read resource from a neutral culture
            if (!normalizedCulture.IsNeutralCulture && !normalizedCulture.Parent.Equals(CultureInfo.InvariantCulture))
            {
                // secondary language is always the parent culture
                cultureFallback.Add(mainCulture.Parent);
            }

            // Parent of a specific installed culture, for example en-US gives en. Added only when
            // translations for it are loaded.
            CultureInfo installedUiCultureParent = CultureInfo.InstalledUICulture.Parent;

            // if the user has set the windows ui culture and we have other translations available we should choose these ones as first fallback (after user selected language)
            if (!cultureFallback.Contains(installedUiCultureParent) && AvailableCultures.Contains(installedUiCultureParent))
            {
                cultureFallback.Add(installedUiCultureParent);
            }

            // finally we will also fall back to the default language (en)
            if (!cultureFallback.Contains(EnCulture) && AvailableCultures.Contains(EnCulture))
            {
                cultureFallback.Add(EnCulture);
            }

            return cultureFallback;
        }


        // If the executable was started from a different executable the satellite assemblies of other directories can not be loaded. Therefore we use AppDomain.CurrentDomain.BaseDirectory to retrieve the base directory were all dlls are stored.
        private static string GetCurrentDomainBaseDirectory()
        {
            return Path.GetFullPath(AppDomain.CurrentDomain.BaseDirectory);
        }

        private static void LoadSatelliteAssemblies(CultureInfo culture)
        {
            // if no directory for the given culture was found load the neutral culture for this language (e.g. de for de-AT)
            if (!TestDir(culture) && !culture.IsNeutralCulture)
            {
                Logger.InfoFormatExt("no culture dir '{0}' found, searching for parent culture.", culture.TwoLetterISOLanguageName);
                culture = culture.Parent;
            }

            if (!TestDir(culture))
            {
                Logger.WarnFormatExt("no culture dir '{0}' found, can not load satellite assemblies.", culture.TwoLetterISOLanguageName);
                return;
            }

            // Satellites are searched directly in the culture's subfolder of the base directory,
            // for example "<base>\de\Lanbevel.*.resources.dll". Subfolders are not searched.
            string[] files = Directory.GetFiles(Path.Combine(GetCurrentDomainBaseDirectory(), culture.Name), SatelliteAssemblyFilter);

            Logger.DebugFormatExt("loading satellite assemblies for culture '{0}'", culture.Name);

            foreach (string file in files)
            {
                try
                {
                    Logger.DebugFormatExt("loading satellite assembly '{0}'", file);
                    // A failing file is logged and skipped so the remaining files still load.
                    Load(Assembly.LoadFile(file));
                }

                catch (Exception e)
                {
                    Logger.ErrorFormatExt("Error loading satellite assembly '{0}' / Culture '{1}': {2}", file, culture.Name, e.Message);
                }
            }
        }

        // Check if directory for culture was found.
        private static bool TestDir(CultureInfo culture)
        {
            return Directory.Exists(Path.Combine(GetCurrentDomainBaseDirectory(), culture.Name));
        }

        private static string TextInternal(string key, string defaultValue, List<CultureInfo> fallback, params object[] args)
        {
            if (key == null)
                throw new ArgumentNullException("key");
#pragma warning disable 618
            // Obsolete warning suppressed: GetTranslation is the lookup used by both Text paths.
            string translation = TranslationMngr.GetTranslation(key, fallback, defaultValue);
#pragma warning restore 618

            try
            {
                // apply arguments if given
                return args != null && args.Length > 0 ? string.Format(translation, args) : translation;
            }
            catch (FormatException e)
            {
                Logger.ErrorFormat("FormatException Key: {0}, Translation: {1}, Exception: {2}", key, translation, e.Message);
                return translation;
            }
        }

        private static string TextRawInternal(string key, string defaultValue, List<CultureInfo> fallback)
        {
            if (key == null)
                throw new ArgumentNullException("key");
#pragma warning disable 618
            return TranslationMngr.GetTranslation(key, fallback, defaultValue);
#pragma warning restore 618
        }
        #endregion
    }
}
