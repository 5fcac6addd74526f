using System.Collections.Generic;
using System.Windows;
using System.Xml;

namespace SatmonPageEditor.Models.Alphanumeric
{
    /// <summary>
    /// A field that shows the colour of the first of its states whose expression holds for the
    /// parameter, and its default colour (the back colour) otherwise. Saved as a StateIndicator
    /// element with one State child per state.
    /// </summary>
    public class StateIndicator : OutputAlpha
    {
        /// <summary>
        /// The default colour is the field's back colour: the panel binds this property and writes
        /// "BackColor", and the canvas shows BackColor.
        /// </summary>
        public static readonly DependencyProperty DefaultColorProperty = BackColorProperty;

        private List<State> mStates = new List<State>();

        #region Constructors

        public StateIndicator(string paramName) : base(paramName)
        {
        }

        /// <summary>
        /// Reads the OutputAlpha attributes, colours and hotlink, then the State children in
        /// document order.
        /// </summary>
        public StateIndicator(XmlElement elem) : base(elem)
        {
            foreach (XmlNode node in elem.ChildNodes)
            {
                XmlElement stateElem = node as XmlElement;
                if (stateElem != null && stateElem.Name == "State")
                {
                    State state = new State();
                    state.Expression = ReadAttribute<string>(stateElem, "expression");
                    state.Color = ReadAttribute<string>(stateElem, "color");
                    mStates.Add(state);
                }
            }
        }

        #endregion

        /// <summary>
        /// The list is replaced as a whole (by ChangeStatesCommand), and each replacement raises
        /// PropertyChanged so the properties panel reloads it.
        /// </summary>
        public List<State> States
        {
            get { return mStates; }
            set
            {
                mStates = value;
                RaisePropertyChanged("States");
            }
        }

        /// <summary>
        /// Saves the field and its states to XML.
        /// </summary>
        /// <param name="doc">the base XML Document</param>
        /// <param name="parent">the element the field is appended to</param>
        public override void Save(XmlDocument doc, XmlElement parent)
        {
            XmlElement elem = doc.CreateElement("StateIndicator");
            parent.AppendChild(elem);
            WriteAttribute(elem, "row", this.Row);
            WriteAttribute(elem, "col", this.Col);
            WriteAttribute(elem, "len", this.Length);
            WriteAttribute(elem, "param", this.ParamName);
            WriteAttribute(elem, "foreColor", this.ForeColor);
            WriteAttribute(elem, "backColor", this.BackColor);
            if (this.Hotlink != string.Empty)
                WriteAttribute(elem, "hotlink", this.Hotlink);

            foreach (State state in mStates)
            {
                XmlElement stateElem = doc.CreateElement("State");
                elem.AppendChild(stateElem);
                WriteAttribute(stateElem, "expression", state.Expression);
                WriteAttribute(stateElem, "color", state.Color);
            }
        }

        /// <summary>
        /// Copies every setting, colours and hotlink, and a copy of each state.
        /// </summary>
        public override object Clone()
        {
            StateIndicator clone = new StateIndicator(this.ParamName);
            clone.Col = this.Col;
            clone.Row = this.Row;
            clone.BackColor = this.BackColor;
            clone.ForeColor = this.ForeColor;
            clone.Hotlink = this.Hotlink;
            clone.Length = this.Length;
            clone.ShowTail = this.ShowTail;
            clone.Precision = this.Precision;
            clone.Alignment = this.Alignment;
            clone.DisplayFormat = this.DisplayFormat;
            clone.LengthCheck = this.LengthCheck;
            clone.Trim = this.Trim;
            clone.DefaultValue = this.DefaultValue;
            foreach (State state in mStates)
            {
                clone.mStates.Add(new State() { Expression = state.Expression, Color = state.Color });
            }
            return clone;
        }
    }
}
