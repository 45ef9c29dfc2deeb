using System;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

// The controls share one X display and one message queue, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace QUAREMEX.ControlEx.Tests
{
    /// <summary>
    /// Stands for the user: shows controls on a form and delivers the mouse input that the
    /// window system would hand to a control's protected handlers.
    /// </summary>
    static class Ui
    {
        public static Form Show(params Control[] controls)
        {
            Form form = new Form();
            form.StartPosition = FormStartPosition.Manual;
            form.Location = new System.Drawing.Point(100, 100);
            form.Controls.AddRange(controls);
            form.Show();
            Application.DoEvents();
            return form;
        }

        /// <summary>
        /// Pumps messages until the condition holds or two seconds have passed.
        /// </summary>
        public static bool Wait(Func<bool> condition)
        {
            DateTime end = DateTime.Now.AddSeconds(2);
            while (!condition() && DateTime.Now < end)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
            return condition();
        }

        public static void Mouse(Control control, string handler, int x, int y, int delta = 0)
        {
            MethodInfo method = typeof(Control).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic);
            method.Invoke(control, new object[] { new MouseEventArgs(MouseButtons.Left, 1, x, y, delta) });
        }
    }
}
