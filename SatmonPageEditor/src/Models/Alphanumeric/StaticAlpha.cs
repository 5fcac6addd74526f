/*
 * A text field whose text comes from the parameter database entry named by ParamName, written as
 * name!field. Its length follows that text, so it changes with the database and cannot be set.
 */
using System;
using System.ComponentModel;
using System.Xml;
using System.Windows;
using SatmonPageEditor.Project;
namespace SatmonPageEditor.Models.Alphanumeric {
	public class StaticAlpha : AlphaBase {
		public static readonly DependencyProperty ParamNameProperty;
		
		static StaticAlpha() {
			RegisterDependencyProperty(out ParamNameProperty, "ParamName", typeof( StaticAlpha ), "ParamName" );
		}

		/// <summary>
		/// Fields made in code are lime on the default black. Fields read from XML keep the white
		/// default unless foreColor is given.
		/// </summary>
		public StaticAlpha( string paramName ){
			ParamName = paramName;
			ForeColor = "lime";
		}

		public StaticAlpha(XmlElement elem) : base( elem ){
			ParamName = ReadAttribute<string>( elem, "param" );
		}

		public string ParamName {
			get {
				return (string)GetValue( ParamNameProperty );
			}
			set {
				SetValue( ParamNameProperty, value );
			}
		}

		public string Text {
			get {
				var db = ((MainWindow)Application.Current.MainWindow).Database;
				// Without a database or a '!', the text is null. With TEMP1!unit, the split gives
				// TEMP1 and unit, and the unit of TEMP1 is turned into its display form. Any field
				// other than name, unit, units or description also gives null.
				if( db != null && ParamName.Contains("!") ){
					var tokens = ParamName.Split('!');
					switch( tokens[1] ){
						case "name":
							return tokens[0];
						case "unit":
						case "units":
							var unit = db.GetParamDef( tokens[0] )._1.Unit;
							if( string.IsNullOrEmpty(unit) ){
								return "no unit defined";
							}
							return db.GetDisplayUnit(unit);
						case "description":
							var description = db.GetParamDef( tokens[0] )._1.Description;
							if( string.IsNullOrEmpty( description ) ){
								return "no description defined";
							}
							return description;
					}
				} 
				return null;
			}
		}

		public override int Length {
			get {
				return Text == null ? 0 : Text.Length;
			}

			set {
				throw new NotSupportedException();
			}
		}

		public override void Save( XmlDocument doc, XmlElement elem ){
			var child = doc.CreateElement( "StaticAlpha" );
			elem.AppendChild( child );

			WriteAttribute( child, "row", Row );
			WriteAttribute( child, "col", Col );
			WriteAttribute( child, "param", ParamName );
			WriteAttribute( child, "foreColor", ForeColor );
			WriteAttribute( child, "backColor", BackColor );
			if( Hotlink != string.Empty ){
				WriteAttribute( child, "hotlink", Hotlink );
			}
		}

		/// <summary>
		/// The lime colour set by the constructor is overwritten by the copied ForeColor.
		/// </summary>
		public override object Clone() {
			var staticAlpha = new StaticAlpha(ParamName) {
				Col = this.Col,
				Row = this.Row,
				BackColor = this.BackColor,
				ForeColor = this.ForeColor,
				Hotlink = this.Hotlink
			};

			return staticAlpha;
		}
	}
}
