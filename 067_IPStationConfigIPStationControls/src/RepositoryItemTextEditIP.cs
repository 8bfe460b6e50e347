/*
 * Defines an IP text editor for DevExpress grids and forms. It has two halves: a repository item
 * holding settings and an editor control built on TextEditIP. Both static constructors call
 * RegisterCustomEdit, so the editor is registered whichever class is touched first. The shared
 * CustomEditName links the registry entry to both classes' EditorTypeName. Each new repository
 * item sets its display format to IpFormatter.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using DevExpress.Accessibility;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;

namespace IPStationConfig.IPStation.Controls
{
    /// <summary>
    /// The attribute names the static registration method that DevExpress design-time tooling
    /// invokes by name, so it must match RegisterCustomEdit.
    /// </summary>
    [UserRepositoryItem("RegisterCustomEdit")]
    public class RepositoryItemTextEditIP : RepositoryItemTextEdit
    {
        /// <summary>
        /// This exact string is the registry key and the EditorTypeName of both classes; changing
        /// it in one place only breaks the lookup.
        /// </summary>
        public const string CustomEditName = "RepositoyTextEditIP";
        bool sampleProperty;

        static RepositoryItemTextEditIP() { RegisterCustomEdit(); }
        public RepositoryItemTextEditIP()
            : base()
        {
            this.sampleProperty = true;
            // Setting the format type to Custom makes the display text come from the IpFormatter
            // assigned below.
            DisplayFormat.FormatType = DevExpress.Utils.FormatType.Custom;
            DisplayFormat.Format =  new TextEditIP.IpFormatter();
        }
        public override string EditorTypeName { get { return CustomEditName; } }
        public static void RegisterCustomEdit()
        {
            Image img = null;
            // A missing or unreadable embedded bitmap throws here; the catch leaves img null, so
            // registration still happens, just without a toolbox image.
            try
            {
                img = (System.Drawing.Bitmap)System.Drawing.Image.FromStream(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("IPStationConfig.RepositoryItemTextEditIP.bmp")); 
            }
            catch
	        {}
            EditorRegistrationInfo.Default.Editors.Add(new EditorClassInfo(CustomEditName, typeof(RepositoryItemTextEditIPTextEdit), typeof(RepositoryItemTextEditIP),
                typeof(TextEditViewInfo), new TextEditPainter(), true, img, typeof(PopupEditAccessible)));
        }
        public bool SampleProperty
        {
            get { return sampleProperty; }
            set
            {
                // Raising OnPropertiesChanged only on a real change avoids needless repaints when
                // the same value is set again.
                if (sampleProperty != value)
                {
                    sampleProperty = value;
                    OnPropertiesChanged();
                }
            }
        }

        public override void Assign(RepositoryItem item)
        {
            // BeginUpdate batches change notifications while properties are copied; the finally
            // block ensures EndUpdate runs even if base.Assign throws.
            BeginUpdate();
            try
            {
                base.Assign(item);
                RepositoryItemTextEditIP source = item as RepositoryItemTextEditIP;
                // A source of another repository item type has only its base properties copied.
                if (source == null) return;
                this.sampleProperty = source.SampleProperty;
            }
            finally
            {
                EndUpdate();
            }
        }
    }

    public class RepositoryItemTextEditIPTextEdit : TextEditIP
    {
        static RepositoryItemTextEditIPTextEdit() { RepositoryItemTextEditIP.RegisterCustomEdit(); }
        public RepositoryItemTextEditIPTextEdit() : base() { }

        public override string EditorTypeName { get { return RepositoryItemTextEditIP.CustomEditName; } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]

        public new RepositoryItemTextEditIP Properties { get { return base.Properties as RepositoryItemTextEditIP; } }
    }
}
