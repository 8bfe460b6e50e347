/*
 * Holds the configuration model for message distributors, message handlers and translations, plus
 * the three configuration section handlers that build it from XML. Each handler's Create selects
 * its elements and builds one definition per element through a private helper. An element missing
 * a required attribute is logged and skipped. Distributor and handler definitions are returned as
 * arrays wrapped in MsgDistributorDefinitions and MsgHandlerDefinitions, and translation
 * definitions as a plain ArrayList. Handler definitions refer to distributors only by name through
 * MsgDistributorReference, and GetDistributorDefinition resolves such a name by a linear scan.
 */
#region Using directives

using System;
using System.Xml;
using System.Collections;
using System.Xml.Serialization;

#endregion

namespace Lanbevel.Utils.Log.Configuration
{
	#region Message Distributor Definitions ------------------

	/// <summary>
	/// Message Distributor Definition class.
	/// </summary>
	[Serializable]
	[XmlRootAttribute("distributorDefinitions")]
	public class MsgDistributorDefinitions
	{
		#region Private Members --------------------------------

		/// <summary>
		/// Stays null until the setter or MsgDistributorSectionHandler.Create assigns it;
		/// GetDistributorDefinition treats null as an empty set.
		/// </summary>
		private MsgDistributorDefinition[] definitions;

		#endregion

		#region Constructors -----------------------------------

		/// <summary>
		/// Parameterless constructor for XmlSerializer; it leaves definitions null.
		/// </summary>
		public MsgDistributorDefinitions()
		{
		}

		#endregion // Constructors

		#region Properties -------------------------------------

		/// <summary>
		/// Message Distributor definitions.
		/// </summary>
		[XmlArray("distributorDefinitions")]
		public MsgDistributorDefinition[] Definitions
		{
			get { return this.definitions; }
			// Stores the caller's array reference itself, so later changes to that array's
			// elements show through Definitions.
			set { this.definitions = value; }
		}

		#endregion // Properties

		/// <summary>
		/// Get the distributor definition in question.
		/// </summary>
		public MsgDistributorDefinition GetDistributorDefinition(string distrName)
		{
			// A null array gives null, the same result as no match, so callers must check the
			// result for null either way.
			if(this.definitions == null) return null;
			foreach(MsgDistributorDefinition curDef in this.definitions)
			{
				// Uses string ==, an ordinal, case-sensitive comparison, and returns the first
				// match in array order. For example, with names a, b, a and distrName a, the first
				// element is returned.
				if(curDef.MsgDistributorName == distrName)
					return curDef;
			}
			return null;
		}
	}

	#endregion // Message Distributor Definitions

	#region Distributor Reference ----------------------------

	/// <summary>
	/// Message distributor strores the 
	/// distributor reference names.
	/// </summary>
	[Serializable]
	[XmlRootAttribute("distributorReference")]
	public class MsgDistributorReference
	{
		#region Private members --------------------------------

		/// <summary>
		/// Name of the distributor this reference points to; it is matched against
		/// MsgDistributorName, not held as an object.
		/// </summary>
		private string distrName;
		private int priority;
		private bool errorOnFail;

		#endregion

		#region Constructor ------------------------------------

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="distrName"></param>
		/// <param name="priority"></param>
		/// <param name="errorOnFail"></param>
		public MsgDistributorReference(string distrName, int priority, bool errorOnFail)
		{
			this.distrName = distrName;
			this.priority = priority;
			this.errorOnFail = errorOnFail;
		}

		/// <summary>
		/// Default Contructor
		/// </summary>
		public MsgDistributorReference()
		{
		}

		#endregion // Constructor
		#region Accessors --------------------------------------

		/// <summary>
		/// Distributor reference name.
		/// </summary>
		[XmlAttribute("distributorName")]
		public string DistributorName
		{
			get { return this.distrName; }
			set { this.distrName = value; }
		}

