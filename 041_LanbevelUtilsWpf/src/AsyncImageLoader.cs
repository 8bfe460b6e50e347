/*
 * Loads images for Image controls and ImageBrushes through attached properties. Setting UriSource
 * converts the path with an inheritable converter, while ImageData or ImageDataCallback hand a
 * stream to ImageStreamLoader. Each change reads the inherited load priority and decode height,
 * wraps the work in a LoadAction and puts it into one shared priority queue. A background thread
 * drains the queue in batches, groups the actions by dispatcher and priority, and posts one
 * BeginInvoke per group, so loading and assignment run on the target's UI thread. With
 * CanLoadAsync false, path loads skip the queue and run immediately.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Lanbevel.Utils.Collections;
using Lanbevel.Utils.ExtensionMethods;
using Lanbevel.Utils.Misc;

namespace Lanbevel.Utils.Wpf
{
  /// <summary>
  /// Utility class that loads images asynchronously
  /// </summary>
  /// <remarks>
  /// General logic:
  /// - Value of ImagePath attached properties from Controls schedules an ImageLoadTask
  /// - Performs some optimization
  /// - Background thread load(s) and decodes the Images from the paths and sets the value of attached property of UIElements.
  /// </remarks>
  public static class AsyncImageLoader
  {
    #region private folder

    /// <summary>
    /// Shared by every caller and the worker thread; each item carries its own dispatcher, so one
    /// worker serves all UI threads.
    /// </summary>
    private static readonly PriorityQueue<DispatcherPriority, LoadAction> LoadActions =
      new PriorityQueue<DispatcherPriority, LoadAction> { Descending = true };

    #endregion

    #region static constructor

    static AsyncImageLoader()
    {
      // -1 leaves the decoded size alone, because DefaultConverter applies only values above zero.
      // The value is inherited, so one setting on a container covers every image below it.
      DecodeHeightProperty = DependencyProperty.RegisterAttached("DecodeHeight",
        typeof(int),
        typeof(AsyncImageLoader),
        new FrameworkPropertyMetadata(-1, FrameworkPropertyMetadataOptions.Inherits));

      IgnoreImageCacheProperty = DependencyProperty.RegisterAttached("IgnoreImageCache",
        typeof(bool),
        typeof(AsyncImageLoader),
        new UIPropertyMetadata(BooleanBoxes.False));

      // Inherited, so a subtree can swap in another path-to-ImageSource converter; one
      // DefaultConverter instance is the default for all.
      ImagePathToImageSourceConverterProperty = DependencyProperty.RegisterAttached("ImagePathToImageSourceConverter",
        typeof(IValueConverter),
        typeof(AsyncImageLoader),
        new FrameworkPropertyMetadata(new DefaultConverter(), FrameworkPropertyMetadataOptions.Inherits));


      LoadPriorityProperty = DependencyProperty.RegisterAttached("LoadPriority",
        typeof(DispatcherPriority),
        typeof(AsyncImageLoader),
        new FrameworkPropertyMetadata(DispatcherPriority.Background, FrameworkPropertyMetadataOptions.Inherits));


      // Only a change of value triggers a load, so assigning the same path again does not reload.
      UriSourceProperty = DependencyProperty.RegisterAttached("UriSource",
        typeof(string),
        typeof(AsyncImageLoader),
        new UIPropertyMetadata(null,
          (sender, e) => SetImageSource(sender)));

      ImageDataProperty = DependencyProperty.RegisterAttached("ImageData",
        typeof(Stream),
        typeof(AsyncImageLoader),
        new UIPropertyMetadata(null,
          (sender, e) => SetImageDataSource(sender)));

      // The default callback returns null, so with neither ImageData nor a callback the stream
      // passed on is null.
      ImageDataCallbackProperty = DependencyProperty.RegisterAttached("ImageDataCallback",
        typeof(Func<Stream>),
        typeof(AsyncImageLoader),
        new UIPropertyMetadata(new Func<Stream>(() => null),
          (sender, e) => SetImageDataSource(sender)));

      // Set before the worker starts; callers can turn it off to load paths synchronously.
      CanLoadAsync = true;

      // Single worker for the life of the process; as a background thread it does not keep the
      // application alive.
      new Thread(x =>
      {
        while (true)
        {
          LoadActions.WaitOne();
          // The pause lets further requests pile up, so each pass handles them as one batch.
          Thread.Sleep(50); //avoid overheading

          LoadAction queuedLoad;
          var dict = new Dictionary<Dispatcher, Dictionary<DispatcherPriority, IList<Action>>>();

          // Drains until Dequeue yields null, bucketing actions first by dispatcher, then by
          // priority.
          do
          {
            queuedLoad = LoadActions.Dequeue();
            if (queuedLoad != null)
            {
              var loadAction = queuedLoad.Action;
              if (!dict.ContainsKey(queuedLoad.Dispatcher))
                dict[queuedLoad.Dispatcher] = new Dictionary<DispatcherPriority, IList<Action>>();
              if (!dict[queuedLoad.Dispatcher].ContainsKey(queuedLoad.Priority))
                dict[queuedLoad.Dispatcher][queuedLoad.Priority] = new List<Action>();
              dict[queuedLoad.Dispatcher][queuedLoad.Priority].Add(loadAction);
            }
          } while (queuedLoad != null);
          // One BeginInvoke per dispatcher and priority pair; its actions run in dequeue order on
          // that dispatcher's thread, so converters and property setters never run on the worker.
          dict.ForEach(pair => pair.Value.ForEach(pair2 =>
          {
            pair.Key.BeginInvoke((Action)(() =>
            {
              pair2.Value.ForEach(x1 =>
              {
                x1.Invoke();
              });
            }), pair2.Key);
          }));
        }
      }) { IsBackground = true }.Start();
    }

    #endregion

    #region Attached Properties

    #region LoadPriority

    /// <summary>
    /// When false, SetImageSource loads on the calling thread and SetImageBrushSource uses a
    /// blocking Dispatcher.Invoke; stream loads through SetImageDataSource are queued either way.
    /// </summary>
    public static bool CanLoadAsync { get; set; }

    public static DispatcherPriority GetLoadPriority(DependencyObject obj)
    {
      return (DispatcherPriority)obj.GetValue(LoadPriorityProperty);
    }

    public static void SetLoadPriority(DependencyObject obj, DispatcherPriority value)
    {
      obj.SetValue(LoadPriorityProperty, value);
    }

    public static readonly DependencyProperty LoadPriorityProperty;

    #endregion

    #region DecodePixelHeight

    public static int GetDecodeHeight(DependencyObject obj)
    {
      return (int)obj.GetValue(DecodeHeightProperty);
    }

    public static void SetDecodeHeight(DependencyObject obj, int value)
    {
      obj.SetValue(DecodeHeightProperty, value);
    }

    public static readonly DependencyProperty DecodeHeightProperty;

    #endregion

    #region DisableImageCache

    public static bool GetIgnoreImageCache(DependencyObject obj)
    {
      return (bool)obj.GetValue(IgnoreImageCacheProperty);
    }

    public static void SetIgnoreImageCache(DependencyObject obj, bool value)
    {
      obj.SetValue(IgnoreImageCacheProperty, value);
    }

    public static readonly DependencyProperty IgnoreImageCacheProperty;

    #endregion

    #region ImagePathToImageSourceConvertor

    public static IValueConverter GetImagePathToImageSourceConverter(DependencyObject obj)
    {
      return (IValueConverter)obj.GetValue(ImagePathToImageSourceConverterProperty);
    }

    public static void SetImagePathToImageSourceConverter(DependencyObject obj, IValueConverter value)
    {
      obj.SetValue(ImagePathToImageSourceConverterProperty, value);
    }

    public static readonly DependencyProperty ImagePathToImageSourceConverterProperty;

    #endregion

    #region ImagePath

    public static string GetUriSource(DependencyObject obj)
    {
      return (string)obj.GetValue(UriSourceProperty);
    }

    public static void SetUriSource(DependencyObject obj, string value)
    {
      obj.SetValue(UriSourceProperty, value);
    }

    // Using a DependencyProperty as the backing store for ImagePath.  This enables animation, styling, binding, etc...
    public static readonly DependencyProperty UriSourceProperty;

    #endregion

    #region ImageData

    public static Stream GetImageData(DependencyObject obj)
    {
      return (Stream)obj.GetValue(ImageDataProperty);
    }

    public static void SetImageData(DependencyObject obj, Stream value)
    {
      obj.SetValue(ImageDataProperty, value);
    }

    public static readonly DependencyProperty ImageDataProperty;

    #endregion

    #region ImageDataCallback

    public static Func<Stream> GetImageDataCallback(DependencyObject obj)
    {
      return (Func<Stream>)obj.GetValue(ImageDataCallbackProperty);
    }

    public static void SetImageDataCallback(DependencyObject obj, Func<Stream> value)
    {
      obj.SetValue(ImageDataCallbackProperty, value);
    }

    public static readonly DependencyProperty ImageDataCallbackProperty;

    #endregion

    #endregion

    #region Nested type: DefaultConverter

    /// <summary>
    /// Default path converter: builds a frozen BitmapImage from a relative or absolute URI, and
    /// returns null for an empty path or any load failure.
    /// </summary>
    private class DefaultConverter : IValueConverter
    {
      #region IValueConverter Members

      public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
      {
        var file = value as string;
        var decodeHeight = -1;
        var disableCache = false;
        try
        {
          // The parameter is an optional array: item 0 is the decode height and item 1 the
          // ignore-cache flag; if reading it throws, the defaults stay.
          if (parameter as object[] != null)
          {
            var param = parameter as object[];

            // Convert.ToInt32 accepts the double that the setters pass, so 120.0 becomes 120.
            if (param.Length > 0 && param[0] != null) decodeHeight = System.Convert.ToInt32(param[0]);
            if (param.Length > 1 && param[1] != null) disableCache = (bool)param[1];
          }
        }
#pragma warning disable RCS1075 // Avoid empty catch clause that catches System.Exception.
        catch
        {
          // ignored
        }
#pragma warning restore RCS1075 // Avoid empty catch clause that catches System.Exception.

        if (string.IsNullOrEmpty(file)) return null;

        try
        {
          var bitmap = new BitmapImage();
          bitmap.BeginInit();
          if (decodeHeight > 0) bitmap.DecodePixelHeight = decodeHeight;
          // DelayCreation defers building the image until first use, and the OnLoad cache option
          // then reads the whole image into memory at that point.
          bitmap.CreateOptions = BitmapCreateOptions.PreservePixelFormat | BitmapCreateOptions.DelayCreation |
                                 BitmapCreateOptions.IgnoreColorProfile;
          if (disableCache)
            bitmap.CreateOptions |= BitmapCreateOptions.IgnoreImageCache;
          bitmap.UriSource = new Uri(file, UriKind.RelativeOrAbsolute);
          bitmap.CacheOption = BitmapCacheOption.OnLoad;
          bitmap.EndInit();
          // Freezing makes the bitmap immutable and usable from any thread.
          bitmap.Freeze();

          return bitmap;
        }
        catch
        {
          // ignored
        }

        return null;
      }

      /// <summary>
      /// One-way only; converting back throws.
      /// </summary>
      public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
      {
        throw new NotImplementedException();
      }

      #endregion
    }

    #endregion

    #region Setter

    /// <summary>
    /// Only the decode size is passed, so the converter's ignore-cache flag stays false for
    /// brushes.
    /// </summary>
    public static void SetImageBrushSource(DispatcherPriority loadPriority,
      IValueConverter imagePathToImageSourceConverter,
      double decodeSize,
      string source,
      ImageBrush target
    )
    {
      var loadAction = new Action(() =>
      {
        // A null or non-ImageSource result leaves the brush's current image in place.
        if (imagePathToImageSourceConverter.Convert(source,
            typeof(ImageSource),
            new object[] { decodeSize },
            CultureInfo.CurrentUICulture) is ImageSource image)
        {
          if (!image.IsFrozen && image.CanFreeze) image.Freeze();
          target.ImageSource = image;
        }
      });
      // Async loads go through the worker; otherwise this thread blocks until the brush's
      // dispatcher runs the action at the given priority.
      if (CanLoadAsync)
      {
        LoadActions.Enqueue(loadPriority, new LoadAction { Action = loadAction, Dispatcher = target.Dispatcher, Priority = loadPriority });
      }
      else
      {
        target.Dispatcher.Invoke(loadAction, loadPriority);
      }
    }

    public static void SetImageSource(DispatcherPriority loadPriority,
      IValueConverter imagePathToImageSourceConverter,
      double decodeSize,
      bool ignoreImageCache,
      string source,
      Image target
    )
    {
      // Unlike the brush version, a null result is still assigned, which clears the Image.
      Action loadAction = () =>
      {
        var image = imagePathToImageSourceConverter.Convert(source,
          typeof(ImageSource),
          new object[] { decodeSize, ignoreImageCache },
          CultureInfo.CurrentUICulture) as ImageSource;
        if (image != null && !image.IsFrozen && image.CanFreeze)
          image.Freeze();
        target.Source = image;
      };

      if (CanLoadAsync)
      {
        LoadActions.Enqueue(loadPriority, new LoadAction { Action = loadAction, Dispatcher = target.Dispatcher, Priority = loadPriority });
      }
      else
      {
        // Runs on the calling thread, which therefore has to own the target, since Source is set
        // directly.
        loadAction();
      }
    }

    #endregion

    #region LoadAction

    /// <summary>
    /// One queued load: the work, the dispatcher whose thread runs it, and the priority used both
    /// for ordering and for BeginInvoke.
    /// </summary>
    private class LoadAction
    {
      public Action Action { get; set; }
      public Dispatcher Dispatcher { get; set; }
      public DispatcherPriority Priority { get; set; }
    }

    #endregion

    #region Callback

    /// <summary>
    /// Queues a stream load for an Image or ImageBrush; a non-null UriSource takes precedence and
    /// stops it, other target types are ignored, and exceptions are swallowed.
    /// </summary>
    private static void SetImageDataSource(DependencyObject target)
    {
      try
      {
        //Do NOT update  ImagePath source
        if (GetUriSource(target) != null) return;

        var loadPriority = GetLoadPriority(target);
        var imagePathToImageSourceConverter = GetImagePathToImageSourceConverter(target);
        var decodeSize = GetDecodeHeight(target);
        var ignoreImageCache = GetIgnoreImageCache(target);
        var uriSource = GetUriSource(target);

        if (target is Image)
        {
          var img = target as Image;
          // ImageData is captured now, but the decode height and callback are read again when the
          // action runs, so later changes to them still apply.
          var imageData = GetImageData(target);

          LoadActions.Enqueue(loadPriority, new LoadAction
          {
            Action = delegate
            {
              ImageStreamLoader.SetDecodePixelHeight(img,
                GetDecodeHeight(img));
              // A non-null ImageData wins; otherwise the callback is invoked on the UI thread,
              // inside the queued action.
              ImageStreamLoader.SetStream(img,
                imageData ?? (GetImageDataCallback(target) != null
                  ? GetImageDataCallback(target).Invoke()
                  : null));
            },
            Dispatcher = target.Dispatcher,
            Priority = loadPriority
          });
        }
        else if (target is ImageBrush)
        {
          var img = target as ImageBrush;
          var imageData = GetImageData(target);

          LoadActions.Enqueue(loadPriority, new LoadAction
          {
            Action = delegate
            {
              ImageStreamLoader.SetDecodePixelHeight(img,
                GetDecodeHeight(img));
              ImageStreamLoader.SetStream(img,
                imageData ?? (GetImageDataCallback(target) != null
                  ? GetImageDataCallback(target).Invoke()
                  : null));
            },
            Dispatcher = target.Dispatcher,
            Priority = loadPriority
          });
        }

      }
      catch
      {
        // ignored
      }
    }
    /// <summary>
    /// Runs on every UriSource change: reads the inherited settings from the target at that moment
    /// and passes them to the Image or ImageBrush overload; other types are ignored.
    /// </summary>
    private static void SetImageSource(DependencyObject target)
    {
      try
      {
        var loadPriority = GetLoadPriority(target);
        var imagePathToImageSourceConverter = GetImagePathToImageSourceConverter(target);
        var decodeSize = GetDecodeHeight(target);
        var ignoreImageCache = GetIgnoreImageCache(target);
        var uriSource = GetUriSource(target);

        if (target is Image)
        {
          var element = target as Image;
          SetImageSource(loadPriority, imagePathToImageSourceConverter, decodeSize, ignoreImageCache, uriSource, element);
        }
        else if (target is ImageBrush)
        {
          var element = target as ImageBrush;
          SetImageBrushSource(loadPriority, imagePathToImageSourceConverter, decodeSize, uriSource, element);
        }
      }
      catch
      {
        // ignored
      }
    }

    #endregion
  }
}
