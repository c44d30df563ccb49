/*
 * Reads a batch template from the working directory, lists the serial ports the system reports and
 * asks the user to pick one by index until a usable choice is made. The chosen port name replaces
 * every "%portNum" in the template, and the result is saved as upload.bat. A missing template ends
 * the program, while a failed write loops back to listing ports.
 */
using System;
using System.IO;
using System.IO.Ports;

namespace Set_upload_port {
    class Program {
        public static void Main(string[] args) {
            Console.WriteLine("EFM8DOD port selector for UART uploader.");

            // Load upload.bat template.
            string template;
            try {
                template = File.ReadAllText("uploadTemplate.txt");
            } catch (Exception exception) {
                Console.WriteLine(exception);
                Console.WriteLine("Error: uploadTemplate.txt not found. Press enter to close.");
                Console.ReadLine();
                return;
            }

            // Retrieve and display list of serial ports present in the system.
            Console.WriteLine("Type number of port to select or empty line to rescan.");
            while (true) {
                // Ports are fetched again on every pass, so each typed index refers to the list
                // printed just before it.
                var ports = SerialPort.GetPortNames();
                Console.WriteLine("Ports present in the system:");
                for (int i = 0; i < ports.Length; i++) Console.WriteLine(i + ": " + ports[i]);

                // Prompt for user choice until valid. Type empty line to rescan the ports.
                var inputString = Console.ReadLine();
                // An empty line skips parsing and restarts the loop, which rescans the ports.
                if (inputString.Length == 0) continue;
                int integer;
                if (!int.TryParse(inputString, out integer)) {
                    Console.WriteLine("Invalid input. Try again.");
                    continue;
                }
                // Valid indices run from 0 to ports.Length - 1, so with no ports present every
                // number is rejected.
                if (integer >= ports.Length | integer < 0) {
                    Console.WriteLine("Out of range. Try again.");
                    continue;
                }

                // Replace %portNum in upload.bat with selected port, then write output.
                string uploadOutString = template.Replace("%portNum", ports[integer]);
                try {
                    // WriteAllText creates upload.bat or replaces an existing one.
                    File.WriteAllText("upload.bat", uploadOutString);
                } catch (Exception exception) {
                    Console.WriteLine(exception);
                    Console.WriteLine("Error writing upload.bat. Press enter to close.");
                    Console.ReadLine();
                    continue;
                }
                // Normal exit
                break;
            }
        }
    }
}
