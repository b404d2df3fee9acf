using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using Microsoft.Devices.Sensors;
using Microsoft.Xna.Framework;
using Point = System.Windows.Point;
namespace CompassLibrary
{
    /// <summary>
    /// 指南針控制器，負責處理感應器、資料讀取、資料處理等動作
    /// 
    /// The compass manager. Handle sensor(sensor calibration, sensor process), data process(. ex:noise filter)
    /// </summary>
    public class CompassManager
    {
        /// <summary>
        /// 指南針現在狀態
        /// 
        /// The current compass status
        /// </summary>
        public CompassStatus CurrentStatus { get; private set; }
        /// <summary>
        /// 指南針方向度數
        /// 
        /// Current Heading
        /// </summary>
        public double Heading { get; private set; }
        /// <summary>
        /// 讀數的誤差
        /// 
        /// Heading accuracy
        /// 
        /// </summary>
        public double HeadingAccuracy { get; private set; }
        /// <summary>
        /// 最多平均資料數
        /// 
        /// The AverageVa max value
        /// </summary>
        private const int AverageValuesMax = 3;
        /// <summary>
        /// 指南針物件感應器
        /// 
        /// Compass instance
        /// </summary>
        private Compass compass;
        /// <summary>
        /// 檢查方向資料的計時器
        /// 
        /// Timer to check current data
        /// </summary>
        private DispatcherTimer timer;
        /// <summary>
        /// 之前方向
        /// 
        /// previous Headings
        /// </summary>
        private List<Point> previousHeadings = new List<Point>();
        /// <summary>
        /// 之前方向的index
        /// 
        /// Index of prevvious heading
        /// </summary>
        private int previousHeadingsIndex;
        /// <summary>
        /// Smoothed heading in degrees and the last reading's accuracy, written by the sensor
        /// callback and published by the timer tick, so the status event fires at the timer's pace.
        /// </summary>
        private double nextHeading;
        private double nextHeadingAccuracy;
        /// <summary>
        /// 讀取的資料是否有效
        /// 
        /// Is reading data valid
        /// </summary>
        private bool isDataValid;
        /// <summary>
        /// 判斷是否正在偵測讀數校正
        /// 
        /// If the heading sensor is calibrating
        /// </summary>
        private bool calibrating;
        /// <summary>
        /// 初始建立指南針
        /// 
        /// Initialize compass manager
        /// </summary>
        public CompassManager()
        {
            // CurrentStatus starts at the enum's first value (NotSupported), so this first call
            // differs and raises the event; a handler subscribed later will not see it.
            UpdateCompassStatus(CompassStatus.Stopped, 0);
            if (!Compass.IsSupported)
            {                               // 如果裝置不支援 // check if heading sensor supported
                UpdateCompassStatus(CompassStatus.NotSupported, 0);
                // The timer stays null on an unsupported device, so Start must keep its own
                // IsSupported check before it touches the timer.
                return;
            }
            timer = new DispatcherTimer();
            timer.Interval = TimeSpan.FromMilliseconds(30);     // 設定每0.03秒偵測並更新 // set checking period to 0.03s
            timer.Tick += timer_Tick;
        }
        /// <summary>
        /// 開始指南針的讀數並顯示方向
        /// 
        /// Start compass heading reading and show heading direction
        /// </summary>
        public void Start()
        {
            if (!Compass.IsSupported)
            {
                return;
            }
            if (compass != null)
            {
                // A non-null compass means a session is already running; a second Start would
                // otherwise attach the handlers twice.
                return;
            }
            compass = new Compass();
            // The sensor is asked for updates every 20 ms while the timer publishes every 30 ms,
            // so some readings are folded into the average without being reported on their own.
            compass.TimeBetweenUpdates = TimeSpan.FromMilliseconds(20);
            compass.CurrentValueChanged += compass_CurrentValueChanged;
            compass.Calibrate += compass_Calibrate;
            try
            {
                UpdateCompassStatus(CompassStatus.Starting, 0);
                compass.Start();
                timer.Start();
            }
            catch (InvalidOperationException)
            {
                // The compass is left non-null after a failed start, so later Start calls return
                // early until Stop clears it.
                UpdateCompassStatus(CompassStatus.Error, 0);
            }
        }
        /// <summary>
        /// 停止指南針的讀數並停止顯示方向
        /// 
        /// Stop compass heading reading and stop showing heading direction
        /// </summary>
        public void Stop()
        {
            if (compass == null)
            {
                return;
            }
            compass.CurrentValueChanged -= compass_CurrentValueChanged;
            compass.Calibrate -= compass_Calibrate;
            compass.Stop();
            compass.Dispose();
            timer.Stop();
            UpdateCompassStatus(CompassStatus.Stopped, 0);
            // The sensor is released, and clearing the field lets the next Start build a fresh one.
            // The averaging history and the calibrating flag are kept across a restart.
            compass = null;
        }
        /// <summary>
        /// 結束感應器校正的動作
        /// 
        /// Terminate heading sensor calibration action
        /// </summary>
        public void FinishCalipration()
        {
            // Only this call clears the flag; until then every tick reports Calibrating or
            // CalibrationCompleted, whatever the data validity.
            calibrating = false;
        }

