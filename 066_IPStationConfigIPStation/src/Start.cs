/*
 * Single-instance startup. A named mutex decides whether this is the first instance. The first
 * instance creates an 8-byte shared memory block, checks the registry product key, shows the
 * splash, installs exception handlers and runs the main form. The form is expected to call
 * OnHandleCreated, which writes its window handle into that block. A second instance reads the
 * handle and restores and foregrounds the existing window instead of starting.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

using System.IO;

using DevExpress.LookAndFeel;

using Lanbevel.Communication.IPCommunication;

using Lanbevel.Utils;
using Lanbevel.Utils.Setup;
using Lanbevel.Utils.Misc;

using IPStationConfig.IPStation;

namespace IPStationConfig.IPStation
{
	public static class Start
	{
		/// <summary>
		/// ShowWindow command values passed to Win32.ShowWindow below.
		/// </summary>
		private const int SW_SHOWNORMAL = 1;
		private const int SW_RESTORE = 9;

		/// <summary>
		/// Created only in the first instance's branch of Main; OnHandleCreated relies on this
		/// having happened before the form's handle exists.
		/// </summary>
		private static MemoryMappedFile sharedMemory;
		private static Mutex mutex;

		[STAThread]
		public static void Main()
		{
			bool bInstantiated = false;
			// The "Local\" prefix scopes the mutex to the current session, so instances in other
			// sessions don't see each other.
			string mutex_name = "Local\\" + Assembly.GetExecutingAssembly().GetName().Name;
			try
			{
				// bInstantiated comes back true only when this call created the mutex, which marks
				// this process as the first instance.
				mutex = new Mutex(true, mutex_name, out bInstantiated);
			}
			catch(Exception ex)
			{
				// Application.Exit doesn't leave Main; bInstantiated stays false, so execution
				// continues into the second-instance branch.
				MessageBox.Show(ex.Message + "\n\n" + ex.StackTrace + "\n\nMutex creation failed.", "Exception thrown");
				Application.Exit();
			}

			if (bInstantiated)
			{
				lock (typeof(IPStationConfigForm))
				{
					// Eight bytes are enough to hold a window handle even at 64-bit width.
					sharedMemory = MemoryMappedFile.CreateMMF("Local\\sharedMemoryIPStationConfig", MemoryMappedFile.FileAccess.ReadWrite, 8);
				}

				Assembly assembly = Assembly.GetExecutingAssembly();

				// Get current Product-Key
				Int32 nCustomerId = -1;
				try
				{
					// Any missing key in this chain, or a key the parser rejects, lands in the
					// catch and leaves nCustomerId at -1.
					Global.ProductKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE").OpenSubKey("Lanbevel").OpenSubKey("IPStationConfig").GetValue("ProductKey").ToString().ToUpper();
					nCustomerId = ProductKey.GetCustomerId(Global.ProductKey);
				}
				catch
				{
					nCustomerId = -1;
				}

				// Show Splashscreen
				try
				{
					SplashScreen.ShowSplashScreen();
					SplashScreen.SetCopyright(((AssemblyCopyrightAttribute)Attribute.GetCustomAttribute(assembly, typeof(AssemblyCopyrightAttribute))).Copyright);
					SplashScreen.SetTrademark(((AssemblyTrademarkAttribute)Attribute.GetCustomAttribute(assembly, typeof(AssemblyTrademarkAttribute))).Trademark);
					System.Windows.Forms.Application.DoEvents();
					SplashScreen.SetStatus("Loading...");
				}
				catch(Exception e)
				{
					MessageBox.Show(e.ToString());
				}

				// IPStationConfig requires a valid Product-Key
				if (nCustomerId < 0)
				{
					// Shown after the splash, so the splash is already up when this refuses to
					// start.
					MessageBox.Show("This Product is not registered!\r\nPlease reinstall this product with a valid ProductKey...", "Error - Not Registered", MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}

				// Both handlers are registered before Application.Run, so exceptions from the
				// form's message loop and other threads reach them.
				Application.ThreadException += new ThreadExceptionEventHandler(Application_ThreadException);

				AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);

				// Run servergui
				try
				{
					Application.Run(new IPStationConfigForm());
				}
				catch (Exception ux)
				{
					MessageBox.Show(ux.ToString() + "\r\n\r\n" + ux.StackTrace, "FATAL");
				}
			}
			else
			{
				try
				{
					IntPtr windowHandle;
					lock (typeof(IPStationConfigForm))
					{
						// A zero handle means the first instance hasn't written its handle yet,
						// and nothing is shown.
						windowHandle = MemoryMappedFile.ReadHandle("Local\\sharedMemoryIPStationConfig");
					}
					if (windowHandle != IntPtr.Zero)
					{
						// Minimized windows get SW_SHOWNORMAL and other windows get SW_RESTORE
						// before being brought to the front.
						if (Win32.IsIconic(windowHandle))
							Win32.ShowWindow(windowHandle, SW_SHOWNORMAL);
						else
							Win32.ShowWindow(windowHandle, SW_RESTORE);

						// update the window 
						Win32.UpdateWindow(windowHandle);

						// set it to the top window  
						Win32.SetForegroundWindow(windowHandle);                               
					}
				}
				catch (Exception ex)
				{
					MessageBox.Show(ex.Message + "\n\n" + ex.StackTrace + "\n\nShow already opened application instance failed.", "Exception thrown");

					GC.KeepAlive(mutex);
					try 
					{
						mutex.ReleaseMutex();
						MessageBox.Show("mutex released");
					}
					catch (System.ApplicationException appEx)
					{
						MessageBox.Show(appEx.Message + "\n\n" + appEx.StackTrace, "Exception thrown");
						System.GC.Collect();
					}
				}
			}
		}

		private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
		{
			MessageBox.Show(e.ToString());
		}

		private static void Application_ThreadException(object sender, ThreadExceptionEventArgs ex)
		{
			MessageBox.Show(ex.Exception.Message);
		}

		/// <summary>
		/// Stores the main window's handle for later instances to read; if the write fails, the
		/// application exits.
		/// </summary>
		public static void OnHandleCreated(IntPtr mainWindowHandle)
		{
			try
			{
				sharedMemory.WriteHandle(mainWindowHandle);
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message + "\n\n" + ex.StackTrace + "\n\nApplication Exiting...", "Exception thrown");
				Application.Exit();
			}
		}
	}
}
