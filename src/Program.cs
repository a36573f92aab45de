/*
 * Entry point: runs a WPF Application with MainWindow's Win as its main window.
 */
using System;
using System.Windows;

namespace Ortak
{
    internal static class Program
    {
        [STAThread]
        private static void Main()
        {
            new Application().Run(new MainWindow().Win);
        }
    }
}
