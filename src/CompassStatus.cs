namespace CompassLibrary
{
    /// <summary>
    /// 感應器的現在狀態，有不支援、校正、校正完成、開始、錯誤、正在收集數據、停止等
    /// 
    /// The compass status, with NotSupported, RequiresCalibration, Calibrating, CalibrationCompleted, Starting, Error, CollectingData, Stopped
    /// 
    /// </summary>
    public enum CompassStatus
    {
        /// <summary>
        /// 不支援
        /// 
        /// Not Supported
        /// </summary>
        NotSupported,
        /// <summary>
        /// 需要校正
        /// 
        /// Requires Calibration
        /// </summary>
        RequiresCalibration,
        /// <summary>
        /// 正在校正
        /// 
        /// Calibrating
        /// </summary>
        Calibrating,
        /// <summary>
        /// 已完成校正
        /// 
        /// Calibration Completed
        /// </summary>
        CalibrationCompleted,
        /// <summary>
        /// 開始使用感應器
        /// 
        /// Starting
        /// </summary>
        Starting,
        /// <summary>
        /// 錯誤
        /// 
        /// Error
        /// </summary>
        Error,
        /// <summary>
        /// 讀取資料並顯示文字以及方向
        /// 
        /// Collecting Data
        /// </summary>
        CollectingData,
        /// <summary>
        /// 已停止
        /// 
        /// Stopped
        /// </summary>
        Stopped,
    }
}
