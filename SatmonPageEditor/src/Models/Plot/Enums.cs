/*
 * Enums for plot settings: autoscaler mode, interpolation between points, scale mode, point marker
 * symbols and plot line type.
 */
namespace SatmonPageEditor.Models.Plot {
    public enum AutoScalerMode {
        Precise,
        Rounding
    }
    public enum InterpolationMode {
        Step,
        Linear
    }
    public enum ScaleMode {
        Linear,
        Negative,
        Log,
        Inverse
    }
    public enum PointSymbols {
        None,
        Point,
        Triangle,
        DiagonalCross,
        HorizontalCross,
        Square,
        Diamond,
        Circle
    }
    public enum PlotLineType {
        Auto,
        State
    }
}
