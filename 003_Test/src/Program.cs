/*
 * Builds an OT2 program as a list of text lines, either from Base64 text or from a file, and sends
 * it with device and timezone settings to a device through ControlGroup. Main checks that there
 * are exactly six arguments, then calls readOt2File, then sendOt2File. That order matters because
 * sendOt2File reads the static ot2Filename and ot2StringList that readOt2File fills. The result is
 * printed as a marker line: +++0+++ for success, +++3+++ for an error, and +++1+++ or +++2+++ for
 * a wrong argument count.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using StbVerwaltung.DatenJson;
using StbVerwaltung.DatenStb;
using StbVerwaltung.Message;
using StbVerwaltung.Network;

namespace Test
{
    class Program
    {
        /// <summary>
        /// Set by readOt2File from its path argument, then copied into the control info's Filename.
        /// </summary>
        private static string ot2Filename = "";
        private static string serialNo = "";
        private static string ipAdress = "localhost";
        /// <summary>
        /// Holds the program lines that SendProgram receives; it stays null until readOt2File runs.
        /// </summary>
        static List<string> ot2StringList;
        public static void Main(string[] args)
        {
            Console.WriteLine("--------------------------------------------------");
            Console.WriteLine("Starting ot2 transfer...");
            Console.WriteLine("--------------------------------------------------");
            Console.WriteLine("");
            Console.WriteLine("--------------------------------------------------");
            Console.WriteLine("Read ot2 file...");
            Console.WriteLine("--------------------------------------------------");
            // Seven or more arguments are taken to mean a file name containing spaces was split
            // apart. Both argument-error branches wait for Enter before returning.
            if (args.Length >= 7)
            {
                Console.WriteLine("");
                Console.WriteLine("--------------------------------------------------");
                Console.WriteLine("Wrong params!");
                Console.WriteLine("Filename of ot2 File includes to many whitespaces");
                Console.WriteLine("--------------------------------------------------");
                Console.WriteLine("+++1+++");
                Console.ReadLine();
                return;
            }
            else if(args.Length != 6)
            {
                Console.WriteLine("");
                Console.WriteLine("--------------------------------------------------");
                Console.WriteLine("Wrong params!");
                Console.WriteLine("Use params like: \not2Filename, ot2Content,serialNumber"); 
                Console.WriteLine("--------------------------------------------------");
                Console.WriteLine("+++2+++");
                Console.ReadLine();
                return;
            }           
            // Mapping: args[0] path, args[1] Base64 content, args[2] serial number, args[3..5]
            // longitude, latitude and zone id. args[1] also goes to sendOt2File, so Ot2Content
            // receives the raw Base64 text, while ot2StringList holds the decoded lines.
            readOt2File(args[0], args[1], args[2]);
            var errorMessage = sendOt2File(args[2], args[3], args[4], args[5], args[1]);

            // An empty result means success, so printing errorMessage here only prints a blank
            // line.
            if (string.IsNullOrEmpty(errorMessage))
            {
                Console.WriteLine("");
                Console.WriteLine("--------------------------------------------------");
                Console.WriteLine("Transfer ot2 file to device...");
                Console.WriteLine(errorMessage);
                Console.WriteLine("--------------------------------------------------");
                Console.WriteLine("+++0+++");
            }
            else
            {
                Console.WriteLine("");
                Console.WriteLine("--------------------------------------------------");
                Console.WriteLine("Error");
                Console.WriteLine(errorMessage);
                Console.WriteLine("--------------------------------------------------");
                Console.WriteLine("+++3+++");
            }
        }

        /// <summary>
        /// Returns the text of the first error or warning message found, or "" otherwise.
        /// </summary>
        public static string sendOt2File(string serialNumber, string longitude, string latitude, string zoneId, string content)
        {

            // global message list
            List<ResultObj> globalMessageList = new List<ResultObj>();

            // Define device parameters such as ip-address, serial number and ot2 data
            List<Group> lastGroups = new List<Group>();
            Group group = new Group();
            group.device = true;
            group.name = "defaultDevice";
            group.deviceData = new Stb();
            group.deviceData.IpAdress = ipAdress;
            group.deviceData.SerialNumber = serialNumber;
            group.deviceData.obeliskControlInfo = new JObeliskControlInfo();
            group.deviceData.obeliskControlInfo.Filename = ot2Filename;
            group.deviceData.obeliskControlInfo.Ot2Content = content;

            // If any one of the three values is null or empty, all three fall back to defaults.
            // For example, "8.5", "", "X" gives 13.0, 52.0 and Europe/Berlin.
            if (String.IsNullOrEmpty(longitude) || String.IsNullOrEmpty(latitude) || String.IsNullOrEmpty(zoneId))
            {
                group.deviceData.timezoneConfiguration = new StbVerwaltung.Data.DatenStb.TimezoneConfiguration();
                group.deviceData.timezoneConfiguration.longitude = 13.0;
                group.deviceData.timezoneConfiguration.latitude = 52.0;
                group.deviceData.timezoneConfiguration.zoneId = "Europe/Berlin";
            } else
            {
                group.deviceData.timezoneConfiguration = new StbVerwaltung.Data.DatenStb.TimezoneConfiguration();
                // The coordinates are read with a dot as decimal separator whatever the culture.
                // Double.Parse throws FormatException on text it cannot parse. That exception is
                // not caught here.
                group.deviceData.timezoneConfiguration.longitude = Double.Parse(longitude, CultureInfo.InvariantCulture);
                group.deviceData.timezoneConfiguration.latitude = Double.Parse(latitude, CultureInfo.InvariantCulture);
                group.deviceData.timezoneConfiguration.zoneId = zoneId;
            }
            lastGroups.Add(group);


            // Send command to send group file
            Thread.Sleep(1000);
            // The ControlGroup gets a list holding exactly one group, and the lines come from the
            // static list filled earlier.
            ControlGroup cg = new ControlGroup(lastGroups);
            List<ResultObj> gmsgList = cg.SendProgram(ot2StringList);
            // A ResultObj that is neither Error nor Warning prints its messages and ends the
            // method with "". An Error or Warning ResultObj with no matching inner message lets
            // the loop move on. An empty result list returns "".
            foreach (ResultObj resMsg in gmsgList)
            {
                if(resMsg.globalMsgType == MType.Error || resMsg.globalMsgType == MType.Warning)
                {
                    foreach (ResultMessage msg in resMsg.messages)
                    {
                        if (msg.messageType == MType.Error || msg.messageType == MType.Warning)
                        {
                            return msg.message;
                        }
                    }
                }
                else
                {
                    foreach (ResultMessage msg in resMsg.messages)
                    {
                        Console.WriteLine(resMsg.globalMsgType + " | " + msg.message);
                    }
                    return "";
                }
            }

            return "";
        }

        /// <summary>
        /// The defaults apply only when the method is called without arguments; Main always passes
        /// all three.
        /// </summary>
        public static void readOt2File(string path = "test.OT2", string content = null, string serialNo = "ETHE0500001117")
        {
            Program.ot2Filename = path;
            Program.ot2StringList = new List<string>();

            // Main passes args[1], and command-line arguments are never null, so a call from Main
            // always takes this branch.
            if (content != null)
            {              
                Console.WriteLine("");
                Console.WriteLine("--------------------------------------------------");
                Console.WriteLine("Coverting ot2 content...");
                // Convert.FromBase64String throws FormatException on invalid text, and nothing
                // here catches it. An empty string decodes to no bytes, which gives a list with
                // one empty line.
                byte[] data = Convert.FromBase64String(content);
                // The text is split only on CRLF, so "A\r\nB" gives ["A","B"], while "A\nB" stays
                // one element.
                Program.ot2StringList = Encoding.UTF8.GetString(data).Split(new string[] { "\r\n" }, StringSplitOptions.None).ToList();
                Console.WriteLine("Coverting ot2 content finished!");
                Console.WriteLine("--------------------------------------------------");
                Console.WriteLine("");
                // Returning here means the trailing empty line below is added only when the lines
                // are read from a file.
                return;
            } else
            {
                // A read failure is printed, not rethrown. The list keeps any lines read before
                // the failure and still gets the trailing empty entry.
                try
                {
                    using (StreamReader sr = new StreamReader(path))
                    {
                        // Peek returns -1 at the end of the stream, so the loop reads until
                        // nothing is left.
                        while (sr.Peek() >= 0)
                        {
                            Program.ot2StringList.Add(sr.ReadLine());
                        }
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine("");
                    Console.WriteLine("--------------------------------------------------");
                    Console.WriteLine("Failed to read ot2 file. Error: {0}", ex.ToString());
                    Console.WriteLine("--------------------------------------------------");
                }
            }

            // Adds an empty string as the last entry of the file-based line list.
            Program.ot2StringList.Add("");
        }
    }
}
