namespace Lanbevel.Utils.Wpf.ExtensionMethods
{
   using System;
   using System.Diagnostics;
   using System.Diagnostics.CodeAnalysis;
   using System.Drawing;
   using System.IO;
   using System.Linq;
   using System.Reflection;
   using System.Runtime.InteropServices;
   using System.Windows;
   using System.Windows.Forms;
   using System.Windows.Input;
   using System.Windows.Interop;
   using System.Windows.Media.Imaging;

   using Lanbevel.Utils.ExtensionMethods;

   using ImageSource = System.Windows.Media.ImageSource;
   using IWin32Window = System.Windows.Forms.IWin32Window;
   using Point = System.Windows.Point;

   /// <summary>
   /// Custom extensions for <see cref="Window"/>.
   /// </summary>
   [SuppressMessage(
      "StyleCop.CSharp.NamingRules",
      "SA1310:FieldNamesMustNotContainUnderscore",
      Justification = "Native Method.")]
   public static class WindowExtensions
   {
      #region Constants

      /// <summary>
      /// Zero is also the value of MF_BYCOMMAND, and no MF_BYPOSITION bit is ever added.
      /// EnableMenuItem therefore reads its item argument as one of the SC_ command IDs below, not
      /// as a menu position.
      /// </summary>
      private const UInt32 MF_ENABLED = 0x00000000;

      private const UInt32 MF_GRAYED = 0x00000001;

      // ReSharper disable InconsistentNaming
      private const UInt32 SC_CLOSE = 0xF060;

      private const UInt32 SC_MAXIMIZE = 0xF030;

      private const UInt32 SC_MINIMIZE = 0xF020;

      private const UInt32 SC_MOVE = 0xF010;

      private const UInt32 SC_RESTORE = 0xF120;

      private const UInt32 SC_SIZE = 0xF000;

      private const UInt32 TPM_LEFTALIGN = 0x0000;

      private const UInt32 TPM_RETURNCMD = 0x0100;
      // ReSharper restore InconsistentNaming

      private const Int32 WM_SYSCOMMAND = 0x0112;

      #endregion

      #region Enums

      private enum ShowWindowCommands
      {
#pragma warning disable 169

         /// <summary>
         /// Passed to ShowWindow as nCmdShow; 9 is the Win32 SW_RESTORE command.
         /// </summary>
         Restore = 9

#pragma warning restore 169
      }

      #endregion

      #region Public Methods and Operators

      /// <summary>
      /// Applies the app icon.
      /// </summary>
      /// <param name="window">The window.</param>
      public static void ApplyAppIcon(this Window window)
      {
         // Any failure here drops to the WinForms fallback. Examples are a missing App.ico or a
         // null entry assembly in a non-standard host.
         try
         {
            BitmapDecoder bDecoder = BitmapDecoder.Create(
               new Uri($"pack://application:,,,/{Assembly.GetEntryAssembly().GetName().Name};component/Resources/App.ico"),
               BitmapCreateOptions.DelayCreation,
               BitmapCacheOption.Default);
            // Prefers the frame that matches the system small icon width, otherwise the widest
            // frame. More than one frame of exactly that width makes SingleOrDefault throw, which
            // also takes the fallback.
            BitmapFrame bitmapFrame = bDecoder.Frames.SingleOrDefault(f => f.Width == SystemParameters.SmallIconWidth)
                                      ?? bDecoder.Frames.OrderByDescending(f => f.Width).First();
            window.Icon = bitmapFrame;
         }
         catch
         {
            // Backup
            try
            {
               // Control.FromHandle returns null when the main window is not a WinForms control,
               // and the as-cast then yields null. The exception that follows is caught and the
               // icon stays unchanged.
               object control = Control.FromHandle(Process.GetCurrentProcess().MainWindowHandle);
               Form form = control as Form;
               Icon icon = form.Icon;
               window.Icon = icon.ToImageSource();
            }
            catch
            {
               // Try nothing else
            }
         }
      }

