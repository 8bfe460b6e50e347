// Stand-in for MahApps.Metro's ThemeManager, Accent and AppTheme (not served): accents and themes
// are named resource dictionaries; changing the application style swaps them in the application's
// merged dictionaries.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace MahApps.Metro
{
    public class Accent
    {
        private readonly Uri source;
        private ResourceDictionary resources;

        public Accent(string name, Uri resourceAddress)
        {
            Name = name;
            source = resourceAddress;
        }

        public string Name { get; }

        /// <summary>Loaded on first use, so a missing dictionary fails where the style is applied.</summary>
        public ResourceDictionary Resources
        {
            get { return resources ?? (resources = source == null ? new ResourceDictionary() : new ResourceDictionary { Source = source }); }
        }
    }

    public class AppTheme
    {
        public AppTheme(string name, ResourceDictionary resources)
        {
            Name = name;
            Resources = resources;
        }

        public string Name { get; }

        public ResourceDictionary Resources { get; }
    }

    public static class ThemeManager
    {
        private static readonly List<Accent> accents = new List<Accent>();
        private static readonly List<AppTheme> appThemes = new List<AppTheme>
        {
            // The two base themes MahApps brings; the stand-in has no theme brushes of its own.
            new AppTheme("BaseLight", new ResourceDictionary()),
            new AppTheme("BaseDark", new ResourceDictionary()),
        };

        public static IEnumerable<Accent> Accents { get { return accents; } }

        public static IEnumerable<AppTheme> AppThemes { get { return appThemes; } }

        /// <summary>False when an accent of that name is registered already.</summary>
        public static bool AddAccent(string name, Uri resourceAddress)
        {
            if (name == null) throw new ArgumentNullException(nameof(name));
            if (resourceAddress == null) throw new ArgumentNullException(nameof(resourceAddress));
            if (GetAccent(name) != null) return false;
            accents.Add(new Accent(name, resourceAddress));
            return true;
        }

        public static Accent GetAccent(string accentName)
        {
            return accents.FirstOrDefault(a => a.Name.Equals(accentName, StringComparison.OrdinalIgnoreCase));
        }

        public static AppTheme GetAppTheme(string appThemeName)
        {
            return appThemes.FirstOrDefault(t => t.Name.Equals(appThemeName, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>Replaces the application's current accent and theme dictionaries by the new ones.</summary>
        public static void ChangeAppStyle(Application app, Accent newAccent, AppTheme newTheme)
        {
            if (app == null) throw new ArgumentNullException(nameof(app));
            if (newAccent == null) throw new ArgumentNullException(nameof(newAccent));
            if (newTheme == null) throw new ArgumentNullException(nameof(newTheme));
            var merged = app.Resources.MergedDictionaries;
            ResourceDictionary accentResources = newAccent.Resources;
            foreach (var dictionary in accents.Select(a => a.Resources).Concat(appThemes.Select(t => t.Resources)).ToList())
                merged.Remove(dictionary);
            merged.Add(accentResources);
            merged.Add(newTheme.Resources);
        }
    }
}
