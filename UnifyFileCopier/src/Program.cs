using System;
using System.Windows.Forms;

namespace UnifyFileCopier
{
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.Run(new FileCopierForm(args));
        }
    }
}
