using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Microsoft.Devices.Sensors;
using Xunit;

namespace CompassLibrary.Tests
{
    /// <summary>
    /// The stand-in sensor is static and shared, so these tests stay in one class and run one at a time.
    /// </summary>
    public class CompassManagerTests : IDisposable
    {
        private readonly List<CompassManager> managers = new List<CompassManager>();
        private readonly List<CompassStatusUpdatedEventArgs> updates = new List<CompassStatusUpdatedEventArgs>();
        private int seen;

        /// <summary>
        /// xUnit calls this after each test. Without Stop, a started compass would stay in the
        /// sensor's static list and receive readings from later tests.
        /// </summary>
        public void Dispose()
        {
            managers.ForEach(manager => manager.Stop());
            Compass.IsSupported = true;
            Compass.RefusesToStart = false;
        }

        private CompassManager CreateManager()
        {
            CompassManager manager = new CompassManager();
            manager.CompassStatusUpdated += (sender, e) =>
            {
                // Updates can be raised off the test thread while WaitFor reads the list, so both
                // sides take the lock.
                lock (updates)
                {
                    updates.Add(e);
                }
            };
            managers.Add(manager);
            return manager;
        }

        private static void WaitUntil(Func<bool> condition, string what)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition())
            {
                Assert.True(watch.Elapsed < TimeSpan.FromSeconds(5), "Timed out waiting for " + what);
                Thread.Sleep(5);
            }
        }

        /// <summary>
        /// Waits for an update after the last one waited for, with that status and a heading within half a degree.
        /// </summary>
        private void WaitFor(CompassStatus status, double heading)
        {
            WaitUntil(() =>
            {
                lock (updates)
                {
                    // IEEERemainder wraps the difference into -180..180, so 359.8 matches 0
                    // (difference -0.2). The search starts at seen, so an update already waited
                    // for is never matched twice.
                    int index = updates.FindIndex(seen, u => u.CompassStatus == status && Math.Abs(Math.IEEERemainder(u.Heading - heading, 360)) < 0.5);
                    // On a match, seen moves past it, so the next wait looks only at later
                    // updates.
                    seen = index >= 0 ? index + 1 : seen;
                    return index >= 0;
                }
            }, status + " with heading " + heading);
        }

        [Fact]
        public void ReadingReportsTheReversedHeadingToTheControl()
        {
            CompassControl control = new CompassControl { Template = new ControlTemplate() };
            CompositeTransform pin = new CompositeTransform();
            control.Template.Parts["PinCompositeTransform"] = pin;
            control.ApplyTemplate();
            CompassManager manager = CreateManager();
            manager.CompassStatusUpdated += (sender, e) => control.HeadingAngle = e.Heading;
            Assert.Equal(CompassStatus.Stopped, manager.CurrentStatus);

            manager.Start();
            WaitFor(CompassStatus.Starting, 0);
            Compass.ReportReading(90, 5);
            // A true heading of 90 becomes 270, and the needle follows through the handler added
            // above.
            WaitFor(CompassStatus.CollectingData, 270);
            Assert.Equal(270, pin.Rotation, 0.01);
            manager.Stop();
            WaitFor(CompassStatus.Stopped, 0);
            Assert.Equal(0, manager.Heading);
        }

        [Fact]
        public void StopBeforeStartAndASecondStartDoNothing()
        {
            CompassManager manager = CreateManager();
            manager.Stop();
            Assert.Empty(updates);
            manager.Start();
            // The second Start is expected to change nothing. The next heading, 255, is the
            // average of 270 and 360 - 120 = 240.
            manager.Start();
            Compass.ReportReading(90, 5);
            WaitFor(CompassStatus.CollectingData, 270);
            Compass.ReportReading(120, 5);
            WaitFor(CompassStatus.CollectingData, 255);
        }

        [Fact]
        public void SmoothingAveragesAcrossNorthAndIgnoresSmallChanges()
        {
            CompassManager manager = CreateManager();
            manager.Start();
            Compass.ReportReading(10, 5);
            WaitFor(CompassStatus.CollectingData, 350);
            Compass.ReportReading(350, 5);
            // Reading 350 mirrors to 10, and averaging it across north with 350 gives 0, not 180.
            WaitFor(CompassStatus.CollectingData, 0);
            // 358 mirrors to 2, a change small enough that no status update is expected, yet
            // HeadingAccuracy still follows each reading.
            Compass.ReportReading(358, 7);
            WaitUntil(() => manager.HeadingAccuracy == 7, "accuracy 7");
            Compass.ReportReading(358, 6);
            WaitUntil(() => manager.HeadingAccuracy == 6, "accuracy 6");
            lock (updates)
            {
                // seen equals the count only if no update arrived after the one with heading 0.
                Assert.Equal(seen, updates.Count);
            }
        }

        [Fact]
        public void CalibrationRunsUntilFinished()
        {
            CompassManager manager = CreateManager();
            bool? requestOnUiThread = null;
            manager.CompassStatusUpdated += (sender, e) =>
            {
                if (e.CompassStatus == CompassStatus.RequiresCalibration)
                {
                    requestOnUiThread = Deployment.Current.Dispatcher.CheckAccess();
                }
            };
            manager.Start();
            Compass.ReportReading(90, 20);
            WaitFor(CompassStatus.CollectingData, 270);
            Compass.RequestCalibration();
            WaitFor(CompassStatus.RequiresCalibration, 270);
            // The RequiresCalibration update is expected on the dispatcher's UI thread, not the
            // test thread that called RequestCalibration.
            Assert.True(requestOnUiThread);
            WaitFor(CompassStatus.Calibrating, 270);
            // Accuracy falls from 20 to 10 here, and this is when CalibrationCompleted is
            // expected.
            Compass.ReportReading(90, 10);
            WaitFor(CompassStatus.CalibrationCompleted, 270);
            // Calibration stays completed until FinishCalipration; only then does collecting
            // resume.
            manager.FinishCalipration();
            WaitFor(CompassStatus.CollectingData, 270);
        }

        [Fact]
        public void MissingOrFailingSensorGivesNotSupportedOrError()
        {
            Compass.IsSupported = false;
            CompassManager unsupported = CreateManager();
            unsupported.Start();
            // With no compass, Start sets NotSupported at once and raises no update.
            Assert.Equal(CompassStatus.NotSupported, unsupported.CurrentStatus);
            Assert.Empty(updates);

            Compass.IsSupported = true;
            Compass.RefusesToStart = true;
            CompassManager failing = CreateManager();
            failing.Start();
            WaitFor(CompassStatus.Starting, 0);
            // A sensor that refuses to start still gives Starting first, then Error, both with
            // heading 0.
            WaitFor(CompassStatus.Error, 0);
        }
    }
}
