using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Timer = System.Windows.Forms.Timer;
using System.Windows.Forms;
using LANNOTRA;
using ModuleSim;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Drives the real form against the stand-in: the start's own code builds the link and the module,
/// each step runs on a timer tick while RunMonitor runs, and message boxes are closed and kept.
/// Every form runs on one long-lived UI thread, as in the program.
/// </summary>
public static class Harness
{
    static BlockingCollection<Action> uiWork = new BlockingCollection<Action>();

    static Harness()
    {
        Thread ui = new Thread(() => { foreach (Action work in uiWork.GetConsumingEnumerable()) work(); }) { IsBackground = true };
        ui.SetApartmentState(ApartmentState.STA);
        ui.Start();
    }

    public static List<String> Messages = new List<String>();
    /// <summary>What the form showed as it closed: each named control's text, a check box's state
    /// under NAME.Checked, a list's items and a tab control's pages one a line.</summary>
    public static Dictionary<String, String> Shown = new Dictionary<String, String>();

    public static Sim Module(String id, String firmware, int ai, int di = 0, int dOut = 0, int ao = 0)
    {
        Sim sim = new Sim(id, firmware, ai, di, dOut, ao, 1);
        sim.Start(0);
        return sim;
    }

    public static CIO Start(Sim sim, params String[] options)
    {
        return Program.Start(new[] { "127.0.0.1:" + sim.Port, "01" }.Concat(options).ToArray());
    }

    /// <summary>Opens the form, runs each step on its own tick, then closes it; a step's failure is rethrown.</summary>
    public static frmAI_VC Run(CIO io, params Action<frmAI_VC>[] steps)
    {
        frmAI_VC form = null;
        Exception failed = null;
        ManualResetEvent done = new ManualResetEvent(false);
        uiWork.Add(() =>
        {
            try
            {
                form = Show(io, steps, ref failed);
            }
            catch (Exception ex)
            {
                failed = ex;
            }
            done.Set();
        });
        done.WaitOne();
        if (failed != null)
        {
            throw new Exception("form run failed", failed);
        }
        return form;
    }

    static frmAI_VC Show(CIO io, Action<frmAI_VC>[] steps, ref Exception failedStep)
    {
        frmAI_VC form = new frmAI_VC(io, io.isOffline);
        Exception failed = null;
        int next = 0;
        Messages.Clear();
        Timer stepper = new Timer { Interval = 400 };
        Timer boxes = new Timer { Interval = 100 };
        FieldInfo monitoring = typeof(frmAI_VC).GetField("frmActivated", BindingFlags.NonPublic | BindingFlags.Instance);
        stepper.Tick += delegate
        {
            // Steps wait until the window manager has activated the form and RunMonitor polls.
            if (!(bool)monitoring.GetValue(form))
            {
                form.Activate();
                return;
            }
            try
            {
                if (next < steps.Length && failed == null)
                {
                    steps[next++](form);
                    return;
                }
            }
            catch (Exception ex)
            {
                failed = ex;
            }
            stepper.Stop();
            form.Close();
        };
        boxes.Tick += delegate
        {
            foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f != form).ToList())
            {
                FieldInfo text = box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                Messages.Add(box.Text + ": " + (text == null ? String.Empty : text.GetValue(box)));
                box.Close();
            }
        };
        form.FormClosing += delegate { Shown.Clear(); Snapshot(form); };
        stepper.Start();
        boxes.Start();
        Program.Run(form);
        stepper.Dispose();
        boxes.Dispose();
        failedStep = failed;
        return form;
    }

    static void Snapshot(Control parent)
    {
        foreach (Control control in parent.Controls)
        {
            Shown[control.Name] = control is ListBox ? String.Join("\n", ((ListBox)control).Items.Cast<object>())
                : control is TabControl ? String.Join("\n", ((TabControl)control).TabPages.Cast<TabPage>().Select(p => p.Text)) : control.Text;
            if (control is CheckBox)
            {
                Shown[control.Name + ".Checked"] = ((CheckBox)control).Checked.ToString();
            }
            Snapshot(control);
        }
    }

    public static T Find<T>(Control form, String name) where T : Control
    {
        return (T)form.Controls.Find(name, true)[0];
    }

    /// <summary>A click on the named button, or on the named check box, which toggles it first.</summary>
    public static void Click(Control form, String name)
    {
        typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Find<Control>(form, name), new object[] { EventArgs.Empty });
    }

    /// <summary>Brings the named tab page to the front.</summary>
    public static void Page(Control form, String name)
    {
        Find<TabControl>(form, "tabAI").SelectedTab = Find<TabPage>(form, name);
    }

    /// <summary>Selects the combo item that starts with the text.</summary>
    public static void Choose(Control form, String name, String text)
    {
        ComboBox combo = Find<ComboBox>(form, name);
        combo.SelectedIndex = combo.Items.Cast<object>().ToList().FindIndex(item => item.ToString().StartsWith(text));
    }

    public static String Text(Control form, String name)
    {
        return Find<Control>(form, name).Text;
    }

    /// <summary>What the named controls showed as the form closed.</summary>
    public static String[] Showed(params String[] names)
    {
        return names.Select(name => Shown[name]).ToArray();
    }
}
