/*
 * Registers this assembly's message layer add-in entries in the list file in the install folder
 * during setup, and removes them on uninstall or rollback. The constructor builds one entry per
 * interface name, each naming this assembly's file. Each action reads the InstallDir parameter,
 * loads the list, adds missing entries or removes matching ones, and saves it. Any exception,
 * including a missing parameter, is swallowed and the action carries on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration.Install;
using System.ComponentModel;
using System.IO;
using System.Reflection;

namespace Lanbevel.Communication.MessageLayer
{
    [RunInstallerAttribute(true)]
    public class InstallAddIn : Installer
    {
        /// <summary>
        /// This assembly's entries, matched against the stored list through CompareTo.
        /// </summary>
        private List<MessageLayerAddIn> currentAddIns;

        private string installDir = "";

        # region Constructor
        /// <summary>
        /// currentAddIns is filled here by CreateAddIns, so the loops in Install, Uninstall and
        /// Rollback see this assembly's entries.
        /// </summary>
        public InstallAddIn()
        {
            InitializeComponent();
            this.currentAddIns = new List<MessageLayerAddIn>();
            this.CreateAddIns();
        }
        # endregion

        # region create AddIns
        private void CreateAddIns()
        {
            // This AddIn has multiple interface methods so we have to add a change for each of them
            // That's the reason why we need more than one entry
            this.currentAddIns.Add(CreateAddIn("ISReceive"));
            this.currentAddIns.Add(CreateAddIn("IsSend"));
            this.currentAddIns.Add(CreateAddIn("ISRestart"));
            this.currentAddIns.Add(CreateAddIn("ISPassword"));
        }

        /// <summary>
        /// Stores only the assembly's file name, not its full path; e.g. a location C:\x\y.dll
        /// gives y.dll.
        /// </summary>
        private MessageLayerAddIn CreateAddIn(string name)
        {
            MessageLayerAddIn addIn = new MessageLayerAddIn();
            FileInfo file = new FileInfo(Assembly.GetAssembly(GetType()).Location);
            addIn.Name = name;
            addIn.File = file.Name;
            return addIn;
        }
        # endregion

        # region Install/Uninstall/Rollback
        /// <summary>
        /// This is the required "Installer" class method
        /// </summary>
        public override void Install(IDictionary savedState)
        {
            // The base install runs first, while Uninstall and Rollback call the base after their
            // own work.
            base.Install(savedState);
            try
            {
                // Throws when no InstallDir was ever given; the empty catch absorbs it, so nothing
                // is loaded or saved.
                this.GetParameters(this.Context.Parameters);

                MessageLayerAddIns addIns = MessageLayerAddIns.Load(this.installDir);

                foreach (MessageLayerAddIn curAddIn in this.currentAddIns)
                {
                    // AddAddIn skips entries already present, so running Install twice adds no
                    // duplicates.
                    this.AddAddIn(addIns, curAddIn);
                }

                MessageLayerAddIns.Save(addIns, this.installDir);
            }
            catch (Exception)
            {
            }
        }

        public override void Uninstall(IDictionary savedState)
        {
            try
            {
                this.GetParameters(this.Context.Parameters);

                // The xml must exists, we don't create a new file here
                MessageLayerAddIns addIns = MessageLayerAddIns.Load(this.installDir);

                foreach (MessageLayerAddIn curAddIn in this.currentAddIns)
                {
                    this.RemoveAddIn(addIns, curAddIn);
                }

                MessageLayerAddIns.Save(addIns, this.installDir);
            }
            catch (Exception)
            {
            }

            base.Uninstall(savedState);
        }

        public override void Rollback(IDictionary savedState)
        {
            try
            {
                this.GetParameters(this.Context.Parameters);

                MessageLayerAddIns addIns = MessageLayerAddIns.Load(this.installDir);

                foreach (MessageLayerAddIn curAddIn in this.currentAddIns)
                {
                    this.RemoveAddIn(addIns, curAddIn);
                }

                MessageLayerAddIns.Save(addIns, this.installDir);
            }
            catch (Exception)
            {
            }

            base.Rollback(savedState);
        }
        # endregion

        private bool AddInExists(MessageLayerAddIns addIns, MessageLayerAddIn addInCompare)
        {
            MessageLayerAddIn addInSame = null;

            return this.AddInExists(addIns, addInCompare, out addInSame);
        }

        /// <summary>
        /// A linear search in which the first entry whose CompareTo returns 0 counts as the same
        /// add-in.
        /// </summary>
        private bool AddInExists(MessageLayerAddIns addIns, MessageLayerAddIn addInCompare, out MessageLayerAddIn addInSame)
        {
            addInSame = null;

            foreach (MessageLayerAddIn curAddIn in addIns)
            {
                if (curAddIn.CompareTo(addInCompare) == 0)
                {
                    addInSame = curAddIn;
                    return true;
                }
            }

            return false;
        }

        private bool AddAddIn(MessageLayerAddIns addIns, MessageLayerAddIn addIn)
        {
            // Write the new entry only, if not yet exists
            if (!this.AddInExists(addIns, addIn))
            {
                addIns.Add(addIn);
                return true;
            }

            return false;
        }

        private bool RemoveAddIn(MessageLayerAddIns addIns, MessageLayerAddIn addIn)
        {
            MessageLayerAddIn addInExisting = null;

            if (this.AddInExists(addIns, addIn, out addInExisting) && addInExisting != null)
            {
                // Removes the stored instance that compared equal, not the newly built object
                // passed in.
                addIns.Remove(addInExisting);
                return true;
            }

            return false;
        }

        private void GetParameters(StringDictionary parameters)
        {
            foreach (string key in parameters.Keys)
            {
                // The key match ignores case, so installdir and INSTALLDIR both work.
                string keyUnify = key.ToUpper();
                
                if (keyUnify == "INSTALLDIR")
                {
                    this.installDir = parameters[key];

                    // Ensures a trailing backslash, e.g. C:\App becomes C:\App\.
                    if (!this.installDir.EndsWith("\\"))
                    {
                        this.installDir += "\\";
                    }
                }
            }

            // The field keeps its value between calls, so this throws only when this instance has
            // never seen an InstallDir.
            if (this.installDir.Length == 0)
            {
                throw new Exception("The parameter 'InstallDir' is not available");
            }
        }

        # region Add-In generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }


        // Required designer variable.
        private System.ComponentModel.IContainer components;
        #endregion
    }
}
