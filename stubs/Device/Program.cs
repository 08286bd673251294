// Stand-in for the phone (stubs/Device): the console program that plays Android's part for DraveTo. It launches the
// MainLauncher activity, shows the current page as text and takes typed commands (`help` lists them) from standard input,
// so `dotnet run --project stubs/Device < script.txt` replays a run. `--server URL` points the app at another server
// (default: the app's own setting, http://127.0.0.1:5080/api/).
using System;

namespace DraveTo.Device
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int i = Array.IndexOf(args, "--server");
            if (i >= 0 && i + 1 < args.Length) DraveTo.Core.Utility.Settings.Current.SERVICE_URL = args[i + 1];
            var phone = new Phone();
            phone.Start();
            Console.WriteLine(phone.Screen());
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                if (line == "quit") break;
                Console.WriteLine("> " + line);
                try { Console.WriteLine(phone.Do(line)); }
                catch (Exception ex) { Console.WriteLine("! " + ex.Message); Console.WriteLine(phone.Screen()); }
            }
            return 0;
        }
    }
}