		/// <summary>
		/// CreateHandlerDefinition fills this with Convert.ToInt32 of the element's priority
		/// attribute.
		/// </summary>
		[XmlAttribute("priority")]
		public int Priority
		{
			get { return this.priority; }
			set { this.priority = value; }
		}

		/// <summary>
		/// CreateHandlerDefinition fills this with Convert.ToBoolean, which accepts only the texts
		/// true or false in any letter case.
		/// </summary>
		[XmlAttribute("errorOnFail")]
		public bool ErrorOnFail
		{
			get { return this.errorOnFail; }
			set { this.errorOnFail = value; }
		}

		#endregion
	}

	#endregion

	#region Message Handler Definition -----------------------

	/// <summary>
	/// Class stores the distributor configuration 
	/// 
	/// </summary>
	[Serializable]
	[XmlRootAttribute("MsgHandlerDefinition")]
	public class MsgHandlerDefinition
	{
		#region Private Members --------------------------------
		
		/// <summary>
		/// Backing list of MsgDistributorReference items. The default constructor creates it empty,
		/// the internal constructor adopts the caller's list without copying it, and the
		/// DistributorReferences setter refills it in place.
		/// </summary>
		private ArrayList distrRefs;
		private string handlerName;
		private string queueName;
		private string translationName;

		#endregion

		#region Public Accessors -------------------------------

		#region DistributorReference -----------------------------


		/// <summary>
		/// Definition for a Distributor Reference.
		/// </summary>
		/// <remarks>
		/// No traditional property get/set as serialization otherwise
		/// doesn't work for collections.
		/// </remarks>
		[XmlArray("distributorReferences")]
		[XmlArrayItem("reference")]
		public MsgDistributorReference[] DistributorReferences 
		{ 
			get 
			{ 
				// The getter returns a new array copied from the list, so editing the returned
				// array leaves the definition unchanged; use AddDistributorReference or
				// ClearDistributorList to change it.
				MsgDistributorReference[] distrRefs = new MsgDistributorReference[this.distrRefs.Count];
				this.distrRefs.CopyTo(distrRefs);
				return distrRefs;
			} 
			set 
			{ 
				// Reuses the existing list and clears it first, so an assigned array replaces the
				// contents rather than appending to them; a null value leaves the list empty.
				if(this.distrRefs == null)
					this.distrRefs = new ArrayList();
				else
					this.distrRefs.Clear();
				if(value != null) this.distrRefs.AddRange(value); 
			} 
		}

		#endregion // DistributorReference

		#region HandlerName --------------------------------------

		/// <summary>
		/// Definition handler name.
		/// </summary>
		[XmlAttribute("handlerName")]
		public string HandlerName 
		{ 
			get { return this.handlerName; } 
			set { this.handlerName = value; } 
		}

		#endregion // HandlerName

		#region QueueName ----------------------------------------

		/// <summary>
		/// Definition Queue Name.
		/// </summary>
		[XmlAttribute("queueName")]
		public string QueueName 
		{ 
			get { return this.queueName; } 
			set { this.queueName = value; } 
		}

		#endregion // QueueName

		#region TranslationName ----------------------------------

		/// <summary>
		/// Definition translation name.
		/// </summary>
		[XmlAttribute("translationName")]
		public string TranslationName 
		{ 
			get { return this.translationName; }
			set { this.translationName = value; } 
		}

		#endregion // TranslationName

		#endregion 	

		#region Constructor ------------------------------------

