namespace Lanbevel.Communication.Configuration.Editor
{
    partial class ConnectionEditor
    {
        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // ConnectionEditor
            // 
            this.LookAndFeel.SkinName = "Lanbevel_Black_Skin";
            this.Name = "ConnectionEditor";
            this.ResumeLayout(false);
        }

        #endregion
    }
}
