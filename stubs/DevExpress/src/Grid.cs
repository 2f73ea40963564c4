// Stand-in for DevExpress.XtraGrid (DevExpress WinForms), built on DataGridView: a GridControl shows its main
// view's DataGridView; with a level (master/detail) it shows below it a second view bound to the list property
// (RelationName) of the focused master row. Columns, row styles, editing options and focused row as called.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;

namespace DevExpress.XtraGrid
{
    public class GridControl : UserControl
    {
        private object dataSource;
        private BaseView mainView;

        public GridControl()
        {
            ViewCollection = new ViewCollection();
            RepositoryItems = new RepositoryItemCollection();
            LevelTree = new GridLevelNode();
            LevelTree.Nodes.Changed += (s, e) => ArrangeViews();
        }

        public ViewCollection ViewCollection { get; private set; }
        public RepositoryItemCollection RepositoryItems { get; private set; }
        public GridLevelNode LevelTree { get; private set; }

        public object DataSource
        {
            get { return dataSource; }
            set { dataSource = value; mainView?.Bind(dataSource); }
        }

        public BaseView MainView
        {
            get { return mainView; }
            set
            {
                mainView = value;
                ArrangeViews();
                mainView?.Bind(dataSource);
            }
        }

        /// <summary>Re-reads the data source into the main view.</summary>
        public void RefreshDataSource()
        {
            mainView?.Bind(dataSource);
        }

        private void ArrangeViews()
        {
            Controls.Clear();
            if (mainView == null)
                return;

            var master = mainView as GridView;
            GridLevelNode level = LevelTree.Nodes.FirstOrDefault();
            if (master == null || level == null || level.LevelTemplate == null || !master.OptionsDetail.EnableMasterViewMode)
            {
                Controls.Add(mainView.Grid);
                return;
            }

            var split = new SplitContainer { Dock = DockStyle.Fill, Orientation = Orientation.Horizontal };
            var caption = new Label { Dock = DockStyle.Top, Text = level.LevelTemplate.ViewCaption ?? level.RelationName, Height = 18 };
            split.Panel1.Controls.Add(mainView.Grid);
            split.Panel2.Controls.Add(level.LevelTemplate.Grid);
            split.Panel2.Controls.Add(caption);
            Controls.Add(split);
            master.DetailLevel = level;
        }
    }

    public class ViewCollection : Collection<BaseView>
    {
    }

    /// <summary>A level of the grid: the detail view shown for the list property RelationName of a master row.</summary>
    public class GridLevelNode
    {
        public GridLevelNode() { Nodes = new GridLevelNodeCollection(); }

        public string RelationName { get; set; }
        public BaseView LevelTemplate { get; set; }
        public GridLevelNodeCollection Nodes { get; private set; }
    }

    public class GridLevelNodeCollection : Collection<GridLevelNode>
    {
        internal event EventHandler Changed;

        protected override void InsertItem(int index, GridLevelNode item) { base.InsertItem(index, item); Changed?.Invoke(this, EventArgs.Empty); }
        protected override void RemoveItem(int index) { base.RemoveItem(index); Changed?.Invoke(this, EventArgs.Empty); }
        protected override void ClearItems() { base.ClearItems(); Changed?.Invoke(this, EventArgs.Empty); }
    }
}

namespace DevExpress.XtraGrid.Columns
{
    public class GridColumn
    {
        private RepositoryItem columnEdit;

        internal GridColumn(ColumnView view, string fieldName, string caption)
        {
            View = view;
            FieldName = fieldName;
            Caption = caption;
            DisplayFormat = new FormatInfo();
            DisplayFormat.Changed += (s, e) => View.BuildColumns();
        }

        internal ColumnView View { get; private set; }
        public string FieldName { get; private set; }
        public string Caption { get; private set; }
        public FormatInfo DisplayFormat { get; private set; }

        public RepositoryItem ColumnEdit
        {
            get { return columnEdit; }
            set { columnEdit = value; View.BuildColumns(); }
        }
    }

    public class GridColumnCollection : IEnumerable<GridColumn>
    {
        private readonly List<GridColumn> columns = new List<GridColumn>();
        private readonly ColumnView view;

        internal GridColumnCollection(ColumnView view) { this.view = view; }

        public int Count { get { return columns.Count; } }

        public GridColumn this[int index] { get { return columns[index]; } }

