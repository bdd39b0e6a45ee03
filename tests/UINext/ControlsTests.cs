/*
 * Tests the WinForms controls by calling their non-public On… handlers through reflection (Raise)
 * instead of sending real input. ShowPanel builds a 400×250 panel with a name and a count column
 * and one unchecked row per name, shows it in a form and forces a paint. The drawing tests paint
 * into a bitmap and look for pixels darker than a threshold inside a given area. Each form is
 * closed at the end of its test.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using WelreZa.UI.Next;
using WelreZa.UI.WF;
using Xunit;

namespace WelreZa.Tests.UINext
{
    /// <summary>
    /// The controls of 007 driven through their own handlers, in windows shown under Xvfb.
    /// </summary>
    public class ControlsTests
    {
        static void Raise(Control control, string method, EventArgs e)
        {
            // The handler is looked up on the control's runtime type and called with e as its only
            // argument.
            control.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { e });
        }

        static NCVDownloadListBoxPanel ShowPanel(params string[] names)
        {
            var panel = new NCVDownloadListBoxPanel() { Location = new Point(0, 0), Size = new Size(400, 250) };
            panel.SetColumnCaptions("name", "count");
            foreach (var name in names)
                panel.AddDataRow(false, name, "1");
            var form = new Form() { ClientSize = new Size(400, 250) };
            form.Controls.Add(panel);
            form.Show();
            // DoEvents lets the shown form process its pending messages before both controls are
            // repainted.
            Application.DoEvents();
            panel.Refresh();
            panel.Controls[0].Refresh();
            return panel;
        }

        [Fact]
        public void ExampleOpensWithSearchBoxAndRows()
        {
            using (var form = new MainForm())
            {
                form.Show();
                Application.DoEvents();
                Assert.True(form.Controls.OfType<NCSearchTextBox>().Single().Visible);
                // The form built by MainForm starts with four rows in its list.
                Assert.Equal(4, form.Controls.OfType<NCVDownloadListBoxPanel>().Single().Items.Count());
            }
        }

        [Fact]
        public void AddedRowDrawsItsText()
        {
            var panel = ShowPanel("WWWW");
            var list = (NCVListBox)panel.Controls[0];
            using (var bitmap = new Bitmap(400, 40))
            using (var g = Graphics.FromImage(bitmap))
            {
                g.Clear(Color.White);
                // Draws row 0 into a 400×40 bitmap cleared to white.
                Raise(list, "OnDrawItem", new DrawItemEventArgs(g, list.Font, new Rectangle(0, 0, 400, 40), 0, DrawItemState.None));
                // The name column spans x 35 to 152 of a 400 px row.
                bool text = Enumerable.Range(35, 117).Any(x => Enumerable.Range(5, 30).Any(y => bitmap.GetPixel(x, y).R < 128));
                Assert.True(text);
            }
            panel.FindForm().Close();
        }

        [Fact]
        public void HeaderClickSortsBothWays()
        {
            var panel = ShowPanel("a10", "b1", "a2");
            // Column 1 (name) of the header starts at x 36.
            Raise(panel, "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1, 60, 20, 0));
            Assert.Equal(new[] { "a2", "a10", "b1" }, panel.Items.Select(r => r.Datas[0]));
            // A second click on the same column reverses the order.
            Raise(panel, "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1, 60, 20, 0));
            Assert.Equal(new[] { "b1", "a10", "a2" }, panel.Items.Select(r => r.Datas[0]));
            panel.FindForm().Close();
        }

        [Fact]
        public void ClickOnCheckBoxChecksAndUnchecks()
        {
            var panel = ShowPanel("a", "b");
            var list = panel.Controls[0];
            var row = panel.Items.First();
            int raised = 0;
            panel.ItemSelectedStatusChangedEvent += r => { Assert.Same(row, r); raised++; };
            // x 20 is left of the name column, on row 0's check box.
            var click = new MouseEventArgs(MouseButtons.Left, 1, 20, 20, 0);
            Raise(list, "OnMouseDown", click);
            // Each click is a press and a release on the list.
            Raise(list, "OnMouseUp", click);
            Assert.True(row.Selected);
            Raise(list, "OnMouseDown", click);
            Raise(list, "OnMouseUp", click);
            Assert.False(row.Selected);
            // The event is raised once per toggle, with the clicked row each time.
            Assert.Equal(2, raised);
            // After unchecking, no row is counted as selected.
            Assert.Equal(0, panel.SelectedItemCount);
            panel.FindForm().Close();
        }

        [Fact]
        public void EnterInSearchBoxRaisesSearchWithText()
        {
            var box = new NCSearchTextBox();
            string searched = null;
            box.SearchStart += (sender, text) => searched = text;
            box.Text = "dm5";
            // Enter is raised on the box's inner control; SearchStart must then carry the box's
            // text.
            Raise(box.Controls[0], "OnKeyUp", new KeyEventArgs(Keys.Enter));
            Assert.Equal("dm5", searched);
        }

        [Fact]
        public void SearchBoxShowsHintOnlyWhenEmpty()
        {
            // InitText is the hint that is drawn while the box is empty.
            var box = new NCSearchTextBox() { InitText = "search" };
            box.Size = new Size(200, 26);
            Func<bool> hintDrawn = () =>
            {
                using (var bitmap = new Bitmap(200, 26))
                using (var g = Graphics.FromImage(bitmap))
                {
                    g.Clear(Color.White);
                    Raise(box, "OnPaint", new PaintEventArgs(g, new Rectangle(0, 0, 200, 26)));
                    // Inside the border.
                    return Enumerable.Range(3, 150).Any(x => Enumerable.Range(3, 20).Any(y => bitmap.GetPixel(x, y).R < 230));
                }
            };
            Assert.True(hintDrawn());
            box.Text = "x";
            // With text present the hint must not be painted.
            Assert.False(hintDrawn());
        }
    }
}