		/// <summary>
		/// Default Constructor
		/// </summary>
		public MsgHandlerDefinition()
		{
			// Starts with an empty list so that AddDistributorReference and the getter work on a
			// new or deserialized instance.
			this.distrRefs = new ArrayList();
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="handlerName"></param>
		/// <param name="queueName"></param>
		/// <param name="translationName"></param>
		/// <param name="distrRefs"></param>
		internal MsgHandlerDefinition(string handlerName, string queueName, string translationName, ArrayList distrRefs)
		{
			this.QueueName = queueName;
			this.HandlerName = handlerName;
			this.TranslationName = translationName;
			// The list is taken by reference, so the ArrayList built in CreateHandlerDefinition
			// becomes this definition's own list.
			this.distrRefs = distrRefs;
		}

		#endregion // Constructor

		#region AddDistributorReference --------------------------

		/// <summary>
		/// Add a Distributor Reference
		/// </summary>
		/// <param name="reference"></param>
		public void AddDistributorReference(MsgDistributorReference reference)
		{
			// Appends without a duplicate check; DistributorReferences returns items in the order
			// they were added.
			this.distrRefs.Add(reference);
		}

		#endregion // AddDistributorReference

		#region ClearDistributorList -----------------------------

		/// <summary>
		/// Clear the list of distributor references.
		/// </summary>
		public void ClearDistributorList()
		{
			this.distrRefs.Clear();
		}

		#endregion // ClearDistributorList

	}

	#endregion // Message Handler Definition

	#region Message Handler Definitions ----------------------

	/// <summary>
	/// Collection of handler definitions
	/// </summary>
	[Serializable]
	[XmlRootAttribute("handlerDefinitions")]
	public class MsgHandlerDefinitions
	{
		#region Private members --------------------------------
		
		/// <summary>
		/// Null until set; GetDefinition checks for this before scanning.
		/// </summary>
		private MsgHandlerDefinition[] definitions;

		#endregion

		#region Public members ---------------------------------

		[XmlArray("handlerDefinitions")]
		public MsgHandlerDefinition[] Definitions
		{
			get { return this.definitions; }
			set { this.definitions = value; }
		}

		#endregion

		#region GetDefinition -----------------------------------

		/// <summary>
		/// Gets a message handler definition by a given name.
		/// </summary>
		/// <param name="name"></param>
		/// <returns></returns>
		public MsgHandlerDefinition GetDefinition(string name)
		{
			if(this.Definitions != null)
			{
				foreach(MsgHandlerDefinition curDef in this.Definitions)
				{
					// Ordinal, case-sensitive match on HandlerName; the first match in array order
					// wins, and no match or a null array yields null.
					if(curDef.HandlerName == name) return curDef;
				}
			}
			return null;
		}

		#endregion // GetDefinition

	}

	#endregion // Message Handler Definitions

	#region Config Sections ----------------------------------

	/// <summary>
	/// Static Config Section handler for reading
	/// the Message Distributor construction info
	/// from the .config file.
	/// </summary>
	public class MsgDistributorSectionHandler: System.Configuration.IConfigurationSectionHandler
	{
		#region logger
		/// <summary>
		/// Logger named after the declaring type, which is found by reflection on the running
		/// method.
		/// </summary>
		private static readonly log4net.ILog	Log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
		#endregion

		#region IConfigurationSectionHandler Members -------------
		public object Create(object parent, object configContext, System.Xml.XmlNode section)
		{
			ArrayList	msgDistributorDefs = new ArrayList();
			// A path starting with // searches the whole document the section node belongs to, so
			// it matches messageDistributor elements anywhere in that document, not only below
			// this section.
			foreach(XmlNode curDistrNode in section.SelectNodes("//messageDistributor"))
			{
				MsgDistributorDefinition	curDistrDef = null;
				XmlAttributeCollection	attributeCol = curDistrNode.Attributes;

				XmlNode	curDistrAttr = attributeCol.GetNamedItem("name");
				XmlNode	distTypeAttr = attributeCol.GetNamedItem("type");
				// Both name and type must exist and be non-empty. Otherwise curDistrDef stays
				// null, and the node is logged and skipped instead of aborting the section.
				if(curDistrAttr != null && distTypeAttr != null)
				{
					string	distrName = curDistrAttr.Value;
					string	distrType = distTypeAttr.Value;
					if(!String.IsNullOrEmpty(distrName) && !String.IsNullOrEmpty(distrType))
						curDistrDef = this.CreateDistrDefinition(distrName, distrType, curDistrNode);
				}
				if(curDistrDef == null)
					Log.Error("Could not create message distributor definition for node: "+curDistrNode.ToString());
				else
					msgDistributorDefs.Add(curDistrDef);
			}
            
