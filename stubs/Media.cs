// Stand-in for Silverlight's System.Windows.Media.CompositeTransform on Windows Phone; nothing is drawn.
namespace System.Windows.Media
{
    /// <summary>
    /// A transform of an element; here only its rotation.
    /// </summary>
    public class CompositeTransform : DependencyObject
    {
        /// <summary>
        /// The rotation in degrees.
        /// </summary>
        public double Rotation { get; set; }
    }
}
