using System;
using System.Reflection;

namespace SatmonPageEditor.Commands
{
    public class UpdatePropertyCommandFactory
    {
        public static UpdatePropertyCommand<T> CreateCommand<T>(object target, string propertyName, T value)
        {
            return new UpdatePropertyCommand<T>(target, propertyName, value);
        }
    }

    /// <summary>
    /// A command for updating a property value. This class uses reflection.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class UpdatePropertyCommand<T> : ICommand, IUpdatePropertyCommand
    {
        readonly string mPropertyName;
        public string PropertyName { get { return mPropertyName; } }

        readonly PropertyInfo mPropertyInfo;

        readonly object mTarget;

        T mValue;
        T mPreviousValue;

        bool mCanExecute = true;
        public bool CanExecute
        {
            get { return mCanExecute; }
            set { mCanExecute = value; }
        }

        /// <summary>
        /// Constructor that takes in the target, property name, and value.
        /// </summary>
        /// <param name="target"></param>
        /// <param name="propertyName"></param>
        /// <param name="value"></param>
        public UpdatePropertyCommand(object target, string propertyName, T value)
        {
            mTarget = target;
            mPropertyName = propertyName;

            Type type = mTarget.GetType();
            // The property is looked up once here, so a wrong name fails when the command is built
            // rather than when it is undone.
            PropertyInfo property = type.GetProperty(propertyName);

            if (property == null)
            {
                throw new Exception(string.Format("Property \"{0}\" does not exist for type {1}.", propertyName, type));
            }

            mPropertyInfo = property;

            mValue = value;
        }

        /// <summary>
        /// Called to execute this command.
        /// </summary>
        public void Execute()
        {
            // An empty index array is passed because the property is not an indexer.
            object[] parameters = new object[0];
            // The current value is read on each execute, so redo after undo captures the live
            // value again, and the cast throws if the property type is not T.
            mPreviousValue = (T)mPropertyInfo.GetValue(mTarget, parameters);
            mPropertyInfo.SetValue(mTarget, mValue, parameters);
        }

        /// <summary>
        /// Called to undo this command.
        /// </summary>
        public void Undo()
        {
            object[] parameters = new object[0];
            mPropertyInfo.SetValue(mTarget, mPreviousValue, parameters);
        }
    }
}