        public GridColumn this[string fieldName] { get { return columns.FirstOrDefault(x => x.FieldName == fieldName); } }

        /// <summary>Adds a visible column bound to the property fieldName.</summary>
        public GridColumn AddVisible(string fieldName, string caption)
        {
            var column = new GridColumn(view, fieldName, caption);
            columns.Add(column);
            view.BuildColumns();
            return column;
        }

        public IEnumerator<GridColumn> GetEnumerator() { return columns.GetEnumerator(); }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }
}

namespace DevExpress.XtraGrid.Views.Base
{
    public abstract class BaseView : Component
    {
        protected BaseView(GridControl gridControl)
        {
            GridControl = gridControl;
            Grid = new DataGridView
            {
                Dock = DockStyle.Fill,
                AutoGenerateColumns = false,
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                BackgroundColor = SystemColors.Window
            };
        }

        public GridControl GridControl { get; private set; }
        public string ViewCaption { get; set; }

        /// <summary>The DataGridView that shows this view.</summary>
        public DataGridView Grid { get; private set; }

        internal abstract void Bind(object dataSource);
    }

    public class FocusedRowChangedEventArgs : EventArgs
    {
        public FocusedRowChangedEventArgs(int prevFocusedRowHandle, int focusedRowHandle)
        {
            PrevFocusedRowHandle = prevFocusedRowHandle;
            FocusedRowHandle = focusedRowHandle;
        }

        public int PrevFocusedRowHandle { get; private set; }
        public int FocusedRowHandle { get; private set; }
    }

    public delegate void FocusedRowChangedEventHandler(object sender, FocusedRowChangedEventArgs e);

    /// <summary>A view with columns over a list: row handles are list indexes.</summary>
    public abstract class ColumnView : BaseView
    {
        private object dataSource;
        private int focusedRowHandle = -1;
        private IBindingList boundList;

        protected ColumnView(GridControl gridControl) : base(gridControl)
        {
            Columns = new GridColumnCollection(this);
            Grid.CurrentCellChanged += (s, e) =>
            {
                int handle = Grid.CurrentCell != null && Grid.CurrentCell.RowIndex < DataRowCount ? Grid.CurrentCell.RowIndex : -1;
                if (handle == focusedRowHandle)
                    return;
                int previous = focusedRowHandle;
                focusedRowHandle = handle;
                OnFocusedRowChanged(new FocusedRowChangedEventArgs(previous, handle));
            };
            Grid.DataError += (s, e) => e.ThrowException = false;
        }

        public GridColumnCollection Columns { get; private set; }

        public event FocusedRowChangedEventHandler FocusedRowChanged;

        protected IList List { get { return dataSource == null ? null : ListBindingHelper.GetList(dataSource) as IList; } }

        public int DataRowCount { get { return List == null ? 0 : List.Count; } }

        public int RowCount { get { return DataRowCount; } }

        public int FocusedRowHandle
        {
            get { return focusedRowHandle; }
            set
            {
                if (value < 0 || value >= Grid.Rows.Count)
                    return;
                DataGridViewColumn column = Grid.Columns.Cast<DataGridViewColumn>().FirstOrDefault(x => x.Visible);
                if (column != null)
                    Grid.CurrentCell = Grid.Rows[value].Cells[column.Index];
            }
        }

        public object GetRow(int rowHandle)
        {
            IList list = List;
            return list != null && rowHandle >= 0 && rowHandle < list.Count ? list[rowHandle] : null;
        }

        public object GetFocusedRow() { return GetRow(FocusedRowHandle); }

        /// <summary>Repaints the rows from the data source.</summary>
        public void RefreshData()
        {
            if (dataSource != null && Grid.BindingContext != null)
                ((CurrencyManager)Grid.BindingContext[dataSource]).Refresh();
            Grid.Invalidate();
        }

        public void CloseEditor() { Grid.EndEdit(); }

        public void UpdateCurrentRow()
        {
            Grid.EndEdit();
            if (dataSource != null && Grid.BindingContext != null)
                Grid.BindingContext[dataSource].EndCurrentEdit();
        }

        protected virtual void OnFocusedRowChanged(FocusedRowChangedEventArgs e)
        {
            FocusedRowChanged?.Invoke(this, e);
        }

