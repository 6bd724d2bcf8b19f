using System.Runtime.InteropServices;
using MacPlatformBindings.Foundation;
using MacPlatformBindings.ObjectiveC;

namespace MacPlatformBindings.AVFoundation;

/// <summary>
/// AVAudioPlayer provides playback of audio data from a file or memory buffer.
/// </summary>
public class AVAudioPlayer : NSObject {
  private const string FrameworkPath = "/System/Library/Frameworks/AVFoundation.framework/AVFoundation";

  [DllImport("libdl.dylib")]
  private static extern nint dlopen(string path, int mode);

  private static bool _frameworkLoaded = false;
  /// <summary>
  /// Loads AVFoundation into the process so the AVAudioPlayer class can be resolved. Only success
  /// is recorded, so a failed load is tried again on the next call.
  /// </summary>
  private static void EnsureFrameworkLoaded() {
    if (_frameworkLoaded) return;

    nint result = dlopen(FrameworkPath, 1); // RTLD_LAZY

    _frameworkLoaded = (result != IntPtr.Zero);
  }

  private static readonly Selector _initWithContentsOfURLError = new("initWithContentsOfURL:error:");
  private static readonly Selector _play = new("play");
  private static readonly Selector _stop = new("stop");
  private static readonly Selector _pause = new("pause");
  private static readonly Selector _prepareToPlay = new("prepareToPlay");
  private static readonly Selector _isPlaying = new("isPlaying");
  private static readonly Selector _volume = new("volume");
  private static readonly Selector _setVolume = new("setVolume:");
  private static readonly Selector _numberOfLoops = new("numberOfLoops");
  private static readonly Selector _setNumberOfLoops = new("setNumberOfLoops:");
  private static readonly Selector _delegate = new("delegate");
  private static readonly Selector _setDelegate = new("setDelegate:");
  private static readonly Selector _currentTime = new("currentTime");
  private static readonly Selector _setCurrentTime = new("setCurrentTime:");
  private static readonly Selector _duration = new("duration");

  private AVAudioPlayerDelegate? _managedDelegate;
  private Action<bool>? _finishedPlayingHandler;

  /// <summary>
  /// Creates an AVAudioPlayer wrapper for an existing native instance.
  /// </summary>
  /// <param name="handle">The native instance pointer.</param>
  /// <param name="ownsHandle">Whether this managed object owns the native instance.</param>
  protected AVAudioPlayer(nint handle, bool ownsHandle = true) : base(handle, ownsHandle) { }

  /// <summary>
  /// Creates a managed AVAudioPlayer wrapper for a native instance.
  /// </summary>
  /// <param name="handle">The native instance pointer.</param>
  /// <param name="ownsHandle">Whether this managed object owns the native instance.</param>
  /// <returns>A new managed AVAudioPlayer wrapper, or null if handle is zero.</returns>
  public static new AVAudioPlayer? Wrap(nint handle, bool ownsHandle = true) {
    if (handle == nint.Zero) {
      return null;
    }
    return new AVAudioPlayer(handle, ownsHandle);
  }

  /// <summary>
  /// Creates an AVAudioPlayer from a file URL.
  /// </summary>
  public static AVAudioPlayer? FromUrl(NSURL url) {
    // A null or empty URL returns null before the framework is loaded.
    if (url == null || url.Handle == nint.Zero) return null;

    EnsureFrameworkLoaded();

    // alloc followed by init yields a +1 instance, which the wrapper owns by default.
    nint allocHandle = ObjCRuntime.objc_msgSend_IntPtr(Classes.AVAudioPlayer, Selectors.Alloc);
    // The NSError out-parameter is zero, so no error object is produced. A nil result means the
    // file could not be opened and leads to null.
    nint initHandle = ObjCRuntime.objc_msgSend_IntPtr(allocHandle, _initWithContentsOfURLError, url.Handle, nint.Zero);
    if (initHandle == nint.Zero) return null;
    return new AVAudioPlayer(initHandle);
  }

  /// <summary>
  /// Creates an AVAudioPlayer from a local file path.
  /// </summary>
  public static AVAudioPlayer? FromFile(string filePath) {
    using NSURL? url = NSURL.FromFilename(filePath);
    // FromUrl accepts a null URL. The URL wrapper is disposed when this method returns.
    return FromUrl(url);
  }

  /// <summary>
  /// Plays the loaded sound.
  /// </summary>
  public bool Play() {
    // Every member checks for a zero handle. Getters then return neutral values and setters do
    // nothing.
    if (Handle == nint.Zero) {
      return false;
    }

    return ObjCRuntime.objc_msgSend_bool(Handle, _play);
  }

