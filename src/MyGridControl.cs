/*
 * A DevExpress grid that makes sure a hidden unbound integer column named "InnerIndex" exists and
 * fills it with each row's 1-based position in the displayed order. OnInitialized adds the column
 * unless the markup already declares one, and OnLoaded turns on multi-row selection when no
 * selection mode is set, clears the view's navigation style and subscribes the handler that
 * supplies the column's values.
 */
using System;
using System.Linq;
using DevExpress.Xpf.Grid;
using DevExpress.Utils;
using System.Windows;
using DevExpress.Xpf.Grid.Printing;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Settings;
using DevExpress.Xpf.Grid.Themes;
using System.Windows.Resources;

namespace Sydatra.WPFControl
{
    public class MyGridControl : GridControl
    {
        int StartRowHandle;
        int CurrentRowHandle;
        bool _sort;
        public MyGridControl()
        {
            StartRowHandle = -1;
            CurrentRowHandle = -1;
            _sort = false;
        }
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            // A column with this field name that is already declared is kept with its own
            // settings.
            if (this.Columns.Where((o) => o.FieldName == "InnerIndex").Count() == 0)
            {
                GridColumn col = new GridColumn()
                {
                    FieldName = "InnerIndex",
                    UnboundType = DevExpress.Data.UnboundColumnType.Integer,
                    Visible = false,
                    ShowInColumnChooser = false,
                    AllowColumnFiltering = DefaultBoolean.True,
                };
                this.Columns.Add(col);
            }
        }

        protected override void OnLoaded(object sender, RoutedEventArgs e)
        {
            base.OnLoaded(sender, e);
            if (this.SelectionMode == MultiSelectMode.None)
            {
                this.SelectionMode = MultiSelectMode.MultipleRow;
            }
            this.View.NavigationStyle = GridViewNavigationStyle.None;

            // The grid asks this handler for every unbound cell, so the column's values are
            // computed on demand rather than stored.
            this.CustomUnboundColumnData += new GridColumnDataEventHandler(MyGridControl_CustomUnboundColumnData);
        }

        private void MyGridControl_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
        {
            try
            {
                GridControl gcx = e.Source as GridControl;
                // Other unbound columns fall through with their value untouched.
                if (e.Column.FieldName == "InnerIndex")
                {
                    // Maps the data-source row to its visible position, so sorting or filtering
                    // renumbers the rows; a row displayed third gets 3 whatever its list index is.
                    e.Value = gcx.GetRowVisibleIndexByHandle(gcx.GetRowHandleByListIndex(e.ListSourceRowIndex)) + 1;
                }
            }
            catch { }
        }

    }
}
