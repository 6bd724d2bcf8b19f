using MacPlatformBindings.Foundation;

namespace MacPlatformBindings;
