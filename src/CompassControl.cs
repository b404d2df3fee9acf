using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace CompassLibrary
{
    /// <summary>
    /// 圓圈指南針
    /// 
    /// Circle UI of compass
    /// </summary> 
    [TemplatePart(Name = PinCompositeTransformName, Type = typeof(CompositeTransform))]
    public class CompassControl : Control
    {
        /// <summary>
        /// 正常方向元件的Template Binding分析名稱
        /// 
        /// Normal direction component Template binding name
        /// </summary>
        private const string PinCompositeTransformName = "PinCompositeTransform";
        /// <summary>
        /// 方向角的依賴屬性
        /// 
        /// Compass heading angle denpendency property
        /// </summary>
        public static readonly DependencyProperty HeadingAngleProperty =
            DependencyProperty.Register("HeadingAngle", typeof(double), typeof(CompassControl), new PropertyMetadata((double)0, OnHeadingAnglePropertyChanged));
        /// <summary>
        /// 當方向角的依賴屬性變更時
        /// 
        /// 以下的兩個函數(OnHeadingAnglePropertyChanged, OnHeadingAnglePropertyChanged)是當DependencyProperty改變時，呼叫了HeadingAngle的set方法
        /// 也因此可以讓set方法進行一些額外的設定，而不需要再在每個呼叫方向角的方法做設定
        /// 
        /// When compass heading angle denpendency property changed.
        /// 
        /// The following 2 functions(OnHeadingAnglePropertyChanged, OnHeadingAnglePropertyChanged) are called before set method of HeadingAngle is called and can be 
        /// used to do other initialization without doing that in each place where compass control is called.
        /// </summary>
        /// <param name="d">The object where the property was changed</param>
        /// <param name="e">Contains the old and new values of the dependency property for this change</param>
        private static void OnHeadingAnglePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The callback is static and shared by every instance, so it sends the change on to
            // the control it belongs to.
            CompassControl ctrl = d as CompassControl;
            if (ctrl != null)
            {
                ctrl.OnHeadingAnglePropertyChanged((double)e.NewValue);
            }
        }
        /// <summary>
        /// 方向
        /// 
        /// Compass heading
        /// </summary>
        public double HeadingAngle
        {
            get { return (double)GetValue(HeadingAngleProperty); }
            set { SetValue(HeadingAngleProperty, value); }
        }
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // 找尋template為正常方向用的，並把方向儲存下來 // find normal direction related template
            pinCompositeTransform = GetTemplateChild(PinCompositeTransformName) as CompositeTransform;
            // A HeadingAngle set before the template was applied found no transform; applying it
            // again here lets the needle show that value.
            this.OnHeadingAnglePropertyChanged(this.HeadingAngle);
        }
        /// <summary>
        /// 方向角度屬性發生改變時發生，並且將顯示方向與正確方向做連結
        /// 
        /// Event fires when HeadingAngle is changed. Rotates the direction display to the new heading
        /// </summary>
        /// <param name="newValue"></param>
        protected virtual void OnHeadingAnglePropertyChanged(double newValue)
        {
            // The template part is optional. Without a CompositeTransform named
            // PinCompositeTransform, heading changes are stored but nothing turns.
            if (pinCompositeTransform != null)
            {
                // The value is passed on as degrees without change, so the sign and range the
                // caller binds decide which way and how far the needle turns.
                pinCompositeTransform.Rotation = newValue;
            }
        }
        /// <summary>
        /// 正常方向用的UIElement
        /// 
        /// Normal direction UI element
        /// </summary>
        private CompositeTransform pinCompositeTransform;
    }
}
