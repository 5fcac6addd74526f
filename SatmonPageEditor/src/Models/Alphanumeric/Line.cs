/*
 * Describes a straight line on an alphanumeric page by two end points, a colour and a thickness,
 * and reads, writes and copies it as a Line XML element. It derives from ModelBase rather than
 * AlphaBase, so it has no row, column or length: the page saves it in a separate branch and leaves
 * it out of the overlap check.
 */
using System;
using System.Windows;
using System.Xml;

namespace SatmonPageEditor.Models.Alphanumeric {
	public class Line : ModelBase, ICloneable {
		public static readonly DependencyProperty X1Property;
		public static readonly DependencyProperty Y1Property;
		public static readonly DependencyProperty X2Property;
		public static readonly DependencyProperty Y2Property;
		public static readonly DependencyProperty ColorProperty;
		public static readonly DependencyProperty ThicknessProperty;

		/// <summary>
		/// Both end points default to 1.0, the colour to white and the thickness to 2.0.
		/// </summary>
		static Line(){
			RegisterDependencyProperty( out X1Property, "x1", typeof( Line ), 1.0 );
			RegisterDependencyProperty( out Y1Property, "y1", typeof( Line ), 1.0 );
			RegisterDependencyProperty( out X2Property, "x2", typeof( Line ), 1.0 );
			RegisterDependencyProperty( out Y2Property, "y2", typeof( Line ), 1.0 );
			RegisterDependencyProperty( out ColorProperty, "color", typeof( Line ), "white" );
			RegisterDependencyProperty( out ThicknessProperty, "lineWidth", typeof( Line ), 2.0 );
		}

		private static bool ValidateForeColor( object obj ){
			var clr = (string) obj;
			return true;
		}

		public Line() {
			
		}

		public double X1 {
			get {
				return (double)GetValue( X1Property );
			}

			set {
				SetValue( X1Property, value );
			}
		}
		public double Y1 {
			get {
				return (double)GetValue( Y1Property );
			}

			set {
				SetValue( Y1Property, value );
			}
		}

		public double X2 {
			get {
				return (double)GetValue( X2Property );
			}

			set {
				SetValue( X2Property, value );
			}
		}

		public double Y2 {
			get {
				return (double)GetValue( Y2Property );
			}

			set {
				SetValue( Y2Property, value );
			}
		}

		public string Color {
			get {
				return (string)GetValue( ColorProperty );
			}

			set {
				SetValue( ColorProperty, value );
			}
		}

		public double Thickness {
			get {
				return (double)GetValue( ThicknessProperty );
			}

			set {
				SetValue( ThicknessProperty, value );
			}
		}


		/// <summary>
		/// Thickness is kept in the file at one tenth of its in-memory value. The default 2.0 is
		/// passed as 0.2, so a missing lineWidth gives 0.2 times 10, back to 2.0, and a stored 0.3
		/// becomes 3.0.
		/// </summary>
		public Line( XmlElement elem ) {
			this.X1 = TryReadAttribute( elem, "x1", this.X1 );
			this.Y1 = TryReadAttribute( elem, "y1", this.Y1 );
			this.X2 = TryReadAttribute( elem, "x2", this.X2 );
			this.Y2 = TryReadAttribute( elem, "y2", this.Y2 );
			this.Color = TryReadAttribute( elem, "color", Color );
			this.Thickness = TryReadAttribute( elem, "lineWidth", Thickness / 10.0 ) * 10.0;
		}

		public void Save( XmlDocument doc, XmlElement elem ) {
			var child = doc.CreateElement( "Line" );
			elem.AppendChild( child );

			WriteAttribute( child, "x1", this.X1 );
			WriteAttribute( child, "y1", this.Y1 );
			WriteAttribute( child, "x2", this.X2 );
			WriteAttribute( child, "y2", this.Y2 );
			WriteAttribute( child, "color", this.Color );
			// Dividing by 10 undoes the scaling applied on load, so a thickness of 3.0 is written
			// as 0.3 and reads back as 3.0.
			WriteAttribute( child, "lineWidth", this.Thickness / 10.0 );
		}

		/// <summary>
		/// Copies the six line values onto a fresh instance, which starts from the registered
		/// defaults.
		/// </summary>
		public object Clone() {
			var line = new Line() {
				X1 = this.X1,
				Y1 = this.Y1,
				X2 = this.X2,
				Y2 = this.Y2,
				Color = this.Color,
				Thickness = this.Thickness
			};
			return line;
		}
	}

}