      /// <summary>
      /// Applies the app logo.
      /// </summary>
      /// <param name="window">The window.</param>
      public static void ApplyAppLogo(this Window window)
      {
         try
         {
            // Scales AppLogo.png to the system small icon size. WPF decodes it at that size and it
            // is re-encoded as PNG. GDI+ reads it back and redraws it onto a 32-bit ARGB bitmap,
            // which is encoded once more. The Int32 casts truncate, so a reported 20.5 gives 20
            // pixels.
            MemoryStream memoryStream = new MemoryStream();
            PngBitmapEncoder pngBitmapEncoder = new PngBitmapEncoder();
            pngBitmapEncoder.Frames.Add(
               BitmapFrame.Create(
                  new BitmapImage(
                     new Uri($"pack://application:,,,/{Assembly.GetEntryAssembly().GetName().Name};component/Resources/AppLogo.png"))
                  {
                     DecodePixelHeight = (Int32)SystemParameters.SmallIconHeight,
                     DecodePixelWidth = (Int32)SystemParameters.SmallIconWidth,
                     CreateOptions = BitmapCreateOptions.PreservePixelFormat
                  }));
            using (Bitmap bitmap = new Bitmap(
               (Int32)SystemParameters.SmallIconWidth,
               (Int32)SystemParameters.SmallIconHeight,
               System.Drawing.Imaging.PixelFormat.Format32bppArgb))
            {
               pngBitmapEncoder.Save(memoryStream);
               memoryStream.Seek(0, SeekOrigin.Begin);
               // GDI+ may read from the stream lazily, so memoryStream must stay open while
               // originalImage is in use.
               using (Bitmap originalImage = new Bitmap(memoryStream))
               {
                  memoryStream.Seek(0, SeekOrigin.Begin);
                  using (Graphics g = Graphics.FromImage(bitmap))
                  {
                     // Drawing into the target rectangle stretches the image over the whole
                     // bitmap, whatever size it decoded to.
                     g.DrawImage(originalImage, new Rectangle(0, 0, bitmap.Width, bitmap.Height));
                  }
               }

               // A fresh stream holds only the final PNG, so the icon is built from the resized
               // bitmap rather than the intermediate encoding.
               memoryStream = new MemoryStream();
               bitmap.Save(memoryStream, System.Drawing.Imaging.ImageFormat.Png);
               memoryStream.Seek(0, SeekOrigin.Begin);
               window.Icon = BitmapFrame.Create(memoryStream);
            }
         }
         catch
         {
            // Backup
            try
            {
               object control = Control.FromHandle(Process.GetCurrentProcess().MainWindowHandle);
               Form form = control as Form;
               Icon icon = form.Icon;
               window.Icon = icon.ToImageSource();
            }
            catch
            {
               // Try nothing else
            }
         }
      }

      /// <summary>
      /// Gets <see cref="IWin32Window"/> from <see cref="System.Windows.Media.Visual"/>.
      /// </summary>
      /// <param name="visual">
      /// The visual.
      /// </param>
      /// <returns>
      /// <see cref="IWin32Window"/>.
      /// </returns>
      public static IWin32Window GetIWin32Window(this System.Windows.Media.Visual visual)
      {
         // The visual must belong to a shown HWND-based tree. Otherwise FromVisual returns null
         // and reading Handle throws.
         object hwnd = PresentationSource.FromVisual(visual) as HwndSource;
         return new WinFormsWindow(((HwndSource)hwnd).Handle);
      }

      /// <summary>
      /// Gets the window's position and size.
      /// </summary>
      /// <param name="window">The window.</param>
      /// <returns>Left, top, width and height of the window.</returns>
      public static Rect GetBounds(this Window window)
         => new Rect(window.Left, window.Top, window.ActualWidth, window.ActualHeight);

