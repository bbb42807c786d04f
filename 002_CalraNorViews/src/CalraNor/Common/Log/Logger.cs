using System;
using System.Text;
using CalraNor.Common.Log.Eargs;
using CalraNor.Common.Utils;
using log4net;
using log4net.Appender;
using log4net.Config;
using log4net.Layout;
using log4net.Repository;

namespace CalraNor.Common.Log
{
    /// <summary>
    /// 日志：通过 log4net 写日志，并对每条日志触发 OnLogMessageEvent（Key 为级别）。
    /// 程序配置文件中有 log4net 节时按其配置，否则写入 Logs/CalraNor.log（按天滚动）。
    /// </summary>
    public class Logger
    {
        private const string LEVEL_ERROR = "Error";
        private const string LEVEL_WARN = "Warn";
        private const string LEVEL_DEBUG = "Debug";

        private const string LOG_FILE = "Logs/CalraNor.log";

        private static readonly Logger instance = new Logger();

        public static Logger Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// 每写一条日志触发一次，可能来自任意线程
        /// </summary>
        public event EventHandler<EargsLogMessage> OnLogMessageEvent;

        private readonly ILog log;

        private Logger()
        {
            ILoggerRepository repository = LogManager.GetRepository(typeof(Logger).Assembly);
            if (System.Configuration.ConfigurationManager.GetSection("log4net") != null)
            {
                XmlConfigurator.Configure(repository);
            }
            if (!repository.Configured)
            {
                RollingFileAppender appender = new RollingFileAppender
                {
                    File = LOG_FILE,
                    AppendToFile = true,
                    RollingStyle = RollingFileAppender.RollingMode.Date,
                    DatePattern = "yyyyMMdd",
                    Encoding = Encoding.UTF8,
                    Layout = new PatternLayout("%date [%thread] %-5level - %message%newline")
                };
                appender.ActivateOptions();
                BasicConfigurator.Configure(repository, appender);
            }
            log = LogManager.GetLogger(typeof(Logger));
        }

        /// <summary>
        /// 错误日志
        /// </summary>
        /// <param name="key">来源，可为 null</param>
        /// <param name="message">内容</param>
        public static void LogError(string key, string message)
        {
            instance.Write(LEVEL_ERROR, key, message);
        }

        /// <summary>
        /// 警告日志
        /// </summary>
        /// <param name="key">来源，可为 null</param>
        /// <param name="message">内容</param>
        public static void LogWarn(string key, string message)
        {
            instance.Write(LEVEL_WARN, key, message);
        }

        /// <summary>
        /// 调试日志
        /// </summary>
        /// <param name="key">来源，可为 null</param>
        /// <param name="message">内容</param>
        public static void LogDebug(string key, string message)
        {
            instance.Write(LEVEL_DEBUG, key, message);
        }

        private void Write(string level, string key, string message)
        {
            string text = Util.IsNull(key) ? message : key + " : " + message;
            switch (level)
            {
                case LEVEL_ERROR:
                    log.Error(text);
                    break;
                case LEVEL_WARN:
                    log.Warn(text);
                    break;
                default:
                    log.Debug(text);
                    break;
            }
            EventHandlerTrigger.TriggerEvent(OnLogMessageEvent, this, new EargsLogMessage(level, text));
        }
    }
}
