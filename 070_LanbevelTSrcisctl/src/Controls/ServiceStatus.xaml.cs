/*
 * Shows the state of the shared VirtuoSis service object and lets the user start, stop or restart
 * it. Tick polls the status every 30 seconds, even when hidden. Each change to Status sets the
 * start/stop label and enables or disables the buttons. A click turns the clicked button's text
 * into a service command.
 */
using MahApps.Metro.Controls.Dialogs;
using System;
using Lanbevel.TS.rcis_ctl.Linux;
using System.Collections.Generic;
using MyToolkit.Model;


namespace Lanbevel.TS.rcis_ctl.Controls
{
    public partial class ServiceStatus
    {
        public ServiceStatus()
        {
            InitializeComponent();

            tickWhenNotVisible = true;
            // 30000 ms is a 30-second poll.
            tickInterval = TimeSpan.FromMilliseconds(30000);

            visibleOnPlatform = new List<LinuxPlatform> { LinuxPlatform.VirtuoSis };

            groupBox.DataContext = VirtuoSis.Service.VirtuoSis;
            // Status is read once, then the buttons are changed through Dispatcher.Invoke, so they
            // are touched on the UI thread whichever thread raises the event.
            VirtuoSis.Service.VirtuoSis.PropertyChanged += (o, e) =>
            {
                if(e.PropertyName.Equals( "Status"))
                {
                    string status = VirtuoSis.Service.VirtuoSis.Status;
                    this.Dispatcher.Invoke((() => {
                        // The status string is compared, ignoring case, with the enum names:
                        // Active offers "stop", Inactive or Failed offer "start", and any other
                        // state disables both buttons.
                        if (status.Equals(VirtuoSis.Service.State.Active.ToString(), System.StringComparison.OrdinalIgnoreCase))
                        {
                            buttonStartStop.Content = "stop";
                            buttonRestart.IsEnabled = true;
                            buttonStartStop.IsEnabled = true;
                        }
                        else if (status.Equals(VirtuoSis.Service.State.Inactive.ToString(), System.StringComparison.OrdinalIgnoreCase)
                            || status.Equals(VirtuoSis.Service.State.Failed.ToString(), System.StringComparison.OrdinalIgnoreCase))
                        {
                            buttonStartStop.Content = "start";
                            buttonRestart.IsEnabled = true;
                            buttonStartStop.IsEnabled = true;
                        }
                        else
                        {
                            buttonStartStop.IsEnabled = false;
                            buttonRestart.IsEnabled = false;
                        }
                    }));
                }
            };
        }

  

        public async override void Tick()
        {
            await VirtuoSis.Service.VirtuoSis.GetStatusAsync();
        }

        private async void Button_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            groupBox.IsEnabled = false;

            var button = sender as System.Windows.Controls.Button;
            // The button's text must name a Command member, ignoring case, or Enum.Parse throws;
            // e.g. a "stop" label parses to the member named Stop.
            await VirtuoSis.Service.VirtuoSis.ControlStatusAsync( (VirtuoSis.Service.Command) Enum.Parse(typeof(VirtuoSis.Service.Command), (string)button.Content, true));

            groupBox.IsEnabled = true;
        }
    }
}
