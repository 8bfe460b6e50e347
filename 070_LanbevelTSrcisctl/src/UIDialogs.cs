/*
 * Adds a closing guard and dialog helpers to MahApps.Metro windows. MetroWindowEx counts the holds
 * set through PreventClosing; while any hold exists, the close button is hidden and OnClosing
 * cancels the close. Each MetroDialogHelper method picks a window, falling back to the main
 * window, and takes a hold. It then shows a message or progress dialog through the window's
 * dispatcher and releases the hold when the dialog finishes; progress dialogs release it when the
 * controller reports Closed. SetProgressFinished turns a running progress dialog into a countdown
 * that closes it.
 */
using Lanbevel.Support.Logging;
using MahApps.Metro;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using System;
using System.Threading.Tasks;
using System.Windows;

namespace Lanbevel.TS.rcis_ctl
{
    /// <summary>
    /// http://www.mahapps.com/MahApps.Metro/Controls/BaseMetroDialog.html
    /// </summary>
    public class MetroWindowEx : MetroWindow
    {
        /// <summary>
        /// Counts outstanding true assignments so that nested dialogs share one guard.
        /// </summary>
        private int preventClosingCounter = 0;
        private bool preventClosing = false;

        public bool PreventClosing
        {
            get
            {
                return preventClosing;
            }

            set
            {
                if (value)
                {
                    preventClosingCounter++;
                    this.Dispatcher.Invoke(() => this.ShowCloseButton = false);
                    preventClosing = true;
                }
                else
                {
                    // Example: two dialogs set true, giving 2. The first false leaves 1 and the
                    // window stays locked; the second brings it to 0 and restores the close
                    // button. Extra false calls are clamped back to 0.
                    preventClosingCounter--;

                    if (preventClosingCounter <= 0)
                    {
                        this.Dispatcher.Invoke(() => this.ShowCloseButton = true);
                        preventClosing = false;
                        preventClosingCounter = 0;
                    }
                }
            }
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            if (this.PreventClosing)
            {
                e.Cancel = true;
                return;
            }

            base.OnClosing(e);
        }

        public async Task HideAllMetroDialogsAsync()
        {
            // Dispatcher.Invoke with an async lambda returns the lambda's Task, which is awaited
            // here; the loop hides the topmost dialog until GetCurrentDialogAsync reports none.
            await this.Dispatcher.Invoke(async () =>
            {
                var dialog = await DialogManager.GetCurrentDialogAsync<MahApps.Metro.Controls.Dialogs.BaseMetroDialog>(this);
                while (dialog != null)
                {
                    await DialogManager.HideMetroDialogAsync(this, dialog);
                    dialog = await DialogManager.GetCurrentDialogAsync<MahApps.Metro.Controls.Dialogs.BaseMetroDialog>(this);
                }
            });

            // Releases only one hold, so if more holds remain the window stays locked.
            PreventClosing = false;
        }

        /// <summary>
        /// Gets the main window.
        /// </summary>
        /// <returns>MetroWindowEx.</returns>
        public static MetroWindowEx GetMainWindow()
        {
            // Stays null when the main window is not a MetroWindowEx, and the helpers below then
            // throw when they set PreventClosing on it.
            MetroWindowEx window = null;
            Application.Current.Dispatcher.Invoke(() => window = Application.Current.MainWindow as MetroWindowEx);
            return window;
        }
    }

    public static class MetroDialogHelper
    {
        public static async Task<bool> ShowDialogToAskUserYesNoAsync(string questions, string title, MetroWindowEx window = null, bool defaultYes = false)
        {
            MetroDialogSettings dialogSettings = new MetroDialogSettings()
            {
                AffirmativeButtonText = "Yes",
                NegativeButtonText = "No",
                DefaultButtonFocus = MessageDialogResult.Negative,
            };

            if (defaultYes)
            {
                dialogSettings.DefaultButtonFocus = MessageDialogResult.Affirmative;
            }

            if (window == null)
            {
                window = MetroWindowEx.GetMainWindow();
            }

            window.PreventClosing = true;

            // InvokeAsync yields the dialog's Task once the lambda has run on the UI thread.
            // Awaiting that inner task waits for the user's answer, and Result is ready after
            // that.
            var dialogTask = await window.Dispatcher.InvokeAsync(() =>
            {
                return DialogManager.ShowMessageAsync(
                    window,
                    title,
                    questions,
                    MessageDialogStyle.AffirmativeAndNegative,
                    dialogSettings);
            });

            await dialogTask;
            window.PreventClosing = false;

            // Any result other than the affirmative button counts as No.
            return dialogTask.Result == MessageDialogResult.Affirmative;
        }