			// now translate the arraylist
			MsgDistributorDefinitions defs = new MsgDistributorDefinitions();
			// Copies the valid definitions into an array in document order. With no valid node,
			// Definitions is an empty array, not null.
			defs.Definitions = new MsgDistributorDefinition[msgDistributorDefs.Count];
			msgDistributorDefs.CopyTo(defs.Definitions);

			return defs;
		}

		#endregion // IConfigurationSectionHandler Members

		#region CreateDistrDefinition ----------------------------
		
		/// <summary>
		/// Message distributor definition.
		/// </summary>
		/// <param name="distrName"></param>
		/// <param name="distrType"></param>
		/// <param name="distrNode"></param>
		/// <returns></returns>
		private MsgDistributorDefinition CreateDistrDefinition(string distrName, string distrType, XmlNode distrNode)
		{
			MsgDistributorDefinition	result = new MsgDistributorDefinition(distrName, distrType);
			// The relative path property selects only the direct property children of this
			// distributor element.
			foreach(XmlNode curPropNode in distrNode.SelectNodes("property"))
			{
				if(curPropNode is XmlElement)
				{
					string propName = ((XmlElement) curPropNode).GetAttribute("name");
					string propVal = ((XmlElement) curPropNode).GetAttribute("value");
					// Hashtable.Add throws ArgumentException when a property name repeats within
					// one distributor, and that exception leaves Create.
					result.Properties.Add(propName, propVal);
				}
			}
			return result;
		}

		#endregion // CreateDistrDefinition
	}

	/// <summary>
	/// Message Handler Section
	/// </summary>
	public class MsgHandlerSectionHandler: System.Configuration.IConfigurationSectionHandler
	{
		static private readonly log4net.ILog Logger = log4net.LogManager.GetLogger(typeof(MsgHandlerSectionHandler));
		#region IConfigurationSectionHandler Members -------------
		public object Create(object parent, object configContext, System.Xml.XmlNode section)
		{
			ArrayList	msgHandlerDefs = new ArrayList();
			foreach(XmlNode curHandlerNode in section.SelectNodes("//messageHandler"))
			{
				MsgHandlerDefinition	curHandlerDef = null;
				// Only element nodes are parsed; any other node leaves curHandlerDef null and is
				// logged.
				if((curHandlerNode != null) && (curHandlerNode is XmlElement))
				{
					XmlElement	curHandlerElem = (XmlElement) curHandlerNode;
					string handlerName = curHandlerElem.GetAttribute("name");
					string queueName = curHandlerElem.GetAttribute("queue");
					string transName = curHandlerElem.GetAttribute("translation");
					// GetAttribute returns an empty string for a missing attribute, so these
					// Length tests require name and queue to be present. translation is optional
					// and is passed on even when absent.
					if((handlerName.Length > 0) && (queueName.Length > 0))
						curHandlerDef = this.CreateHandlerDefinition(handlerName, queueName, transName, curHandlerElem);
				}
				if(curHandlerDef == null)
					Logger.Error("Could not create handler definition for node: "+curHandlerNode.ToString());
				else
					msgHandlerDefs.Add(curHandlerDef);
			}

			// now translate the arraylist
			MsgHandlerDefinitions defs = new MsgHandlerDefinitions();
			// Copies the valid definitions into an array in document order; with no valid node,
			// the array is empty.
			defs.Definitions = new MsgHandlerDefinition[msgHandlerDefs.Count];
			msgHandlerDefs.CopyTo(defs.Definitions);

			return defs;
		}

		#endregion // IConfigurationSectionHandler Members

