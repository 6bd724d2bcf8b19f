/*
 * Connects the native audio player's finish callback to a managed object. The first construction
 * registers an Objective-C subclass of NSObject with one pointer-sized instance variable and an
 * implementation of audioPlayerDidFinishPlaying:successfully:. The public constructor stores a
 * GCHandle to itself in that variable. When the native player sends the message, the static
 * callback reads the variable to find the managed instance, wraps the player and calls
 * FinishedPlaying, which raises Finished. Dispose frees the GCHandle.
 */
using System.Runtime.InteropServices;
using MacPlatformBindings.ObjectiveC;

namespace MacPlatformBindings.AVFoundation;

/// <summary>
/// Delegate interface for AVAudioPlayer.
/// </summary>
public class AVAudioPlayerDelegate : NSObject {
  private static nint _proxyClass;
  private static bool _classRegistered;
  private const string IvarName = "_managedHandle";

  [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
  private delegate void FinishedPlayingCallback(nint self, nint cmd, nint player, byte successfully);

  /// <summary>
  /// Held in a static field so the delegate behind the native function pointer stays reachable; if
  /// it were collected, the runtime would call into freed code.
  /// </summary>
  private static FinishedPlayingCallback? _finishedPlayingCallback;

  /// <summary>
  /// Keeps this object alive while the native object holds its pointer, even without managed
  /// references, until Dispose frees it.
  /// </summary>
  private GCHandle _handle;

  private static readonly Selector _audioPlayerDidFinishPlayingSuccessfully =
      new Selector("audioPlayerDidFinishPlaying:successfully:");
  private static readonly Selector _audioPlayerDecodeErrorDidOccur =
      new Selector("audioPlayerDecodeErrorDidOccur:error:");

  public AVAudioPlayerDelegate() {
    EnsureClassRegistered();
    nint allocHandle = ObjCRuntime.objc_msgSend_IntPtr(_proxyClass, Selectors.Alloc);
    Handle = ObjCRuntime.objc_msgSend_IntPtr(allocHandle, Selectors.Init);
    // The handle is written after init, so a callback arriving before this line finds no managed
    // instance.
    _handle = GCHandle.Alloc(this);
    ObjCRuntime.object_setInstanceVariable(Handle, IvarName, GCHandle.ToIntPtr(_handle));
  }

  protected AVAudioPlayerDelegate(nint handle, bool ownsHandle = true) : base(handle, ownsHandle) { }

  /// <summary>
  /// Event raised when audio playback finishes.
  /// </summary>
  public event AudioPlayerFinishedHandler? Finished;

  /// <summary>
  /// Called when audio playback finishes.
  /// </summary>
  /// <param name="player">The audio player.</param>
  /// <param name="successfully">Whether playback completed successfully.</param>
  public virtual void FinishedPlaying(AVAudioPlayer player, bool successfully) {
    Finished?.Invoke(player, successfully);
  }

  private static readonly object _classLock = new();

  private static void EnsureClassRegistered() {
    if (_classRegistered) return;

    // Double-checked locking means only one thread creates and registers the class; the second
    // check covers a thread that waited on the lock.
    lock (_classLock) {
      if (_classRegistered) return;

      _proxyClass = ObjCRuntime.objc_allocateClassPair(Classes.NSObject.Handle, "MacPlatformBindings_AVAudioPlayerDelegateProxy", 0);

      // The runtime returns zero when the class name is already taken, so the existing class is
      // reused as is.
      if (_proxyClass == nint.Zero) {
        _proxyClass = ObjCRuntime.objc_getClass("MacPlatformBindings_AVAudioPlayerDelegateProxy");
        if (_proxyClass != nint.Zero) {
          _classRegistered = true;
          return;
        }
        throw new InvalidOperationException("Failed to create AVAudioPlayerDelegate proxy class");
      }

      // Size 8 with alignment given as log2 (3, meaning 8 bytes) and encoding "^v" describe a void
      // pointer; ivars must be added before objc_registerClassPair.
      ObjCRuntime.class_addIvar(_proxyClass, IvarName, 8, 3, "^v");

      _finishedPlayingCallback = FinishedPlayingImpl;
      nint fnPtr = Marshal.GetFunctionPointerForDelegate(_finishedPlayingCallback);
      // "v@:@B" encodes a void return, self, _cmd, an object (the player) and a BOOL, which
      // matches the callback signature.
      ObjCRuntime.class_addMethod(_proxyClass, _audioPlayerDidFinishPlayingSuccessfully,
          fnPtr, "v@:@B");

      ObjCRuntime.objc_registerClassPair(_proxyClass);
      _classRegistered = true;
    }
  }

  private static void FinishedPlayingImpl(nint self, nint cmd, nint player, byte successfully) {
    // Exceptions are caught here so none unwind through the native frames that made the call.
    try {
      var managed = GetManagedInstance(self);
      if (managed != null) {
        // Passed false so the wrapper does not take ownership of the player pointer the runtime
        // supplies.
        var p = AVAudioPlayer.Wrap(player, false);
        if (p != null) {
          managed.FinishedPlaying(p, successfully != 0);
        }
      }
    } catch (Exception ex) {
      NSObject.UnhandledCallbackException?.Invoke(ex, "AVAudioPlayerDelegate.audioPlayerDidFinishPlaying");
    }
  }

  private static AVAudioPlayerDelegate? GetManagedInstance(nint self) {
    ObjCRuntime.object_getInstanceVariable(self, IvarName, out IntPtr gcHandleValue);
    if (gcHandleValue == nint.Zero) {
      return null;
    }

    return GCHandle.FromIntPtr(gcHandleValue).Target as AVAudioPlayerDelegate;
  }

  protected override void Dispose(bool disposing) {
    // IsAllocated is false after an earlier Dispose and for instances made with the protected
    // constructor.
    if (_handle.IsAllocated) {
      _handle.Free();
    }

    base.Dispose(disposing);
  }
}
