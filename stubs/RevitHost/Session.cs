// Stand-in for Revit itself: loads the add-in that a manifest names, starts it, opens a model and
// plays the user's actions, one a line, running after each what Revit runs before the next.
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ComboBox = System.Windows.Forms.ComboBox;
using System.Xml.Linq;

namespace RevitHost
{
    /// <summary>
    /// Stands in for Revit: it loads and starts one add-in, opens a model, then runs user actions
    /// one per line, taking queued lines first and standard input after. After each action it calls
    /// Idle so pending host work and window messages are handled before the next line.
    /// </summary>
    public class Session
    {
        public Assembly AddIn { get; private set; }
        public Document Document { get; private set; }
        readonly Queue<string> input = new Queue<string>();
        Func<string> readLine = () => null;
        /// <summary>
        /// Every 100 ms this timer prints any open WinForms message box and closes it with OK, so
        /// no box waits for a user, unlike a modal box in Revit.
        /// </summary>
        readonly Timer answerer = new Timer { Interval = 100 };

        public void Start(string manifestPath, string modelPath, string versionNumber = "2024")
        {
            // Only the first AddIn element of the manifest is read, and it is always created as an
            // IExternalApplication whatever its Type says, unlike Revit, which loads each AddIn
            // entry and also registers Command entries.
            XElement addIn = XDocument.Load(manifestPath).Descendants("AddIn").First();
            string assemblyPath = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(manifestPath)), addIn.Element("Assembly").Value.Replace('\\', Path.DirectorySeparatorChar));
            string addInFolder = Path.GetDirectoryName(assemblyPath);
            AppDomain.CurrentDomain.AssemblyResolve += (sender, e) =>
            {
                string candidate = Path.Combine(addInFolder, new AssemblyName(e.Name).Name + ".dll");
                return File.Exists(candidate) ? Assembly.LoadFrom(candidate) : null;
            };
            string name = AssemblyName.GetAssemblyName(assemblyPath).Name;
            AddIn = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == name) ?? Assembly.LoadFrom(assemblyPath);
            UIControlledApplication application = StandInHost.Start(versionNumber);
            StandInHost.WaitForPick = WaitForPick;
            answerer.Tick += (sender, e) => AnswerMessageBoxes();
            answerer.Start();
            var app = (IExternalApplication)Activator.CreateInstance(AddIn.GetType(addIn.Element("FullClassName").Value));
            Report("OnStartup", () => Console.WriteLine("OnStartup: " + app.OnStartup(application)));
            Report("ApplicationInitialized", StandInHost.RaiseApplicationInitialized);
            Open(modelPath);
        }

        public void Open(string modelPath)
        {
            Document = Document.Load(modelPath);
            StandInHost.Open(Document);
            Idle();
        }

        /// <summary>
        /// Plays the given actions, then returns to reading standard input (or nothing).
        /// </summary>
        public void Do(params string[] lines)
        {
            foreach (string line in lines) input.Enqueue(line);
            while (input.Count > 0) Run(input.Dequeue());
        }

        public void RunConsole()
        {
            readLine = Console.In.ReadLine;
            string line;
            while ((line = Next()) != null && line.Trim() != "quit") Run(line);
        }

        string Next()
        {
            return input.Count > 0 ? input.Dequeue() : readLine();
        }

        // A command that asks for a pick while none is queued takes the next action if it is a pick;
        // any other action is kept for later and the pick is cancelled, as Esc does.
        bool WaitForPick()
        {
            string line = Next();
            if (line == null) return false;
            if (line.StartsWith("pick "))
            {
                Run(line, false);
                return true;
            }
            var rest = input.ToList();
            input.Clear();
            input.Enqueue(line);
            rest.ForEach(input.Enqueue);
            return false;
        }

        public void Run(string line, bool idle = true)
        {
            string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return;
            string rest = line.Trim().Substring(words[0].Length).Trim();
            Report(line, () =>
            {
                switch (words[0])
                {
                    case "click": Click(words[1]); break;
                    case "pick": StandInHost.Picks.Enqueue(words.Skip(1).Select(w => new ElementId(int.Parse(w))).ToList()); break;
                    case "draw": StandInHost.DrawQueue.Enqueue(words.Skip(1).Select(Point).ToList()); break;
                    case "set": Set(words[1], rest.Substring(words[1].Length).Trim()); break;
                    case "press": Press(FindControl(words[1])); break;
                    case "list": Console.WriteLine(StandInHost.Describe(Document)); break;
                    case "forms": Forms(); break;
                    case "save": Document.Save(rest); break;
                    default: Console.WriteLine("Unknown action: " + words[0]); break;
                }
            });
            if (idle) Idle();
        }

        void Report(string what, Action action)
        {
            try { action(); }
            catch (Exception ex)
            {
                Exception inner = ex is TargetInvocationException && ex.InnerException != null ? ex.InnerException : ex;
                Console.WriteLine("Revit: " + what + " failed: " + inner.GetType().Name + ": " + inner.Message);
            }
        }

        void Idle()
        {
            Application.DoEvents();
            StandInHost.RunPending();
            Application.DoEvents();
        }

        // A modal message box the add-in shows (Mono draws it as a form of its own) is printed and answered OK.
        static void AnswerMessageBoxes()
        {
            foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
            {
                object text = box.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic)?.GetValue(box);
                Console.WriteLine("[MessageBox] " + box.Text + ": " + text);
                box.DialogResult = DialogResult.OK;
            }
        }

        void Click(string commandClass)
        {
            Console.WriteLine(commandClass + ": " + StandInHost.RunCommand(commandClass));
        }

        static XYZ Point(string text)
        {
            double[] mm = text.Split(',').Select(v => double.Parse(v, CultureInfo.InvariantCulture) / 304.8).ToArray();
            return new XYZ(mm[0], mm[1], mm[2]);
        }

        public static Form FindForm(string name)
        {
            var forms = Application.OpenForms.Cast<Form>().ToList();
            return forms.FirstOrDefault(f => f.Name == name) ?? forms.FirstOrDefault(f => f.GetType().Name == name) ?? forms.FirstOrDefault(f => f.Text == name);
        }

        public static Control FindControl(string path)
        {
            int dot = path.IndexOf('.');
            Form form = FindForm(path.Substring(0, dot));
            if (form == null) throw new InvalidOperationException("No open form " + path.Substring(0, dot));
            string name = path.Substring(dot + 1);
            return Find(form, c => c.Name == name) ?? Find(form, c => c.Text == name) ?? throw new InvalidOperationException("No control " + path);
        }

        static Control Find(Control parent, Func<Control, bool> match)
        {
            foreach (Control child in parent.Controls)
            {
                if (match(child)) return child;
                Control found = Find(child, match);
                if (found != null) return found;
            }
            return null;
        }

        static void Set(string path, string text)
        {
            Control control = FindControl(path);
            if (control is ComboBox combo)
            {
                combo.SelectedIndex = combo.Items.Cast<object>().ToList().FindIndex(i => combo.GetItemText(i) == text);
            }
            else if (control is CheckBox check) check.Checked = text == "on";
            else if (control is RadioButton radio) radio.Checked = text == "on";
            else control.Text = text;
        }

        static void Press(Control control)
        {
            if (!control.Enabled) throw new InvalidOperationException(control.Name + " is disabled");
            var args = new MouseEventArgs(MouseButtons.Left, 1, 1, 1, 0);
            typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { EventArgs.Empty });
            typeof(Control).GetMethod("OnMouseClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { args });
        }

        static void Forms()
        {
            foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
            {
                Console.WriteLine("Form " + form.Name + " \"" + form.Text + "\"" + (form.Visible ? "" : " (hidden)"));
                Print(form, "  ");
            }
        }

        static void Print(Control parent, string indent)
        {
            foreach (Control c in parent.Controls)
            {
                string value = c is ComboBox combo ? " [" + string.Join(", ", combo.Items.Cast<object>().Select(combo.GetItemText)) + "]" : c is CheckBox check ? (check.Checked ? " on" : " off") : "";
                Console.WriteLine(indent + c.GetType().Name + " " + c.Name + " \"" + c.Text + "\"" + value + (c.Enabled ? "" : " (disabled)"));
                if (c is DataGridView grid)
                {
                    var columns = grid.Columns.Cast<DataGridViewColumn>().Where(col => col.Visible).OrderBy(col => col.DisplayIndex).ToList();
                    foreach (DataGridViewRow row in grid.Rows.Cast<DataGridViewRow>().Where(r => !r.IsNewRow))
                        Console.WriteLine(indent + "  | " + string.Join(" | ", columns.Select(col => row.Cells[col.Index].Value)));
                }
                if (c is ListView list)
                    foreach (ListViewItem item in list.Items)
                        Console.WriteLine(indent + "  | " + string.Join(" | ", item.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(sub => sub.Text)));
                Print(c, indent + "  ");
            }
        }
    }
}
