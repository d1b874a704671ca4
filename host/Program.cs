/*
 * Starts the boot, runs it up to a frame limit (first argument, default 3600) until the home menu
 * opens, and exits 1 naming what boot waits on if the result is negative, else 0.
 */
using System;

namespace DalteLix.Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int limit = args.Length > 0 ? int.Parse(args[0]) : 3600;
            GameBoot.Start();
            int frames = GameBoot.RunUntilHomeMenu(limit);
            if (frames < 0)
            {
                Console.WriteLine("host: no home menu after " + limit + " frames; waiting on: " + GameBoot.Waiting());
                return 1;
            }
            Console.WriteLine("host: home menu opened at frame " + frames);
            return 0;
        }
    }
}