		#region CreateHandlerDefinition --------------------------

		/// <summary>
		/// Handler definition.
		/// </summary>
		/// <param name="handlerName"></param>
		/// <param name="queueName"></param>
		/// <param name="transName"></param>
		/// <param name="handlerElement"></param>
		/// <returns></returns>
		private MsgHandlerDefinition CreateHandlerDefinition (string handlerName, string queueName, string transName, 
			XmlElement handlerElement)
		{
			// Only direct distributor children of this messageHandler element are read.
			XmlNodeList	distrNodeList = handlerElement.SelectNodes("distributor");
			ArrayList	distrRefs = new ArrayList();
			foreach(XmlNode curDistrNode in distrNodeList)
			{
				if(curDistrNode is XmlElement)
				{
					XmlElement	curDistrElem = (XmlElement) curDistrNode;
					string distrName = curDistrElem.GetAttribute("ref");
					string sPrio = curDistrElem.GetAttribute("priority");
					string sError = curDistrElem.GetAttribute("errorOnFail");
					// Convert throws FormatException when priority or errorOnFail is missing or
					// not parseable, so every distributor child needs both attributes; the
					// exception leaves Create and stops the whole section.
					int prio = Convert.ToInt32(sPrio);
					bool errorFail = Convert.ToBoolean(sError);
                    // References keep document order; nothing here sorts them by priority.
                    distrRefs.Add(new MsgDistributorReference(distrName, prio, errorFail));
				}
			}

			// The freshly built list is handed to the definition without copying.
			return new MsgHandlerDefinition(handlerName, queueName, transName, distrRefs);
		}
		#endregion // CreateHandlerDefinition
	}

	#endregion

	#region TranslationDefinition -----------------------------
	/// <summary>
	/// Class to store the translation definitions.
	/// </summary>
	public class TranslationDefinition
	{
		#region Private members ----------------------------------

		private string translationName;
		private string translationType;
		/// <summary>
		/// Supplied by CreateTransDefinition; it maps property names to the string values from the
		/// configuration.
		/// </summary>
		Hashtable properties;

		#endregion

		#region Contructor ---------------------------------------
		
		/// <summary>
		/// TranslationDefinition constructor.
		/// </summary>
		/// <param name="translationName"></param>
		/// <param name="translationType"></param>
		/// <param name="properties"></param>
		internal TranslationDefinition(string translationName, string translationType, Hashtable properties)
		{
			this.translationName = translationName;
			this.translationType = translationType;
			this.properties = properties;
		}

		#endregion // Constructor

		#region Properties ---------------------------------------

		public string TranslationName 
		{ 
			get { return this.translationName; }
		}

		public string TranslationType 
		{ 
			get { return this.translationType; } 
		}

		/// <summary>
		/// Returns the stored table itself, so changes made by callers alter this definition.
		/// </summary>
		public Hashtable Properties
		{
			get { return this.properties; }
		}
		#endregion // Properties

		public object GetProperty(string propName, object defaultValue)
		{
			// The Hashtable indexer gives null for an absent key, so a missing property and a
			// stored null both fall back to defaultValue. Example: with no key timeout,
			// GetProperty("timeout", 30) returns 30, while a configured value comes back as the
			// string "45".
			object val = this.properties[propName];
			if(val == null) val = defaultValue;
			return val;
		}
	}
	#endregion // TranslationDefinition

	#region TranslationSectionHandler ------------------------
	/// <summary>
	/// Section Handler for translation sections.
	/// </summary>
	public class TranslationSectionHandler : System.Configuration.IConfigurationSectionHandler
	{
		static private readonly log4net.ILog Logger = log4net.LogManager.GetLogger(typeof(TranslationSectionHandler));
		#region IConfigurationSectionHandler Members -------------

