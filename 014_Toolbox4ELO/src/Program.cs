using System;
using System.Windows.Forms;

namespace Toolbox4ELO
{
    internal static class Program
    {
        [STAThread]
        static void Main() { Application.Run(new FormMain()); }
    }
}
