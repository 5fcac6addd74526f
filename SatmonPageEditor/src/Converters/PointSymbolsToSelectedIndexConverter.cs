/*
 * One-way WPF converter from a PointSymbols value to an int index. The eight named symbols map to
 * 0 through 7 in the order of the switch, and any other PointSymbols value maps to -1. The source
 * must be exactly PointSymbols and the target type must be int; otherwise an
 * InvalidOperationException is thrown. ConvertBack always throws, so a binding using this
 * converter can only read from the source.
 */
using System;
using System.Windows.Data;
using SatmonPageEditor.Models.Plot;

namespace SatmonPageEditor.Converters
{
    class PointSymbolsToSelectedIndexConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The comparison is on the exact runtime type, so a boxed int or a value of another
            // enum is rejected even if it holds a matching number.
            if (value.GetType() != typeof(PointSymbols))
            {
                throw new InvalidOperationException("The source must be of type PointSymbols!");
            }

            PointSymbols pointSymbol = (PointSymbols)value;

            if (targetType != typeof(int))
            {
                throw new InvalidOperationException("The target must be an int!");
            }
            else
            {
                switch (pointSymbol)
                {
                    case PointSymbols.None:
                        {
                            return 0;                         
                        }
                    case PointSymbols.Point:
                        {
                            return 1;
                        }
                    case PointSymbols.Triangle:
                        {
                            return 2;
                        }
                    case PointSymbols.DiagonalCross:
                        {
                            return 3;
                        }
                    case PointSymbols.HorizontalCross:
                        {
                            return 4;
                        }
                    case PointSymbols.Square:
                        {
                            return 5;
                        }
                    case PointSymbols.Diamond:
                        {
                            return 6;
                        }
                    case PointSymbols.Circle:
                        {
                            return 7;
                        }
                    // Reached only for PointSymbols values not named in the cases above, e.g. a
                    // number cast to the enum.
                    default:
                        {
                            return -1;
                        }
                }
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new Exception("The method or operation is not implemented.");
        }
    }
}
