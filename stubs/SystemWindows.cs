// Stand-in for Silverlight's System.Windows types on Windows Phone: dependency properties,
// TemplatePartAttribute and Point. Only the members that the library, the example and the tests call.
using System;
using System.Collections.Generic;

namespace System.Windows
{
    /// <summary>
    /// Called when a dependency property's value changes.
    /// </summary>
    public delegate void PropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e);

    /// <summary>
    /// The old and new values of a dependency property that changed.
    /// </summary>
    public class DependencyPropertyChangedEventArgs
    {
        /// <summary>
        /// Creates the arguments of one change.
        /// </summary>
        public DependencyPropertyChangedEventArgs(object oldValue, object newValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }
        /// <summary>
        /// The value before the change.
        /// </summary>
        public object OldValue { get; private set; }
        /// <summary>
        /// The value after the change.
        /// </summary>
        public object NewValue { get; private set; }
    }

    /// <summary>
    /// A dependency property's default value and change callback.
    /// </summary>
    public class PropertyMetadata
    {
        /// <summary>
        /// Creates metadata with a default value and a callback for changes.
        /// </summary>
        public PropertyMetadata(object defaultValue, PropertyChangedCallback propertyChangedCallback)
        {
            DefaultValue = defaultValue;
            PropertyChangedCallback = propertyChangedCallback;
        }
        /// <summary>
        /// The value that GetValue gives until a value is set.
        /// </summary>
        public object DefaultValue { get; private set; }
        /// <summary>
        /// Called when SetValue changes the value; may be null.
        /// </summary>
        public PropertyChangedCallback PropertyChangedCallback { get; private set; }
    }

    /// <summary>
    /// Identifies a property whose value each DependencyObject keeps.
    /// </summary>
    public class DependencyProperty
    {
        private DependencyProperty(PropertyMetadata metadata)
        {
            Metadata = metadata;
        }
        internal PropertyMetadata Metadata { get; private set; }
        /// <summary>
        /// Registers a dependency property with its metadata.
        /// </summary>
        public static DependencyProperty Register(string name, Type propertyType, Type ownerType, PropertyMetadata typeMetadata)
        {
            return new DependencyProperty(typeMetadata);
        }
    }

    /// <summary>
    /// An object that keeps one value per dependency property.
    /// </summary>
    public class DependencyObject
    {
        private readonly Dictionary<DependencyProperty, object> values = new Dictionary<DependencyProperty, object>();
        /// <summary>
        /// The property's value, or the metadata's default until a value is set.
        /// </summary>
        public object GetValue(DependencyProperty dp)
        {
            object value;
            return values.TryGetValue(dp, out value) ? value : dp.Metadata.DefaultValue;
        }
        /// <summary>
        /// Sets the property's value; a change calls the property's PropertyChangedCallback.
        /// </summary>
        public void SetValue(DependencyProperty dp, object value)
        {
            object oldValue = GetValue(dp);
            values[dp] = value;
            if (!Equals(oldValue, value) && dp.Metadata.PropertyChangedCallback != null)
            {
                dp.Metadata.PropertyChangedCallback(this, new DependencyPropertyChangedEventArgs(oldValue, value));
            }
        }
    }

    /// <summary>
    /// Names a part that a control looks for in its template.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class TemplatePartAttribute : Attribute
    {
        /// <summary>
        /// The part's name in the template.
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// The part's type.
        /// </summary>
        public Type Type { get; set; }
    }

    /// <summary>
    /// A point in two dimensions.
    /// </summary>
    public struct Point
    {
        /// <summary>
        /// Creates a point from its coordinates.
        /// </summary>
        public Point(double x, double y)
            : this()
        {
            X = x;
            Y = y;
        }
        /// <summary>
        /// The X coordinate.
        /// </summary>
        public double X { get; set; }
        /// <summary>
        /// The Y coordinate.
        /// </summary>
        public double Y { get; set; }
    }
}
