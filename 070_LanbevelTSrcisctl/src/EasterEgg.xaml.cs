/*
 * Opens a popup after the pointer rests on the control for five seconds, and opens a modal
 * MineSweeper.MineSweeper window after more than seven left clicks inside a two-second span. Two
 * DispatcherTimers hold the state. openTimer delays the popup and is cancelled on mouse leave.
 * clickTimer starts on the first click and clears clickCount when it fires, so clicks only add up
 * while it runs.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace Lanbevel.TS.rcis_ctl
{
    /// <summary>
    /// Interaction logic for EasterEggLabel.xaml
    /// </summary>
    public partial class EasterEgg : UserControl
    {
        DispatcherTimer clickTimer = new DispatcherTimer();
        DispatcherTimer openTimer = new DispatcherTimer();
        /// <summary>
        /// Kept after the dialog closes so the open timer can skip the popup while that window is
        /// still active.
        /// </summary>
        private MineSweeper.MineSweeper mineBro = null;
        private int clickCount = 0;

        private TimeSpan timeSpanMouseOver = TimeSpan.FromMilliseconds(5000);
        private TimeSpan timeSpanClickCountReset = TimeSpan.FromMilliseconds(2000);

        public EasterEgg()
        {
            InitializeComponent();

            openTimer.Tick += new EventHandler(easterEggOpenTimer_Tick);
            clickTimer.Tick += new EventHandler(easterEggClickTimer_Tick);
        }

        public string Text
        {
            set
            {
                this.label.Text = value;
            }
        }

        private void easterEggClickTimer_Tick(object sender, EventArgs e)
        {
            clickTimer.Stop();
            clickCount = 0;
        }

        /// <summary>
        /// Runs once per hover because it stops itself; the popup opens only if it is closed and no
        /// MineSweeper window is active.
        /// </summary>
        void easterEggOpenTimer_Tick(object sender, EventArgs e)
        {
            openTimer.Stop();

            // Only show if mine potato bro is not running
            if (!this.popup.IsOpen)
            {
                if (this.mineBro == null || !this.mineBro.IsActive)
                {
                    this.popup.IsOpen = true;
                }
            }
        }

        private void easterEgg_MouseEnter(object sender, MouseEventArgs e)
        {
            // Only show label on timer reset
            if (!openTimer.IsEnabled)
            {
                openTimer.Interval = timeSpanMouseOver;
                openTimer.Start();
            }
        }

        private void easterEgg_MouseLeave(object sender, MouseEventArgs e)
        {
            openTimer.Stop();
        }

        private void easterEgg_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            clickCount++;

            // Start counting clicks
            if (!clickTimer.IsEnabled)
            {
                clickTimer.Interval = timeSpanClickCountReset;
                clickTimer.Start();
            }

            // The eighth click inside one clickTimer period reaches this branch; resetting first
            // means clicks made after the dialog closes count again from zero.
            if (clickCount > 7)
            {
                clickTimer.Stop();
                clickCount = 0;

                // Toggle label off
                popup.IsOpen = false;

                mineBro = new MineSweeper.MineSweeper();
                mineBro.Owner = Window.GetWindow(this);
                mineBro.ShowDialog();
            }
        }
    }
}
