/*
 * Lays out ContentPresenter children in a grid whose column count follows the control's width.
 * Whenever ActualWidth or DataContext changes, CalculateColumns measures every presenter at
 * unlimited size, divides the width by the widest one, and rebuilds the column and row definitions
 * from scratch. Children are then placed column by column, filling each column from top to bottom.
 * ColumnsChanged is raised only when the column count differs from the one before the rebuild.
 */
using System;
using System.Linq;
using System.Windows.Controls;

namespace PRIROLOR.Platform.Presentation.Contour
{
    public class AutoUniformGrid : Grid
    {
        public AutoUniformGrid()
        {
        }

        public delegate void ColumnsChangedEventHandler(object sender, int newColunms);

        public event ColumnsChangedEventHandler ColumnsChanged;

        private void NotifyColumnsChanged(int newColumns)
        {
            if (ColumnsChanged != null)
                ColumnsChanged(this, newColumns);
        }

        private int Columns => ColumnDefinitions.Count;

        private int Rows => RowDefinitions.Count;

        protected override void OnPropertyChanged(System.Windows.DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);

            if (e.Property.Name == "ActualWidth")
                CalculateColumns();

            if (e.Property.Name == "DataContext")
                CalculateColumns();
        }

        /// <summary>
        /// Returns the new column count. It returns 0 when the width is NaN or no presenter reports
        /// a positive desired width, and in those cases the existing definitions and cell positions
        /// are left as they are.
        /// </summary>
        private int CalculateColumns()
        {
            if (double.IsNaN(ActualWidth))
                return 0;

            int colunms = Columns;

            // determine max desired width
            double maxDesiredWidth = double.NegativeInfinity;

            foreach (ContentPresenter contentPresenter in Children.OfType<ContentPresenter>())
            {
                // Measuring with infinite space yields each presenter's natural width, so the
                // widest one sets the cell width shared by all columns.
                contentPresenter.Measure(new System.Windows.Size(double.PositiveInfinity, double.PositiveInfinity));
                if (contentPresenter.DesiredSize.Width > 0)
                {
                    if (contentPresenter.DesiredSize.Width > maxDesiredWidth)
                        maxDesiredWidth = contentPresenter.DesiredSize.Width;
                }
            }

            double actualWidth = ActualWidth;
            // Still negative infinity means no presenter had a positive width, so there is nothing
            // to divide by.
            if (maxDesiredWidth < 0)
                return 0;

            // determine the number of columns
            int newColunms = (int)Math.Floor(actualWidth / maxDesiredWidth);

            if (newColunms <= 0)
                newColunms = 1;

            if (newColunms > Children.Count)
                newColunms = Children.Count;

            // determine row settings
            int rem;
            // rows is the height every column gets and rem is how many of the first columns take
            // one extra child; e.g. 7 children in 3 columns give rows 2 and rem 1, so 3 row
            // definitions and column heights 3, 2, 2.
            int rows = Math.DivRem(Children.Count, newColunms, out rem);

            ColumnDefinitions.Clear();
            RowDefinitions.Clear();

            for (int c = 0; c < newColunms; c++)
            {
                ColumnDefinitions.Add(new ColumnDefinition());
            }

            for (int r = 0; r < rows; r++)
            {
                RowDefinitions.Add(new RowDefinition());
            }

            if (rem > 0)
                RowDefinitions.Add(new RowDefinition());

            int newCol = 0;
            int newRow = 0;
            int cnt = 0;

            foreach (ContentPresenter contentPresenter in Children.OfType<ContentPresenter>())
            {
                SetColumn(contentPresenter, newCol);
                SetRow(contentPresenter, newRow);
                cnt++;

                newRow++;

                // Columns with an index below rem hold rows + 1 children, matching the extra row
                // definition added above; once a column is full the walk moves to row 0 of the
                // next one.
                int rowsInCol = newCol < rem ? rows + 1 : rows;

                if (newRow > rowsInCol - 1)
                {
                    newRow = 0;
                    newCol++;
                    if (newCol > newColunms - 1)
                        break;
                }
            }

            // colunms holds the count captured before the definitions were cleared.
            if (Columns != colunms)
                NotifyColumnsChanged(Columns);

            return newColunms;
        }
    }
}
