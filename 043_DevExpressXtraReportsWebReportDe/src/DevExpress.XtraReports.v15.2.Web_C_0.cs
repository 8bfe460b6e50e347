/*
 * Keeps one shared, lazily created registry of completion providers keyed by provider name;
 * callers register providers, then request completions for a context, which are merged from each
 * provider that supports it and returned ordered by name.
 */
using System.Drawing.Design;
using System.Web.UI;
using DevExpress.Utils;
using DevExpress.Utils.Design;
using DevExpress.Web;

namespace DevExpress.XtraReports.Web.ReportDesigner {
	using System.Collections.Generic;

	public class IntelliSense {
		private static IntelliSense instance;
		private IDictionary<string, IIntelliSenseProvider> providers;

		public static IntelliSense Instance {
			get {
				// Creates the shared instance on first access.
				return instance ?? (instance = new IntelliSense());
			}
		}

		public static void Clear() {
			if (instance == null)
				return;
			instance.ClearProviders();
		}

		public void ClearProviders() {
			if (providers != null)
				providers.Clear();
			providers = null;
		}

		public void RegisterProvider(IIntelliSenseProvider provider) {
			if (providers == null)
				providers = new Dictionary<string, IIntelliSenseProvider>();
			// A provider whose name is already registered is ignored, so the first one wins.
			if (!providers.ContainsKey(provider.Name))
				providers.Add(provider.Name, provider);
		}

		public IEnumerable<ICompletion> CollectCompletions(IIntelliSenseContext context) {
			// Keying by completion name sorts results and keeps only the first completion seen for
			// each name.
			var completions = new SortedList<string, ICompletion>();
			// With nothing registered, or after clearing, an empty sequence is returned.
			if (providers == null)
				return completions.Values;
			foreach (var provider in providers.Values) {
				if (!provider.SupportContext(context))
					continue;
				foreach (var completion in provider.CollectCompletions(context)) {
					if (!completions.ContainsKey(completion.Name))
						completions.Add(completion.Name, completion);
				}
			}
			return completions.Values;
		}
	}
}
