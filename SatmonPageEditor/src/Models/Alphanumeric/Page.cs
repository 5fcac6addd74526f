/*
 * Models an alphanumeric page as a grid of Cols by Rows cells holding text fields and lines.
 * SetSourceDoc builds the children from a loaded XML document, and Save writes them back and
 * stores the file. The two check methods do not return their findings: they report the affected
 * children to listeners through events. Init takes its starting values from the project
 * configuration.
 */
using System;
using System.Xml;
using System.Windows;
using System.IO;
using System.Windows.Markup;
using SatmonPageEditor.PageType;
using SatmonPageEditor.Project;
using System.Collections.Generic;
using SatmonPageEditor.Utils;

namespace SatmonPageEditor.Models.Alphanumeric {
	public class Page : PageBase {
		public static readonly DependencyProperty ColsProperty;
		public static readonly DependencyProperty RowsProperty;
		private bool mKeepAspectRatio = true;

		static Page() {
			RegisterDependencyProperty( out ColsProperty, "Cols", typeof( Page ), 1 );
			RegisterDependencyProperty( out RowsProperty, "Rows", typeof( Page ), 1 );
		}

		public Page() {
			this.mType = PageType.PageType.Alphanumeric;
		}

		public int Cols {
			get {
				return (int)GetValue( ColsProperty );
			}

			set {
				SetValue( ColsProperty, value );
			}
		}

		public int Rows {
			get {
				return (int)GetValue( RowsProperty );
			}

			set {
				SetValue( RowsProperty, value );
			}
		}

		public bool KeepAspectRatio {
			get {
				return mKeepAspectRatio;
			}

			set {
				mKeepAspectRatio = value;
			}
		}

		public override void Init( Config config ){
			this.Title = config.ANDPageTitle;
			this.mPageType = config.ANDPageType;
			this.BackColor = config.ANDPageBackColor;
			this.ForeColor = config.ANDPageForeColor;
			this.Cols = config.ANDPageCols;
			this.Rows = config.ANDPageRows;
			this.KeepAspectRatio = config.ANDKeepAspectRatio;
			this.DataSourceRef = config.ANDDatasourceRef;
			this.FontName = config.ANDFontName;
			// The configured font size is divided by 0.75, so a configured 12 becomes 16.
			this.FontSize = config.ANDFontSize / 0.75;
			this.mWriteDatasourceRef = config.ANDWriteDatasourceRef;
		}

		/// <summary>
		/// The base call runs first, and the document it returns is used from then on. cols and
		/// rows are read as required attributes, while keepAspectRatio keeps its current value when
		/// absent.
		/// </summary>
		public override XmlDocument SetSourceDoc( XmlDocument doc, Uri sourceUri ) {
			doc = base.SetSourceDoc(doc, sourceUri);

			var root = doc.DocumentElement;
			this.Cols = ReadAttribute<int>(root, "cols");
			this.Rows = ReadAttribute<int>(root, "rows");
			mKeepAspectRatio = TryReadAttribute(root, "keepAspectRatio", mKeepAspectRatio);

			// fixed alphanumerics
			foreach(var node in root.GetElementsByTagName("FixedAlpha")) {
				// Tag lookups match elements at any depth below the root. Fixed fields whose text
				// is empty are left out.
				FixedAlpha fixedAlpha = new FixedAlpha((XmlElement)node);
				if( fixedAlpha.Text != string.Empty ) {
					this.AddChild(fixedAlpha);
				}
			}
			foreach( var node in root.GetElementsByTagName( "StaticAlpha" ) ) {
				var staticAlpha = new StaticAlpha( (XmlElement)node );
				// A row or column of 0 or less drops the field. Static fields get no length check,
				// since their length comes from the database lookup behind their text.
				if( staticAlpha.Row > 0 && staticAlpha.Col > 0 ) {
					this.AddChild( staticAlpha );
				}
			}

			// output alphas
			foreach(var node in root.GetElementsByTagName("OutputAlpha")) {
				OutputAlpha outputAlpha = new OutputAlpha((XmlElement)node);
				// Output fields also need a positive length, so a field at row 3, column 5 with
				// length 0 is dropped.
				if(outputAlpha.Row > 0 && outputAlpha.Col > 0 && outputAlpha.Length > 0) {
					this.AddChild(outputAlpha);
				}
			}
			
			// state alphas
			foreach( var node in root.GetElementsByTagName( "StateIndicator" ) ) {
				var stateIndicator = new StateIndicator( (XmlElement)node );
				if( stateIndicator.Row > 0 && stateIndicator.Col > 0 && stateIndicator.Length > 0 ) {
					this.AddChild( stateIndicator );
				}
			}

			// lines
			foreach( var node in root.GetElementsByTagName( "Line" ) ) {
				// Lines are added without any check.
				var line = new Line( (XmlElement)node );
				AddChild( line );
			}
			return doc;
		}

