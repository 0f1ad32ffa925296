// Does the ERP portal's part, and no more: creates the user control with the host's connection
// string (App.config), the user and the date, docked in a window of its own.
using System;
using System.Configuration;
using System.Windows.Forms;
using UFIDA.U8.Portal.GuaZhangQueR;

namespace GuaZhangQueR.Example
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            var form = new Form { Text = "GuaZhangQueR", Width = 1320, Height = 740 };
            form.Controls.Add(new UCyj(ConfigurationManager.AppSettings["connection"], Environment.UserName, DateTime.Now) { Dock = DockStyle.Fill });
            Application.Run(form);
        }
    }
}
