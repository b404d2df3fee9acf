/*
 * Drives a CompassManager from console lines and mirrors each status update onto a CompassControl,
 * printing the status, the heading and the needle's rotation. The control gets its needle part in
 * code before ApplyTemplate. The manager is then started, each input line is acted on in turn, and
 * the manager is stopped when input ends.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Windows.Controls;
using System.Windows.Media;
using CompassLibrary;
using Microsoft.Devices.Sensors;

namespace CompassLibrary.Example
{
    /// <summary>
    /// An app's part: joins CompassManager to CompassControl and plays the sensor from standard input.
    /// Lines: "&lt;true heading&gt; &lt;heading accuracy&gt;", "calibrate", or "done".
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Runs the example until the end of standard input.
        /// </summary>
        public static void Main()
        {
            CompassControl control = new CompassControl();
            CompositeTransform pin = new CompositeTransform();
            control.Template = new ControlTemplate();
            // The part is named PinCompositeTransform because the tests show the control turns
            // only a part of that name and leaves parts under other names untouched.
            control.Template.Parts["PinCompositeTransform"] = pin;
            control.ApplyTemplate();

            CompassManager manager = new CompassManager();
            Console.WriteLine(manager.CurrentStatus);
            manager.CompassStatusUpdated += (sender, e) =>
            {
                control.HeadingAngle = e.Heading;
                Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0} heading {1:0.##} needle {2:0.##}", e.CompassStatus, e.Heading, pin.Rotation));
            };
            manager.Start();
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                // Commands are matched on the trimmed line. Any other line counts as a reading
                // only if it splits into exactly two words; otherwise it is skipped.
                if (line.Trim() == "calibrate")
                {
                    Compass.RequestCalibration();
                }
                else if (line.Trim() == "done")
                {
                    manager.FinishCalipration();
                }
                else if (words.Length == 2)
                {
                    // The first word is the true heading and the second its accuracy, both parsed
                    // with the invariant culture, so a dot is the decimal separator.
                    Compass.ReportReading(double.Parse(words[0], CultureInfo.InvariantCulture), double.Parse(words[1], CultureInfo.InvariantCulture));
                }
                Thread.Sleep(100);
            }
            manager.Stop();
        }
    }
}
