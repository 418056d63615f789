/*
 * An owner-drawn list box that paints each Models.ListEntry item as a 45-pixel row with a bold
 * 1-based number, a title-and-code line and a description line. OnMouseMove hit-tests the item
 * rectangles and stores the entry under the pointer in hoveredEntry, then invalidates so that
 * OnPaint redraws. OnPaint repaints every item and gives the selected row a blue fill and the
 * hovered row an ivory fill.
 */
using System;
using System.Linq;
using System.Drawing;

namespace Controls
{
    class EntryListBox : System.Windows.Forms.ListBox
    {        
        public EntryListBox()
        {
            // OwnerDrawVariable makes the list call OnMeasureItem for each row so that rows can
            // have their own heights.
            this.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
            // UserPaint sends all painting through the OnPaint override below, and double
            // buffering keeps the frequent repaints from mouse moves from flickering.
            this.SetStyle(System.Windows.Forms.ControlStyles.UserPaint | System.Windows.Forms.ControlStyles.AllPaintingInWmPaint |
                          System.Windows.Forms.ControlStyles.OptimizedDoubleBuffer, true);
            this.UpdateStyles();
        }

        /// <summary>
        /// Index -1 is skipped, and any exception thrown while measuring is swallowed, so a bad
        /// item never escapes from the layout pass.
        /// </summary>
        protected override void OnMeasureItem(System.Windows.Forms.MeasureItemEventArgs e)
        {
            try
            {
                if (e.Index >= 0)
                {
                    base.OnMeasureItem(e);

                    Models.ListEntry entry = this.Items[e.Index] as Models.ListEntry;

                    if (entry != null)
                    {
                        // Only ListEntry items get 45 pixels; any other item keeps the height that
                        // base.OnMeasureItem set. 45 leaves room for the number at top+13, the
                        // first text line at top+6 and the second at top+26.
                        e.ItemHeight = 45;
                    }
                }
            }
            catch
            {
            }
        }

        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
        {
            for (int index = 0; index < this.Items.Count; index++)
            {
                Models.ListEntry entry = this.Items[index] as Models.ListEntry;

                if (entry != null)
                {
                    System.Drawing.Rectangle bounds = this.GetItemRectangle(index);
                    // Near alignment on both axes puts each string's top-left corner on the point
                    // passed to DrawString.
                    System.Drawing.StringFormat format = new System.Drawing.StringFormat();
                    format.Alignment = System.Drawing.StringAlignment.Near;
                    format.LineAlignment = System.Drawing.StringAlignment.Near;

                    // if this is the selected item
                    if (index == this.SelectedIndex)
                    {
                        e.Graphics.FillRectangle(System.Drawing.Brushes.Blue, bounds);

                        // The number is index + 1, so the first row shows 1.
                        e.Graphics.DrawString((index + 1).ToString(), new System.Drawing.Font(this.Font.FontFamily, this.Font.Size, System.Drawing.FontStyle.Bold),
                            System.Drawing.Brushes.White, new System.Drawing.PointF(bounds.Left + 5, bounds.Top + 13), format);

                        // Two string-table entries are placed around the code, between the title
                        // and the end of the line.
                        e.Graphics.DrawString(entry.GetTitle() + Strings.StringTable.Get(6194) +
                                              entry.GetCode() + Strings.StringTable.Get(6200), this.Font,
                            System.Drawing.Brushes.White, new System.Drawing.PointF(bounds.Left + 5 + 20, bounds.Top + 6), format);

                        e.Graphics.DrawString(entry.GetDescription(), this.Font, System.Drawing.Brushes.White, 
                                              new System.Drawing.PointF(bounds.Left + 5 + 20, bounds.Top + 20 + 6), format);
                    }
                    // else if the mouse is hovering over this item
                    else if (entry == this.hoveredEntry)
                    {
                        // The hovered entry is matched by reference against the object stored in
                        // hoveredEntry.
                        e.Graphics.FillRectangle(System.Drawing.Brushes.Ivory, bounds);

                        e.Graphics.DrawString((index + 1).ToString(), new System.Drawing.Font(this.Font.FontFamily, this.Font.Size, System.Drawing.FontStyle.Bold),
                            System.Drawing.Brushes.Black, new System.Drawing.PointF(bounds.Left + 5, bounds.Top + 13), format);

                        e.Graphics.DrawString(entry.GetTitle() + Strings.StringTable.Get(6194) +
                                              entry.GetCode() + Strings.StringTable.Get(6200), this.Font,
                            System.Drawing.Brushes.Black, new System.Drawing.PointF(bounds.Left + 5 + 20, bounds.Top + 6), format);

                        e.Graphics.DrawString(entry.GetDescription(), this.Font, System.Drawing.Brushes.Black, 
                                              new System.Drawing.PointF(bounds.Left + 5 + 20, bounds.Top + 20 + 6), format);
                    }
                    else
                    {
                        // Rows that are neither selected nor hovered get no fill, only black text.
                        e.Graphics.DrawString((index + 1).ToString(), new System.Drawing.Font(this.Font.FontFamily, this.Font.Size, System.Drawing.FontStyle.Bold),
                            System.Drawing.Brushes.Black, new System.Drawing.PointF(bounds.Left + 5, bounds.Top + 13), format);

                        e.Graphics.DrawString(entry.GetTitle() + Strings.StringTable.Get(6194) +
                                              entry.GetCode() + Strings.StringTable.Get(6200), this.Font, 
                                              System.Drawing.Brushes.Black, new System.Drawing.PointF(bounds.Left + 5 + 20, bounds.Top + 6), format);

                        e.Graphics.DrawString(entry.GetDescription(), this.Font, System.Drawing.Brushes.Black, 
                                              new System.Drawing.PointF(bounds.Left + 5 + 20, bounds.Top + 20 + 6), format);
                    }
                }
            }
        }

        /// <summary>
        /// The loop stops at the first rectangle that contains the pointer. If the pointer is over
        /// no item, hoveredEntry keeps its last value.
        /// </summary>
        protected override void OnMouseMove(System.Windows.Forms.MouseEventArgs e)
        {
            base.OnMouseMove(e);

            for (int index = 0; index < this.Items.Count; index++)
            {
                if (this.GetItemRectangle(index).Contains(e.Location))
                {
                    // The as cast gives null for an item that is not a ListEntry, and null matches
                    // no painted entry in OnPaint.
                    this.hoveredEntry = this.Items[index] as Models.ListEntry;
                    // The control is invalidated on every move over an item, even when the hovered
                    // entry has not changed.
                    this.Invalidate();
                    break;
                }
            }
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
        }

        private Models.ListEntry hoveredEntry;
    }
}