        internal override void Bind(object source)
        {
            dataSource = source;
            if (!ReferenceEquals(boundList, List as IBindingList))
            {
                if (boundList != null)
                    boundList.ListChanged -= SuspendNewRowForFirstItem;
                boundList = List as IBindingList;
                if (boundList != null)
                    boundList.ListChanged += SuspendNewRowForFirstItem;
            }
            BuildColumns();
            Grid.DataSource = source;
            focusedRowHandle = Grid.CurrentCell != null && Grid.CurrentCell.RowIndex < DataRowCount ? Grid.CurrentCell.RowIndex : -1;
            OnFocusedRowChanged(new FocusedRowChangedEventArgs(-1, focusedRowHandle));
        }

        // Mono's DataGridView, with its new-item row on, steps onto that row when the first item comes into an empty bound
        // list and fails (ArgumentOutOfRangeException from MoveCurrentCell): the row is off for that add, on again when idle.
        private void SuspendNewRowForFirstItem(object sender, ListChangedEventArgs e)
        {
            if (e.ListChangedType != ListChangedType.ItemAdded || DataRowCount != 1 || !Grid.AllowUserToAddRows)
                return;
            Grid.AllowUserToAddRows = false;
            EventHandler restore = null;
            restore = (s, a) => { Application.Idle -= restore; if (!Grid.IsDisposed) Grid.AllowUserToAddRows = true; };
            Application.Idle += restore;
        }

        /// <summary>Creates the DataGridView columns: check boxes for bool properties, combo boxes for combo editors.</summary>
        internal void BuildColumns()
        {
            Type itemType = dataSource == null ? null : ListBindingHelper.GetListItemType(dataSource);
            PropertyDescriptorCollection properties = itemType == null ? null : TypeDescriptor.GetProperties(itemType);
            Grid.Columns.Clear();
            foreach (GridColumn column in Columns)
            {
                PropertyDescriptor property = properties?.Find(column.FieldName, false);
                DataGridViewColumn gridColumn;
                var comboEdit = column.ColumnEdit as RepositoryItemComboBox;
                if (comboEdit != null)
                {
                    var comboColumn = new DataGridViewComboBoxColumn { FlatStyle = FlatStyle.Flat };
                    comboColumn.Items.AddRange(comboEdit.Items.ToArray());
                    gridColumn = comboColumn;
                }
                else if (property != null && property.PropertyType == typeof(bool))
                {
                    gridColumn = new DataGridViewCheckBoxColumn();
                }
                else
                {
                    gridColumn = new DataGridViewTextBoxColumn();
                }

                gridColumn.Name = column.FieldName;
                gridColumn.DataPropertyName = column.FieldName;
                gridColumn.HeaderText = column.Caption;
                gridColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                if (!string.IsNullOrEmpty(column.DisplayFormat.FormatString))
                    gridColumn.DefaultCellStyle.Format = column.DisplayFormat.FormatString;
                Grid.Columns.Add(gridColumn);
            }
        }
    }
}

namespace DevExpress.XtraGrid.Views.Grid
{
    public enum NewItemRowPosition { None, Top, Bottom }

    public enum DetailExpandButtonMode { Default, AlwaysEnabled, CheckDefaultDetail, CheckAllDetails }

    public class RowStyleEventArgs : EventArgs
    {
        public RowStyleEventArgs(int rowHandle)
        {
            RowHandle = rowHandle;
            Appearance = new AppearanceObject();
        }

        public int RowHandle { get; private set; }
        public AppearanceObject Appearance { get; private set; }
    }

    public delegate void RowStyleEventHandler(object sender, RowStyleEventArgs e);

    public class MasterRowGetRelationCountEventArgs : EventArgs
    {
        public int RowHandle { get; set; }
        public int RelationCount { get; set; }
    }

    public class MasterRowGetRelationNameEventArgs : EventArgs
    {
        public int RowHandle { get; set; }
        public int RelationIndex { get; set; }
        public string RelationName { get; set; }
    }

    public class MasterRowGetChildListEventArgs : EventArgs
    {
        public int RowHandle { get; set; }
        public int RelationIndex { get; set; }
        public IList ChildList { get; set; }
    }

    public class MasterRowGetLevelDefaultViewEventArgs : EventArgs
    {
        public int RowHandle { get; set; }
        public int RelationIndex { get; set; }
        public BaseView DefaultView { get; set; }
    }

    public class MasterRowEmptyEventArgs : EventArgs
    {
        public int RowHandle { get; set; }
        public int RelationIndex { get; set; }
        public bool IsEmpty { get; set; }
    }

