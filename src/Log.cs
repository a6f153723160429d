namespace Bravevia.Laser.CommonControls
{/// <summary>
    /// 日志类
    /// </summary>
    public static class Log
    {
        /// <summary>
        ///  定义WriteLog委托
        /// </summary>
        /// <param name="flag">日志标志 Information,Warning,Error,Inner</param>
        /// <param name="content">安全日志内容</param>
        /// <param name="source">来源</param>
        public delegate void LogHandle(string flag, string content, string source = null);

        /// <summary>
        /// 存储主机传递来的日志委托
        /// </summary>
        public static LogHandle LocalLog;

        /// <summary>
        /// 写入日志
        /// </summary>
        /// <param name="flag">日志标志 Information,Warning,Error,Inner</param>
        /// <param name="content">安全日志内容</param>
        /// <param name="source">来源</param>
        public static void WriteLog(string flag, string content, string source = null)
        {
            // Without a handler from SetLog the message is dropped. Nothing is buffered for a
            // handler set later.
            if (LocalLog != null)
                LocalLog(flag, content, source);
        }

        /// <summary>
        /// 设置日志委托
        /// </summary>
        /// <param name="logHandle"></param>
        public static void SetLog(LogHandle logHandle)
        {
            // Replaces any earlier handler; passing null turns logging off.
            LocalLog = logHandle;
        }

        /// <summary>
        /// 内部日志
        /// </summary>
        /// <param name="content">安全日志内容</param>
        /// <param name="source">来源</param>
        public static void Inner(string content, string source = null)
        {
            // The helpers pass fixed flag strings: "Inner", "Information", "Error" and "Warning".
            // These match the values WriteLog documents for its flag.
            if (LocalLog != null)
                LocalLog("Inner", content, source);
        }

        /// <summary>
        /// 信息日志 
        /// 用于记录常规性操作的运行时信息
        /// </summary>
        /// <param name="content">安全日志内容</param>
        /// <param name="source">来源</param>
        public static void Information(string content, string source = null)
        {
            if (LocalLog != null)
                LocalLog("Information", content, source);
        }

        /// <summary>
        /// 错误日志
        /// 记录运行时出现的错误信息
        /// </summary>
        /// <param name="content">安全日志内容</param>
        /// <param name="source">来源</param>
        public static void Error(string content, string source = null)
        {
            if (LocalLog != null)
                LocalLog("Error", content, source);
        }

        /// <summary>
        /// 警告日志
        /// 用于记录隐藏的错误
        /// </summary>
        /// <param name="content">安全日志内容</param>
        /// <param name="source">来源</param>
        public static void Warning(string content, string source = null)
        {
            if (LocalLog != null)
                LocalLog("Warning", content, source);
        }
    }
}