      /// <summary>
      /// Gets the screen bounds.
      /// </summary>
      /// <param name="window">The window. If null - will get bounds from primary screen.</param>
      /// <param name="includeTaskBar">if set to true - full bounds will be returned; otherwise screen bounds will be returned.</param>
      /// <returns>
      /// Screen bounds.
      /// </returns>
      public static Rect GetScreenBounds(
         this Window window,
         Boolean includeTaskBar)
      {
         // Screen.FromHandle picks the monitor holding the largest part of the window. The values
         // are copied as Screen reports them, with no conversion to WPF device-independent units.
         System.Drawing.Rectangle rectangle = includeTaskBar
                                                 ? Screen.FromHandle(new WindowInteropHelper(window).Handle).Bounds
                                                 : Screen.FromHandle(new WindowInteropHelper(window).Handle).WorkingArea;
         return new Rect(rectangle.Left, rectangle.Top, rectangle.Width, rectangle.Height);
      }

      /// <summary>
      /// Gets the system menu.
      /// </summary>
      /// <param name="win">
      /// The win.
      /// </param>
      /// <param name="options">
      /// The options.
      /// </param>
      /// <returns>
      /// Handle to system menu.
      /// </returns>
      public static IntPtr GetSystemMenu(
         this Window win,
         SystemMenuOptions options)
      {
         // A null options argument, which ShowSystemMenu passes by default, falls back to
         // SystemMenuOptions.Default.
         if (options == null)
         {
            options = SystemMenuOptions.Default;
         }

         WindowInteropHelper helper = new WindowInteropHelper(win);
         // bRevert false returns the window's own copy of the system menu, so the states set below
         // stay on that window. Every call rewrites all six entries.
         IntPtr hMenu = NativeMethods.GetSystemMenu(helper.Handle, false);

         NativeMethods.EnableMenuItem(
            hMenu,
            SC_CLOSE,
            options.ShowClose ? MF_ENABLED : MF_GRAYED);

         // Maximize stays grayed while the window is already maximized, even when ShowMaximize is
         // set.
         NativeMethods.EnableMenuItem(
            hMenu,
            SC_MAXIMIZE,
            options.ShowMaximize ? win.WindowState == WindowState.Maximized ? MF_GRAYED : MF_ENABLED : MF_GRAYED);

         NativeMethods.EnableMenuItem(
            hMenu,
            SC_MINIMIZE,
            options.ShowMinimize ? MF_ENABLED : MF_GRAYED);

         NativeMethods.EnableMenuItem(
            hMenu,
            SC_MOVE,
            options.ShowMove ? MF_ENABLED : MF_GRAYED);

         NativeMethods.EnableMenuItem(
            hMenu,
            SC_RESTORE,
            options.ShowRestore ? MF_ENABLED : MF_GRAYED);

         NativeMethods.EnableMenuItem(
            hMenu,
            SC_SIZE,
            options.ShowSize ? MF_ENABLED : MF_GRAYED);

         return hMenu;
      }

      /// <summary>
      /// Restores the specified window.
      /// </summary>
      /// <param name="window">The window.</param>
      public static void Restore(this Window window)
         =>
         window.Do(
            win =>
            {
               // Only a minimized window gets SW_RESTORE. In any other state ShowWindow is
               // skipped, so a maximized window keeps its size, and the window is only activated.
               if (win.WindowState == WindowState.Minimized)
               {
                  NativeMethods.ShowWindow(new WindowInteropHelper(win).Handle, ShowWindowCommands.Restore);
               }

               win.Activate();
            });

      /// <summary>
      /// Moves and sizes the window to the given bounds.
      /// </summary>
      /// <param name="window">The window.</param>
      /// <param name="bounds">Left, top, width and height.</param>
      public static void SetBounds(this Window window, Rect bounds)
      {
         window.Left = bounds.Left;
         window.Top = bounds.Top;
         window.Width = bounds.Width;
         window.Height = bounds.Height;
      }

