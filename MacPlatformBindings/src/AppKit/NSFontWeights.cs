/*
 * Maps the NSFontWeight enum onto fixed numeric weights, where Regular is 0, lighter weights are
 * negative and heavier ones positive; an enum value the switch does not list falls back to
 * Regular's 0.0.
 */
namespace MacPlatformBindings.AppKit
{
    /// <summary>
    /// Font weight constants matching macOS NSFontWeight values
    /// </summary>
    public static class NSFontWeights
    {
        /// <summary>
        /// Values rise strictly from -0.8 to 0.62, so comparing two of these doubles orders the
        /// weights.
        /// </summary>
        public const double UltraLight = -0.8d;
        public const double Thin = -0.6d;
        public const double Light = -0.4d;
        public const double Regular = 0.0d;
        /// <summary>
        /// Steps are uneven: Regular to Medium adds 0.23, but Medium to Semibold adds only 0.07.
        /// </summary>
        public const double Medium = 0.23d;
        public const double Semibold = 0.30d;
        public const double Bold = 0.40d;
        public const double Heavy = 0.56d;
        public const double Black = 0.62d;
        
        /// <summary>
        /// Convert NSFontWeight enum to CoreGraphics CGFloat weight
        /// </summary>
        public static double ToDouble(NSFontWeight weight) => weight switch
        {
            NSFontWeight.UltraLight => UltraLight,
            NSFontWeight.Thin => Thin,
            NSFontWeight.Light => Light,
            NSFontWeight.Regular => Regular,
            NSFontWeight.Medium => Medium,
            NSFontWeight.Semibold => Semibold,
            NSFontWeight.Bold => Bold,
            NSFontWeight.Heavy => Heavy,
            NSFontWeight.Black => Black,
            _ => Regular
        };
    }
}
