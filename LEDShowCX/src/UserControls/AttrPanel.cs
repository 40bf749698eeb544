/*
 * Builds property editors from rows that subclasses declare in their constructors. Each row helper
 * pairs an editor with a getter and a setter, and these reach ConstPara only when they run, so the
 * panel works on whatever object is selected at that moment. ControlRefresh runs all the getters.
 * It sets a flag while doing so, so the editors' change events do not write the loaded values
 * back. A user edit goes through Changed, which runs the setter and then raises uRefreshEvent with
 * ObjectName. LoadLanguage fills the labels Row recorded from the language file.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using PelvoMex;
using LEDShowCX.UserClass;
using LEDShowCX.UserForms;

namespace LEDShowCX.UserControls
{
    using System.Windows.Forms;

    /// <summary>
    /// Common part of the parameter panels: a row of labelled editors for each attribute, each one
    /// read from the model in ControlRefresh and written back, followed by uRefreshEvent, as soon as
    /// it is changed. Each editor is named by its language key.
    /// </summary>
    public class AttrPanel : UserControl
    {
        /// <summary>
        /// Raised after each saved change, carrying the ObjectName of the edited object.
        /// </summary>
        public event DisplayForm.NameEventHandle uRefreshEvent;

        private readonly FlowLayoutPanel flow = new FlowLayoutPanel();
        /// <summary>
        /// Holds each label together with its language key, so LoadLanguage can reset every label's
        /// text.
        /// </summary>
        private readonly List<KeyValuePair<string, Control>> labels = new List<KeyValuePair<string, Control>>();
        /// <summary>
        /// Holds one loader per row, in the order the rows were added; each loader copies the model
        /// value into its editor.
        /// </summary>
        private readonly List<Action> loaders = new List<Action>();
        /// <summary>
        /// True while ControlRefresh runs. Changed ignores edits during that time, so loading a
        /// value neither writes it back nor raises uRefreshEvent.
        /// </summary>
        private bool refreshing;

        public AttrPanel()
        {
            flow.Dock = DockStyle.Fill;
            flow.AutoScroll = true;
            Controls.Add(flow);
        }

        public void LoadLanguage()
        {
            // Opens the language file once for all the labels and closes it afterwards.
            CustomCultureInfo culture = new CustomCultureInfo(ConstPara.AppLanguageFile);
            foreach (KeyValuePair<string, Control> label in labels)
            {
                label.Value.Text = culture.GetElemName(label.Key);
            }
            culture.Close();
            // A panel on screen reloads its choice lists in the new language.
            if (Visible)
            {
                ControlRefresh();
            }
        }

        public void ControlRefresh()
        {
            refreshing = true;
            // Loaders run in row order. ChoiceRow loaders rebuild their item lists, so the lists
            // match ConstPara's current data and language after each refresh.
            foreach (Action load in loaders)
            {
                load();
            }
            refreshing = false;
        }

        /// <summary>
        /// The name the change is reported under; the tree shows it for the selected object.
        /// </summary>
        protected virtual string ObjectName
        {
            // When nothing is selected, the change is reported under an empty name.
            get { return ConstPara.SubEntity == null ? string.Empty : ConstPara.SubEntity.Name; }
        }

        /// <summary>
        /// The texts of the keys the format gives for 0 to count-1 in the language file.
        /// </summary>
        internal static string[] Names(string format, int count)
        {
            CustomCultureInfo culture = new CustomCultureInfo(ConstPara.AppLanguageFile);
            string[] names = new string[count];
            for (int i = 0; i < count; i++)
            {
                // For example, the format ".../Mark{0}" with count 4 looks up the keys Mark0 to
                // Mark3.
                names[i] = culture.GetElemName(string.Format(format, i));
            }
            culture.Close();
            return names;
        }

        private void Changed(Action save)
        {
            if (refreshing)
            {
                return;
            }
            // The setter runs before the event, so handlers already see the new value.
            save();
            if (uRefreshEvent != null)
            {
                uRefreshEvent(ObjectName);
            }
        }

        private T Row<T>(string key, T editor, int width) where T : Control
        {
            Label label = new Label();
            label.AutoSize = false;
            // Labels have a fixed 110×22 size and are right-aligned, so the editors line up in one
            // column.
            label.Size = new Size(110, 22);
            label.TextAlign = ContentAlignment.MiddleRight;
            labels.Add(new KeyValuePair<string, Control>(key, label));
            // The editor's Name is set to its language key.
            editor.Name = key;
            editor.Width = width;
            FlowLayoutPanel row = new FlowLayoutPanel();
            row.AutoSize = true;
            // Each row keeps its label and editor on one line; only the outer flow wraps.
            row.WrapContents = false;
            row.Margin = new Padding(0);
            row.Controls.Add(label);
            row.Controls.Add(editor);
            flow.Controls.Add(row);
            return editor;
        }

        protected void TextRow(string key, Func<string> get, Action<string> set)
        {
            TextBox box = Row(key, new TextBox(), 120);
            loaders.Add(() => box.Text = get());
            // Every keystroke writes the text back and raises uRefreshEvent.
            box.TextChanged += delegate { Changed(() => set(box.Text)); };
        }

        protected void NumberRow(string key, int min, int max, Func<int> get, Action<int> set)
        {
            NumericUpDown box = Row(key, new NumericUpDown(), 80);
            box.Minimum = min;
            box.Maximum = max;
            // The model value is clamped into range first, because NumericUpDown rejects values
            // outside its bounds; with max 255, a value of 300 shows as 255. The clamped value is
            // not saved during the refresh.
            loaders.Add(() => box.Value = Math.Max(min, Math.Min(max, get())));
            box.ValueChanged += delegate { Changed(() => set((int)box.Value)); };
        }

        protected void CheckRow(string key, Func<bool> get, Action<bool> set)
        {
            CheckBox box = Row(key, new CheckBox(), 40);
            loaders.Add(() => box.Checked = get());
            box.CheckedChanged += delegate { Changed(() => set(box.Checked)); };
        }

        /// <summary>
        /// A choice among the items the list gives when the panel is refreshed; the value is the index.
        /// </summary>
        protected void ChoiceRow(string key, Func<IEnumerable<string>> items, Func<int> get, Action<int> set)
        {
            ComboBox box = Row(key, new ComboBox(), 140);
            box.DropDownStyle = ComboBoxStyle.DropDownList;
            loaders.Add(delegate
            {
                // The items are rebuilt on each refresh. The index from get is applied only if it
                // is in range; otherwise nothing is selected.
                box.Items.Clear();
                foreach (string item in items())
                {
                    box.Items.Add(item);
                }
                int index = get();
                box.SelectedIndex = index >= 0 && index < box.Items.Count ? index : -1;
            });
            // A cleared selection (-1) is never passed to the setter.
            box.SelectedIndexChanged += delegate { if (box.SelectedIndex >= 0) Changed(() => set(box.SelectedIndex)); };
        }

        /// <summary>
        /// A choice among named list entries, found by the element's selected index (s_index); the
        /// chosen entry is stored whole.
        /// </summary>
        protected void ListRow(string key, Func<List<KeyValuePair<string, EffeXmlStruct>>> list, Func<EffeXmlStruct> get, Action<EffeXmlStruct> set)
        {
            // The items function fills entries, and get and set then use entries, so the shown
            // index and the saved entry refer to the same list. This relies on ChoiceRow's loader
            // calling items before get. If no entry has a matching s_index, FindIndex gives -1 and
            // nothing is selected.
            List<KeyValuePair<string, EffeXmlStruct>> entries = null;
            ChoiceRow(key, () => (entries = list()).ConvertAll(e => e.Key), () => entries.FindIndex(e => e.Value.s_index == get().s_index),
                index => set(entries[index].Value));
        }

        // The entries of ConstPara's effect or border list, by their names.
        private static List<KeyValuePair<string, EffeXmlStruct>> Named(List<EffeXmlStruct> list)
        {
            // Keys each entry by its s_name, which is the text the choice shows.
            return list.ConvertAll(e => new KeyValuePair<string, EffeXmlStruct>(e.s_name, e));
        }

        /// <summary>
        /// The background choices: ConstPara.BackgroundList, whose "E_0_0" means none, then the
        /// effects imported into Effect\ that the language's list file (ConstPara.AppBackFile) names,
        /// by their display names.
        /// </summary>
        internal static List<KeyValuePair<string, EffeXmlStruct>> Backgrounds()
        {
            CustomCultureInfo culture = new CustomCultureInfo(ConstPara.AppLanguageFile);
            // The BackgroundList entry named E_0_0 is shown under this text; the other entries
            // keep their s_name.
            string none = culture.GetElemName("//Language/ElemPanel/NoBackground");
            culture.Close();
            List<KeyValuePair<string, EffeXmlStruct>> list = ConstPara.BackgroundList.ConvertAll(
                e => new KeyValuePair<string, EffeXmlStruct>(e.s_name == "E_0_0" ? none : e.s_name, e));
            // The list file is read from AppBackDIR, the same folder that is searched for the
            // effect files.
            string file = ConstPara.AppBackDIR + ConstPara.AppBackFile;
            if (File.Exists(file))
            {
                // Reads the list file as UTF-16, splitting each line at commas into a
                // BackEffStruct.
                foreach (string line in File.ReadAllLines(file, Encoding.Unicode))
                {
                    BackEffStruct item = new BackEffStruct(line.Split(','));
                    // Only effects whose files are in Effect\ under a 7-character key, the only
                    // keys the renderers match.
                    if (item.Value.Length != 7 || Directory.GetFiles(ConstPara.AppBackDIR, item.Value + "_*.hwtj").Length == 0)
                    {
                        continue;
                    }
                    EffeXmlStruct e = new EffeXmlStruct();
                    // s_index is the entry's position in this list, and ListRow matches the
                    // element's Back against it.
                    e.s_index = (ushort)list.Count;
                    e.s_name = item.Value;
                    e.s_value = 1;
                    e.s_speed = 20;
                    e.s_valid = true;
                    list.Add(new KeyValuePair<string, EffeXmlStruct>(item.Name, e));
                }
            }
            return list;
        }

        protected void ColorRow(string key, Func<Color> get, Action<Color> set)
        {
            Button button = Row(key, new Button(), 60);
            // The button's BackColor shows the current colour and is also the dialog's starting
            // colour.
            loaders.Add(() => button.BackColor = get());
            button.Click += delegate
            {
                using (ColorDialog dialog = new ColorDialog())
                {
                    dialog.Color = button.BackColor;
                    if (dialog.ShowDialog(this) == DialogResult.OK)
                    {
                        // The colour is saved only when the dialog returns OK; cancelling leaves
                        // the model unchanged.
                        button.BackColor = dialog.Color;
                        Changed(() => set(dialog.Color));
                    }
                }
            };
        }

        protected void FontRow(string key, Func<Font> get, Action<Font> set)
        {
            Button button = Row(key, new Button(), 140);
            // A null font shows an empty caption; otherwise the caption is the name and point
            // size, such as "Arial 12".
            loaders.Add(() => button.Text = get() == null ? string.Empty : get().Name + " " + get().SizeInPoints);
            button.Click += delegate
            {
                using (FontDialog dialog = new FontDialog())
                {
                    // If the model has no font, the dialog starts from the panel's own Font.
                    dialog.Font = get() ?? Font;
                    if (dialog.ShowDialog(this) == DialogResult.OK)
                    {
                        button.Text = dialog.Font.Name + " " + dialog.Font.SizeInPoints;
                        Changed(() => set(dialog.Font));
                    }
                }
            };
        }

        protected void TimeRow(string key, string format, Func<DateTime> get, Action<DateTime> set)
        {
            DateTimePicker picker = Row(key, new DateTimePicker(), 140);
            picker.Format = DateTimePickerFormat.Custom;
            picker.CustomFormat = format;
            picker.ShowUpDown = true;
            // The picker rejects dates before its MinDate, so such a model value,
            // DateTime.MinValue for example, shows the current time instead. That substitute is
            // not saved during the refresh.
            loaders.Add(() => picker.Value = get() < picker.MinDate ? DateTime.Now : get());
            picker.ValueChanged += delegate { Changed(() => set(picker.Value)); };
        }

        protected void ButtonRow(string key, Action click)
        {
            Button button = Row(key, new Button(), 120);
            button.Text = "...";
            // The action does its own work; Changed is given an empty setter, so it only raises
            // uRefreshEvent.
            button.Click += delegate { click(); Changed(() => { }); };
        }

        /// <summary>
        /// The rows every element has: name, position and size, then its effect, speed and stay.
        /// </summary>
        protected void ElementRows(bool effects)
        {
            // Every getter reads ConstPara.SubEntity when it runs, so an element must be selected
            // before ControlRefresh.
            TextRow("//Language/ElemPanel/Name", () => ConstPara.SubEntity.Name, v => ConstPara.SubEntity.Name = v);
            // Positions and sizes are stored as ushort, and the 0-4096 and 1-4096 ranges keep
            // those casts exact.
            NumberRow("//Language/ElemPanel/X", 0, 4096, () => ConstPara.SubEntity.X, v => ConstPara.SubEntity.X = (ushort)v);
            NumberRow("//Language/ElemPanel/Y", 0, 4096, () => ConstPara.SubEntity.Y, v => ConstPara.SubEntity.Y = (ushort)v);
            NumberRow("//Language/ElemPanel/Width", 1, 4096, () => ConstPara.SubEntity.Width, v => ConstPara.SubEntity.Width = (ushort)v);
            NumberRow("//Language/ElemPanel/Height", 1, 4096, () => ConstPara.SubEntity.Height, v => ConstPara.SubEntity.Height = (ushort)v);
            if (effects)
            {
                ListRow("//Language/ElemPanel/Effect", () => Named(ConstPara.EffectList), () => ConstPara.SubEntity.Eff, v => ConstPara.SubEntity.Eff = v);
            }
            // Eff is read into a local, changed and assigned back, so the entity's setter receives
            // the new speed. The speed and stay rows appear whether or not effects is set.
            NumberRow("//Language/ElemPanel/Speed", 1, 255, () => ConstPara.SubEntity.Eff.s_speed, v => { EffeXmlStruct e = ConstPara.SubEntity.Eff; e.s_speed = (byte)v; ConstPara.SubEntity.Eff = e; });
            NumberRow("//Language/ElemPanel/Stay", 0, 255, () => ConstPara.SubEntity.Eff.s_stop, v => { EffeXmlStruct e = ConstPara.SubEntity.Eff; e.s_stop = (byte)v; ConstPara.SubEntity.Eff = e; });
            // The effect, border, background, back colour and transparency rows are added only
            // when effects is true.
            if (effects)
            {
                ListRow("//Language/ElemPanel/Border", () => Named(ConstPara.BorderList), () => ConstPara.SubEntity.Border, v => ConstPara.SubEntity.Border = v);
                ListRow("//Language/ElemPanel/Background", Backgrounds, () => ConstPara.SubEntity.Back, v => ConstPara.SubEntity.Back = v);
                ColorRow("//Language/ElemPanel/BackColor", () => ConstPara.SubEntity.BackGroundColor, v => ConstPara.SubEntity.BackGroundColor = v);
                // Unchecking the box sets CONVR. Any AdditionEff other than TRANSPARENT shows as
                // unchecked and becomes CONVR only when the box is changed.
                CheckRow("//Language/ElemPanel/Transparent", () => ConstPara.SubEntity.AdditionEff == BaseEntity.ADDITIONEFF.TRANSPARENT,
                    v => ConstPara.SubEntity.AdditionEff = v ? BaseEntity.ADDITIONEFF.TRANSPARENT : BaseEntity.ADDITIONEFF.CONVR);
            }
        }
    }
}
