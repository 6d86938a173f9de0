/*
 * Drives the main window from tests through reflection and the Windows Forms message loop. Start
 * shows the window, Click presses a button found by its text, and WaitFor pumps messages so the
 * form's timers run while a condition is polled. Dialogs are answered by Answer, which must be
 * called before the click that opens one. The click blocks in the dialog's modal loop, and the
 * polling timer ticks inside that loop to find and act on the new form.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using NUnit.Framework;

[assembly: Apartment(ApartmentState.STA)]

namespace NorreNo.Tests
{
    /// <summary>Reads the main window's controls and answers its dialogs as a user would.</summary>
    static class Ui
    {
        public static T Field<T>(object owner, string name)
        {
            // Reads public or private instance fields of the runtime type; an unknown name makes
            // GetField return null, and the call then fails with NullReferenceException.
            return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(owner);
        }

        public static void Call(object owner, string method, params object[] args)
        {
            // Reaches protected members such as OnScroll; exceptions thrown inside arrive wrapped
            // in TargetInvocationException.
            owner.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(owner, args);
        }

        public static Form1 Start()
        {
            Form1 form = new Form1();
            form.Show();
            // Processes the messages queued by Show so the window is loaded before a test touches
            // its controls.
            Application.DoEvents();
            return form;
        }

        public static void Click(Control parent, string text)
        {
            // The first button in All's depth-first order whose text matches exactly is pressed,
            // with no ampersand stripping.
            All<Button>(parent).First(b => b.Text == text).PerformClick();
            Application.DoEvents();
        }

        /// <summary>Lets the window run until the condition holds, for five seconds at most.</summary>
        public static bool WaitFor(Func<bool> condition)
        {
            DateTime end = DateTime.Now.AddSeconds(5);
            while (!condition() && DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            return condition();
        }

        /// <summary>
        /// Answers the next dialog that opens: once it shows, act runs on it.
        /// </summary>
        public static void Answer(Action<Form> act)
        {
            // Forms already open are recorded so the tick can tell the newly opened dialog apart
            // from them.
            Form[] before = Application.OpenForms.Cast<Form>().ToArray();
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 200 };
            timer.Tick += (sender, e) =>
            {
                Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => !before.Contains(f) && f.Visible);
                if (dialog == null)
                    return;
                // The timer is disposed before act runs, so the answer cannot fire a second time
                // when act pumps messages itself, as the preview answer does through WaitFor.
                timer.Dispose();
                act(dialog);
            };
            timer.Start();
        }

        /// <summary>Types a path into a file dialog's name box and presses its accept button.</summary>
        public static void ChooseFile(string path, string button)
        {
            Answer(dialog =>
            {
                // The file name box is taken to be the first combo box that accepts typed text.
                All<ComboBox>(dialog).First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
                // Ampersands are stripped because they mark mnemonic keys in button captions, so
                // "&Save" matches "Save".
                All<Button>(dialog).First(b => b.Text.Replace("&", "") == button).PerformClick();
            });
        }

        public static System.Collections.Generic.IEnumerable<T> All<T>(Control parent) where T : Control
        {
            foreach (Control child in parent.Controls)
            {
                // Each child is yielded before its own children are searched, so matches come in
                // depth-first pre-order.
                if (child is T found)
                    yield return found;
                foreach (T inner in All<T>(child))
                    yield return inner;
            }
        }
    }
}
