/*
 * Defines a callback type that takes an AVAudioPlayer and a success flag.
 */
namespace MacPlatformBindings.AVFoundation;

public delegate void AudioPlayerFinishedHandler(AVAudioPlayer player, bool successfully);
