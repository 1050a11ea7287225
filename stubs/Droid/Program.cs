// Stand-in for the Android host: the program's start on this machine, with the text screen on the
// console (commands from standard input, typed or a script).
using System;
using System.Text;

namespace Droid
{
    public static class Program
    {
        private const string Usage =
            "Usage: dotnet run --project stubs/Droid -- <data folder>   (or set SECURITY_DATA)\n" +
            "Commands: N (tap item N), N text (type into entry N), back, yes / no / ok (answer the alert), scan TEXT, quit";

        /// <summary>
        /// Android starts the app from its launcher activity and has no Main; here the console
        /// drives the text screen.
        /// </summary>
        public static int Main(string[] args)
        {
            string dataFolder = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("SECURITY_DATA");
            if (string.IsNullOrEmpty(dataFolder))
            {
                Console.Error.WriteLine(Usage);
                return 2;
            }
            Console.OutputEncoding = Encoding.UTF8;

            using (Host host = Host.Start(dataFolder))
            {
                Console.Write(host.Screen.Text());
                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    line = line.Trim();
                    if (line.Length == 0)
                        continue;
                    if (Console.IsInputRedirected)
                        Console.WriteLine("< " + line);
                    if (line == "quit")
                        break;
                    Console.Write(host.Screen.Run(line));
                }
            }
            return 0;
        }
    }
}