      /// <summary>
      /// Shows child window.
      /// </summary>
      /// <param name="window">
      /// The window.
      /// </param>
      /// <param name="child">
      /// The child window.
      /// </param>
      public static void Show(this Window window, Window child)
         => window.ShowInternal(child, child.Show);

      /// <summary>
      /// Shows child dialog.
      /// </summary>
      /// <param name="window">The window.</param>
      /// <param name="child">The child.</param>
      /// <returns>
      /// <c>true</c> if the user accepted the dialog box; otherwise, <c>false</c>.
      /// </returns>
      public static Boolean? ShowDialog(this Window window, Window child)
      {
         Boolean? result = null;
         // The lambda captures result because ShowInternal takes an Action and cannot pass the
         // dialog result back.
         window.ShowInternal(child, () => result = child.ShowDialog());

         return result;
      }

      /// <summary>
      /// Shows the dialog with proper owner handle set.
      /// </summary>
      /// <param name="window">The window.</param>
      /// <returns>
      /// <c>true</c> if the user accepted the dialog box; otherwise, <c>false</c> (e.g. if user just clicked X to close the window).
      /// </returns>
      public static Boolean? ShowDialogInterop(this Window window) => window.ShowDialogInterop(Process.GetCurrentProcess().MainWindowHandle);

      /// <summary>
      /// Shows the dialog with proper owner handle set.
      /// </summary>
      /// <param name="window">The window.</param>
      /// <param name="owner">The owners handle</param>
      /// <returns>
      /// <c>true</c> if the user accepted the dialog box; otherwise, <c>false</c> (e.g. if user just clicked X to close the window).
      /// </returns>
      public static Boolean? ShowDialogInterop(this Window window, IntPtr owner)
      {
         WindowInteropHelper helper = new WindowInteropHelper(window);
         // Setting the owner HWND makes the dialog modal over a non-WPF owner. The parameterless
         // overload uses MainWindowHandle, which is IntPtr.Zero when the process has no main
         // window, so the dialog then has no owner.
         helper.Owner = owner;
         return window.ShowDialog();
      }

      /// <summary>
      /// Shows windows forms dialog with proper icon and owner.
      /// </summary>
      /// <param name="form">
      /// The form.
      /// </param>
      /// <param name="parent">
      /// The parent window.
      /// </param>
      /// <param name="iconUri">
      /// The icon URI.
      /// </param>
      /// <returns>
      /// Modal dialog result.
      /// </returns>
      public static DialogResult ShowFormsDialog(this Form form, Window parent, Uri iconUri)
      {
         IWin32Window owner = GetIWin32Window(parent);
         // The form takes the icon from iconUri only when the parent shows a bitmap icon. The
         // parent's own icon is never converted.
         if (parent.Icon is BitmapSource)
         {
            using (Stream iconStream = System.Windows.Application.GetResourceStream(iconUri).Stream)
            {
               form.Icon = new Icon(iconStream);
            }
         }

         // With no icon set, the form's title bar icon is hidden.
         if (form.Icon == null)
         {
            form.ShowIcon = false;
         }

         return form.ShowDialog(owner);
      }

      /// <summary>
      /// Shows the window.
      /// </summary>
      /// <param name="window">The window.</param>
      public static void ShowInterop(this Window window) => window.ShowInterop(Process.GetCurrentProcess().MainWindowHandle);

      /// <summary>
      /// Shows the window.
      /// </summary>
      /// <param name="window">The window.</param>
      /// <param name="owner">The owners handle</param>
      public static void ShowInterop(this Window window, IntPtr owner)
      {
         WindowInteropHelper helper = new WindowInteropHelper(window);
         // The owner rule is the same as in ShowDialogInterop. Show returns at once and leaves the
         // window modeless.
         helper.Owner = owner;
         window.Show();
      }

