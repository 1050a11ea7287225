// Stand-in for the fiscal server and the stand-in CA's key tool: the program's commands.
using System;
using System.Threading;

namespace FiscalServer
{
    public static class Program
    {
        private const string Usage =
            "Використання:\n" +
            "  keys <тека ключів> <пароль>                         — тестовий ЦСК: ключі та сертифікати ЦСК, касира і сервера\n" +
            "  serve <порт> <тека даних> <тека ключів> <пароль>   — фіскальний сервер на http://127.0.0.1:<порт>/er/";

        public static int Main(string[] args)
        {
            if (args.Length == 3 && args[0] == "keys")
            {
                TestKeys.Write(args[1], args[2]);
                Console.WriteLine("Ключі записано в " + args[1]);
                return 0;
            }
            if (args.Length == 5 && args[0] == "serve")
            {
                using (FiscalService service = new FiscalService(int.Parse(args[1]), args[2], args[3], args[4]))
                {
                    service.Start();
                    Console.WriteLine("Фіскальний сервер: http://127.0.0.1:" + args[1] + "/er/ (Ctrl+C — зупинити)");
                    ManualResetEvent stop = new ManualResetEvent(false);
                    Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
                    stop.WaitOne();
                }
                return 0;
            }
            Console.Error.WriteLine(Usage);
            return 2;
        }
    }
}
