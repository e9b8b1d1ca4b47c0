// Stand-in for DevExpress's WPF grid, which no registry here serves. It holds only what
// MyGridControl.cs uses, so that file compiles; it has no rows, sorting, filtering or rendering.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace DevExpress.Utils
{
    public enum DefaultBoolean { True }
}

namespace DevExpress.Data
{
    public enum UnboundColumnType { Integer }
}

namespace DevExpress.Xpf.Grid
{
    public enum MultiSelectMode { None, MultipleRow }

    public enum GridViewNavigationStyle { None }

    public delegate void GridColumnDataEventHandler(object sender, GridColumnDataEventArgs e);

    public class GridColumn
    {
        public string FieldName { get; set; }
        public DevExpress.Data.UnboundColumnType UnboundType { get; set; }
        public bool Visible { get; set; }
        public bool ShowInColumnChooser { get; set; }
        public DevExpress.Utils.DefaultBoolean AllowColumnFiltering { get; set; }
    }

    public class GridColumnDataEventArgs : EventArgs
    {
        public object Source { get; set; }
        public GridColumn Column { get; set; }
        public int ListSourceRowIndex { get; set; }
        public object Value { get; set; }
    }

    public class TableView
    {
        public GridViewNavigationStyle NavigationStyle { get; set; }
    }

    public class GridControl : Control
    {
        public GridControl()
        {
            Loaded += OnLoaded;
        }

        public List<GridColumn> Columns { get; } = new List<GridColumn>();

        public MultiSelectMode SelectionMode { get; set; }

        public TableView View { get; } = new TableView();

        // Declared for handlers to attach to; with no rows, this stand-in never raises it.
#pragma warning disable CS0067
        public event GridColumnDataEventHandler CustomUnboundColumnData;
#pragma warning restore CS0067

        protected virtual void OnLoaded(object sender, RoutedEventArgs e)
        {
        }

        // With no sort and no filter, list index, row handle and visible index are the same.
        public int GetRowHandleByListIndex(int listIndex)
        {
            return listIndex;
        }

        public int GetRowVisibleIndexByHandle(int rowHandle)
        {
            return rowHandle;
        }
    }
}

// MyGridControl.cs names these namespaces in its usings; each holds one empty type so that it exists.
namespace DevExpress.Xpf.Grid.Printing { internal class Placeholder { } }
namespace DevExpress.Xpf.Grid.Themes { internal class Placeholder { } }
namespace DevExpress.Xpf.Editors { internal class Placeholder { } }
namespace DevExpress.Xpf.Editors.Settings { internal class Placeholder { } }
