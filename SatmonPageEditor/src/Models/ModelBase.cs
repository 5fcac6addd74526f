using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Xml;
using SatmonPageEditor.Utils;

namespace SatmonPageEditor.Models
{
    /// <summary>
    /// The shared base of every page model: dependency properties that the views bind to, a
    /// PropertyChanged notification for each of them, an ordered child list with a parent link,
    /// and the helpers that read and write XML attributes independently of the culture.
    /// </summary>
    public abstract class ModelBase : DependencyObject, INotifyPropertyChanged
    {
        private ModelBase mParent;
        private readonly ObservableCollection<ModelBase> mChildren = new ObservableCollection<ModelBase>();

        /// <summary>
        /// Raised for every dependency property change, with the registered property name, and
        /// for plain properties that call <see cref="RaisePropertyChanged"/>.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #region Children

        /// <summary>
        /// The child models in insertion order. The list is changed only through AddChild,
        /// InsertChild and RemoveChild, which keep Parent in step.
        /// </summary>
        public ObservableCollection<ModelBase> Children
        {
            get { return mChildren; }
        }

        /// <summary>
        /// The model this one was last added to, or null once it is removed.
        /// </summary>
        public ModelBase Parent
        {
            get { return mParent; }
        }

        public void AddChild(ModelBase child)
        {
            mChildren.Add(child);
            child.mParent = this;
        }

        public void InsertChild(int index, ModelBase child)
        {
            mChildren.Insert(index, child);
            child.mParent = this;
        }

        /// <summary>
        /// Removes the child by reference; a model that is not a child is left alone.
        /// </summary>
        public void RemoveChild(ModelBase child)
        {
            if (mChildren.Remove(child))
            {
                child.mParent = null;
            }
        }

        /// <summary>
        /// The position of the child in the list, or -1 if it is not a child.
        /// </summary>
        public int IndexOfChild(ModelBase child)
        {
            return mChildren.IndexOf(child);
        }

        #endregion

        #region Property change notification

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            RaisePropertyChanged(e.Property.Name);
        }

        /// <summary>
        /// Raises PropertyChanged for a property that is not a dependency property.
        /// </summary>
        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        #region Dependency property registration

        /// <summary>
        /// Registers the dependency property; its type is the type of the default value.
        /// </summary>
        /// <typeparam name="T">type of dependency property.</typeparam>
        /// <param name="property">dependency property</param>
        /// <param name="propertyName">property name.</param>
        /// <param name="ownerType">type of owner.</param>
        /// <param name="defaultValue">default value.</param>
        protected static void RegisterDependencyProperty<T>(
            out DependencyProperty property, string propertyName, Type ownerType, T defaultValue)
        {
            property = DependencyProperty.Register(
                propertyName,
                typeof(T),
                ownerType,
                CreateMetadata(defaultValue));
        }

        /// <summary>
        /// Registers the dependency property with a callback to validate the value. The callback
        /// also sees the default, and a default it rejects makes registration throw.
        /// </summary>
        /// <typeparam name="T">type of dependency property.</typeparam>
        /// <param name="property">dependency property.</param>
        /// <param name="propertyName">property name.</param>
        /// <param name="ownerType">type of owner.</param>
        /// <param name="defaultValue">default value.</param>
        /// <param name="validateValueCallback">callback</param>
        protected static void RegisterDependencyProperty<T>(
            out DependencyProperty property, string propertyName, Type ownerType, T defaultValue,
            ValidateValueCallback validateValueCallback)
        {
            property = DependencyProperty.Register(
                propertyName,
                typeof(T),
                ownerType,
                CreateMetadata(defaultValue),
                validateValueCallback);
        }

        private static FrameworkPropertyMetadata CreateMetadata(object defaultValue)
        {
            FrameworkPropertyMetadata metadata = new FrameworkPropertyMetadata();
            metadata.DefaultValue = defaultValue;
            metadata.DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            return metadata;
        }

        #endregion

        #region XML attributes

        /// <summary>
        /// Reads an attribute that must be there. A string attribute that is missing reads as "";
        /// for any other type a missing or unreadable value throws a FormatException.
        /// </summary>
        protected T ReadAttribute<T>(XmlElement elem, string name)
        {
            string text = elem.GetAttribute(name);
            if (typeof(T) == typeof(string))
            {
                return (T)(object)text;
            }

            object value;
            if (!elem.HasAttribute(name) || !TryParse(text, typeof(T), out value))
            {
                throw new FormatException(string.Format(CultureInfo.InvariantCulture,
                    "Attribute '{0}' of element '{1}' is missing or is not a valid {2}: '{3}'",
                    name, elem.Name, typeof(T).Name, text));
            }
            return (T)value;
        }

        /// <summary>
        /// Reads an optional attribute. A missing, empty or unreadable value gives the fallback.
        /// </summary>
        protected T TryReadAttribute<T>(XmlElement elem, string name, T fallback)
        {
            if (!elem.HasAttribute(name))
            {
                return fallback;
            }

            string text = elem.GetAttribute(name);
            if (text.Length == 0)
            {
                return fallback;
            }

            object value;
            if (TryParse(text, typeof(T), out value))
            {
                return (T)value;
            }
            return fallback;
        }

        /// <summary>
        /// Writes a value in the form the readers take back: enums by name, bools as True/False,
        /// time spans as D/hh:mm:ss.mss and numbers in the invariant culture. Null writes "".
        /// </summary>
        protected void WriteAttribute(XmlElement elem, string name, object value)
        {
            string text;
            if (value == null)
            {
                text = string.Empty;
            }
            else if (value is TimeSpan)
            {
                text = TimeUtils.FormatTimeSpan((TimeSpan)value);
            }
            else
            {
                text = Convert.ToString(value, CultureInfo.InvariantCulture);
            }
            elem.SetAttribute(name, text);
        }

        private static bool TryParse(string text, Type type, out object value)
        {
            value = null;
            if (type == typeof(string))
            {
                value = text;
                return true;
            }
            if (type.IsEnum)
            {
                return Enum.TryParse(type, text.Trim(), true, out value);
            }
            if (type == typeof(bool))
            {
                bool b;
                if (bool.TryParse(text.Trim(), out b))
                {
                    value = b;
                    return true;
                }
                return false;
            }
            if (type == typeof(int))
            {
                int i;
                if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out i))
                {
                    value = i;
                    return true;
                }
                return false;
            }
            if (type == typeof(double))
            {
                double d;
                if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                {
                    value = d;
                    return true;
                }
                return false;
            }
            if (type == typeof(TimeSpan))
            {
                TimeSpan ts;
                if (TimeUtils.TryParse(text, out ts))
                {
                    value = ts;
                    return true;
                }
            }
            return false;
        }

        #endregion
    }
}
