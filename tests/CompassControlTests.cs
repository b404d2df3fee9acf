/*
 * Checks that CompassControl copies HeadingAngle to the Rotation of the part named
 * PinCompositeTransform, whether the angle is set before or after ApplyTemplate, and that it turns
 * no other part.
 */
using System.Windows.Controls;
using System.Windows.Media;
using Xunit;

namespace CompassLibrary.Tests
{
    public class CompassControlTests
    {
        [Fact]
        public void HeadingAngleTurnsTheNeedleBeforeAndAfterTheTemplateIsApplied()
        {
            // The angle is set while no template exists, so the 40 must carry over once the part
            // is found.
            CompassControl control = new CompassControl { HeadingAngle = 40 };
            CompositeTransform pin = new CompositeTransform();
            control.Template = new ControlTemplate();
            control.Template.Parts["PinCompositeTransform"] = pin;
            control.ApplyTemplate();
            Assert.Equal(40, pin.Rotation);
            control.HeadingAngle = 255;
            Assert.Equal(255, pin.Rotation);
        }

        [Fact]
        public void TemplateWithoutThePartKeepsTheAngleAndTurnsNothing()
        {
            CompassControl control = new CompassControl { Template = new ControlTemplate() };
            CompositeTransform other = new CompositeTransform();
            // Only a differently named part exists, so its Rotation staying 0 shows the control
            // turned nothing.
            control.Template.Parts["OtherTransform"] = other;
            control.ApplyTemplate();
            control.HeadingAngle = 90;
            Assert.Equal(90, control.HeadingAngle);
            Assert.Equal(0, other.Rotation);
        }
    }
}
