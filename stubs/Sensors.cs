// Stand-in for the Windows Phone compass sensor (Microsoft.Devices.Sensors). The device's side is
// played by static calls: ReportReading, RequestCalibration, and the settings IsSupported and RefusesToStart.
using System;
using System.Collections.Generic;

namespace Microsoft.Devices.Sensors
{
    /// <summary>
    /// One reading of the compass.
    /// </summary>
    public struct CompassReading
    {
        /// <summary>
        /// The heading from true north, in degrees.
        /// </summary>
        public double TrueHeading { get; internal set; }
        /// <summary>
        /// The heading's accuracy, in degrees.
        /// </summary>
        public double HeadingAccuracy { get; internal set; }
    }

    /// <summary>
    /// Carries a sensor's reading.
    /// </summary>
    public class SensorReadingEventArgs<T> : EventArgs
    {
        /// <summary>
        /// The reading.
        /// </summary>
        public T SensorReading { get; internal set; }
    }

    /// <summary>
    /// Raised when the sensor asks for calibration.
    /// </summary>
    public class CalibrationEventArgs : EventArgs
    {
    }

    /// <summary>
    /// The phone's compass.
    /// </summary>
    public class Compass : IDisposable
    {
        private static readonly List<Compass> started = new List<Compass>();
        /// <summary>
        /// Whether the phone has a compass; true unless set.
        /// </summary>
        public static bool IsSupported { get; set; } = true;
        /// <summary>
        /// Device setting: whether the sensor refuses to start.
        /// </summary>
        public static bool RefusesToStart { get; set; }
        /// <summary>
        /// Reports one reading to every started compass, on the caller's thread.
        /// </summary>
        public static void ReportReading(double trueHeading, double headingAccuracy)
        {
            CompassReading reading = new CompassReading { TrueHeading = trueHeading, HeadingAccuracy = headingAccuracy };
            foreach (Compass compass in Started())
            {
                compass.IsDataValid = true;
                EventHandler<SensorReadingEventArgs<CompassReading>> handler = compass.CurrentValueChanged;
                if (handler != null)
                {
                    handler(compass, new SensorReadingEventArgs<CompassReading> { SensorReading = reading });
                }
            }
        }
        /// <summary>
        /// Makes every started compass ask for calibration.
        /// </summary>
        public static void RequestCalibration()
        {
            foreach (Compass compass in Started())
            {
                EventHandler<CalibrationEventArgs> handler = compass.Calibrate;
                if (handler != null)
                {
                    handler(compass, new CalibrationEventArgs());
                }
            }
        }
        private static Compass[] Started()
        {
            lock (started)
            {
                return started.ToArray();
            }
        }
        /// <summary>
        /// The time between readings that the app asks for.
        /// </summary>
        public TimeSpan TimeBetweenUpdates { get; set; }
        /// <summary>
        /// True once the started compass has had a reading.
        /// </summary>
        public bool IsDataValid { get; private set; }
        /// <summary>
        /// Raised with each reading.
        /// </summary>
        public event EventHandler<SensorReadingEventArgs<CompassReading>> CurrentValueChanged;
        /// <summary>
        /// Raised when the sensor asks for calibration.
        /// </summary>
        public event EventHandler<CalibrationEventArgs> Calibrate;
        /// <summary>
        /// Starts the sensor; throws InvalidOperationException when it refuses to start.
        /// </summary>
        public void Start()
        {
            if (RefusesToStart)
            {
                throw new InvalidOperationException("The compass could not be started.");
            }
            lock (started)
            {
                started.Add(this);
            }
        }
        /// <summary>
        /// Stops the sensor.
        /// </summary>
        public void Stop()
        {
            lock (started)
            {
                started.Remove(this);
            }
        }
        /// <summary>
        /// Releases the sensor; it gets no more readings.
        /// </summary>
        public void Dispose()
        {
            Stop();
        }
    }
}
