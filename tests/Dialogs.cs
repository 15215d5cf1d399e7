using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SelsaRo.AIF.MOM.Tests
{
    /// <summary>
    /// Drives modal dialogs: while show() runs, each timer tick posts the next step to the topmost
    /// open form; once the steps are used up, every tick closes the topmost form.
    /// </summary>
    internal static class Dialogs
    {
        public static T Run<T>(Func<T> show, params Action<Form>[] steps)
        {
            Queue<Action<Form>> queue = new Queue<Action<Form>>(steps);
            Exception error = null;
            Timer timer = new Timer();
            timer.Interval = 100;
            timer.Tick += delegate
            {
                if (Application.OpenForms.Count == 0)
                {
                    return;
                }
                Form form = Application.OpenForms[Application.OpenForms.Count - 1];
                if (queue.Count == 0)
                {
                    form.Close();
                    return;
                }
                // Posted, not run here: a step that opens a dialog blocks, and a busy timer does
                // not tick.
                Action<Form> step = queue.Dequeue();
                form.BeginInvoke((MethodInvoker)delegate
                {
                    try
                    {
                        step(form);
                    }
                    catch (Exception ex)
                    {
                        error = error ?? ex;
                        queue.Clear();
                    }
                });
            };
            timer.Start();
            try
            {
                return show();
            }
            finally
            {
                timer.Dispose();
                if (error != null)
                {
                    throw new Exception("step failed", error);
                }
            }
        }

        public static void Set(Form form, string sName, string sText)
        {
            form.Controls.Find(sName, true)[0].Text = sText;
        }

        public static void Click(Form form, string sName)
        {
            ((Button)form.Controls.Find(sName, true)[0]).PerformClick();
        }

        /// <summary>A step that checks how the message box's text starts and closes it.</summary>
        public static Action<Form> Message(string sExpected)
        {
            return delegate(Form form)
            {
                FieldInfo field = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                Assert.True(field != null, "no message box but " + form.Name);
                Assert.StartsWith(sExpected, (string)field.GetValue(form));
                form.Close();
            };
        }
    }
}
