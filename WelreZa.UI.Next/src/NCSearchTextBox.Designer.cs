namespace WelreZa.UI.Next
{
    partial class NCSearchTextBox
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.TextBox textBox;

        #region 组件设计器生成的代码


        /// <summary>
        ///  清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            this.textBox = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // textBox
            // 
            this.textBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBox.Location = new System.Drawing.Point(1, 1);
            this.textBox.Name = "textBox";
            this.textBox.TabIndex = 0;
            // 
            // SearchTextBox
            // 
            this.BackColor = this.textBox.BackColor;
            this.Cursor = System.Windows.Forms.Cursors.IBeam;
            this.Controls.Add(this.textBox);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
