using System.ComponentModel;

namespace SatmonPageEditor.Models.Alphanumeric
{
    /// <summary>
    /// One state of a state indicator: the expression that selects it and the colour shown then.
    /// Saved as a State element inside its StateIndicator.
    /// </summary>
    public class State : INotifyPropertyChanged
    {
        private string mExpression = string.Empty;
        private string mColor = string.Empty;

        public event PropertyChangedEventHandler PropertyChanged;

        public string Expression
        {
            get { return mExpression; }
            set
            {
                mExpression = value;
                OnPropertyChanged("Expression");
            }
        }

        /// <summary>
        /// A colour name or #RRGGBB value, as ColorUtils.ColorToString writes it.
        /// </summary>
        public string Color
        {
            get { return mColor; }
            set
            {
                mColor = value;
                OnPropertyChanged("Color");
            }
        }

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