      /// <summary>
      /// Shows the system menu on window.
      /// </summary>
      /// <param name="window">The window.</param>
      /// <param name="options">The options.</param>
      public static void ShowSystemMenu(this Window window, SystemMenuOptions options = null)
         => window.Do(
            win =>
            {
               WindowInteropHelper helper = new WindowInteropHelper(win);
               IntPtr hWnd = helper.Handle;
               // Enable states are recomputed on every call, so the Maximize entry follows the
               // current window state.
               IntPtr hMenu = GetSystemMenu(window, options);

               Point p = Mouse.GetPosition(win);
               // TrackPopupMenuEx expects screen coordinates, so the cursor position relative to
               // the window is converted. The int casts truncate fractions.
               Point ms = win.PointToScreen(p);

               // TPM_RETURNCMD makes the call return the chosen command ID instead of sending it.
               // A result of 0 means the menu was dismissed.
               int command = NativeMethods.TrackPopupMenuEx(
                  hMenu,
                  TPM_RETURNCMD,
                  (int)ms.X,
                  (int)ms.Y,
                  hWnd,
                  IntPtr.Zero);

               if (command == 0)
               {
                  return;
               }

               // Posting WM_SYSCOMMAND with the chosen ID lets the window run the command as if it
               // were picked from its own system menu.
               NativeMethods.PostMessage(hWnd, WM_SYSCOMMAND, new IntPtr(command), IntPtr.Zero);
            });
      #endregion

      #region Methods

      private static void ShowInternal(this Window window, Window child, Action showAction)
      {
         // Owner and icon are captured first and restored in finally, even when showAction throws.
         // For ShowDialog the restore runs after the dialog closes; a child that Show left open
         // keeps them until it closes.
         ImageSource iconCache = child.Icon;
         Window oldOwner = child.Owner;
         try
         {
            child.Owner = window;
            // The parent's icon is lent only when the child has none of its own.
            if (child.Icon == null)
            {
               child.Icon = window.Icon;
            }

            showAction();
         }
         finally
         {
            if (child.IsVisible)
            {
               child.Closed += (sender, e) =>
               {
                  child.Owner = oldOwner;
                  child.Icon = iconCache;
               };
            }
            else
            {
               child.Owner = oldOwner;
               child.Icon = iconCache;
            }
         }
      }
      #endregion

      /// <summary>
      /// WinForms window for parent/owned windows.
      /// </summary>
      private class WinFormsWindow : IWin32Window
      {
         #region Fields

         /// <summary>
         /// Wraps a WPF window handle so WinForms can take it as a dialog owner.
         /// </summary>
         private readonly IntPtr handle;

         #endregion

         #region Constructors and Destructors

         public WinFormsWindow(IntPtr handle)
         {
            this.handle = handle;
         }
         #endregion

         #region Interface Implementations

         #region IWin32Window

         public IntPtr Handle => this.handle;

         #endregion
         #endregion
      }

      /// <summary>
      /// The native methods.
      /// </summary>
      private class NativeMethods
      {
         #region Public Methods and Operators

         [DllImport("user32.dll")]
         internal static extern Boolean PostMessage(
            IntPtr hWnd,
            UInt32 Msg,
            IntPtr wParam,
            IntPtr lParam);

         [DllImport("user32.dll")]
         internal static extern Boolean EnableMenuItem(IntPtr hMenu, UInt32 uIDEnableItem, UInt32 uEnable);

         [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
         internal static extern IntPtr GetSystemMenu(IntPtr hWnd, Boolean bRevert);

         [DllImport("user32.dll")]
         internal static extern Boolean ShowWindow(IntPtr hWnd, ShowWindowCommands nCmdShow);

         [DllImport("user32.dll")]
         internal static extern Int32 TrackPopupMenuEx(
            IntPtr hmenu,
            UInt32 fuFlags,
            Int32 x,
            Int32 y,
            IntPtr hwnd,
            IntPtr lptpm);
      }
      #endregion

   }
}