		/// <summary>
		/// Reads the translation definitions of the section.
		/// </summary>
		/// <param name="parent"></param>
		/// <param name="configContext"></param>
		/// <param name="section"></param>
		/// <returns></returns>
		public object Create(object parent, object configContext, System.Xml.XmlNode section)
		{
			ArrayList	transDefinitions = new ArrayList();
			// The // path searches the whole document that contains the section, not only this
			// section's children.
			foreach(XmlNode curTransNode in section.SelectNodes("//translation"))
			{
				TranslationDefinition curTransDef = null;
				if(curTransNode is XmlElement)
				{
					XmlElement transElem = (XmlElement) curTransNode;
					string transName = transElem.GetAttribute("name");
					string transType = transElem.GetAttribute("type");
					// Both name and type must be non-empty; otherwise the node is logged and
					// skipped.
					if((transName != null) && (transName.Length > 0) && (transType != null) && (transType.Length > 0))
						curTransDef = this.CreateTransDefinition(transName, transType, transElem);
				}
				if(curTransDef == null)
					Logger.Error("Could not create translation definition for node: "+curTransNode.ToString());
				else
					transDefinitions.Add(curTransDef);
			}
			// Returns a plain ArrayList of TranslationDefinition objects, which TranslationFactory
			// casts back to ArrayList when it reads this section.
			return transDefinitions;
		}

		#endregion // IConfigurationSectionHandler Interface Members

		#region CreateTransDefinition ----------------------------

		/// <summary>
		/// Creates a translation definition with its properties.
		/// </summary>
		/// <param name="transName"></param>
		/// <param name="transType"></param>
		/// <param name="transElem"></param>
		/// <returns></returns>
		private TranslationDefinition CreateTransDefinition(string transName, string transType, 
			XmlElement transElem)
		{
			Hashtable propVals = new Hashtable();

			XmlNodeList	distrNodeList = transElem.SelectNodes("property");
			foreach(XmlNode curPropNode in distrNodeList)
			{
				if(curPropNode is XmlElement)
				{
					string propName = ((XmlElement) curPropNode).GetAttribute("name");
					string propVal = ((XmlElement) curPropNode).GetAttribute("value");
					// A repeated property name makes Hashtable.Add throw ArgumentException, which
					// leaves Create.
					propVals.Add(propName, propVal);
				}
			}

			return new TranslationDefinition(transName, transType, propVals);
		}
		#endregion // CreateTransDefinition
	}
	#endregion // TranslationSectionHandler

	#region MsgDistributorDefinition -------------------------
	/// <summary>
	/// Name, type and properties of one message distributor, read from the
	/// messageDistributors section.
	/// </summary>
	[Serializable]
	public class MsgDistributorDefinition
	{
		/// <summary>
		/// Key that GetDistributorDefinition compares with MsgDistributorReference names.
		/// </summary>
		private readonly string msgDistributorName;
		private readonly string msgDistributorType;
		/// <summary>
		/// Created empty and filled by CreateDistrDefinition through Properties; readonly fixes the
		/// table instance, not its contents.
		/// </summary>
		private readonly Hashtable properties = new Hashtable();

		public MsgDistributorDefinition(string msgDistributorName, string msgDistributorType)
		{
			this.msgDistributorName = msgDistributorName;
			this.msgDistributorType = msgDistributorType;
		}

		public string MsgDistributorName
		{
			get { return this.msgDistributorName; }
		}

		/// <summary>
		/// Type name of the distributor class, resolved with Type.GetType.
		/// </summary>
		public string MsgDistributorType
		{
			get { return this.msgDistributorType; }
		}

		public Hashtable Properties
		{
			get { return this.properties; }
		}

		public object GetProperty(string propName, object defaultValue)
		{
			// The Hashtable indexer yields null for a missing key, so an absent property returns
			// defaultValue; configured values are the strings read from the value attribute.
			object val = this.properties[propName];
			if(val == null) val = defaultValue;
			return val;
		}
	}
	#endregion // MsgDistributorDefinition
}
