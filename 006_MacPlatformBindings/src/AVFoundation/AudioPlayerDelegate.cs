using global::MacPlatformBindings.Native;
using static global::MacPlatformBindings.Native.ObjectiveC;
using static global::MacPlatformBindings.Native.Foundation;

namespace MacPlatformBindings.AVFoundation;

public delegate void AudioPlayerFinishedHandler(AVAudioPlayer player, bool successfully);
