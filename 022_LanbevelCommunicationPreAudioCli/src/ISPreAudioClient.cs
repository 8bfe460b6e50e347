using System;
using Lanbevel.Communication.CommunicationCCT;
using Lanbevel.Communication.MessageLayer;
using log4net;

namespace Lanbevel.Communication.PreAudioClient
{
    /// <summary>
    /// The pre-audio client worker: CommunicationCCT creates it by reflection and hands it the message
    /// layer, the connection and the settings; Execute opens the client's main form, which connects
    /// for each transfer itself.
    /// </summary>
    public class ISPreAudioClient : IISPreAudioClientDetails
    {
        static readonly ILog Logger = LogManager.GetLogger("Communication");

        public IMessageLayer MessageLayer { internal get; set; }

        public IConnect Connect { get; set; }

        public ISettingsCCT SettingsCCT { get; set; }

        public void Execute()
        {
            try
            {
                using (var form = new ClientMainForm(this))
                {
                    form.ShowDialog();
                }
            }
            catch (Exception err)
            {
                Logger.Fatal("Exception in ISPreAudioClient.Execute.", err);
            }
        }
    }
}
