/*
 * Holds the grid position, colours and hotlink shared by every text field placed on an
 * alphanumeric page, stored as dependency properties registered once in the static constructor.
 * Subclasses supply Length, Save and Clone, while the XML constructor fills the shared values
 * before a subclass constructor reads its own attributes. The page uses Row, Col and Length
 * together to filter loaded fields and to find overlapping ones.
 */
using System;
using System.Xml;
using System.Windows;
using SatmonPageEditor.Tools;

namespace SatmonPageEditor.Models.Alphanumeric {
	public abstract class AlphaBase : ModelBase, ICloneable {
		public static readonly DependencyProperty ColProperty;
		public static readonly DependencyProperty RowProperty;
		public static readonly DependencyProperty ForeColorProperty;
		public static readonly DependencyProperty BackColorProperty;
		public static readonly DependencyProperty HotlinkProperty;
		
		public abstract Int32 Length { get; set; }

		public abstract void Save( XmlDocument doc, XmlElement elem );
		public abstract object Clone();

		/// <summary>
		/// Defaults are column 1 and row 1, white text on black and no hotlink, so a new field
		/// starts in the first row and column.
		/// </summary>
		static AlphaBase() {
			RegisterDependencyProperty(out ColProperty, "Col", typeof( AlphaBase ), 1 );
			RegisterDependencyProperty(out RowProperty, "Row", typeof( AlphaBase ), 1 );
			RegisterDependencyProperty( out ForeColorProperty, "ForeColor", typeof( AlphaBase ), "white" );
			RegisterDependencyProperty( out BackColorProperty, "BackColor", typeof( AlphaBase ), "black" );
			RegisterDependencyProperty( out HotlinkProperty, "Hotlink", typeof( AlphaBase ), string.Empty );
		}

		private static bool ValidateForeColor( object obj ){
			string clr = (string)obj;
			return true;
		}
		private static bool ValidateBackColor( object obj ) {
			string clr = (string)obj;
			return true;
		}


		public int Row {
			get {
				return (int)GetValue( RowProperty );
			}

			set {
				SetValue( RowProperty, value );
			}
	}
		public int Col {
			get {
				return (int)GetValue( ColProperty );
			}

			set {
				SetValue( ColProperty, value );
			}
		}

		public string ForeColor {
			get {
				return (string)GetValue( ForeColorProperty );
			}
			set {
				SetValue( ForeColorProperty, value );
			}
		}
		public string BackColor {
			get {
				return (string)GetValue( BackColorProperty );
			}
			set {
				SetValue( BackColorProperty, value );
			}
		}
		public string Hotlink {
			get {
				return (string)GetValue( HotlinkProperty );
			}
			set {
				SetValue( HotlinkProperty, value );
			}
		}
		
		public AlphaBase() {
		}

		/// <summary>
		/// An absent attribute keeps the registered default, because the current value, not yet
		/// changed at this point, is passed as the fallback.
		/// </summary>
		public AlphaBase( XmlElement elem ) {
			Col = TryReadAttribute(elem, "col", Col );
			Row = TryReadAttribute(elem, "row", Row );
			ForeColor = TryReadAttribute(elem, "foreColor", ForeColor );
			BackColor = TryReadAttribute(elem, "backColor", BackColor );
			Hotlink = TryReadAttribute(elem, "hotlink", Hotlink );
		}

	}
}
