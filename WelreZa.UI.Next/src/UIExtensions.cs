/*
 * Sets a progress bar value so it shows at once by stepping it down one and back up; for example,
 * 50 goes 50, 49, 50.
 */
using System.Windows.Forms;

namespace WelreZa.UI.Next
{
	public static class UIExtensions
	{
		public static void SetValue (this ProgressBar progressBar, int percantage)
		{
			// 设置进度条没有动画效果的方法
			progressBar.Value = percantage;

			if (percantage > 0) {
				progressBar.Value = percantage - 1;
			}
			if (progressBar.Value > 0) {
				progressBar.Value = progressBar.Value + 1;
			}
			// At 100 the maximum is briefly raised to 101 so the value can be set to 101 and then
			// back down to 100.
			if (percantage == 100) {
				progressBar.Maximum = 101;
				progressBar.Value = 101;
				progressBar.Maximum = 100;
				progressBar.Value = 100;
			}
		}
	}
}