		public override XmlDocument Save() {
			var doc = base.Save();
			var root = doc.DocumentElement;

			WriteAttribute( root, "cols", this.Cols );
			WriteAttribute( root, "rows", this.Rows );
			WriteAttribute( root, "keepAspectRatio", this.mKeepAspectRatio );

			// Each child that is an AlphaBase or a Line appends its own element in list order.
			// Other children are not written here.
			foreach( var child in this.Children ) {
				if( child is AlphaBase ) {
					((AlphaBase)child).Save( doc, root );
				}
				if( child is Line ) {
					( (Line)child ).Save( doc, root );
				}
			}
			// The file is written to mFileName on every save, and the same document is then
			// returned.
			doc.Save( this.mFileName ); // Save as xml-File
			return doc;
		}

		public override void CheckPageForInvalidItems( IDictionary<string, IParamDef> paramDefs ) {
			var invalid = new List<ModelBase>();
			foreach( var item in Children ) {
				var outputAlpha = item as OutputAlpha;
				if( outputAlpha != null ) {
					// Only output fields are checked. The name is upper-cased before the lookup,
					// so if keys are stored in upper case, a name like temp1 matches TEMP1.
					if( !paramDefs.ContainsKey( outputAlpha.ParamName.ToUpper() ) ) {
						invalid.Add( outputAlpha );
					}
				}
			}
			var e = new CheckPageEventArgs( invalid );
			// The event is raised even when no item is invalid.
			if( OnCheckPageForInvalidItems != null ) {
				OnCheckPageForInvalidItems( this, e );
			}
		}

		public override void CheckPageForOverlappingItems() {
			var overlapping = new List<ModelBase>();
			// Fields are grouped by row, so each field is tested only against earlier fields in
			// the same row, and both members of a hit are recorded once each. For example, a field
			// at columns 5 to 8 (length 4) and a field at column 8 with length 2 share cell 8, so
			// both are reported.
			var rows = new Dictionary<int, List<Utils.Tuple<Rect, ModelBase>>>();
			foreach( var item in Children ) {
				if( item is AlphaBase ) {
					var alpha = (AlphaBase)item;
					// The rectangle is one unit shorter than the field, so fields that only touch
					// do not count. For example, columns 1 to 3 give a rectangle from 1 to 3, and
					// the next field starting at 4 does not meet it. A field of length 0 counts as one
					// cell wide.
					var rect = new Rect( alpha.Col, alpha.Row, Math.Max( alpha.Length-1, 0 ), 1.0 );
					List<Utils.Tuple<Rect, ModelBase>> rowAlphas = null;
					if( rows.TryGetValue( alpha.Row, out rowAlphas ) ) {
						foreach( var content in rowAlphas ) {
							if( content._1.IntersectsWith( rect ) ) {
								if( !overlapping.Contains( alpha ) ) {
									overlapping.Add( alpha );
								}
								if( !overlapping.Contains( content._2 ) ) {
									overlapping.Add( content._2 );
								}
							}
						}
						rowAlphas.Add( new Utils.Tuple<Rect, ModelBase>( rect, alpha  ) );
					} else {
						rowAlphas = new List<Utils.Tuple<Rect, ModelBase>>();
						rowAlphas.Add( new Utils.Tuple<Rect, ModelBase>( rect, alpha ) );
						rows.Add( alpha.Row, rowAlphas );
					}
				}
			}
			var e = new CheckPageEventArgs( overlapping );
			if( OnCheckPageForOverlappingItems != null ) {
				OnCheckPageForOverlappingItems( this, e );
			}
		}
	}
}
