/*
 * Paints a check box centered in the paint clip rectangle, using the current visual style renderer
 * when visual styles are on and classic ControlPaint drawing otherwise. OnPaint works out the box
 * rectangle and branches on the checked flag, and each painter then picks a look from Enable and
 * Status. All instances share one static renderer, which InitializeRenderer retargets before every
 * visual-style draw.
 */
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Windows.Forms.VisualStyles;

namespace WelreZa.UI.Next
{
	public class NCCheckBox : CheckWidget
	{
		private static readonly VisualStyleElement CheckBoxElement =
		VisualStyleElement.Button.CheckBox.UncheckedNormal;
		/// <summary>
		/// The renderer is created on first use and then reused by every instance, so its state is
		/// whatever the last InitializeRenderer call left, and each draw must set the state first.
		/// </summary>
		private static VisualStyleRenderer visualStyleRenderer = null;

		/// <summary>
		/// Only the state number changes between calls; the class name and part always come from
		/// CheckBoxElement.
		/// </summary>
		private static void InitializeRenderer (int state)
		{
			if (null == visualStyleRenderer) {
				visualStyleRenderer = new VisualStyleRenderer (
					CheckBoxElement.ClassName, CheckBoxElement.Part, state);
			} else {
				visualStyleRenderer.SetParameters (
					CheckBoxElement.ClassName, CheckBoxElement.Part, state);
			}
		}

		protected override void OnPaint (object sender, PaintEventArgs paintEventArgs)
		{
			Graphics graphics = paintEventArgs.Graphics;
			Rectangle clip = paintEventArgs.ClipRectangle;

			// This centers a 15-pixel box with a one-pixel shift, so for a 25×25 clip x and y are
			// both (25 - 15) / 2 - 1 = 4. These offsets go to Clip on every side, and a second
			// Clip of 1 per side gives the rectangle that is drawn.
			int y = (clip.Height - 15) / 2 - 1;
			int x = (clip.Width - 15) / 2 - 1;
			var checkBoxAndFocus = paintEventArgs.ClipRectangle.Clip (x, y, x, y);
			var checkBox = checkBoxAndFocus.Clip (1, 1, 1, 1);

			graphics.SmoothingMode = SmoothingMode.HighQuality;
			graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Bicubic;
			if (Cheked) {
				PaintChecked (graphics, checkBox);
			} else {
				PaintUncheck (graphics, checkBox);
			}
		}

		protected override void OnPaintDisable (Graphics graphics, PaintEventArgs paintEventArgs)
		{
		}

		private void PaintUncheck (Graphics g, Rectangle checkBox)
		{
			if (Application.RenderWithVisualStyles) {
				PaintVisualStyleUncheck (g, checkBox);
			} else {
				PaintDefaultStyleUncheck (g, checkBox);
			}
		}

		private void PaintDefaultStyleUncheck (Graphics g, Rectangle checkBox)
		{

			if (!Enable) {
				ControlPaint.DrawCheckBox (g, checkBox, ButtonState.Inactive);
			} else {
				// Classic drawing has no hover look, so only Active is drawn pushed, and every
				// other status, hover included, draws as normal.
				switch (Status) {
				case WidgetStatus.Active:
					ControlPaint.DrawCheckBox (g, checkBox, ButtonState.Pushed);
					break;
				default:
					ControlPaint.DrawCheckBox (g, checkBox, ButtonState.Normal);
					break;
				}
			}
		}

		private void PaintVisualStyleUncheck (Graphics g, Rectangle checkBox)
		{
			if (!Enable) {
				InitializeRenderer (4);
				visualStyleRenderer.DrawBackground (g, checkBox);
			} else {
				// Each status takes its own renderer state, and a status other than Active, Hover
				// or Normal draws nothing.
				switch (Status) {
				case WidgetStatus.Active:
					InitializeRenderer (3);
					visualStyleRenderer.DrawBackground (g, checkBox);
					break;
				case WidgetStatus.Hover:
					InitializeRenderer (2);
					visualStyleRenderer.DrawBackground (g, checkBox);
					break;
				case WidgetStatus.Normal:
					InitializeRenderer (1);
					visualStyleRenderer.DrawBackground (g, checkBox);
					break;
				}
			}
		}

		private void PaintChecked (Graphics g, Rectangle checkBox)
		{
			if (Application.RenderWithVisualStyles) {
				PaintVisualStyleCheck (g, checkBox);
			} else {
				PaintDefaultStyleCheck (g, checkBox);
			}
		}

		private void PaintDefaultStyleCheck (Graphics g, Rectangle checkBox)
		{
			if (!Enable) {
				ControlPaint.DrawCheckBox (g, checkBox, ButtonState.Inactive | ButtonState.Checked);
			} else {
				switch (Status) {
				case WidgetStatus.Active:
					ControlPaint.DrawCheckBox (g, checkBox, ButtonState.Pushed | ButtonState.Checked);
					break;
				default:
					ControlPaint.DrawCheckBox (g, checkBox, ButtonState.Normal | ButtonState.Checked);
					break;
				}
			}
		}

		/// <summary>
		/// This mirrors the unchecked painter but uses a separate state number in each case, so the
		/// checked and unchecked looks stay distinct.
		/// </summary>
		private void PaintVisualStyleCheck (Graphics g, Rectangle checkBox)
		{
			if (!Enable) {
				InitializeRenderer (8);
				visualStyleRenderer.DrawBackground (g, checkBox);
			} else {
				switch (Status) {
				case WidgetStatus.Active:
					InitializeRenderer (7);
					visualStyleRenderer.DrawBackground (g, checkBox);
					break;
				case WidgetStatus.Hover:
					InitializeRenderer (6);
					visualStyleRenderer.DrawBackground (g, checkBox);
					break;
				case WidgetStatus.Normal:
					InitializeRenderer (5);
					visualStyleRenderer.DrawBackground (g, checkBox);
					break;
				}
			}
		}
	}
}
