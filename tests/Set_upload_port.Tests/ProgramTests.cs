/*
 * Tests run Program.Main end to end in a fresh temporary directory, with the console redirected to
 * a string reader and writer. The template can optionally be copied in from the test output
 * folder. Expected text is rebuilt from this machine's own port list, so the assertions match
 * whatever ports exist.
 */
using System;
using System.IO;
using System.IO.Ports;
using System.Linq;
using Xunit;

namespace Set_upload_port.Tests {
    // Runs Program.Main in a new folder, as its users start it there, with the given input.
    // One class: the console and the working directory belong to the whole process.
    public class ProgramTests {
        static readonly string[] Ports = SerialPort.GetPortNames();
        static readonly string Listing = "Ports present in the system:\n" + string.Concat(Ports.Select((port, i) => i + ": " + port + "\n"));

        static string Run(string input, bool withTemplate = true) {
            // A new empty directory per run keeps one run's upload.bat from being read by a later
            // run.
            Directory.SetCurrentDirectory(Directory.CreateTempSubdirectory().FullName);
            if (withTemplate) File.Copy(Path.Combine(AppContext.BaseDirectory, "uploadTemplate.txt"), "uploadTemplate.txt");
            var output = new StringWriter();
            Console.SetIn(new StringReader(input));
            Console.SetOut(output);
            Program.Main(new string[0]);
            return output.ToString();
        }

        [Fact]
        public void MissingTemplateIsReported() {
            var output = Run("\n", false);
            Assert.Contains("FileNotFoundException", output);
            Assert.EndsWith("\nError: uploadTemplate.txt not found. Press enter to close.\n", output);
        }

        [Fact]
        public void ListsPortsRefusesBadChoicesAndWritesUploadBat() {
            // The empty line, "abc", "-1" and Ports.Length are each rejected and followed by a
            // fresh listing; the empty line gets no message. The final "1" is accepted, so at
            // least two ports must be present.
            var output = Run("\nabc\n-1\n" + Ports.Length + "\n1\n");
            var outOfRange = "Out of range. Try again.\n" + Listing;
            Assert.EndsWith(Listing + Listing + "Invalid input. Try again.\n" + Listing + outOfRange + outOfRange, output);
            // The expected upload.bat is the template with %portNum replaced by the name of port
            // 1.
            Assert.Equal(File.ReadAllText("uploadTemplate.txt").Replace("%portNum", Ports[1]), File.ReadAllText("upload.bat"));
        }
    }
}
