using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace ZendaRio.Tests
{
    // A run folder with the shipped parameter files, the shutdown stand-in first on PATH, and the
    // means to reach Form1's private members and to answer the dialogs it opens.
    public abstract class Form1Harness : IDisposable
    {
        readonly string oldDir = Directory.GetCurrentDirectory(), oldPath = cropData.Path_File;
        protected readonly string dir = Path.Combine(Path.GetTempPath(), "zr-form1-" + Guid.NewGuid().ToString("N"));
        protected readonly List<string> warnings = new List<string>();
        // Further answers: each gets every open form and returns true when it answered it.
        protected readonly List<Func<Form, bool>> answers = new List<Func<Form, bool>>();

        protected Form1Harness()
        {
            Directory.CreateDirectory(dir);
            foreach (string file in Directory.GetFiles(Path.Combine(DeviceRig.Root, "src/data")))
                File.Copy(file, Path.Combine(dir, Path.GetFileName(file)));
            Directory.SetCurrentDirectory(dir);
            cropData.Path_File = cropData.Path_Data = dir;
            string bin = Path.Combine(DeviceRig.Root, "stubs/bin");
            if (!Environment.GetEnvironmentVariable("PATH").StartsWith(bin))
                Environment.SetEnvironmentVariable("PATH", bin + ":" + Environment.GetEnvironmentVariable("PATH"));
        }

        public void Dispose()
        {
            Directory.SetCurrentDirectory(oldDir);
            cropData.Path_File = cropData.Path_Data = oldPath;
            // A shutdown stand-in started by a closing Form1 may still be writing its log here.
            for (int i = 0; ; i++)
            {
                try
                {
                    Directory.Delete(dir, true);
                    return;
                }
                catch (IOException) when (i < 50)
                {
                    Thread.Sleep(100);
                }
            }
        }

        protected static object Field(object o, string name)
        {
            return o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(o);
        }

        protected static void SetField(object o, string name, object value)
        {
            o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).SetValue(o, value);
        }

        protected static object Call(object o, string name, params object[] args)
        {
            return o.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(o, args);
        }

        // Runs act while a timer answers the dialogs it opens: a Messageframe is closed and its
        // texts kept in warnings, an authoDialog gets the admin code, others go to answers.
        protected T Answering<T>(Func<T> act)
        {
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                foreach (Form d in Application.OpenForms.Cast<Form>().ToList())
                {
                    if (answers.Any(a => a(d)))
                        continue;
                    if (d is Messageframe)
                    {
                        warnings.Add(string.Join(" ", d.Controls.OfType<Label>().Select(l => l.Text)));
                        d.Close();
                    }
                    else if (d is authoDialog)
                    {
                        ((authoDialog)d).authoCode = cropData.authoAdmin;
                        d.DialogResult = DialogResult.OK;
                    }
                }
            };
            timer.Start();
            try { return act(); }
            finally { timer.Dispose(); }
        }

        // Leaves the overcount warning open until the envelope sensor closes it, and answers the
        // adjust dialog that follows with the speed badSpeed first, then with 30.
        protected void AnswerOvercount(string badSpeed)
        {
            answers.Add(d => d is Messageframe);
            answers.Add(d =>
            {
                var i = d as InputForm;
                if (i != null && i.Visible)
                    i.BeginInvoke((Action)(() =>
                    {
                        if (i.DialogResult != DialogResult.None)
                            return;
                        i.txtInput1 = i.txtInput1 == "20" ? badSpeed : "30";
                        i.DialogResult = DialogResult.OK;
                    }));
                return i != null;
            });
        }

        protected void Answering(Action act)
        {
            Answering(() => { act(); return 0; });
        }

        // Ends Form1's power thread, which reads COM2 until then; it must end before the stand-ins do.
        protected static void StopPower(Form1 f)
        {
            SetField(f, "bPowerFlag", false);
            ((Thread)Field(f, "powerThread")).Join();
        }

        // Waits up to ten seconds for done, handling the form's messages meanwhile.
        protected bool Wait(Func<bool> done)
        {
            for (int i = 0; i < 200 && !done(); i++)
            {
                Application.DoEvents();
                Thread.Sleep(50);
            }
            return done();
        }
    }
}
