/*
 * Plays an animated GIF inside a WPF Image by animating an integer frame index dependency property
 * and setting Source to the matching decoded frame whenever that index changes. Setting
 * AnimationSource reloads the control. Per-frame timings are read once per path and kept in a
 * static table, decoders are shared through a static weak-reference cache, and a keyframe or
 * linear Int32 animation is built. The animation starts on Loaded, or at once if the control is
 * already loaded; FreeResources stops it and clears the flag so a later start can run again.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using BitmapImage = System.Windows.Media.Imaging.BitmapImage;
using Image = System.Windows.Controls.Image;
using PixelFormat = System.Drawing.Imaging.PixelFormat;

namespace Lanbevel.Utils.Wpf
{
  public class AnimatedGif : Image
  {
    public static readonly DependencyProperty FrameIndexProperty;
    public static readonly DependencyProperty AnimationSourceProperty;

    /// <summary>
    /// Per-path cumulative frame end times in milliseconds, filled by GetFrameRates and never
    /// evicted.
    /// </summary>
    private static readonly Dictionary<string, int[]> FrameRates = new Dictionary<string, int[]>();
    /// <summary>
    /// Weak references let instances showing the same path reuse one decoder while any of them
    /// still holds it.
    /// </summary>
    private static readonly Dictionary<string, WeakReference> FramesCache = new Dictionary<string, WeakReference>();
    private Int32AnimationBase anim;

    /// <summary>
    /// Prevents applying the animation twice; only FreeResources resets it.
    /// </summary>
    private bool animationIsWorking;
    private GifBitmapDecoder gf;
    private readonly object myLock = new object();

    static AnimatedGif()
    {
      AnimationSourceProperty
        = DependencyProperty.Register("AnimationSource",
          typeof(string),
          typeof(AnimatedGif),
          new FrameworkPropertyMetadata((string)null, AnimationSourceChanged));

      FrameIndexProperty =
        DependencyProperty.Register("FrameIndex", typeof(int), typeof(AnimatedGif), new UIPropertyMetadata(0, FrameIndexChanged));
    }

    public AnimatedGif()
    {
      Loaded += (sender, e) => BeginAnimation();
    }

    public string AnimationSource
    {
      get => (string)GetValue(AnimationSourceProperty);
      set => SetValue(AnimationSourceProperty, value);
    }

    public int FrameIndex
    {
      get => (int)GetValue(FrameIndexProperty);
      set => SetValue(FrameIndexProperty, value);
    }

    /// <summary>
    /// Runs for each value the running animation produces, so the index must be a valid position in
    /// the current decoder's Frames.
    /// </summary>
    public static void FrameIndexChanged(DependencyObject obj, DependencyPropertyChangedEventArgs ev)
    {
      (obj as AnimatedGif).Source = (obj as AnimatedGif).gf.Frames[(int)ev.NewValue];
      (obj as AnimatedGif).InvalidateVisual();
    }

    public void FreeResources()
    {
      lock (myLock)
      {
        try
        {
          animationIsWorking = false;
          BeginAnimation(FrameIndexProperty, null);
        }
        catch
        {
          // ignored
        }
      }
    }

    public void LoadResources()
    {
      lock (myLock)
      {
        // The lock is re-entrant, so calling FreeResources inside it is fine; it stops any running
        // animation before the decoder and animation are replaced.
        FreeResources();

        if (AnimationSource == null)
        {
          anim = null;
          return;
        }

        var ts = GetFrameRates(AnimationSource);
        WeakReference gifDecoderRef = null;
        gf = null;
        if (FramesCache.TryGetValue(AnimationSource, out gifDecoderRef) && gifDecoderRef.IsAlive)
        {
          gf = gifDecoderRef.Target as GifBitmapDecoder;
        }

        if (gf == null)
        {
          gf = new GifBitmapDecoder(new Uri(AnimationSource), BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.Default);
          FramesCache[AnimationSource] = new WeakReference(gf);
        }

        // Per-frame timings are used only when there is exactly one per decoded frame; otherwise a
        // fixed rate applies.
        if (ts != null && ts.Length == gf.Frames.Count)
        {
          var ad = new Int32AnimationUsingKeyFrames();
          // Frame i starts when frame i-1 ends: with end times 70, 170, 220, frames 0, 1 and 2
          // start at 0, 70 and 170 ms, and the cycle lasts 220 ms.
          for (var i = 0; i < ts.Length; i++)
            ad.KeyFrames.Add(new DiscreteInt32KeyFrame(i, KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(i == 0 ? 0 : ts[i - 1]))));
          ad.Duration = new Duration(TimeSpan.FromMilliseconds(ts[ts.Length - 1]));
          anim = ad;
        }
        else
        {
          // Fallback of 100 ms per frame: 25 frames give 25 / 10 = 2 seconds plus (2.5 - 2) * 1000
          // = 500 ms, a 2.5 second cycle.
          anim = new Int32Animation(0, gf.Frames.Count - 1,
            new Duration(new TimeSpan(0, 0, 0, gf.Frames.Count / 10,
              (int)((gf.Frames.Count / 10.0 - gf.Frames.Count / 10) * 1000))));
        }

        anim.RepeatBehavior = RepeatBehavior.Forever;
        Source = gf.Frames[0];
      }

      // If the control is not yet loaded, the Loaded handler starts the animation instead.
      if (IsLoaded)
        BeginAnimation();
    }

    /// <summary>
    /// Returns cumulative frame end times for a GIF file path, or null when none can be read.
    /// </summary>
    private static int[] GetFrameRates(string animationSource)
    {
      int[] value = null;
      try
      {
        int[] res;
        if (FrameRates.TryGetValue(animationSource, out res))
          return res;
        using (System.Drawing.Image gifImage = new Bitmap(animationSource))
        {
          var frameDalay = gifImage.PropertyItems;
          if (frameDalay.Length > 0)
          {
            var item = frameDalay[0];
            value = new int[item.Len / 4];
            var j = 0;
            var offset = 0;

            for (var inx = 0; inx < item.Len; inx += 4)
            {
              // Takes the low two bytes of each four-byte little-endian entry of the first
              // property item and multiplies by 10; the byte pair 0x0A, 0x00 gives 100 ms.
              value[j] = ((item.Value[inx + 1] << 8) + item.Value[inx]) * 10;
              // Zero entries become 100 ms.
              value[j] = value[j] > 0 ? value[j] : 100;
              offset += value[j];
              // Stores the end time rather than the duration: delays 70, 100, 50 become 70, 170,
              // 220; each frame's KeyTime is the previous frame's end time.
              value[j] = offset;
              j++;
            }
          }
        }

        return value;
      }
      catch
      {
        // On an exception, the array as filled so far, or null, is returned.
        return value;
      }
      finally
      {
        // Runs on every exit path, so any non-null result, complete or not, is cached for later
        // loads.
        if (value != null) FrameRates[animationSource] = value;
      }
    }

    private static void AnimationSourceChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
    {
      (obj as AnimatedGif)?.LoadResources();
    }

    /// <summary>
    /// Applies the current animation to FrameIndex; a null anim just removes any animation.
    /// </summary>
    private void BeginAnimation()
    {
      lock (myLock)
      {
        if (!animationIsWorking)
        {
          BeginAnimation(FrameIndexProperty, anim);
          animationIsWorking = true;
        }
      }
    }
  }
}
