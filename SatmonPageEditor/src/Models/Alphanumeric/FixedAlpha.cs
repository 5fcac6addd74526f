using System;
using System.Xml;
using System.Windows;

namespace SatmonPageEditor.Models.Alphanumeric {
	/// <summary>
	/// A label with fixed text, saved as a FixedAlpha element.
	/// </summary>
	public class FixedAlpha : AlphaBase {
		public static readonly DependencyProperty TextProperty;

		static FixedAlpha() {
			RegisterDependencyProperty( out TextProperty, "Text", typeof( FixedAlpha ), string.Empty );
		}

		/// <summary>
		/// Callers set the colours afterwards; until then the AlphaBase defaults apply.
		/// </summary>
		public FixedAlpha( string text ) {
			Text = text;
		}

		/// <summary>
		/// A missing text attribute reads as an empty string, which the page then leaves out.
		/// </summary>
		public FixedAlpha( XmlElement elem ) : base( elem ) {
			Text = ReadAttribute<string>( elem, "text" );
		}

		public string Text {
			get {
				return (string)GetValue( TextProperty );
			}
			set {
				SetValue( TextProperty, value );
			}
		}

		/// <summary>
		/// The width is that of the text, so it follows the text and cannot be set.
		/// </summary>
		public override int Length {
			get {
				return Text == null ? 0 : Text.Length;
			}

			set {
				throw new NotSupportedException();
			}
		}

		public override void Save( XmlDocument doc, XmlElement elem ) {
			var child = doc.CreateElement( "FixedAlpha" );
			elem.AppendChild( child );

			WriteAttribute( child, "row", Row );
			WriteAttribute( child, "col", Col );
			WriteAttribute( child, "text", Text );
			WriteAttribute( child, "foreColor", ForeColor );
			WriteAttribute( child, "backColor", BackColor );
			if( Hotlink != string.Empty ) {
				WriteAttribute( child, "hotlink", Hotlink );
			}
		}

		public override object Clone() {
			var fixedAlpha = new FixedAlpha( Text ) {
				Col = this.Col,
				Row = this.Row,
				BackColor = this.BackColor,
				ForeColor = this.ForeColor,
				Hotlink = this.Hotlink
			};

			return fixedAlpha;
		}
	}
}
