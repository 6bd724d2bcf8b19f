/*
 * Supplies the factories that the ThicknessConverters dictionary registers with AddDeferred, so
 * each ThicknessConverter is built only when its key is first looked up. Each factory returns a
 * new converter whose Filter names the sides to keep and whose BaseThickness is zero on all four
 * sides.
 */
namespace CompiledAvaloniaXaml
{
    using global::System;
    using global::Avalonia;
    using global::QuaneniaSoftware.UI.Avalonia;
    using global::QuaneniaSoftware.UI.Avalonia.Controls.Converters;
    public partial class ThicknessConverters {
        private class XamlClosure_1
        {
            /// <summary>
            /// Top here and Left, Right and Bottom in Build_48 are complementary, so together the
            /// two split one thickness with no side lost or repeated.
            /// </summary>
            public static object Build_47(global::System.IServiceProvider c) {
                return new ThicknessConverter{
                    Filter = Sides.Top,
                    BaseThickness = new global::Avalonia.Thickness(0.0, 0.0, 0.0, 0.0)
                };

            }
            public static object Build_48(global::System.IServiceProvider c) {
                return new ThicknessConverter{
                    Filter = Sides.Left | Sides.Right | Sides.Bottom,
                    BaseThickness = new global::Avalonia.Thickness(0.0, 0.0, 0.0, 0.0)
                };

            }
            /// <summary>
            /// Bottom here and Left, Top and Right in Build_50 form the other complementary pair.
            /// </summary>
            public static object Build_49(global::System.IServiceProvider c) {
                return new ThicknessConverter{
                    Filter = Sides.Bottom,
                    BaseThickness = new global::Avalonia.Thickness(0.0, 0.0, 0.0, 0.0)
                };

            }
            public static object Build_50(global::System.IServiceProvider c) {
                return new ThicknessConverter{
                    Filter = Sides.Left | Sides.Top | Sides.Right,
                    BaseThickness = new global::Avalonia.Thickness(0.0, 0.0, 0.0, 0.0)
                };

            }
        }
    }
}
