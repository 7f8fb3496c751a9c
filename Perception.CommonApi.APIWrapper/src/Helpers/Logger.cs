/*
 * Sends wrapper diagnostics to two places: warnings, problems and exceptions go to the native
 * Perception log through percLib32, while an optional per-call trace is appended to a text file in
 * the diagnostics folder. The static constructor decides once, from the command line, whether
 * tracing is on and picks an unused file name. LogAPICall then appends to that file under a lock.
 * InitializeCommonAPILogger separately starts the vendor LogManager when an
 * /enablecommonapilogging switch is present.
 */
using Hbm.Api.Common.Entities.Problems;
using Hbm.Api.Logging;
using Hbm.Api.Logging.Enums;
using Perception.Common;
using Perception.Win32;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace Perception.CommonApi.APIWrapper.Helpers
{
    static internal class Logger
    {
        private static bool m_bLogAllMessageCalls = false;
        private static string s_allCommonAPICallLog = String.Empty;

        private static object s_SingleFileAccessLock = new object();

        static Logger()
        {
            // Matches anywhere in the lower-cased full command line, so any argument containing
            // this text turns tracing on, with or without a prefix.
            m_bLogAllMessageCalls = Environment.CommandLine.ToLower().Contains("logallcommonapicalls");

            if(m_bLogAllMessageCalls)
            {
                // Tries CommonAPICalls_0.txt, then _1, _2 and so on until a name does not exist.
                // For example, with _0 and _1 present the trace goes to CommonAPICalls_2.txt.
                int i = 0;
                do
                {
                    s_allCommonAPICallLog = Path.Combine(Perception.Common.Folders.Diagnostics, String.Format("CommonAPICalls_{0}.txt", i));
                    i++;
                } while (File.Exists(s_allCommonAPICallLog));
            }
        }

        internal static void LogException(Exception ex)
        {
            string sLog = string.Format("Exception occured with message {0}. Callstack {1}", ex.Message, ex.StackTrace);

            // Reported as an assertion failure rather than a plain log entry, with the message and
            // stack trace joined into one string.
            Perception.Win32.percLib32.PERC_ASSERT_FAILURE_MSG(sLog);
        }

        internal static void LogMsg(string msg)
        {
            percLib32.PERC_LOG(msg, percLib32.PercLogCategory.PERC_LOG_CATEGORY_WARNING);
        }

        public static void InitializeCommonAPILogger()
        {
            bool bAll;
            // Vendor logging starts only when the switch is present: the :all form selects Trace
            // level, and any other form selects Error level.
            if(Logger.EnableCommonAPILogging(out bAll))
            {
                if(bAll)
                {
                    LogManager.Start(LoggingFramework.Log4NetLogger, LogLevel.Trace, "");
                }
                else
                {
                    LogManager.Start(LoggingFramework.Log4NetLogger, LogLevel.Error, "");
                }
            }
        }

        public static void LogProblems(List<Problem> problems)
        {
            if (problems.Count > 0)
            {
                // Frame 1 is the method that called LogProblems, and its name tags every entry
                // written below.
                string callingMethodName = new StackFrame(1, true).GetMethod().Name;
                foreach(Problem problem in problems)
                {
                    string sLog = "CommonAPI Problem reported: [from: " + callingMethodName + "] " + problem.BuildReadableString();
                    // Carriage returns and newlines become '|' so each problem stays on a single
                    // log line.
                    sLog = sLog.Replace('\r', '|').Replace('\n', '|');
                    Perception.Win32.percLib32.PERC_LOG(sLog, percLib32.PercLogCategory.PERC_LOG_CATEGORY_WARNING);
                }
            }
        }

        public static bool EnableCommonAPILogging(out bool allLevels)
        {
            string[] args = Environment.GetCommandLineArgs();
            allLevels = false;
            foreach (string arg in args)
            {
                if (arg.ToLower().Contains("/enablecommonapilogging"))
                {
                    // The first argument containing the switch decides the result. An exact
                    // case-insensitive '/enablecommonapilogging:all' sets allLevels. The bare
                    // switch or any other suffix returns true with allLevels left false.
                    if (0 == String.Compare(arg.ToLower(), "/enablecommonapilogging:all", true))
                    {
                        allLevels = true;
                    }

                    return true;
                }
            }

            return false;
        }
        public static void LogAPICall(string method, params object[] args)
        {
            if(!m_bLogAllMessageCalls) { return; }

            if(string.IsNullOrEmpty(s_allCommonAPICallLog))
            {
                return;
            }

            // The lock serializes writers so that lines from concurrent calls do not interleave.
            // The file is opened in append mode and closed again on every call.
            lock (s_SingleFileAccessLock)
            {
                // Failures while opening or writing are swallowed by the empty catch below, so a
                // locked or unwritable file does not reach the caller.
                try
                {
                    using (StreamWriter sw = new StreamWriter(s_allCommonAPICallLog, true))
                    {
                        DateTime now = DateTime.Now;
                        sw.Write($"{now:MM/dd/yyyTHH:mm:ss}.{now.Millisecond} - ");

                        sw.Write(method);
                        sw.Write(" ");
                        foreach (var arg in args)
                        {
                            // Each argument is followed by ';', and a null argument is written as
                            // the text null, e.g. ("a", null) gives "a;null;".
                            if (arg == null)
                            {
                                sw.Write("null");
                            }
                            else
                            {
                                sw.Write(arg.ToString());
                            }

                            sw.Write(";");
                        }

                        sw.WriteLine();
                    }
                }
                catch
                {

                }
            }
        }
    }
}
