using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Lanbevel.Support.Logging;
using Lanbevel.TS.rcis_ctl.Linux;

namespace Lanbevel.TS.rcis_ctl.Controls
{
    /// <summary>
    /// The VirtuoSIS monitor (the lanbevel-sis-webmon service): shows whether it runs, looked at
    /// every MonitorInterval seconds of the settings, and passes JSON queries to it through
    /// cis-mon. The main window holds the one instance.
    /// </summary>
    public partial class Monitor : SshUserControl
    {
        public static Monitor Instance { get; private set; }

        public Monitor()
        {
            InitializeComponent();
            Instance = this;

            tickWhenNotVisible = true;
            visibleOnPlatform = new List<LinuxPlatform> { LinuxPlatform.VirtuoSis };
            UpdateInterval();

            groupBox.DataContext = VirtuoSis.Service.VirtuoSisWebmon;
        }

        public void UpdateInterval()
        {
            tickInterval = TimeSpan.FromSeconds(Math.Max(1, Settings.Data.MonitorInterval));
        }

        public override async void Tick()
        {
            await VirtuoSis.Service.VirtuoSisWebmon.GetStatusAsync();
        }

        /// <summary>
        /// Returns the monitor's JSON reply, or an empty string when the monitor does not run or
        /// the query fails; quiet logs such a failure only for debugging, as the caller has
        /// another way.
        /// </summary>
        public async Task<string> QueryJsonAsync(string query, bool quiet)
        {
            if (!await VirtuoSis.Service.VirtuoSisWebmon.IsInStateAsync(VirtuoSis.Service.State.Active))
                return string.Empty;
            string reply = await SshConnection.Instance.RunCommandAsync($"cis-mon query {ShellQuote(query)} 2>&1 && echo TrUe");
            if (reply.EndsWith("TrUe"))
                return reply.Substring(0, reply.Length - "TrUe".Length).Trim();
            if (quiet)
                Log.Debug(this, $"Monitor query {query} failed: {reply}");
            else
                Log.Error(this, $"Monitor query {query} failed: {reply}");
            return string.Empty;
        }

        private static string ShellQuote(string value)
        {
            return "'" + value.Replace("'", "'\\''") + "'";
        }
    }
}
