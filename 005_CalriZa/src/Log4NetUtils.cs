/*
 * Configures log4net once with a single colored console appender. Each line is a bracketed
 * timestamp with milliseconds followed by the message. Levels are not printed and show only as
 * colors, from green for Debug to red for Error and Fatal. Only the first successful call
 * configures anything; later calls return at once.
 */
using System;
using log4net.Layout;
using log4net.Appender;
using log4net.Core;
using log4net.Config;

namespace CalriZa
{
    public class Log4NetUtils
    {
        /// <summary>
        /// Lock object guarding m_appenderConfigured, so concurrent callers cannot add the appender
        /// twice.
        /// </summary>
        private static Object m_syncObject = new object();
        private static Boolean m_appenderConfigured = false;
        
        public static void InstallConsoleAppender()
        {
            lock (m_syncObject)
            {
                if (m_appenderConfigured) return;
                ColoredConsoleAppender appender = new ColoredConsoleAppender();
                PatternLayout layout = new PatternLayout("[%date{yyyy-MM-dd HH:mm:ss.fff}] %message%n");
                
                appender.Layout = layout;
                appender.AddMapping(new ColoredConsoleAppender.LevelColors()
                {
                    Level = Level.Debug,
                    ForeColor = ColoredConsoleAppender.Colors.Green
                });
                appender.AddMapping(new ColoredConsoleAppender.LevelColors()
                {
                    Level = Level.Info,
                    ForeColor = ColoredConsoleAppender.Colors.White
                });
                appender.AddMapping(new ColoredConsoleAppender.LevelColors()
                {
                    Level = Level.Warn,
                    ForeColor = ColoredConsoleAppender.Colors.Yellow
                }); 
                appender.AddMapping(new ColoredConsoleAppender.LevelColors()
                {
                    Level = Level.Error,
                    ForeColor = ColoredConsoleAppender.Colors.Red
                });
                appender.AddMapping(new ColoredConsoleAppender.LevelColors()
                {
                    Level = Level.Fatal,
                    ForeColor = ColoredConsoleAppender.Colors.Red
                });
                
                // BasicConfigurator attaches the appender to the root logger. The flag is set only
                // after this succeeds, so an exception here lets a later call try again.
                BasicConfigurator.Configure(appender);
                m_appenderConfigured = true;
            }
        }

    }
}
