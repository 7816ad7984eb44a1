using System;
using System.Configuration;
using System.IO;
using System.Web;
using System.Text;

namespace StbVerwaltung.Message
{
    /// <summary>
    /// Enthält alle Message und Logger Methoden. Die Logger Unterscheidung (info, error, warning..) wird nicht verwendet!! 
    /// Prog98 & die Webseite loggen sowieso komplett alles mögliche.
    /// Eine Unterscheidung würde da nur Verwirrung stiften.
    /// Daher wird jedes Log mit INFO benannt.
    /// </summary>
    public static class Logger
    {
        /// <summary>
        /// Kennzeichnet die Art des Logs. Diese wird aber nicht unterschieden.
        /// Alle Log-Eingaben werden mit einer Art Log versehen. Dadurch sind alle EINGABEN/AUSGABEN und HTTP-Requests sichtbar.
        /// </summary>
        public enum eLoggingType
        {
            /// <summary>
            /// INFO is 0, so default(eLoggingType) is INFO; the order fixes the numeric values of
            /// the later members.
            /// </summary>
            INFO = 0,
            WARNING,
            ERROR,
            DEBUG,
            CHECK_FAILED,
            PROG_STEPINFO,
            PROG_INFO,
            NONE,
            CONSOLE_OUTPUT,
            VERSION_INFO
        };

        public enum eMethodeType { GET, POST, DELETE, PUT };

        private const string Sep = " : ";

        //Fester Dateiname
        private const string FixFileName = "STBVerwaltung";

        //Pfadname des Logs. (wird eine Subdirectory des DatenPfades sein. DatenPfades+FixPath)
        private const string FixPath = "\\STB_Verwaltung";

        //Loggen an/aus
        private static Boolean logging = true;

        //Ist Init aufgerufen worden
        private static Boolean first = true;

        //alter Dateiname
        private static String oldsDate = "";

        //Zeiten/Datum-Str
        private static String sTimeStamp;
        private static String sDate;

        //Pfad für Log-Dateien
        private static String path = "";

        //File
        private static StreamWriter logFile = null;

        /// <summary>
        /// Serializes access to the shared static writer and date state across request threads.
        /// </summary>
        private static object _lockLogObject = new object();

        #region log-request/-response
        /// <summary>
        /// Writes the method and URL as one line, then the body as a second line only when it is
        /// non-empty.
        /// </summary>
        public static void LogRequest(string urlPath, string json, eMethodeType eMethode, eLoggingType eLogging)
        {
            lock (_lockLogObject)
            {
                string str = eMethode + Sep + urlPath;

                if (json != null)
                {
                    if (json.Length > 0)
                    {
                        LogString(str, eLogging);

                        LogString(json, eLogging);
                    }
                    else
                    {
                        LogString(str, eLogging);
                    }
                }
                else
                {
                    LogString(str, eLogging);
                }
            }
        }

        public static void LogMessage(ResultMessage _message, eLoggingType loggingType)
        {
            lock (_lockLogObject)
            {
                LogString(_message.message, loggingType);
            }
        }

        public static void LogMessage(string message, eLoggingType loggingType)
        {
            lock (_lockLogObject)
            {
                LogString(message, loggingType);
            }
        }
        #endregion

        //Log Zeit im UTC mit dem der Task einstieg in den log eikprogrammiert wurde.
        public static String DateTimeString
        {
            // Round-trip UTC format with seven fractional digits, e.g.
            // 2024-03-05T14:07:09.1234567Z.
            get { return DateTime.UtcNow.ToString(@"yyyy'-'MM'-'dd'T'HH':'mm':'ss.fffffffZ"); }
        }

