/*
 * Reads command-line arguments in the constructor and runs routines that read system information,
 * tuning controls and monitors through the ServiceInfo, TuningInfo and MonitorInfo wrappers around
 * the Intel overclocking SDK. Each routine prints to the console and writes text or XML files
 * under C:\XTU_xmlFiles\. The constructor must set createXMLflag and make sure that folder exists
 * before any dispatch, because every output routine, help and error text included, writes into it.
 * Only the "-i" dumps with no id check the flag, so per-id tuning and monitor output is always
 * plain text. Any exception that reaches the constructor ends in the help text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using XtuCLI.Model;
using Intel.Overclocking.SDK.Tuning;
using System.IO;
using System.Xml;

namespace XtuCLI
{
    /// <summary>
    /// All work happens in the constructor, so creating an instance runs the whole command; nothing
    /// else is public.
    /// </summary>
    public class CommandLineHelper
    {
        /// <summary>
        /// Column headers for the fixed-width tables. The single-control tuning dump and both
        /// monitor dumps use them (the monitor dumps only id, name and unit); the full tuning
        /// listing prints no header.
        /// </summary>
        string id = "ID";
        string name = "Name";
        string unit = "Value[Unit]";
        string min = "Min";
        string max = "Max";
        string multipliers = "Multipliers";
        string supportedValueCount = "Item Count";

        /// <summary>
        /// Set only in the constructor. DumpServiceInfo, DumpTuningControlInfo() and
        /// DumpMonitorControlInfo() read it to choose XML output over console and text output.
        /// </summary>
        bool createXMLflag;

        public CommandLineHelper(string[] argStrings)
        {
            try
            {
                // Contains matches a whole argument exactly and case-sensitively, anywhere in the
                // list, so "XML" does not set the flag. "-i tuning xml" still works because the -i
                // branch reads only argStrings[1]. The exact count checks for -t and -m reject an
                // extra "xml".
                if(argStrings.Contains("xml"))
                {
                    createXMLflag = true;
                }
                // Must run before dispatch: every routine, including help and the invalid-argument
                // messages, opens files in this folder and would throw if it were missing.
                if (!Directory.Exists("C:\\XTU_xmlFiles\\"))
                {
                    Directory.CreateDirectory("C:\\XTU_xmlFiles\\");
                }
                // An empty argument list or a single argument such as "-h" or "-i" falls to the
                // else branch and shows help.
                if (argStrings.Count() > 1)
                {
                    switch (argStrings[0].ToLower())
                    {
                        case "-i":
                        case "-info":
                            if (argStrings.Count() > 1)
                            {
                                // The option is matched case-insensitively. "all" runs the three
                                // dumps in turn, and each writes its own file.
                                switch (argStrings[1].ToLower())
                                {
                                    case "system":
                                        DumpServiceInfo();
                                        break;
                                    case "tuning":
                                        DumpTuningControlInfo();
                                        break;
                                    case "monitoring":
                                        DumpMonitorControlInfo();
                                        break;
                                    case "all":
                                        DumpServiceInfo();
                                        DumpTuningControlInfo();
                                        DumpMonitorControlInfo();
                                        break;
                                    default:
                                        DisplayHelpOptions();
                                        break;
                                }//switch (args[1]);
                            }
                            break;//-i
                        case "-t":
                        case "-tune":
                            // The positions are fixed: "-id" must be at index 1 and "-v" at index
                            // 3. "-ID" is accepted because of ToLower, but "-t -v 33 -id 29" or a
                            // trailing "xml" fails the count or position checks and falls to the
                            // invalid-arguments branch.
                            if (argStrings.Count() == 5 && argStrings[1].ToLower().Equals("-id") && argStrings[3].ToLower().Equals("-v")) //Tuning with id and value {$XtuCLI -t -id 29 -v 33)
                            {
                                // The set runs before the dump so the listing shows the value
                                // after tuning. The set overwrites Control<id>.txt and the dump
                                // appends to it, so the file keeps both outputs, as the console does.
                                SetTuningControlInfo(argStrings[2], argStrings[4]);
                                DumpTuningControlInfo(argStrings[2], true);
                            }
                            else if (argStrings.Count() == 3 && argStrings[1].ToLower().Equals("-id"))//Get the control info for given id {XtuCLI -t -id 29)
                            {
                                // Read-only lookup. It opens Control<id>.txt without append, so
                                // any earlier contents, such as a previous tune result, are
                                // replaced.
                                DumpTuningControlInfo(argStrings[2]);
                            }
                            else
                            {
                                Console.WriteLine("insufficient arguments/Invalid arguments");
                                // Info.txt is opened without append, so it holds only the latest
                                // invalid-arguments message.
                                using (StreamWriter writer = new StreamWriter("C:\\XTU_xmlFiles\\Info.txt"))
                                {
                                    writer.WriteLine("insufficient arguments/Invalid arguments");
                                }
                            }
                            break;//-t
                        case "-m":
                        case "-monitor":
                            if (argStrings.Count() == 3 && argStrings[1].ToLower().Equals("-id"))
                            {
                                // The id is lowercased before use, and the same string becomes
                                // part of the file name Monitor<id>.txt.
                                DumpMonitorControlInfo(argStrings[2].ToLower());
                            }
                            else
                            {
                                Console.WriteLine("insufficient arguments/Invalid arguments");
                                using (StreamWriter writer = new StreamWriter("C:\\XTU_xmlFiles\\Info.txt"))
                                {
                                    writer.WriteLine("insufficient arguments/Invalid arguments");
                                }
                            }
                            break;//-m
                        case "-h":
                        // "-help" is not matched here but still reaches help through the default
                        // case.
                        case "help":
                            DisplayHelpOptions();
                            break;// help

                        default:
                            DisplayHelpOptions();
                            break;// default
                    }
                }
                else { DisplayHelpOptions(); }
            }
            catch (Exception)
            {
                // Exceptions thrown in the helpers, such as a FormatException from Convert on a
                // non-numeric id or value, or any SDK failure, end here. Files the helpers already
                // created or truncated stay as they are.
                DisplayHelpOptions();
            }
    }
        /// <summary>
        /// Prints usage to the console and writes nearly the same text to Help.txt. The two copies
        /// differ slightly (the console version mentions info.txt), so keep both in step when
        /// changing the usage text.
        /// </summary>
        void DisplayHelpOptions()
        {
            Console.WriteLine("\n************** XtuCLI Command Line Usage *****************\n");
            Console.WriteLine("XtuCLI.exe -i/-t/-m/-h <options>\n");
            Console.WriteLine("-h / -help : Help information will be available on console and info.txt");
            Console.WriteLine("-i/ -info: information");
            Console.WriteLine("\t <options> can be system, tuning, monitoring, all");
            Console.WriteLine("\t Example: XtuCLI.exe -i all \n\t Gives you the information about system, available controls, monitors in the system on console and will be available on system.txt,tuning.txt,monitoring.txt respectively You can use controls and monitor id's for further usage of XtuCLI.exe\n");
            Console.WriteLine("-t/ -tune: tune the controls available in the system");
            Console.WriteLine("\t Example 1: XtuCLI.exe -t -id 29 -v 33 \n\t This will tune the control \"1 Avtive Core\" control to the value 33. Get the available controls Id details using -i options");
            Console.WriteLine("\t Example 2: XtuCLI.exe -t -id 29 -> This will get the control name and active value of control id 29\n");
            Console.WriteLine("-m/ -monitor: Gets the Monitor information on console and text file. use -i to get available monitor id's in the system.");
            Console.WriteLine("\t Example: XtuCLI.exe -m -id 6 \n\t this will get the monitor name \"Processor Graphics Frequency\" and the current value.\n and output will be get written to info.txt");

            Console.WriteLine("XtuCLI.exe -i/-t/-m xml <options>\n");
            Console.WriteLine("\t Example 1: XtuCLI.exe -i system xml  Creates an xml file with name System.xml which contains all the systeminfo details in XTU_xmlFiles in C folder.");
            Console.WriteLine("\t Example 1: XtuCLI.exe -i tuning xml  Creates an xml file with name Tuning.xml which contains all the tuning information details of controls in XTU_xmlFiles in C folder.");
            Console.WriteLine("\t Example 1: XtuCLI.exe -i monitoring xml  Creates an xml file with name Monitor.xml which contains all the monitor details in XTU_xmlFiles in C folder.");

            // Opened without append, so Help.txt is rewritten on every help display.
            using (StreamWriter writer = new StreamWriter("C:\\XTU_xmlFiles\\Help.txt"))
            {
                writer.WriteLine("\n************** XtuCLI Command Line Usage *****************\n");
                writer.WriteLine("XtuCLI.exe -i/-t/-m/-h <options>\n");
                writer.WriteLine("-h / -help : Help information will be available on console and C:\\XTU_xmlFiles\\Help.txt");
                writer.WriteLine("-i/ -info: information");
                writer.WriteLine("\t <options> can be system, tuning, monitoring, all");
                writer.WriteLine("\t Example: XtuCLI.exe -i all \n\t Gives you the information about system, available controls, monitors in the system on console and will be available on system.txt,tuning.txt,monitoring.txt respectively. You can use controls and monitor id's for further usage of XtuCLI.exe\n");
                writer.WriteLine("-t/ -tune: tune the controls available in the system");
                writer.WriteLine("\t Example 1: XtuCLI.exe -t -id 29 -v 33 \n\t This will tune the control \"1 Avtive Core\" control to the value 33. Get the available controls Id details using -i options");
                writer.WriteLine("\t Example 2: XtuCLI.exe -t -id 29 -> This will get the control name and active value of control id 29\n");
                writer.WriteLine("-m/ -monitor: Gets the Monitor information on console and text file. use -i to get available monitor id's in the system.");
                writer.WriteLine("\t Example: XtuCLI.exe -m -id 6 \n\t this will get the monitor name \"Processor Graphics Frequency\" and the current value.\n");

                writer.WriteLine("XtuCLI.exe -i/-t/-m xml <options>\n");
                writer.WriteLine("\t Example 1: XtuCLI.exe -i system xml  Creates an xml file with name System.xml which contains all the systeminfo details in XTU_xmlFiles in C folder.");
                writer.WriteLine("\t Example 1: XtuCLI.exe -i tuning xml  Creates an xml file with name Tuning.xml which contains all the tuning information details of controls in XTU_xmlFiles in C folder.");
                writer.WriteLine("\t Example 1: XtuCLI.exe -i monitoring xml  Creates an xml file with name Monitor.xml which contains all the monitor details in XTU_xmlFiles in C folder.");


            }
        }

        void DumpServiceInfo()
         {
            // Writes either System.xml or, with a console copy, System.txt from the same service
            // info list, depending on createXMLflag.
            ServiceInfo serviceInfo = new ServiceInfo();

            if (createXMLflag)
            {
                using (XmlWriter writer = XmlWriter.Create("C:\\XTU_xmlFiles\\System.xml"))
                {
                    writer.WriteStartDocument();
                    writer.WriteStartElement("SystemInfo");

                    foreach (ServiceInfoData serviceInfoElement in serviceInfo.GetServiceInfoList())
                    {
                        // The per-entry element name is spelled "Sytem" and used as it stands. The
                        // resulting shape is
                        // <SystemInfo><Sytem><ID/><Data/></Sytem>…</SystemInfo>, and readers of
                        // System.xml depend on that name.
                        writer.WriteStartElement("Sytem");

                        writer.WriteElementString("ID", serviceInfoElement.Id);
                        writer.WriteElementString("Data", serviceInfoElement.Data);

                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();
                    writer.WriteEndDocument();
                }
            }
            else
            {
                // In the text path each entry goes to the console and the file as "Id:Data". The
                // XML path above prints nothing to the console.
                Console.WriteLine("\n************ System Information *****************\n");
                using (StreamWriter writer = new StreamWriter("C:\\XTU_xmlFiles\\System.txt"))
                {
                    writer.WriteLine("\n************ System Information *****************\n");
                    foreach (ServiceInfoData serviceInfoElement in serviceInfo.GetServiceInfoList())
                    {
                        Console.WriteLine(serviceInfoElement.Id + ":" + serviceInfoElement.Data);
                        writer.WriteLine(serviceInfoElement.Id + ":" + serviceInfoElement.Data);
                    }
                }
            }
        }

        void DumpTuningControlInfo()
        {
            // Lists every control from GetAvailableControls as XML in Tuning.xml, or as console
            // rows plus Tuning.txt.
            TuningInfo tuningInfo = new TuningInfo();
            if (createXMLflag)
            {
                using (XmlWriter writer = XmlWriter.Create("C:\\XTU_xmlFiles\\Tuning.xml"))
                {
                    writer.WriteStartDocument();
                    // The root and each per-control child are both named "TuningInfo".
                    writer.WriteStartElement("TuningInfo");

                    foreach (ClientTuningControl tuningElement in tuningInfo.GetAvailableControls())
                    {
                        writer.WriteStartElement("TuningInfo");
                        writer.WriteElementString("ID", tuningElement.Id.ToString());
                        writer.WriteElementString("Name", tuningElement.Name);
                        // The XML joins the active value and units with a space; the text output
                        // below joins them with none.
                        writer.WriteElementString("Data", tuningElement.ActiveValue.ToString() + " " + tuningElement.Units);
                        // Min and Max are the first and last entries of SupportedValues. On an
                        // empty list, FirstOrDefault and LastOrDefault give the element type's
                        // default value rather than throwing.
                        writer.WriteElementString("Min", tuningElement.SupportedValues.FirstOrDefault().ToString());
                        writer.WriteElementString("Max", tuningElement.SupportedValues.LastOrDefault().ToString());
                        // The step uses only the first two entries. For supported values 8, 9, 10
                        // this gives Min 8, Max 10, Multiplier 1 (9 − 8), and uneven later steps
                        // are not shown. With fewer than two entries the element holds a message
                        // with the count instead, for example "… Item Count - 1".
                        writer.WriteElementString("Multiplier", tuningElement.SupportedValues.Count > 1 ? (tuningElement.SupportedValues[1] - tuningElement.SupportedValues[0]).ToString() : "Less item in Supported value list. Item Count - " + tuningElement.SupportedValues.Count.ToString());
                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();
                    writer.WriteEndDocument();
                }
            }
            else
            {
                // The same seven columns go to the console and the file. Unlike the single-control
                // dump, no header row is printed first.
                using (StreamWriter writer = new StreamWriter("C:\\XTU_xmlFiles\\Tuning.txt"))
                {
                    writer.WriteLine("\n************ Tuning Information *****************\n");
                    foreach (ClientTuningControl tuningElement in tuningInfo.GetAvailableControls())
                    {
                        // Columns in order: id, name, value with unit, min (first entry), max
                        // (last entry), step between the first two entries, and the supported
                        // value count. The widths are minimums, so a longer value pushes later
                        // columns right.
                        Console.WriteLine("{0,-12} {1,-30} {2,-10} {3,-10} {4,-10} {5,-10} {6,-10}\n",
                                 tuningElement.Id, tuningElement.Name,
                                 tuningElement.ActiveValue + tuningElement.Units,
                                 tuningElement.SupportedValues.FirstOrDefault().ToString(),
                                 tuningElement.SupportedValues.LastOrDefault().ToString(),
                                 tuningElement.SupportedValues.Count > 1 ? (tuningElement.SupportedValues[1] - tuningElement.SupportedValues[0]).ToString() : "Less item in Supported value list. Item Count - " + tuningElement.SupportedValues.Count.ToString(),
                                tuningElement.SupportedValues.Count.ToString());

                        writer.WriteLine("{0,-12} {1,-30} {2,-10} {3,-10} {4,-10} {5,-10} {6,-10}\n",
                             tuningElement.Id, tuningElement.Name,
                             tuningElement.ActiveValue + tuningElement.Units,
                             tuningElement.SupportedValues.FirstOrDefault().ToString(),
                             tuningElement.SupportedValues.LastOrDefault().ToString(),
                             tuningElement.SupportedValues.Count > 1 ? (tuningElement.SupportedValues[1] - tuningElement.SupportedValues[0]).ToString()
                             : "Less item in Supported value list. Item Count - " + tuningElement.SupportedValues.Count.ToString(),
                            tuningElement.SupportedValues.Count.ToString());

                    }
                }
            }
        }

        /// <summary>
        /// append is true only on the tune path, so the set result already in Control&lt;id&gt;.txt
        /// is kept. The file is opened before the try, so it is created or truncated even when the
        /// id turns out to be invalid.
        /// </summary>
        void DumpTuningControlInfo(string controlId, bool append = false)
        {
            using (StreamWriter writer = new StreamWriter("C:\\XTU_xmlFiles\\Control" + controlId + ".txt", append))
            {
                try
                {
                    TuningInfo tuningInfo = new TuningInfo();

                    // Convert.ToUInt32 throws for text that is not a non-negative number within
                    // uint range. That exception, and any from the lookup or from reading the
                    // control's members, is caught below and reported as "Invalid Id".
                    ClientTuningControl tuningElement = tuningInfo.GetClientTuningControl(Convert.ToUInt32(controlId));
                    Console.WriteLine();
                    Console.WriteLine("{0,-12} {1,-30} {2,-10} {3,-10} {4,-10} {5,-10} {6,-10}\n", id, name, unit, min, max, multipliers, supportedValueCount);

                    Console.WriteLine("{0,-12} {1,-30} {2,-10} {3,-10} {4,-10} {5,-10} {6,-10}\n",
                         tuningElement.Id, tuningElement.Name,
                         tuningElement.ActiveValue + tuningElement.Units,
                         tuningElement.SupportedValues.FirstOrDefault().ToString(),
                         tuningElement.SupportedValues.LastOrDefault().ToString(),
                             tuningElement.SupportedValues.Count > 1 ? (tuningElement.SupportedValues[1] - tuningElement.SupportedValues[0]).ToString()
                             : "Less item in Supported value list. Item Count - " + tuningElement.SupportedValues.Count.ToString(),
                         tuningElement.SupportedValues.Count.ToString());

                    writer.WriteLine();
                    writer.WriteLine("{0,-12} {1,-30} {2,-10} {3,-10} {4,-10} {5,-10} {6,-10}\n", id, name, unit, min, max, multipliers, supportedValueCount);

                    writer.WriteLine("{0,-12} {1,-30} {2,-10} {3,-10} {4,-10} {5,-10} {6,-10}\n",
                         tuningElement.Id, tuningElement.Name,
                         tuningElement.ActiveValue + tuningElement.Units,
                         tuningElement.SupportedValues.FirstOrDefault().ToString(),
                         tuningElement.SupportedValues.LastOrDefault().ToString(),
                             tuningElement.SupportedValues.Count > 1 ? (tuningElement.SupportedValues[1] - tuningElement.SupportedValues[0]).ToString()
                             : "Less item in Supported value list. Item Count - " + tuningElement.SupportedValues.Count.ToString(),
                         tuningElement.SupportedValues.Count.ToString());
                    // After a successful dump nothing more is written, so "Invalid Id" appears
                    // only on failure.
                    return;
                }
                catch (Exception)
                {
                    Console.WriteLine("Invalid Id");
                    writer.WriteLine("Invalid Id");
                }
            }
        }

        /// <summary>
        /// Applies value to the control and reports the outcome to the console and to
        /// Control&lt;id&gt;.txt. It has no try/catch, so conversion or SDK exceptions go up to the
        /// constructor and end in help.
        /// </summary>
        void  SetTuningControlInfo(string controlId, string value)
        {
            bool systemReboot;
            TuningInfo tuningInfo = new TuningInfo();
            // Opened without append, so it truncates Control<id>.txt. The dump that follows in the
            // constructor appends to it.
            using (StreamWriter writer = new StreamWriter("C:\\XTU_xmlFiles\\Control" + controlId + ".txt"))
            {
                // Both conversions run before Tune. A non-numeric id or value throws here, leaving
                // Control<id>.txt empty and skipping the follow-up dump. Convert.ToDecimal parses
                // with the current culture's number format.
                if (tuningInfo.Tune(Convert.ToUInt32(controlId), Convert.ToDecimal(value), out systemReboot))
                {
                    Console.WriteLine("\n **** Tune Successful ****");
                    writer.WriteLine("\n     Tune Successful     ");
                }
                else if (systemReboot == true)
                {
                    // systemReboot is consulted only when Tune returns false. A true return prints
                    // success whatever the flag holds.
                    Console.WriteLine("\n **** Reboot required for Successful tuning!!! ****");
                    writer.WriteLine("\n **** Reboot required for Successful tuning!!! ****");
                }
                else
                {
                    Console.WriteLine("\n **** Tune Unsuccessful ****");
                    writer.WriteLine("\n **** Tune Unsuccessful ****");
                }
            }
        }

        /// <summary>
        /// Lists every available monitor with its current value, as Monitor.xml or as console rows
        /// plus Monitor.txt.
        /// </summary>
        void DumpMonitorControlInfo()
        {
            if (createXMLflag)
            {
                // The XML path writes no console output.
                MonitorInfo monitorInfo = new MonitorInfo();
                using (XmlWriter writer = XmlWriter.Create("C:\\XTU_xmlFiles\\Monitor.xml"))
                {
                    writer.WriteStartDocument();
                    writer.WriteStartElement("MonitorInfo");

                    foreach (Intel.Overclocking.SDK.Monitoring.ClientMonitor monitorElement in monitorInfo.GetAvailableMonitors())
                    {
                        writer.WriteStartElement("Monitor");
                        writer.WriteElementString("ID", monitorElement.Id.ToString());
                        writer.WriteElementString("Name", monitorElement.Name);
                        // Each monitor's value is read with GetMonitorValue while writing and
                        // joined to its units with a space.
                        writer.WriteElementString("Data", monitorInfo.GetMonitorValue(monitorElement.Id) + " " + monitorElement.Units);
                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();
                    writer.WriteEndDocument();
                }
            }
            else
            {
                using (StreamWriter writer = new StreamWriter("C:\\XTU_xmlFiles\\Monitor.txt"))
                {
                    Console.WriteLine("\n************ Monitoring Information *****************\n");
                    writer.WriteLine("\n************ Monitoring Information *****************\n");

                    // Only the id, name and unit headers are used. The unit column's width of 4 is
                    // a minimum, so longer values extend the row.
                    Console.WriteLine("{0,-12} {1,-30} {2,-4}\n", id, name, unit);
                    writer.WriteLine("{0,-12} {1,-30} {2,-4}\n", id, name, unit);
                    MonitorInfo monitorInfo = new MonitorInfo();
                    List<Intel.Overclocking.SDK.Monitoring.ClientMonitor> clientMonitors = monitorInfo.GetAvailableMonitors();
                    foreach (Intel.Overclocking.SDK.Monitoring.ClientMonitor monitorElement in clientMonitors)
                    {
                        // GetMonitorValue is called once for the console line and again for the
                        // file line.
                        Console.WriteLine("{0,-12} {1,-30} {2,-4}", monitorElement.Id, monitorElement.Name, monitorInfo.GetMonitorValue(monitorElement.Id) + monitorElement.Units);

                        writer.WriteLine("{0,-12} {1,-30} {2,-4}", monitorElement.Id, monitorElement.Name, monitorInfo.GetMonitorValue(monitorElement.Id) + monitorElement.Units);
                    }
                }
            }
        }

        /// <summary>
        /// Prints one monitor, looked up by id among all available monitors, to the console and
        /// Monitor&lt;id&gt;.txt, or "Invalid Id" if none matches.
        /// </summary>
        void DumpMonitorControlInfo(string monitorId)
        {
            MonitorInfo monitorInfo = new MonitorInfo();
            using (StreamWriter writer = new StreamWriter("C:\\XTU_xmlFiles\\Monitor" + monitorId + ".txt"))
            {
                List<Intel.Overclocking.SDK.Monitoring.ClientMonitor> clientMonitors = monitorInfo.GetAvailableMonitors();
                // monitorId is converted inside the filter for each element compared. A
                // non-numeric id throws on the first comparison, ending in help with an empty
                // Monitor<id>.txt left behind. If no monitors are available, nothing is converted
                // and "Invalid Id" is printed instead.
                foreach (Intel.Overclocking.SDK.Monitoring.ClientMonitor monitorElement in clientMonitors.Where(tc => tc.Id == Convert.ToUInt32(monitorId)))
                {
                    Console.WriteLine();
                    Console.WriteLine("{0,-12} {1,-30} {2,-4}\n", id, name, unit);
                    Console.WriteLine("{0,-12} {1,-30} {2,-4}\n", monitorElement.Id, monitorElement.Name, monitorInfo.GetMonitorValue(monitorElement.Id) + monitorElement.Units);

                    writer.WriteLine("{0,-12} {1,-30} {2,-4}\n", id, name, unit);
                    writer.WriteLine("{0,-12} {1,-30} {2,-4}\n", monitorElement.Id, monitorElement.Name, monitorInfo.GetMonitorValue(monitorElement.Id) + monitorElement.Units);

                    // Returns after the first match, so a duplicated id is printed once and the
                    // "Invalid Id" lines below are skipped.
                    return;
                }
                // Reached only when no monitor's Id equals the converted id.
                Console.WriteLine("Invalid Id");
                writer.WriteLine("Invalid Id");
            }
        }
    }
    }
