// Stand-in for the DevExpress.XtraEditors editors (DevExpress WinForms), built on plain Windows Forms: each
// editor hosts a Windows Forms control (TextBox, ComboBox, DateTimePicker, CheckBox, NumericUpDown) and keeps
// its value in EditValue.
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
    /// <summary>Common base of the editors: an inner Windows Forms control and the edit value.</summary>
    public abstract class BaseEdit : Control
    {
        private readonly RepositoryItem properties;
        private readonly ToolTip toolTip = new ToolTip();
        private object editValue;
        private string toolTipText;
        private bool updating;

        protected BaseEdit()
        {
            properties = CreateRepositoryItem();
            Editor = CreateEditor();
            Editor.Dock = DockStyle.Fill;
            Controls.Add(Editor);
            properties.Changed += (s, e) => ApplyProperties();
            ApplyProperties();
        }

        protected Control Editor { get; private set; }

        public RepositoryItem Properties { get { return properties; } }

        public event EventHandler EditValueChanged;

        public virtual object EditValue
        {
            get { return editValue; }
            set
            {
                if (Equals(editValue, value))
                    return;
                editValue = value;
                RunUpdating(ShowEditValue);
                OnEditValueChanged();
            }
        }

        public override string Text
        {
            get { return editValue == null ? string.Empty : editValue.ToString(); }
            set { EditValue = value; }
        }

        public string ToolTip
        {
            get { return toolTipText; }
            set { toolTipText = value; toolTip.SetToolTip(Editor, value); }
        }

        protected override Size DefaultSize { get { return new Size(100, 20); } }

        protected bool Updating { get { return updating; } }

        protected abstract RepositoryItem CreateRepositoryItem();

        protected abstract Control CreateEditor();

        /// <summary>Shows the edit value in the inner control.</summary>
        protected abstract void ShowEditValue();

        protected virtual void ApplyProperties() { }

        protected virtual void OnEditValueChanged()
        {
            EditValueChanged?.Invoke(this, EventArgs.Empty);
            OnTextChanged(EventArgs.Empty);
        }

        /// <summary>Takes a value the user entered in the inner control.</summary>
        protected void SetEditValueFromEditor(object value)
        {
            if (updating || Equals(editValue, value))
                return;
            editValue = value;
            OnEditValueChanged();
        }

        protected void RunUpdating(Action action)
        {
            bool old = updating;
            updating = true;
            try { action(); }
            finally { updating = old; }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                toolTip.Dispose();
            base.Dispose(disposing);
        }
    }

    public class TextEdit : BaseEdit
    {
        public new RepositoryItemTextEdit Properties { get { return (RepositoryItemTextEdit)base.Properties; } }

        public bool ReadOnly
        {
            get { return Properties.ReadOnly; }
            set { Properties.ReadOnly = value; }
        }

        protected TextBox TextBox { get { return (TextBox)Editor; } }

        protected override RepositoryItem CreateRepositoryItem() { return new RepositoryItemTextEdit(); }

        protected override Control CreateEditor()
        {
            var textBox = new TextBox();
            textBox.TextChanged += (s, e) => SetEditValueFromEditor(textBox.Text);
            return textBox;
        }

        protected override void ShowEditValue() { TextBox.Text = Text; }

        protected override void ApplyProperties()
        {
            TextBox.ReadOnly = Properties.ReadOnly;
            TextBox.UseSystemPasswordChar = Properties.UseSystemPasswordChar;
            if (!string.IsNullOrEmpty(Properties.NullValuePrompt) && string.IsNullOrEmpty(ToolTip))
                ToolTip = Properties.NullValuePrompt;
        }
    }

    public class MemoEdit : TextEdit
    {
        public new RepositoryItemMemoEdit Properties { get { return (RepositoryItemMemoEdit)base.Properties; } }

        protected override RepositoryItem CreateRepositoryItem() { return new RepositoryItemMemoEdit(); }

        protected override Control CreateEditor()
        {
            var textBox = (TextBox)base.CreateEditor();
            textBox.Multiline = true;
            textBox.ScrollBars = ScrollBars.Both;
            return textBox;
        }

        protected override void ApplyProperties()
        {
            base.ApplyProperties();
            TextBox.WordWrap = Properties.WordWrap;
            TextBox.ScrollBars = Properties.WordWrap ? ScrollBars.Vertical : ScrollBars.Both;
            TextBox.AcceptsReturn = Properties.AcceptsReturn;
        }

        public void SelectAll() { TextBox.SelectAll(); }
    }

    /// <summary>A text editor with buttons on its right side.</summary>
    public class ButtonEdit : TextEdit
    {
        private FlowLayoutPanel buttonPanel;

        public new RepositoryItemButtonEdit Properties { get { return (RepositoryItemButtonEdit)base.Properties; } }

        public event ButtonPressedEventHandler ButtonClick;

        protected override RepositoryItem CreateRepositoryItem() { return new RepositoryItemButtonEdit(); }

        protected override void ApplyProperties()
        {
            base.ApplyProperties();
            if (buttonPanel == null)
            {
                buttonPanel = new FlowLayoutPanel { Dock = DockStyle.Right, AutoSize = true, WrapContents = false, Margin = new Padding(0), Padding = new Padding(0) };
                Controls.Add(buttonPanel);
            }

            buttonPanel.Controls.Clear();
            foreach (EditorButton editorButton in Properties.Buttons)
            {
                var button = new Button
                {
                    Text = editorButton.Caption ?? CaptionOf(editorButton.Kind),
                    Width = 24,
                    Height = 20,
                    Margin = new Padding(1, 0, 0, 0),
                    Tag = editorButton
                };
                if (!string.IsNullOrEmpty(editorButton.ToolTip))
                    new ToolTip().SetToolTip(button, editorButton.ToolTip);
                button.Click += (s, e) => ButtonClick?.Invoke(this, new ButtonPressedEventArgs((EditorButton)((Button)s).Tag));
                buttonPanel.Controls.Add(button);
            }
            buttonPanel.Visible = buttonPanel.Controls.Count > 0;
        }

        private static string CaptionOf(ButtonPredefines kind)
        {
            switch (kind)
            {
                case ButtonPredefines.Plus: return "+";
                case ButtonPredefines.Minus: return "-";
                case ButtonPredefines.Ellipsis: return "...";
                case ButtonPredefines.Combo:
                case ButtonPredefines.Down: return "v";
                default: return kind.ToString();
            }
        }
    }

    /// <summary>A combo box; EditValue holds the selected object (or text the code set).</summary>
    public class ComboBoxEdit : ButtonEdit
    {
        private int lastIndex = -1;

        public new RepositoryItemComboBox Properties { get { return (RepositoryItemComboBox)base.Properties; } }

        public event EventHandler SelectedIndexChanged;
        public event EventHandler SelectedValueChanged;

        protected ComboBox ComboBox { get { return (ComboBox)Editor; } }

        public int SelectedIndex
        {
            get { return Properties.Items.IndexOf(EditValue); }
            set { EditValue = value >= 0 && value < Properties.Items.Count ? Properties.Items[value] : null; }
        }

        public object SelectedItem
        {
            get { int index = SelectedIndex; return index >= 0 ? Properties.Items[index] : null; }
        }

        protected override RepositoryItem CreateRepositoryItem() { return new RepositoryItemComboBox(); }

        protected override Control CreateEditor()
        {
            var comboBox = new ComboBox { DropDownStyle = ComboBoxStyle.DropDown };
            comboBox.SelectedIndexChanged += (s, e) =>
            {
                if (!Updating && comboBox.SelectedIndex >= 0)
                    SetEditValueFromEditor(Properties.Items[comboBox.SelectedIndex]);
            };
            comboBox.TextChanged += (s, e) =>
            {
                if (!Updating && comboBox.SelectedIndex < 0 && Properties.TextEditStyle == TextEditStyles.Standard)
                    SetEditValueFromEditor(comboBox.Text);
            };
            comboBox.KeyPress += (s, e) => { if (Properties.TextEditStyle != TextEditStyles.Standard) e.Handled = true; };
            return comboBox;
        }

        protected override void ShowEditValue()
        {
            int index = SelectedIndex;
            if (ComboBox.SelectedIndex != index)
                ComboBox.SelectedIndex = index;
            if (index < 0)
                ComboBox.Text = Text;
        }

        protected override void ApplyProperties()
        {
            if (!(Editor is ComboBox))
                return;
            RunUpdating(() =>
            {
                if (!ComboBox.Items.Cast<object>().SequenceEqual(Properties.Items))
                {
                    ComboBox.Items.Clear();
                    ComboBox.Items.AddRange(Properties.Items.ToArray());
                }
                ShowEditValue();
            });
            CheckSelectionChanged();
        }

        protected override void OnEditValueChanged()
        {
            base.OnEditValueChanged();
            CheckSelectionChanged();
        }

        private void CheckSelectionChanged()
        {
            int index = SelectedIndex;
            if (index == lastIndex)
                return;
            lastIndex = index;
            SelectedIndexChanged?.Invoke(this, EventArgs.Empty);
            SelectedValueChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    public class DateEdit : ButtonEdit
    {
        public new RepositoryItemDateEdit Properties { get { return (RepositoryItemDateEdit)base.Properties; } }

        /// <summary>The date shown, DateTime.MinValue when there is none.</summary>
        public DateTime DateTime
        {
            get { return EditValue is DateTime ? (DateTime)EditValue : DateTime.MinValue; }
            set { EditValue = value; }
        }

        protected DateTimePicker Picker { get { return (DateTimePicker)Editor; } }

        protected override RepositoryItem CreateRepositoryItem() { return new RepositoryItemDateEdit(); }

        protected override Control CreateEditor()
        {
            var picker = new DateTimePicker { Format = DateTimePickerFormat.Custom, CustomFormat = "yyyy-MM-dd HH:mm:ss", ShowCheckBox = false };
            picker.ValueChanged += (s, e) => SetEditValueFromEditor(picker.Value);
            return picker;
        }

        protected override void ShowEditValue()
        {
            if (EditValue is DateTime)
                Picker.Value = (DateTime)EditValue;
        }

        protected override void ApplyProperties()
        {
            if (!(Editor is DateTimePicker))
                return;
            if (!string.IsNullOrEmpty(Properties.Mask.EditMask))
                Picker.CustomFormat = Properties.Mask.EditMask;
            Picker.ShowUpDown = Properties.VistaEditTime == DefaultBoolean.True;
        }
    }

    public class CheckEdit : BaseEdit
    {
        public new RepositoryItemCheckEdit Properties { get { return (RepositoryItemCheckEdit)base.Properties; } }

        public bool Checked
        {
            get { return EditValue is bool && (bool)EditValue; }
            set { EditValue = value; }
        }

        protected CheckBox CheckBox { get { return (CheckBox)Editor; } }

        protected override RepositoryItem CreateRepositoryItem() { return new RepositoryItemCheckEdit(); }

        protected override Control CreateEditor()
        {
            var checkBox = new CheckBox();
            checkBox.CheckedChanged += (s, e) => SetEditValueFromEditor(checkBox.Checked);
            return checkBox;
        }

        protected override void ShowEditValue() { CheckBox.Checked = Checked; }

        protected override void ApplyProperties()
        {
            if (Editor is CheckBox)
                CheckBox.Text = Properties.Caption;
        }
    }

    public class SpinEdit : BaseEdit
    {
        public new RepositoryItemSpinEdit Properties { get { return (RepositoryItemSpinEdit)base.Properties; } }

        public decimal Value
        {
            get { return EditValue is decimal ? (decimal)EditValue : 0m; }
            set { EditValue = value; }
        }

        protected NumericUpDown UpDown { get { return (NumericUpDown)Editor; } }

        protected override RepositoryItem CreateRepositoryItem() { return new RepositoryItemSpinEdit(); }

        protected override Control CreateEditor()
        {
            var upDown = new NumericUpDown();
            upDown.ValueChanged += (s, e) => SetEditValueFromEditor(upDown.Value);
            return upDown;
        }

        protected override void ShowEditValue()
        {
            UpDown.Value = Math.Max(UpDown.Minimum, Math.Min(UpDown.Maximum, Value));
        }

        protected override void ApplyProperties()
        {
            if (!(Editor is NumericUpDown))
                return;
            UpDown.Minimum = Properties.MinValue;
            UpDown.Maximum = Math.Max(Properties.MinValue, Properties.MaxValue);
        }
    }
}