        //Funktion zum Loggen, siehe init fuer Erstellung des Logfiles
        public static void LogString(String msg, eLoggingType loggingType)
        {
            //Per automatik wird sollte Init gecallt werden, wenn nicht schon initialisiert ist.
            if (first)
            {
                // Init runs lazily on the first call. LogString is public and holds no lock
                // itself, so only the LogRequest and LogMessage paths are serialized.
                Init();
            }

            if (logging)
            {
                SetTimeStampStrings();
                SetLogFile(); //Prüft ob das Datum sich geaendert hat

                if (logFile != null)
                {
                    //Das es nur ein Log gibt wird die Art/unterschied der einzelnen Logs nur im String eintragen 
                    //statt wie bis her im LogFileNamen.
                    string logType = System.Enum.GetName(typeof(eLoggingType), loggingType);

                    string line = DateTimeString + @"	" + logType +@":	" + msg;
                    try
                    {
                        logFile.WriteLine(line); // write to file
                        logFile.Flush();
                    }
                    catch (Exception)
                    {
                        //exception
                    }
                }
            }
        }

        //Init Funktion muss aufgerufen werden bevor geloggt werden kann.
        private static void Init()
        {
            // A missing "log" setting converts to false, which turns logging off.
            logging = Convert.ToBoolean(ConfigurationManager.AppSettings["log"]);//->App.Config
            first = false;
            if (logging)
            {
                path = GetLogPath();
            }
        }

        //Neue Logdatei bei Datumswechsel
        private static void SetLogFile()
        {
            // Runs on the first call (oldsDate starts empty) and whenever the local date changes,
            // so one file exists per local day.
            if (oldsDate != sDate)
            {
                CloseLogFile();
                // Prunes old logs before opening today's file.
                DeleteLogFiles(7);

                // E.g. "STBVerwaltung-2024-03-05.log" inside the log directory.
                OpenLogFile(Path.Combine(path, FixFileName + "-" + sDate + ".log"));
                oldsDate = sDate;
            }
        }

        //Opent das LogFile
        private static void OpenLogFile(string filePathName)
        {
            // append is true, so reopening the same day's file (e.g. after a restart) keeps its
            // earlier entries; the encoding is UTF-16.
            logFile = new StreamWriter(filePathName, true, Encoding.Unicode);
            logFile.AutoFlush = true;
        }

        //Gibt den Verzeichnispfad des Projektes als Base wieder.
        private static string GetLogPath()
        {
            // Needs a live HttpContext, so the first log call must happen inside a request; the
            // path is the site root plus the logDirectory setting.
            string _path = HttpContext.Current.Server.MapPath(@"/") + ConfigurationManager.AppSettings["logDirectory"].ToString();
            if (!Directory.Exists(_path))
            {
                Directory.CreateDirectory(_path);
            }

            return _path;
        }

        //Aktuelle Zeit auf Strings mappen.
        private static void SetTimeStampStrings()
        {
            DateTime now = DateTime.Now;
            sTimeStamp = now.ToString("yyyy-MM-dd HH:mm:ss,fff");
            sDate = now.ToString("yyyy-MM-dd");
        }

        //Schliest die Logdatei
        private static void CloseLogFile()
        {
            if (logFile != null)
            {
                logFile.Close();
                logFile.Dispose();
                logFile = null;
            }
        }

        /// <summary>
        /// Deletes the log files.
        /// </summary>
        /// <param name="iTage"></param>
        public static void DeleteLogFiles(int iTage)
        {
            try
            {
                DirectoryInfo di = new DirectoryInfo(path);
                if (Directory.Exists(path))
                {
                    foreach (FileInfo file in di.GetFiles("*.log"))
                    {
                        DateTime lastWrite = file.LastWriteTime;
                        // Convert.ToInt32 rounds the age, so with 7 a file 6.5 days old counts as
                        // 7 and is deleted.
                        int iDifference = Convert.ToInt32((DateTime.Now - lastWrite).TotalDays);
                        // Today's file is only a few hours old when this runs, so it rounds to 0
                        // days and is never removed.
                        if (iDifference >= iTage)
                        {
                            file.Delete();
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