  /// <summary>
  /// Stops playing the loaded sound immediately.
  /// </summary>
  public void Stop() {
    if (Handle != nint.Zero) {
      ObjCRuntime.objc_msgSend_void(Handle, _stop);
    }
  }

  /// <summary>
  /// Pauses playing the loaded sound immediately.
  /// </summary>
  public void Pause() {
    if (Handle != nint.Zero) {
      ObjCRuntime.objc_msgSend_void(Handle, _pause);
    }
  }

  /// <summary>
  /// Prepares the player for playing.
  /// </summary>
  public bool PrepareToPlay() {
    if (Handle == nint.Zero) {
      return false;
    }

    return ObjCRuntime.objc_msgSend_bool(Handle, _prepareToPlay);
  }

  /// <summary>
  /// Gets a value indicating whether the player is playing.
  /// </summary>
  public bool IsPlaying {
    get {
      if (Handle == nint.Zero) {
        return false;
      }

      return ObjCRuntime.objc_msgSend_bool(Handle, _isPlaying);
    }
  }

  /// <summary>
  /// 0.0-1.0
  /// </summary>
  public float Volume {
    get {
      if (Handle == nint.Zero) {
        return 0.0f;
      }

      return ObjCRuntime.objc_msgSend_float(Handle, _volume);
    }
    set {
      if (Handle != nint.Zero) {
        ObjCRuntime.objc_msgSend_void_float(Handle, _setVolume, value);
      }
    }
  }

  /// <summary>
  /// Number of loops (negative = infinity)
  /// </summary>
  public nint NumberOfLoops {
    get {
      if (Handle == nint.Zero) {
        return 0;
      }

      // Zero plays once, n plays n + 1 times, and a negative value repeats until stopped. For
      // example, 2 gives three plays.
      return ObjCRuntime.objc_msgSend_nint(Handle, _numberOfLoops);
    }
    set {
      if (Handle != nint.Zero) {
        ObjCRuntime.objc_msgSend_void_nint(Handle, _setNumberOfLoops, value);
      }
    }
  }

  /// <summary>
  /// Gets or sets the current play time.
  /// </summary>
  public double CurrentTime {
    get {
      if (Handle == nint.Zero) {
        return 0.0;
      }

      return ObjCRuntime.objc_msgSend_double(Handle, _currentTime);
    }
    set {
      if (Handle != nint.Zero) {
        ObjCRuntime.objc_msgSend_void_double(Handle, _setCurrentTime, value);
      }
    }
  }

  /// <summary>
  /// Gets the duration of the sound.
  /// </summary>
  public double Duration {
    get {
      if (Handle == nint.Zero) {
        return 0.0;
      }

      return ObjCRuntime.objc_msgSend_double(Handle, _duration);
    }
  }

  /// <summary>
  /// Gets or sets the delegate for playback events.
  /// </summary>
  public AVAudioPlayerDelegate? Delegate {
    get => _managedDelegate;
    set {
      // The native delegate property does not retain the delegate. Keeping the managed reference
      // here keeps the proxy alive while it is attached.
      _managedDelegate = value;
      if (Handle != nint.Zero) {
        ObjCRuntime.objc_msgSend_void(Handle, _setDelegate, value?.Handle ?? nint.Zero);
      }
    }
  }

  /// <summary>
  /// Event raised when playing finishes.
  /// </summary>
  public event Action<bool>? FinishedPlaying {
    add {
      // Handlers combine. A native delegate is installed only on the first subscription, and
      // removing handlers leaves it attached.
      _finishedPlayingHandler += value;
      EnsureDelegateForEvent();
    }
    remove {
      _finishedPlayingHandler -= value;
    }
  }

  private void EnsureDelegateForEvent() {
    // A delegate that is already set, including one assigned through Delegate, is used as is and
    // never replaced here.
    if (_managedDelegate == null) {
      _managedDelegate = new AVAudioPlayerDelegate();
      // The lambda reads the field at call time, so handlers added or removed later are respected.
      _managedDelegate.Finished += (player, successfully) => {
        _finishedPlayingHandler?.Invoke(successfully);
      };
      if (Handle != nint.Zero) {
        ObjCRuntime.objc_msgSend_void(Handle, _setDelegate, _managedDelegate.Handle);
      }
    }
  }

  /// <summary>
  /// The delegate proxy and its GCHandle are freed before the base releases the player. On the
  /// finalizer path only the base runs, because the delegate may already have been finalized.
  /// </summary>
  protected override void Dispose(bool disposing) {
    if (disposing) {
      _managedDelegate?.Dispose();
      _managedDelegate = null!;
      _finishedPlayingHandler = null;
    }
    base.Dispose(disposing);
  }
}