    public class GridOptionsView
    {
        private readonly GridView view;
        private NewItemRowPosition newItemRowPosition;

        internal GridOptionsView(GridView view) { this.view = view; }

        public bool ShowGroupPanel { get; set; }
        public bool ShowDetailButtons { get; set; }

        public NewItemRowPosition NewItemRowPosition
        {
            get { return newItemRowPosition; }
            set { newItemRowPosition = value; view.ApplyOptions(); }
        }

        public bool ShowIndicator
        {
            get { return view.Grid.RowHeadersVisible; }
            set { view.Grid.RowHeadersVisible = value; }
        }
    }

    public class GridOptionsBehavior
    {
        private readonly GridView view;
        private bool editable = true;
        private EditorShowMode editorShowMode;

        internal GridOptionsBehavior(GridView view) { this.view = view; }

        public bool Editable
        {
            get { return editable; }
            set { editable = value; view.ApplyOptions(); }
        }

        public EditorShowMode EditorShowMode
        {
            get { return editorShowMode; }
            set { editorShowMode = value; view.ApplyOptions(); }
        }

        public DefaultBoolean AllowPixelScrolling { get; set; }
    }

    public class GridOptionsDetail
    {
        public bool EnableMasterViewMode { get; set; } = true;
        public bool AllowExpandEmptyDetails { get; set; }
        public bool ShowDetailTabs { get; set; } = true;
        public DetailExpandButtonMode SmartDetailExpandButtonMode { get; set; }
    }

    public class GridView : ColumnView
    {
        public GridView(GridControl gridControl) : base(gridControl)
        {
            OptionsView = new GridOptionsView(this);
            OptionsBehavior = new GridOptionsBehavior(this);
            OptionsDetail = new GridOptionsDetail();
            Grid.CellFormatting += Grid_CellFormatting;
            ApplyOptions();
        }

        public GridOptionsView OptionsView { get; private set; }
        public GridOptionsBehavior OptionsBehavior { get; private set; }
        public GridOptionsDetail OptionsDetail { get; private set; }

        public int IndicatorWidth
        {
            get { return Grid.RowHeadersWidth; }
            set { Grid.RowHeadersWidth = Math.Max(4, value); }
        }

        public event RowStyleEventHandler RowStyle;

        /// <summary>The level whose detail view follows the focused row of this (master) view.</summary>
        internal GridLevelNode DetailLevel { get; set; }

        /// <summary>Shows the details of the row again (the detail view follows the focused row).</summary>
        public void RefreshDetailExpandButton(int rowHandle)
        {
            if (rowHandle == FocusedRowHandle)
                ShowDetail();
        }

        protected override void OnFocusedRowChanged(FocusedRowChangedEventArgs e)
        {
            base.OnFocusedRowChanged(e);
            ShowDetail();
        }

        private void ShowDetail()
        {
            if (DetailLevel == null || DetailLevel.LevelTemplate == null)
                return;
            object row = GetFocusedRow();
            PropertyDescriptor relation = row == null ? null : TypeDescriptor.GetProperties(row).Find(DetailLevel.RelationName, false);
            DetailLevel.LevelTemplate.Bind(relation?.GetValue(row));
        }

        internal void ApplyOptions()
        {
            Grid.ReadOnly = !OptionsBehavior.Editable;
            Grid.AllowUserToAddRows = OptionsBehavior.Editable && OptionsView.NewItemRowPosition != NewItemRowPosition.None;
            Grid.SelectionMode = OptionsBehavior.Editable ? DataGridViewSelectionMode.CellSelect : DataGridViewSelectionMode.FullRowSelect;
            Grid.EditMode = OptionsBehavior.EditorShowMode == EditorShowMode.Click ? DataGridViewEditMode.EditOnEnter : DataGridViewEditMode.EditOnKeystrokeOrF2;
        }

        private void Grid_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            if (RowStyle == null || e.RowIndex < 0 || e.RowIndex >= DataRowCount)
                return;
            var args = new RowStyleEventArgs(e.RowIndex);
            RowStyle(this, args);
            if (!args.Appearance.BackColor.IsEmpty)
                e.CellStyle.BackColor = args.Appearance.BackColor;
            if (!args.Appearance.ForeColor.IsEmpty)
                e.CellStyle.ForeColor = args.Appearance.ForeColor;
        }
    }
}