        // 讀值變化時會發生(第一筆讀值也會發生) 
        /// <summary>
        /// 方向值更新時觸發，對於方向進行平均及座標轉換的處理
        /// 
        /// 平均方向是為了平滑方向資料的變化; 轉換座標是為了讓時鐘型的資料轉換為圓周上座標的的資料，在用來表示差的部分才不會受到0-360度(圓周最大半徑)轉換的影響
        /// 
        /// Fire when heading value changed. Average the heading and exchange degrees to XY value.
        /// 
        /// Average value is to smooth the changed data. Exchange value is to  let heading data from clock style to circle style, when calulating difference between 
        /// two of data, clock style be easier to be affected by different of 0-360 degrees(max-min)
        /// </summary>
        /// <param name="sender">compass物件</param>
        /// <param name="e">Heading資料的資訊</param>
        private void compass_CurrentValueChanged(object sender, SensorReadingEventArgs<CompassReading> e)
        {
            isDataValid = ((Compass)sender).IsDataValid;
            // Both casts to float make MathHelper's float overloads usable; they cost some
            // precision. A heading of 90 becomes 270 here.
            double reverseHeading = 360 - (float)e.SensorReading.TrueHeading;       // 因為指南針默認會逆時針方向，這裡要取反 // make the clock more clock
            double clockHeadingRadians = MathHelper.ToRadians((float)reverseHeading);       // 度數轉換成弧度 // degrees to radians
            // A unit vector lets 359 and 1 degree average near 0 instead of near 180, as plain
            // degree values would.
            Point headingPoint = new Point(Math.Cos(clockHeadingRadians), Math.Sin(clockHeadingRadians));       // 轉換成圓周座標 // to circle coordinates
            double sumOfX = 0;
            double sumOfY = 0;          // 方向的加總 // accumulate heading
            // The new reading is added to the stored averages, not to past raw readings, so each
            // result also feeds back into later ones.
            foreach (Point previousHeading in previousHeadings.Concat(new Point[] { headingPoint }))       // 對之前方向+現在方向作用迴圈 // for loop on accumulated heading
            {
                sumOfX += previousHeading.X;
                sumOfY += previousHeading.Y;        // 方向加總 // heading accumulation
            }
            // When the X sum is exactly 0 this reading is dropped altogether and nextHeading keeps
            // its old value.
            if (sumOfX != 0)
            {
                // Atan covers only -90 to 90 degrees; adding pi for a negative X puts the angle in
                // the left half, and 2 pi for a negative Y in the right half, so the result runs
                // from 0 to 360 degrees.
                double averageAngle = Math.Atan(sumOfY / sumOfX) + (sumOfX < 0 ? Math.PI : sumOfY < 0 ? 2 * Math.PI : 0);   // 如果*x方向*目前方向為負數需加上pi，以免方向朝右 // average the direction. If the direction is negative, add pi so that it won't 
                // turn right accidentally
                Point averageHeadingPoint = new Point(Math.Cos(averageAngle), Math.Sin(averageAngle));  // 取得平均方向 // compute the average headings
                // averageing several previous headings
                // even out fluctuating readings for a smoother display

                if (previousHeadings.Count < AverageValuesMax)              // 如果record紀錄小於設定最大紀錄筆數   // if the recording count doesn't reach max record points
                {
                    previousHeadings.Add(averageHeadingPoint);              // 放進list // push to list
                }
                else
                {
                    // Once the list is full, the index walks 0, 1, 2, 0 ... overwriting the oldest
                    // slot. The index keeps counting up and only the modulo keeps it in range.
                    previousHeadings[previousHeadingsIndex++ % AverageValuesMax] = averageHeadingPoint;     // 用覆蓋方式紀錄 // replace elements in list with circle queue method
                }
                double headingInDegrees = MathHelper.ToDegrees((float)averageAngle);             // 轉換回度數       // Convert the average angle back to degrees
                // The 3 degree dead band is measured around the circle, so 359 to 1 is a move of 2.
                if (Math.Min(Math.Abs(headingInDegrees - nextHeading), 360 - Math.Abs(headingInDegrees - nextHeading)) > 3)                                // 如果與目前方向差異大於三才更新方向 // update the heading only when heading change is greater than 3 degree (Reduce the flicker and increase the smoothness of pointer display)
                {
                    nextHeading = headingInDegrees;
                }
            }
            // The absolute value lets the <= 10 check in the timer treat a negative accuracy by
            // its size.
            nextHeadingAccuracy = Math.Abs(e.SensorReading.HeadingAccuracy);  // 方向有多正確 // check how correct the direction is
        }
        /// <summary>
        /// 偵測現在指南針當下的結果，讀值結果的資料並且通知
        /// 
        /// Check current result of compass. Read result data and notice result. 
        /// 
        /// </summary>
        /// <param name="sender">DispatcherTimer物件</param>
        /// <param name="e">EventArgs</param>
        private void timer_Tick(object sender, EventArgs e)
        {
            HeadingAccuracy = nextHeadingAccuracy;
            if (calibrating)                                            // 如果正在校正 // if calibrating
            {
                // Accuracy of 10 or less counts as done. Completion is only reported;
                // FinishCalipration still has to be called to leave calibration mode.
                if (HeadingAccuracy <= 10)                              // 如果現在資料比較準確則完成校正，否則發出校正的通知 // check compass heading to see if calibration is completed, if not, continue calibrating
                {
                    UpdateCompassStatus(CompassStatus.CalibrationCompleted, nextHeading);
                }
                else
                {
                    UpdateCompassStatus(CompassStatus.Calibrating, nextHeading);
                }
            }
            else if (isDataValid)                                        // 如果讀取的資料為有效，則正在讀取方向的資訊 // if the compass data is valid, start collecting heading data
            {
                // When the data is invalid and no calibration is running, nothing is raised and
                // the last status stays in place.
                UpdateCompassStatus(CompassStatus.CollectingData, nextHeading);
            }
        }
        /// <summary>
        /// 當感應器在請求校正時發生
        /// 
        /// Fire when compass calibration is requested
        /// </summary>
        /// <param name="sender">compass物件</param>
        /// <param name="e">校正過程的資訊</param>
        private void compass_Calibrate(object sender, CalibrationEventArgs e)
        {
            // The sensor calls this on its own thread, so the flag and the status are handed to the
            // UI thread, where the timer ticks; the next tick replaces it with Calibrating or
            // CalibrationCompleted.
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                calibrating = true;
                UpdateCompassStatus(CompassStatus.RequiresCalibration, nextHeading);
            });
        }
        /// <summary>
        /// 當指南針狀態或方向度數發生更新時發生
        /// 
        /// Fire when compass status or compass heading is updated
        /// 
        /// </summary>
        /// <param name="newStatus">現在狀態</param>
        /// <param name="newHeading">方向度數</param>
        private void UpdateCompassStatus(CompassStatus newStatus, double newHeading)
        {
            // Identical status and heading are filtered out, so the 30 ms timer only raises the
            // event when something changed.
            if (newStatus != this.CurrentStatus || newHeading != this.Heading)
            {                                                    // 如果有變化 // if status change or heading changed
                this.CurrentStatus = newStatus;
                this.Heading = newHeading;
                this.OnCompassStatusUpdated(newStatus, newHeading);     // 真正通知狀態與方向的更新 // fire updating event
            }
        }
        /// <summary>
        /// 當指南針狀態或方向度數發生更新時發生
        /// 
        /// Fire when compass status or compass heading is updated
        /// 
        /// </summary>
        /// <param name="status">現在狀態</param>
        /// <param name="heading">方向度數</param>
        private void OnCompassStatusUpdated(CompassStatus status, double heading)
        {
            // Copying to a local means a handler removed between the null check and the call
            // cannot lead to a null invocation.
            var handler = CompassStatusUpdated;
            if (handler != null)
            {
                handler(this, new CompassStatusUpdatedEventArgs() { CompassStatus = status, Heading = heading });
            }
        }
        /// <summary>
        /// 指南針狀態或方向度數發生更新時的通知
        /// 
        /// Event fire when the compass status or heading updated
        /// 
        /// </summary>
        public event EventHandler<CompassStatusUpdatedEventArgs> CompassStatusUpdated;
    }
    public class CompassStatusUpdatedEventArgs : EventArgs
    {
        /// <summary>
        /// Compass status(Error, NotSupported, Stopped...ex)
        /// </summary>
        public CompassStatus CompassStatus { get; set; }
        /// <summary>
        /// Compass Heading
        /// </summary>
        public double Heading { get; set; }
    }
}
