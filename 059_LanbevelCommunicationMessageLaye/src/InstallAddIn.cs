/*
 * Installer component that records this assembly's message-layer add-in in an add-in list stored
 * under the install directory. Install loads the list, adds each prepared entry unless an equal
 * one exists, and saves it. Uninstall and Rollback load the list, remove the matching entries and
 * save it. The directory comes from the installer context parameters.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Configuration.Install;
using System.IO;

using Lanbevel.Communication.MessageLayer;

namespace Lanbevel.Communication.MessageLayer
{
	[RunInstaller(true)]
	public class InstallAddIn : Installer
	{
		private string installDir = "";
		private List<MessageLayerAddIn> currentAddIns;
		private IContainer components;

		public InstallAddIn()
		{
			// This call is required by the Designer.
			InitializeComponent();

			// Add initialization code after the call to InitializeComponent
			this.currentAddIns = new List<MessageLayerAddIn>();
			// The entries must exist before any installer action runs, because Install, Uninstall
			// and Rollback only iterate this list.
			this.CreateAddIns();
		}

		private void CreateAddIns()
		{
			this.currentAddIns.Add(CreateAddIn("ISFirmwareDL"));
		}

		private MessageLayerAddIn CreateAddIn(string name)
		{
			MessageLayerAddIn addIn = new MessageLayerAddIn();

			// Only the file name of the assembly containing this installer type is stored, not its
			// directory.
			FileInfo file = new FileInfo(System.Reflection.Assembly.GetAssembly(this.GetType()).Location);

			addIn.Name = name;
			addIn.File = file.Name;

			return addIn;
		}

		/**
		 * Overridden Methoden aus der Installer-Klasse
		 */
		public override void Install(System.Collections.IDictionary savedState)
		{
			base.Install(savedState);

			// Any exception here, including a missing install directory, is caught and discarded,
			// so the base install stands and the add-in list may stay unchanged.
			try
			{
				this.GetParameters(this.Context.Parameters);

				MessageLayerAddIns messageLayerAddIns = MessageLayerAddIns.Load(this.installDir);

				foreach (MessageLayerAddIn addIn in this.currentAddIns)
				{
					this.AddAddIn(messageLayerAddIns, addIn);
				}

				MessageLayerAddIns.Save(messageLayerAddIns, this.installDir);
			}
			catch (System.Exception)
			{
			}
		}

		public override void Uninstall(IDictionary savedState)
		{
			try
			{
				this.GetParameters(this.Context.Parameters);

				MessageLayerAddIns messageLayerAddIns = MessageLayerAddIns.Load(this.installDir);

				foreach (MessageLayerAddIn addIn in this.currentAddIns)
				{
					this.RemoveAddIn(messageLayerAddIns, addIn);
				}

				MessageLayerAddIns.Save(messageLayerAddIns, this.installDir);
			}
			catch (System.Exception)
			{
			}

			// Registration is removed before the base uninstall runs, which is the reverse of the
			// order in Install.
			base.Uninstall(savedState);
		}

		public override void Rollback(IDictionary savedState)
		{
			try
			{
				this.GetParameters(this.Context.Parameters);

				MessageLayerAddIns messageLayerAddIns = MessageLayerAddIns.Load(this.installDir);

				foreach (MessageLayerAddIn addIn in this.currentAddIns)
				{
					this.RemoveAddIn(messageLayerAddIns, addIn);
				}

				MessageLayerAddIns.Save(messageLayerAddIns, this.installDir);
			}
			catch (System.Exception)
			{
			}

			base.Rollback(savedState);
		}

		/**
		 * private methods
		 */
		private bool AddInExists(MessageLayerAddIns addIns, MessageLayerAddIn addInCompare)
		{
			MessageLayerAddIn addInSame = null;

			return this.AddInExists(addIns, addInCompare, out addInSame);
		}

		private bool AddInExists(MessageLayerAddIns addIns, MessageLayerAddIn addInCompare, out MessageLayerAddIn addInSame)
		{
			addInSame = null;

			foreach (MessageLayerAddIn addIn in addIns)
			{
				// A match is decided by CompareTo returning 0, and the first match in list order
				// wins.
				if (addIn.CompareTo(addInCompare) == 0)
				{
					addInSame = addIn;
					return true;
				}
			}

			return false;
		}

		private bool AddAddIn(MessageLayerAddIns addIns, MessageLayerAddIn addIn)
		{
			if (!this.AddInExists(addIns, addIn))
			{
				addIns.Add(addIn);
				return true;
			}

			return false;
		}

		private bool RemoveAddIn(MessageLayerAddIns addIns, MessageLayerAddIn addIn)
		{
			MessageLayerAddIn addInSame = null;

			if (this.AddInExists(addIns, addIn, out addInSame))
			{
				if (addInSame != null)
				{
					// The instance found in the list is removed rather than the one passed in,
					// since the two match only by CompareTo.
					addIns.Remove(addInSame);
					return true;
				}
			}

			return false;
		}

		private void GetParameters(StringDictionary parameters)
		{
			foreach (string name in parameters.Keys)
			{
				// Upper-casing the key makes the parameter name match regardless of case.
				string key = name.ToUpper();

				if (key == "INSTALLDIR")
				{
					this.installDir = parameters[name];

					// A trailing backslash is added so file names can be appended; an empty value
					// becomes a single backslash and so passes the check below.
					if (!this.installDir.EndsWith("\\"))
					{
						this.installDir = this.installDir + "\\";
					}
				}
			}

			// Throws when no install-dir parameter has set the field; the callers' catch blocks
			// absorb the exception.
			if (this.installDir.Length == 0)
			{
				throw new System.Exception("The parameter 'InstallDir' is not available");
			}
		}

		/**
		 * Dispose
		 */
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}
		#endregion
	}
}
