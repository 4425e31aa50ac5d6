/*
 * Runs CommandLineHelper in process on argument arrays and checks its console output, the files it
 * writes under a fixed folder, and the control values left in the tuning library. Those values
 * last for the whole test process, so tests read a control before or after a command rather than
 * assume its seeded default.
 */
using System;
using System.IO;
using System.Xml.Linq;
using Intel.Overclocking.SDK.Tuning;
using Xunit;
using XtuCLI;
using XtuCLI.Model;

// The command line writes to the console and to files in the working folder.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace XtuTests
{
    public class CommandLineTests
    {
        /// <summary>
        /// Restores the old console writer in finally, so a throwing command does not leave later
        /// tests writing into this buffer.
        /// </summary>
        private static string Run(params string[] args)
        {
            var console = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try
            {
                new CommandLineHelper(args);
            }
            finally
            {
                Console.SetOut(console);
            }
            return output.ToString();
        }

        private static decimal ActiveValue(uint id)
        {
            // Throws for an unknown id, as GetClientTuningControl then gives null.
            return new TuningInfo().GetClientTuningControl(id).ActiveValue;
        }

        [Fact]
        public void InfoListsSystemTuningAndMonitoring()
        {
            string output = Run("-i", "all");
            Assert.Contains("Processor Count:" + Environment.ProcessorCount, output);
            Assert.Contains("1 Active Core", output);
            Assert.Contains("Processor Graphics Frequency", output);
        }

        [Theory]
        [InlineData("system", "System.xml", "Sytem")]
        [InlineData("tuning", "Tuning.xml", "TuningInfo")]
        [InlineData("monitoring", "Monitor.xml", "Monitor")]
        public void InfoWithXmlWritesTheFile(string part, string file, string element)
        {
            // With xml nothing is printed; only the file is checked.
            Assert.Equal("", Run("-i", part, "xml"));
            var root = XDocument.Load("C:\\XTU_xmlFiles\\" + file).Root;
            Assert.NotEmpty(root.Elements(element));
        }

        [Fact]
        public void TuneShowsTheControl()
        {
            string output = Run("-t", "-id", "29");
            Assert.Contains("1 Active Core", output);
            // Built from the current value, since another test may have tuned control 29 to 33.
            Assert.Contains(ActiveValue(29) + "x", output);
            Assert.Contains("Invalid Id", Run("-t", "-id", "7"));
        }

        [Fact]
        public void TuneSetsTheValueAndListsIt()
        {
            string output = Run("-t", "-id", "29", "-v", "33");
            Assert.Contains("Tune Successful", output);
            Assert.Contains("33x", output);
            Assert.Equal(33, ActiveValue(29));
            string file = File.ReadAllText("C:\\XTU_xmlFiles\\Control29.txt");
            Assert.Contains("Tune Successful", file);
            Assert.Contains("33x", file);
        }

        [Fact]
        public void TuneRejectsAnUnsupportedValueAndKeepsTheOldOne()
        {
            decimal before = ActiveValue(29);
            // 99 lies outside control 29's supported 8 to 50, so nothing is applied.
            Assert.Contains("Tune Unsuccessful", Run("-t", "-id", "29", "-v", "99"));
            Assert.Equal(before, ActiveValue(29));
            // Control 95 is read-only, so even its one supported value, 24, is refused.
            Assert.Contains("Tune Unsuccessful", Run("-t", "-id", "95", "-v", "24"));
        }

        [Fact]
        public void TuneOfARebootControlAsksForAReboot()
        {
            decimal before = ActiveValue(120);
            // 30 is supported, but control 120 waits for a reboot, so Tune returns before applying
            // and the value stays.
            Assert.Contains("Reboot required", Run("-t", "-id", "120", "-v", "30"));
            Assert.Equal(before, ActiveValue(120));
        }

        [Fact]
        public void MonitorShowsTheMonitorAndItsValue()
        {
            string output = Run("-m", "-id", "6");
            Assert.Contains("Processor Graphics Frequency", output);
            // Monitor 6 is 50 times control 41; at its seeded 22 that is 1100MHz.
            Assert.Contains(50 * ActiveValue(41) + "MHz", output);
            Assert.Contains("Invalid Id", Run("-m", "-id", "99"));
        }

        [Fact]
        public void HelpAndWrongArguments()
        {
            Assert.Contains("XtuCLI Command Line Usage", Run("-h"));
            Assert.Contains("XtuCLI Command Line Usage", Run());
            // An extra xml after an id, and a monitor id without -id, are rejected.
            Assert.Contains("insufficient arguments/Invalid arguments", Run("-t", "-id", "29", "xml"));
            Assert.Contains("insufficient arguments/Invalid arguments", Run("-m", "6"));
        }
    }
}
