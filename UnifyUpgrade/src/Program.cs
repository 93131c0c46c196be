using System;
using System.Windows.Forms;

namespace UnifyUpgrade
{
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            Logger.AttachUiToLogger(Logger.AutoUpdateLogger);
            Application.EnableVisualStyles();
            Application.Run(new Form1(args));
        }
    }
}
