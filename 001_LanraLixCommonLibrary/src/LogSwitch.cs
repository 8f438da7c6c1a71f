namespace LanraLix.CommonLibrary
{
	/// <summary>
	/// 日志管理类,用来跟踪系统程序运行的信息.有5种信息级别
    /// <code>
    /// enum TraceLevel {
    ///     Off,
    ///     Error,
    ///     Warning,
    ///     Info,
    ///     Verbose
    /// }
    /// </code>
	/// </summary>
    public abstract class LogSwitch
    {
        /// <summary>
        /// One shared switch named "OpenActivity.Log". Its level can come from the switches section
        /// of the application configuration.
        /// </summary>
        private static System.Diagnostics.TraceSwitch mTraceSwitch = new System.Diagnostics.TraceSwitch("OpenActivity.Log", "OpenActivity component");

        /// <summary>
        ///  全局日志类,显示程序的运行状态,调试会是很有用.
        /// </summary>
        public static System.Diagnostics.TraceSwitch TraceSwitch
        {
            get { return mTraceSwitch; }
        }

        /// <summary>
        /// 设置日志的级别.
        /// </summary>
        public static System.Diagnostics.TraceLevel Level
        {
            get { return mTraceSwitch.Level; }
            // Setting the level changes tracing for every user of this shared switch at run time.
            set { mTraceSwitch.Level = value; }
        }
        /// <summary>
        /// 设置跟踪错误信息.
        /// </summary>
        public static bool TraceError
        {
            // Each flag is true when the level is at or above its own level. For example, level
            // Warning gives TraceError and TraceWarning true but TraceInfo false.
            get { return mTraceSwitch.TraceError; }
        }
        /// <summary>
        /// 设置跟踪警告信息.
        /// </summary>
        public static bool TraceWarning
        {
            get { return mTraceSwitch.TraceWarning; }
        }
        /// <summary>
        /// 设置跟踪通知信息.
        /// </summary>
        public static bool TraceInfo
        {
            get { return mTraceSwitch.TraceInfo; }
        }
        /// <summary>
        /// 设置跟踪关注信息.
        /// </summary>
        public static bool TraceVerbose
        {
            get { return mTraceSwitch.TraceVerbose; }
        }
    }
}
