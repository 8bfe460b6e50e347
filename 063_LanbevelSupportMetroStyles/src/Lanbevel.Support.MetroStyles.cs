/*
 * Registers the assembly's accent dictionaries with the MahApps.Metro ThemeManager, applies an
 * accent and theme to the running application, and lists registered accent and theme names sorted
 * by name. AddLanbevelAccents must run before these custom accents can be applied or listed, and
 * the fallback in ApplyStyleToApplication names one of them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MahApps.Metro;
using System.Windows;

namespace Lanbevel.Support.Metro.Styles
{
    public static class Styles
    {
        internal const string defaultAccent = "LanbevelBlueGray";
        internal const string defaultTheme = "BaseLight";

        public static void AddLanbevelAccents()
        {
            // The accent dictionaries are resources of the assembly these styles are built into.
            string assembly = typeof(Styles).Assembly.GetName().Name;
            ThemeManager.AddAccent("Black", new Uri($"pack://application:,,,/{assembly};component/Black.xaml"));
            ThemeManager.AddAccent("LanbevelBlue", new Uri($"pack://application:,,,/{assembly};component/LanbevelBlue.xaml"));
            ThemeManager.AddAccent(defaultAccent, new Uri($"pack://application:,,,/{assembly};component/LanbevelBlueGray.xaml"));
        }

        public static void ApplyStyleToApplication(string Accent, string Theme)
        {
            try
            {
                // Any exception from the lookups or the style change is caught, and the change is
                // retried with the defaults. An exception during that retry reaches the caller.
                ThemeManager.ChangeAppStyle(Application.Current,
                    ThemeManager.GetAccent(Accent),
                    ThemeManager.GetAppTheme(Theme));
            }
            catch
            {
                ThemeManager.ChangeAppStyle(Application.Current,
                    ThemeManager.GetAccent(defaultAccent),
                    ThemeManager.GetAppTheme(defaultTheme));
            }
        }

        public static IEnumerable<string> GetAccents(bool LanbevelAccentsOnly = true)
        {
            if (LanbevelAccentsOnly)
            {
                // The prefix check keeps LanbevelBlue and LanbevelBlueGray but drops Black. The
                // query runs lazily when enumerated, so it sees accents added by then.
                return ThemeManager.Accents.Where(x => x.Name.StartsWith("Lanbevel"))
                    .OrderBy(x => x.Name)
                    .Select(x => x.Name);
            }
            else
            {
                return ThemeManager.Accents.OrderBy(x => x.Name)
                    .Select(x => x.Name);
            }
        }

        public static IEnumerable<string> GetThemes()
        {
            return ThemeManager.AppThemes.OrderBy(x => x.Name)
                .Select(x => x.Name);
        }
    }
}
