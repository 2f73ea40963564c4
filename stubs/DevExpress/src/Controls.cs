// Stand-in for DevExpress.XtraEditors forms, buttons, labels, containers and message boxes (DevExpress WinForms),
// built on plain Windows Forms.
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
    public class XtraForm : Form
    {
    }

    public class SimpleButton : Button
    {
    }

    public enum LabelAutoSizeMode { Default, None, Horizontal, Vertical }

    public class LabelControl : Label
    {
        private LabelAutoSizeMode autoSizeMode = LabelAutoSizeMode.Default;

        public LabelControl()
        {
            AutoSize = true;
            Appearance = new AppearanceObject(this);
        }

        public AppearanceObject Appearance { get; private set; }

        /// <summary>Default/Horizontal: the label sizes itself to its text; None/Vertical: it keeps its width.</summary>
        public LabelAutoSizeMode AutoSizeMode
        {
            get { return autoSizeMode; }
            set
            {
                autoSizeMode = value;
                AutoSize = value == LabelAutoSizeMode.Default || value == LabelAutoSizeMode.Horizontal;
            }
        }
    }

    public class GroupControl : GroupBox
    {
    }

    /// <summary>Two panels with a splitter; Horizontal = panels side by side.</summary>
    public class SplitContainerControl : SplitContainer
    {
        private int splitterPosition = -1;

        public SplitContainerControl() { Orientation = Orientation.Vertical; }

        public bool Horizontal
        {
            get { return Orientation == Orientation.Vertical; }
            set { Orientation = value ? Orientation.Vertical : Orientation.Horizontal; ApplySplitterPosition(); }
        }

        public int SplitterPosition
        {
            get { return splitterPosition >= 0 ? splitterPosition : SplitterDistance; }
            set { splitterPosition = value; ApplySplitterPosition(); }
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            ApplySplitterPosition();
        }

        private void ApplySplitterPosition()
        {
            int length = Orientation == Orientation.Vertical ? Width : Height;
            if (splitterPosition >= Panel1MinSize && splitterPosition <= length - Panel2MinSize - SplitterWidth)
                SplitterDistance = splitterPosition;
        }
    }

    public class ProgressBarControl : ProgressBar
    {
        private readonly RepositoryItemProgressBar properties = new RepositoryItemProgressBar();

        public ProgressBarControl()
        {
            properties.Changed += (s, e) =>
            {
                Minimum = properties.Minimum;
                Maximum = Math.Max(properties.Minimum, properties.Maximum);
            };
        }

        public RepositoryItemProgressBar Properties { get { return properties; } }

        public int Position
        {
            get { return Value; }
            set { Value = Math.Max(Minimum, Math.Min(Maximum, value)); }
        }
    }

    /// <summary>A checked list box whose items are CheckedListBoxItem objects.</summary>
    public class CheckedListBoxControl : CheckedListBox
    {
        public CheckedListBoxControl()
        {
            CheckOnClick = true;
            Items = new CheckedListBoxItemCollection(this);
        }

        public new CheckedListBoxItemCollection Items { get; private set; }

        public class CheckedListBoxItemCollection
        {
            private readonly CheckedListBoxControl owner;

            internal CheckedListBoxItemCollection(CheckedListBoxControl owner) { this.owner = owner; }

            public int Count { get { return ((CheckedListBox)owner).Items.Count; } }

            public CheckedListBoxItem this[int index] { get { return (CheckedListBoxItem)((CheckedListBox)owner).Items[index]; } }

            public void Add(object value, bool isChecked)
            {
                ((CheckedListBox)owner).Items.Add(value as CheckedListBoxItem ?? new CheckedListBoxItem(value), isChecked);
            }

            public void Clear() { ((CheckedListBox)owner).Items.Clear(); }
        }
    }

    public static class XtraMessageBox
    {
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return MessageBox.Show(text, caption, buttons, icon);
        }
    }

    /// <summary>Asks the user for one line of text; null when cancelled.</summary>
    public static class XtraInputBox
    {
        public static string Show(string prompt, string title, string defaultResponse)
        {
            using (var form = new XtraForm())
            {
                form.Text = title;
                form.FormBorderStyle = FormBorderStyle.FixedDialog;
                form.StartPosition = FormStartPosition.CenterParent;
                form.MinimizeBox = false;
                form.MaximizeBox = false;
                form.ClientSize = new Size(440, 120);

                var label = new Label { Text = prompt, Left = 12, Top = 12, Width = 416, Height = 32 };
                var input = new TextBox { Text = defaultResponse ?? string.Empty, Left = 12, Top = 48, Width = 416 };
                var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Left = 272, Top = 82, Width = 75 };
                var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Left = 353, Top = 82, Width = 75 };
                form.Controls.AddRange(new Control[] { label, input, ok, cancel });
                form.AcceptButton = ok;
                form.CancelButton = cancel;

                return form.ShowDialog() == DialogResult.OK ? input.Text : null;
            }
        }
    }
}
