// Stand-in for Silverlight's System.Windows.Controls on Windows Phone: a templated Control and a
// ControlTemplate that holds named parts in place of XAML (no XAML is read).
using System.Collections.Generic;

namespace System.Windows.Controls
{
    /// <summary>
    /// A template's named parts, as the app gives them.
    /// </summary>
    public class ControlTemplate
    {
        /// <summary>
        /// The template's parts by name.
        /// </summary>
        public Dictionary<string, DependencyObject> Parts { get; } = new Dictionary<string, DependencyObject>();
    }

    /// <summary>
    /// A control whose look comes from a template.
    /// </summary>
    public class Control : DependencyObject
    {
        /// <summary>
        /// The template the app gives the control.
        /// </summary>
        public ControlTemplate Template { get; set; }
        /// <summary>
        /// Applies the template: calls OnApplyTemplate.
        /// </summary>
        public void ApplyTemplate()
        {
            OnApplyTemplate();
        }
        /// <summary>
        /// Called when the template is applied.
        /// </summary>
        public virtual void OnApplyTemplate()
        {
        }
        /// <summary>
        /// The template's part of that name, or null.
        /// </summary>
        protected DependencyObject GetTemplateChild(string childName)
        {
            DependencyObject part = null;
            if (Template != null)
            {
                Template.Parts.TryGetValue(childName, out part);
            }
            return part;
        }
    }
}
