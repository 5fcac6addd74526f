/*
 * Builds WPF bindings in one call. Each overload binds targetProperty on target to sourceProperty
 * on source, optionally with a validation rule, a converter and one-way mode. It then applies the
 * binding through BindingOperations.SetBinding, which replaces any binding already on that target
 * property. Without oneWay, the target property's default mode applies; for example, Label.Content
 * is one-way and TextBox.Text is two-way.
 */
using System;
using System.Windows.Data;
using System.Windows;
using System.Windows.Controls;

namespace SatmonPageEditor.Utils
{
    public static class DataBindingUtils
    {
        public static void CreateBinding(object source, DependencyProperty sourceProperty, DependencyObject target, DependencyProperty targetProperty)
        {
            Binding b = new Binding();
            b.Source = source;
            // A PropertyPath built from a DependencyProperty names that property directly, so
            // source must expose it.
            b.Path = new PropertyPath(sourceProperty);

            BindingOperations.SetBinding(target, targetProperty, b);
        }

        public static void CreateBinding(object source, DependencyProperty sourceProperty, DependencyObject target, DependencyProperty targetProperty, ValidationRule rule)
        {
            Binding b = new Binding();
            b.Source = source;
            b.Path = new PropertyPath(sourceProperty);
            // Validation rules run when a value moves from target to source, so they only take
            // effect in two-way or one-way-to-source bindings.
            b.ValidationRules.Add(rule);

            BindingOperations.SetBinding(target, targetProperty, b);
        }

        public static void CreateBinding(object source, DependencyProperty sourceProperty, DependencyObject target, DependencyProperty targetProperty, IValueConverter converter)
        {
            Binding b = new Binding();
            b.Source = source;
            b.Path = new PropertyPath(sourceProperty);
            // The converter runs on each source-to-target transfer, and on the way back for
            // two-way bindings.
            b.Converter = converter;

            BindingOperations.SetBinding(target, targetProperty, b);
        }

        public static void CreateBinding(object source, DependencyProperty sourceProperty, DependencyObject target, DependencyProperty targetProperty, IValueConverter converter, bool oneWay)
        {
            Binding b = new Binding();
            b.Source = source;
            b.Path = new PropertyPath(sourceProperty);
            b.Converter = converter;

            // False leaves the default mode in place rather than forcing TwoWay.
            if (oneWay)
                b.Mode = BindingMode.OneWay;

            BindingOperations.SetBinding(target, targetProperty, b);
        }

        public static void CreateBinding(object source, DependencyProperty sourceProperty, DependencyObject target, DependencyProperty targetProperty, ValidationRule rule, IValueConverter converter)
        {
            Binding b = new Binding();
            b.Source = source;
            b.Path = new PropertyPath(sourceProperty);
            b.Converter = converter;
            // The rule checks the target value before it reaches the source, as it does without a
            // converter.
            b.ValidationRules.Add(rule);

            BindingOperations.SetBinding(target, targetProperty, b);
        }

        public static void CreateBinding(object source, DependencyProperty sourceProperty, DependencyObject target, DependencyProperty targetProperty, ValidationRule rule, IValueConverter converter, bool oneWay)
        {
            Binding b = new Binding();
            b.Source = source;
            b.Path = new PropertyPath(sourceProperty);
            b.Converter = converter;
            b.ValidationRules.Add(rule);

            if (oneWay)
                b.Mode = BindingMode.OneWay;

            BindingOperations.SetBinding(target, targetProperty, b);
        }
    }
}