        public static async Task ShowDialogToShowMessageAsync(string questions, string title, MetroWindowEx window = null)
        {
            MetroDialogSettings dialogSettings = new MetroDialogSettings()
            {
                AffirmativeButtonText = "OK",
            };

            if (window == null)
            {
                window = MetroWindowEx.GetMainWindow();
            }

            window.PreventClosing = true;

            // The first await gets the inner dialog task from the dispatcher operation; the second
            // waits for OK.
            await await window.Dispatcher.InvokeAsync(() =>
            {
                return DialogManager.ShowMessageAsync(
                    window,
                    title,
                    questions,
                    MessageDialogStyle.Affirmative,
                    dialogSettings);
            });

            window.PreventClosing = false;
        }

        public static async Task<ProgressDialogController> ShowDialogToShowProgressAsync(string message = "", string title = "Please wait...", MetroWindowEx window = null)
        {
            MetroDialogSettings progressSettings = new MetroDialogSettings()
            {
                NegativeButtonText = "Close",
            };

            if (window == null)
            {
                window = MetroWindowEx.GetMainWindow();
            }

            // Unlike the other helpers, this method does not release the hold on return, because
            // the dialog stays open for the caller; the Closed handler below releases it.
            window.PreventClosing = true;

            var dialogTask = await window.Dispatcher.InvokeAsync(() =>
            {
                return DialogManager.ShowProgressAsync(
                    window,
                    title,
                    message,
                    false,
                    progressSettings);
            });

            await dialogTask;
            ProgressDialogController controller = dialogTask.Result;

            controller.SetIndeterminate();
            // The Close button closes the dialog if it is still open. The null check covers the
            // captured variable after the Closed handler has cleared it.
            controller.Canceled += async (object o, EventArgs e) =>
            {
                try
                {
                    if (controller != null && controller.IsOpen)
                    {
                        await controller.CloseAsync();
                    }
                }
                catch (Exception ex)
                {
                    Log.Exception(window, ex);
                }
            };

            controller.Closed += (object o, EventArgs e) =>
            {
                window.PreventClosing = false;
                // Clears only the captured variable; the controller already returned to the caller
                // is unaffected.
                controller = null;
            };

            return controller;
        }

        /// <summary>
        /// Being async void, it returns to the caller at its first await, and the countdown and
        /// close carry on after the caller has moved on.
        /// </summary>
        public static async void SetProgressFinished(this ProgressDialogController controller, string title = "Finished", bool autoClose = true, int autoCloseSeconds = 5)
        {
            controller.SetTitle(title);
            controller.SetCancelable(true);
            controller.SetProgress(0);

            if (autoClose)
            {
                try
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        var cursor = System.Windows.Input.Cursors.Arrow;
                        System.Windows.Input.Mouse.OverrideCursor = cursor;
                        return cursor;
                    });

                    // Autoclose if true in x seconds
                    for (int i = autoCloseSeconds; i >= 0;)
                    {
                        controller.SetTitle(string.Format("{0} (Closing in {1}...)", title, i--));

                        if (i >= 0)
                        {
                            await Task.Delay(1000);
                        }
                    }

                    await controller.CloseAsync();
                }
                catch
                {
                    // Any failure in the countdown or the close ends the method quietly; the
                    // finally block still runs and clears the cursor override set above.
                    return;
                }
                finally
                {
                    // The null-conditional calls skip the reset when no application is running any
                    // more.
                    Application.Current?.Dispatcher?.Invoke<System.Windows.Input.Cursor>(() =>
                    {
                        System.Windows.Input.Mouse.OverrideCursor = null;
                        return null;
                    });
                }
            }
        }
    }
}
