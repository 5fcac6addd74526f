/*
 * Holds one time-series line in a plot: its mnemonic, a maximum time delta, the interpolation
 * mode, the plot type and an optional legend text. It is read from and written to a TimePlotLine
 * XML element. The inherited colour, point and hotlink settings are written alongside its own
 * values.
 */
using System;
using System.Xml;
using System.Windows;
using SatmonPageEditor.Project;
using System.Windows.Controls.Primitives;
using SatmonPageEditor.Utils;

namespace SatmonPageEditor.Models.Plot {
	public class TimePlotLine : PlotLineBase {
		public static readonly DependencyProperty MnemonicProperty;
		public static readonly DependencyProperty MaxDeltaTProperty;
		public static readonly DependencyProperty InterpolationModeProperty;
		public static readonly DependencyProperty PlotTypeProperty;
		public static readonly DependencyProperty LegendTextProperty;

		static TimePlotLine() {
			RegisterDependencyProperty(out MnemonicProperty, "Mnemonic", typeof( TimePlotLine ), string.Empty );
			// MaxDeltaT defaults to 10000 days, interpolation to Linear and plot type to Auto.
			RegisterDependencyProperty(out MaxDeltaTProperty, "MaxDeltaT", typeof( TimePlotLine ), new TimeSpan(10000, 0, 0, 0) );
			RegisterDependencyProperty(out InterpolationModeProperty, "InterpolationMode", typeof( TimePlotLine ), InterpolationMode.Linear );
			RegisterDependencyProperty(out PlotTypeProperty, "PlotType", typeof(TimePlotLine), PlotLineType.Auto );
			RegisterDependencyProperty(out LegendTextProperty, "LegendText", typeof( TimePlotLine ), string.Empty );
		}

		public string LegendText {
			get { return (string) GetValue(LegendTextProperty); }
			set{
				SetValue(LegendTextProperty, value);
			}
		}

		public string Mnemonic {
			get{
				return (string)GetValue(MnemonicProperty);
			}
			set{
				SetValue(MnemonicProperty, value );
			}
		}

		public TimeSpan MaxDeltaT{
			get{
				return (TimeSpan) GetValue( MaxDeltaTProperty );
			}
			set{
				SetValue( MaxDeltaTProperty, value );
			}
		}

		public InterpolationMode InterpolationMode{
			get{
				return (InterpolationMode) GetValue( InterpolationModeProperty );
			}
			set{
				SetValue( InterpolationModeProperty, value );
			}
		}
		public PlotLineType PlotType{
			get{
				return (PlotLineType) GetValue(PlotTypeProperty );
			}
			set{
				SetValue(PlotTypeProperty, value );
			}
		}
		/// <summary>
		/// mnemonic is read as a required attribute. Every other attribute falls back to the
		/// current value, still the registered default at this point, when absent.
		/// </summary>
		public TimePlotLine(XmlElement elem) : base( elem ){
			Mnemonic = ReadAttribute<string>( elem, "mnemonic" );
			MaxDeltaT = TryReadAttribute( elem, "maxDelta", MaxDeltaT);
			InterpolationMode = TryReadAttribute( elem, "interpolationMode", InterpolationMode );
			LegendText = TryReadAttribute( elem, "legendText", LegendText );
			PlotType = TryReadAttribute( elem, "plotType", PlotType );
		}

		public TimePlotLine() : base(){
		}

		public void Save( XmlDocument doc, XmlElement elem ){
			var child = doc.CreateElement( "TimePlotLine" );
			elem.AppendChild( child );

			WriteAttribute( child, "mnemonic", Mnemonic );
			WriteAttribute( child, "maxDelta", MaxDeltaT );
			WriteAttribute( child, "interpolationMode", InterpolationMode );
			// Empty legend text and an empty hotlink are left out of the element.
			if( this.LegendText != string.Empty ){
				WriteAttribute( child, "legendText", LegendText );
			}
			WriteAttribute( child, "lineColour", LineColor );
			WriteAttribute( child, "showPointsOnly", ShowPointsOnly );
			WriteAttribute( child, "pointSymbol", PointSymbol );
			if( this.Hotlink != string.Empty ){
				WriteAttribute( child, "hotlink", Hotlink );
			}
			// Only State is written. Any other plot type is left out, and a missing plotType reads
			// back as Auto, so an Auto line reloads unchanged.
			if( PlotType == PlotLineType.State ){
				WriteAttribute( child, "plotType", PlotType );
			}

		}
	}
}
