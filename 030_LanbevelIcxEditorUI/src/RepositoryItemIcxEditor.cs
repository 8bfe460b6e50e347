/*
 * Defines the DevExpress repository item for the IcxEditor. Its static constructor registers the
 * editor's class info, pairing IcxEditorDummy with this type and with the ButtonEdit view info and
 * painter. Each item holds AllowWildCards and AllowedVariables, which IcxEditorDummy copies into
 * its overlay. Display text is the edit value decoded through DecodeCustomText. One static main
 * Editor is shared by all items and is replaced by the Editor constructor, SetMainIcxEditor or
 * InitMessages.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Reflection;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.Repository;

namespace Lanbevel.IcxEditor.UI
{
    [UserRepositoryItem("Register")]
    public class RepositoryItemIcxEditor : RepositoryItemButtonEdit
    {
        internal const string EditorName = "IcxEditor";

        /// <summary>
        /// Static, so every item sees the same editor, and the last assignment replaces it for all
        /// of them.
        /// </summary>
        private static Editor mainIcxEditor;
        static RepositoryItemIcxEditor()
        {
            // Runs once, before the type is first used, so the editor is registered before any
            // item is created.
            Register();
        }
        public RepositoryItemIcxEditor()
        {

        }
        /// <summary>
        /// Sets the static main editor, so this affects every existing item.
        /// </summary>
        public RepositoryItemIcxEditor(Editor mainIcxEditor)
        {
            this.SetMainIcxEditor(mainIcxEditor);
        }

        public static Editor MainIcxEditor
        {
            get
            {
                return mainIcxEditor;
            }
            set
            {
                mainIcxEditor = value;
            }
        }

        IEnumerable<string> allowedVariables;
        public IEnumerable<string> AllowedVariables
        {
            get
            {
                return allowedVariables;
            }
            set
            {
                allowedVariables = value;
            }
        }

        bool allowWildCards;
        public bool AllowWildCards
        {
            get
            {
                return allowWildCards;
            }
            set
            {
                allowWildCards = value;
            }
        }

        public override string EditorTypeName
        {
            get { return EditorName; }
        }
        public static void Register()
        {
            System.Drawing.Image img = null;
            try
            {
                 // If the resource cannot be loaded, the empty catch leaves img null and
                 // registration goes ahead without an image.
                 System.IO.Stream stream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("DevExpress.CustomEditors.CustomEdit.bmp");
                 img = (System.Drawing.Bitmap)System.Drawing.Image.FromStream(stream);
            }
            catch
            {
            }
            try
            {
                // If registration fails, the empty catch hides the failure.
                EditorRegistrationInfo.Default.Editors.Add(new EditorClassInfo(
                            EditorName, typeof(IcxEditorDummy), typeof(RepositoryItemIcxEditor),
                            typeof(DevExpress.XtraEditors.ViewInfo.ButtonEditViewInfo), new DevExpress.XtraEditors.Drawing.ButtonEditPainter(), true, img));
            }
            catch (Exception) {
            }
        }
        public override void Assign(RepositoryItem item)
        {
            // BeginUpdate and EndUpdate bracket the copy; the finally block still calls EndUpdate
            // on the early return.
            this.BeginUpdate();
            try
            {
                base.Assign(item);
                RepositoryItemIcxEditor source = item as RepositoryItemIcxEditor;
                // When the source is another item type, only the base properties are copied.
                if (source == null)
                    return;
                this.allowWildCards = source.AllowWildCards;
                // This copies the reference, so both items share the same sequence object.
                this.allowedVariables = source.AllowedVariables;
            }
            finally
            {
                this.EndUpdate();
            }
        }
        public override string GetDisplayText(DevExpress.Utils.FormatInfo format, object editValue)
        {
            // A non-string edit value becomes null through the as cast before it is decoded.
            return base.GetDisplayText(format, Lanbevel.IcxMessageStorage.ManageMessagesAndHelpStorages.DecodeCustomText(editValue as string));
        }
        public void InitMessages(string messagePath, string messageFilter, string helpPath, string helpFilter)
        {
            Editor icxEditorOverlay = new Lanbevel.IcxEditor.UI.Editor();
            // The new editor replaces the shared main editor before any messages load into it.
            RepositoryItemIcxEditor.MainIcxEditor = icxEditorOverlay;
            icxEditorOverlay.LoadMessagesAndHelp(messagePath, messageFilter, helpPath, helpFilter);
        }
        public void SetMainIcxEditor(Editor mainIcxEditor)
        {
            RepositoryItemIcxEditor.MainIcxEditor = mainIcxEditor;
        }
        /// <summary>
        /// The shared main editor stays: disposing any one item, such as the grid's copy of it,
        /// leaves it to every other item.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }
    }
}
