// Stand-in for the control application, a host program whose code is not in this repository.
// The wizard's Finish starts it from the wizard's folder; it shows the arguments it was given.
using System;
using System.Windows.Forms;

namespace iSCTControl
{
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            MessageBox.Show("Started with: " + String.Join(" ", args), "iSCTControl");
        }
    }
}
