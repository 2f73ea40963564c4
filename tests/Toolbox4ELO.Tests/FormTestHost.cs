using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraTab;
using Xunit;

namespace Toolbox4ELO.Tests
{
    /// <summary>
    /// Shared helpers for tests of the desktop program's window: it runs on an STA thread of its own, the licence alert
    /// of the start is read and closed, modal windows are answered as a user would, and tab builders and handlers of
    /// licensed tabs (disabled without a licence) are reached on the form directly.
    /// </summary>
    internal static class FormTestHost
    {
        private static readonly object s_uiLock = new object();

        /// <summary>
        /// Runs the test on a thread of its own (STA, as the program's Main), one UI test at a time. Mono posts the
        /// await continuations of all UI threads to one static control, made on the first UI thread of the process:
        /// it is made anew on each test's thread, so that async handlers continue there.
        /// </summary>
        public static void OnUiThread(Action test)
        {
            Exception failure = null;
            var thread = new Thread(() =>
            {
                try
                {
                    FieldInfo invokeControl = typeof(WindowsFormsSynchronizationContext).GetField("invoke_control", BindingFlags.Static | BindingFlags.NonPublic);
                    if (invokeControl != null)
                    {
                        var control = new Control();
                        control.CreateControl();
                        invokeControl.SetValue(null, control);
                    }
                    test();
                }
                catch (Exception ex) { failure = ex; }
            });
            thread.SetApartmentState(ApartmentState.STA);
            lock (s_uiLock)
            {
                thread.Start();
                thread.Join();
            }
            if (failure != null)
                throw new Xunit.Sdk.XunitException("UI thread failed: " + failure);
        }

        /// <summary>Creates the main window; the licence alert it shows is closed with its OK button.</summary>
        public static FormMain Open()
        {
            string alert = null;
            FormMain form;
            using (DismissWhenOpen(f => f.Text == "Licensing", f => alert = f.Controls["lblMessage"].Text))
                form = new FormMain();
            Assert.NotNull(alert);
            return form;
        }

        /// <summary>
        /// Watches for a modal window; reads it and presses the button of that text (default: its AcceptButton), as a
        /// user would. Dispose stops watching.
        /// </summary>
        public static IDisposable DismissWhenOpen(Func<Form, bool> match, Action<Form> read, string button = null)
        {
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.Visible && x.Modal && match(x));
                if (dialog == null)
                    return;
                timer.Stop();
                read?.Invoke(dialog);
                IButtonControl press = button == null
                    ? dialog.AcceptButton
                    : Descendants(dialog).OfType<IButtonControl>().Cast<Control>().First(x => x.Text.Replace("&", string.Empty) == button) as IButtonControl;
                press.PerformClick();
            };
            timer.Start();
            return timer;
        }

        /// <summary>
        /// Runs the action and returns the texts of the message boxes (DialogTools: "caption|message") it showed, each
        /// closed with OK; with expected &gt; 0 the message loop runs on until that many came (async handlers).
        /// </summary>
        public static List<string> CollectMessages(Action action, int expected = 0, int timeoutSeconds = 60)
        {
            var messages = new List<string>();
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                // the licence alert of a start is Open's
                foreach (Form dialog in Application.OpenForms.Cast<Form>().Where(x => x.Visible && x.Modal && x.Controls["lblMessage"] != null && x.Text != "Licensing").ToList())
                {
                    messages.Add(dialog.Text + "|" + dialog.Controls["lblMessage"].Text);
                    dialog.AcceptButton.PerformClick();
                }
            };
            timer.Start();
            try
            {
                action();
                DateTime end = DateTime.UtcNow.AddSeconds(timeoutSeconds);
                while (messages.Count < expected && DateTime.UtcNow < end)
                {
                    Application.DoEvents();
                    Thread.Sleep(10);
                }
            }
            finally { timer.Dispose(); }
            return messages;
        }

        /// <summary>Waits for a task while the message loop runs (async handlers continue on the UI thread).</summary>
        public static void Wait(System.Threading.Tasks.Task task, int timeoutSeconds = 60)
        {
            DateTime end = DateTime.UtcNow.AddSeconds(timeoutSeconds);
            while (!task.IsCompleted && DateTime.UtcNow < end)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            Assert.True(task.IsCompleted, "The task did not finish in time.");
            task.GetAwaiter().GetResult();
        }

        /// <summary>A field of the form (its controls and lists).</summary>
        public static T Field<T>(object target, string name)
        {
            return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
        }

        /// <summary>Calls a member of the form (tab builders, handlers, config readers and writers).</summary>
        public static object Call(object target, string name, params object[] args)
        {
            MethodInfo method = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public)
                .Single(x => x.Name == name && x.GetParameters().Length == args.Length);
            try
            {
                return method.Invoke(method.IsStatic ? null : target, args);
            }
            catch (TargetInvocationException ex)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                throw;
            }
        }

        /// <summary>
        /// Builds a tab with the form's own builder (e.g. "BuildProxyTab") on a page of a window of its own, shown and
        /// enabled, so its buttons can be pressed although the licence keeps the main window's page disabled. The
        /// loaders named (e.g. "LoadProxyConfiguration") run before it is shown, as the constructor runs them after BuildUi.
        /// </summary>
        public static Form ShowTab(FormMain form, string builder, out XtraTabPage page, params string[] loaders)
        {
            page = new XtraTabPage { Text = builder };
            var tabs = new XtraTabControl { Dock = DockStyle.Fill };
            tabs.TabPages.Add(page);
            var host = new Form { Text = builder, Width = 1100, Height = 800 };
            host.Controls.Add(tabs);
            Call(form, builder, page);
            foreach (string loader in loaders)
                Call(form, loader);
            host.Show();
            return host;
        }

        /// <summary>Presses the button of that text inside the control, as a user would.</summary>
        public static void Press(Control parent, string text)
        {
            Descendants(parent).OfType<Button>().Single(x => x.Text == text).PerformClick();
        }

        public static XtraTabPage Page(FormMain form, string name)
        {
            XtraTabControl tabs = form.Controls.OfType<XtraTabControl>().Single();
            return tabs.TabPages.Cast<XtraTabPage>().Single(x => x.Text.Replace(" (unlicensed)", string.Empty) == name);
        }

        public static IEnumerable<Control> Descendants(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                yield return child;
                foreach (Control grandChild in Descendants(child))
                    yield return grandChild;
            }
        }
    }
}
