using System;
using System.Runtime.CompilerServices;
using System.Windows;

namespace XtuCLI
{
    public static class Program
    {
        /// <summary>
        /// With arguments the program is a command line; without, it opens the window.
        /// </summary>
        [STAThread]
        public static void Main(string[] args)
        {
            if (args.Length > 0)
                new CommandLineHelper(args);
            else
                ShowWindow();
        }

        // Kept apart, so that the command line runs where WPF can't be loaded, as under Mono.
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void ShowWindow()
        {
            new Application().Run(new MainWindow());
        }
    }
}
