namespace Lanbevel.Utils.Application.Console
{
    using System;

    using Lanbevel.Utils.Misc;

    /// <summary>
    /// Texts and the info screen of a console application; ConsoleLoop redraws the screen on each
    /// tick and whenever DisplayInfoChanged is raised, and stops on the stop command key.
    /// </summary>
    public abstract class ConsoleSettings
    {
        public event EventHandler DisplayInfoChanged;

        public virtual string ConsoleTitle
        {
            get { return ApplicationHelper.ProductName; }
        }

        public virtual string StopCommand
        {
            get { return "x"; }
        }

        public virtual string StartingMessage
        {
            get { return String.Format("Starting {0}, press '{1}' to stop", ConsoleTitle, StopCommand); }
        }

        public virtual string StoppingMessage
        {
            get { return String.Format("Stopping {0}", ConsoleTitle); }
        }

        /// <summary>
        /// Writes the info screen; the console is cleared before.
        /// </summary>
        public abstract void Display();

        protected void OnDisplayInfoChanged()
        {
            this.DisplayInfoChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
