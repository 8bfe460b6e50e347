#region Using directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Reflection;
using System.Linq;

using Lanbevel.Utils.Log.Configuration;
using log4net;
using log4net.Util;

#endregion

namespace Lanbevel.Utils.Log.Translation
{
	/// <summary>
	/// Summary description for TranslationFactory.
	/// </summary>
	public class TranslationFactory
	{
		#region Defines ------------------------------------------

		/// <summary>
		/// Logger and the configuration section name from which translation definitions are read.
		/// </summary>
		private static readonly ILog Logger = LogManager.GetLogger(typeof(TranslationFactory));
		private const string TranslationSection = "lanbevel.Reporter/translations";

		#endregion // Defines

		#region Constructors -------------------------------------

		/// <summary>
		/// Private Default Constructor
		/// </summary>
		private TranslationFactory()
		{
			// read all definitions from the config file
			foreach (TranslationDefinition transDef in (ArrayList) ConfigurationManager.GetSection(TranslationSection))
			{
				// When two definitions share a name, the first one in document order wins and each
				// later one is logged and skipped.
				string translationName = transDef.TranslationName;
				Logger.InfoFormatExt("I0620: Found translation: {0}", translationName);
				if (this.translationDefinitions.ContainsKey(translationName))
				{
					Logger.WarnFormatExt("Translation definition with name {0} already defined -> Ignored!", translationName);
					continue;
				}
				this.translationDefinitions.Add(translationName, transDef);
			}
		}

		#endregion // Constructors

		/// <summary>
		/// Filled once in the constructor and keyed by TranslationName. It is only read afterwards.
		/// </summary>
		private readonly Dictionary<string, TranslationDefinition> translationDefinitions = new Dictionary<string, TranslationDefinition>();
		/// <summary>
		/// Cache of created translations keyed by name. Only non-null instances are stored, so an
		/// unknown name is looked up again on every call.
		/// </summary>
		private readonly Hashtable transInstances = new Hashtable();

		/// <summary>
		/// TranslationFactory Singleton
		/// </summary>
		public static readonly TranslationFactory Instance = new TranslationFactory();

		// Methods

		#region GetTranslation -----------------------------------

		/// <summary>
		/// Retrieves a translation
		/// </summary>
		/// <param name="transName"></param>
		/// <returns></returns>
		public ITranslation GetTranslation(string transName)
		{
			// Returns null when no definition exists for the name or the created object is not an
			// ITranslation.
			Logger.InfoFormatExt("I0621: Fetching translation '{0}'", transName);
			// This call does not require synchronisation, since the hashtable is thread-safe.
			var trans = (ITranslation)this.transInstances[transName];

			// the construction of the translation requires synchronisation
			lock (this)
			{
				// another thread may have created it meanwhile
				if (trans == null)
					trans = (ITranslation)this.transInstances[transName];

				// can we created it for the name?
				if (trans == null)
				{
					// lookup the definition
					TranslationDefinition transDef;
					// The instance is created while the lock is held, so each name gets at most
					// one cached instance.
					if (this.translationDefinitions.TryGetValue(transName, out transDef))
						trans = this.GetTranslation(transDef);

					// add it
					if (trans != null) this.transInstances.Add(transName, trans);
				}
			}

			// return the translation
			return trans;
		}

		/// <summary>
		/// Creates a new instance on every call and does no caching. The type needs a public
		/// constructor taking a TranslationDefinition. A type name without an assembly qualifier is
		/// only resolved in the calling assembly and mscorlib.
		/// </summary>
		internal ITranslation GetTranslation(TranslationDefinition transDef)
		{
			ITranslation trans = null;

			Type transType = Type.GetType(transDef.TranslationType);
			if (transType == null)
				throw new TranslationException(
					"Could not create translation for " + transDef.TranslationName);

			ConstructorInfo transCons = transType.GetConstructor(
					new[] { typeof(TranslationDefinition) });
			if (transCons == null)
				throw new TranslationException(
					"Could not create translation for " + transDef.TranslationName + ". " +
					"Matching constructor not found");

			try
			{
				// An exception thrown inside the constructor arrives wrapped by reflection and is
				// wrapped again here. The 'as' cast yields null for an object that is not an
				// ITranslation.
				trans = transCons.Invoke(new object[] { transDef }) as ITranslation;
			}
			catch (Exception e)
			{
				throw new TranslationException(
					"Could not create translation for " + transDef.TranslationName, e);
			}
			return trans;
		}

		#endregion // GetTranslation
	}
}
