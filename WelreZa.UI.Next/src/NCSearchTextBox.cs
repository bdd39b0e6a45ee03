/*
 * A Panel-based search box that hosts a borderless TextBox and paints its own border, a search or
 * clear icon, and a grey placeholder text. The inner TextBox stays hidden while unfocused, so the
 * panel can paint the placeholder in its place. Clicking in the text area or on the icon shows and
 * focuses the TextBox, and losing focus hides it again and repaints. Every size change reruns
 * SetTextBoxSize, which narrows the TextBox to leave room for the icon and rescales its font to
 * the panel height. Key, text and focus events of the TextBox are forwarded to the panel, and
 * releasing Enter raises SearchStart with the current text.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace WelreZa.UI.Next
{
    public sealed partial class NCSearchTextBox : Panel
    {
        [System.ComponentModel.Browsable(true)]
        public Image SearchIcon { get; set; }
        [System.ComponentModel.Browsable(true)]
        public Image ClearIcon { get; set; }
        [System.ComponentModel.Browsable(true)]
        public string InitText { get; set; } //初始文本
        [System.ComponentModel.Browsable(true)]
        public Color BorderColor { get; set; } //未获取焦点时的边框颜色
        [System.ComponentModel.Browsable(true)]
        public Color FocusBorderColor { get; set; } //获取焦点时的边框颜色
        [System.ComponentModel.Browsable(true)]
        public int BorderWidth { get; set; } //边框宽度
        
        /// <summary>
        /// A square 70% of the panel height, 5 px from the right edge and vertically centred; for
        /// example, Width 200 and Height 30 give size 21 at (174, 4). Drawing, cursor hover and
        /// click hit tests all use this same rectangle.
        /// </summary>
        private Rectangle IconRect { get { int iconSize = this.Height * 7 / 10; return new Rectangle(this.Width - 5 - iconSize,
            (this.Height - iconSize) / 2, iconSize, iconSize); } } //搜索图标矩形
        /// <summary>
        /// Hides Control.Size so that setting it resizes the TextBox at once; assignments made
        /// through a base-typed reference still reach OnSizeChanged, which does the same.
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        public new Size Size
        {
            get { return base.Size; }
            set { 
                base.Size = value;
                SetTextBoxSize(); 
            }
        }
        /// <summary>
        /// 获取或设置当前文本框中的文本
        /// </summary>
        public string Text { get { return textBox.Text; } set { textBox.Text = value; } }
        /// <summary>
        /// 返回是否有控件获取焦点
        /// </summary>
        public bool Focused { get { return textBox.Focused; } }
        /// <summary>
        /// 获取或设置文本框中选定的起始位置
        /// </summary>
        public int SelectionStart { get { return textBox.SelectionStart; } set { textBox.SelectionStart = value; } }
        public AutoCompleteStringCollection AutoCompleteCustomSource { get { return textBox.AutoCompleteCustomSource; } set { textBox.AutoCompleteCustomSource = value; } }
        public AutoCompleteMode AutoCompleteMode { get { return textBox.AutoCompleteMode; } set { textBox.AutoCompleteMode = value; } }
        public AutoCompleteSource AutoCompleteSource { get { return textBox.AutoCompleteSource; } set { textBox.AutoCompleteSource = value; } }

        public NCSearchTextBox()
        {
            InitializeComponent(); //初始化组件

            this.InitText = "初始文本";
            this.BorderWidth = 1;
            this.BorderColor = Color.Gray;
            this.FocusBorderColor = Color.FromArgb(143, 171, 227);
            // Starts hidden so the panel paints the placeholder until the box is first focused.
            this.textBox.Visible = false;

            try
            {
                // Alpha is chosen if it appears among the enum values, and On only when it does
                // not; any exception is written to the console and otherwise ignored.
                bool alphaFound = false;
                //输入法优先使用英文
                ImeMode[] modes = (ImeMode[])Enum.GetValues(typeof(ImeMode));
                foreach (ImeMode mode in modes)
                {
                    if (mode == ImeMode.Alpha) //优先选择英文
                    {
                        this.textBox.ImeMode = ImeMode.Alpha;
                        alphaFound = true;
                    }
                }
                if (!alphaFound)
                {
                    foreach (ImeMode mode in modes)
                    {
                        if (mode == ImeMode.On) //其次选择切换输入法
                        {
                            this.textBox.ImeMode = ImeMode.On;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            //事件绑定
            this.textBox.GotFocus += new EventHandler(this.textBox_GotFocus);
            this.textBox.LostFocus += new EventHandler(this.textBox_LostFocus);
            this.textBox.TextChanged += new EventHandler(this.textBox_TextChanged);
            this.textBox.KeyDown += new KeyEventHandler(this.textBox_KeyDown);
            this.textBox.KeyUp += new KeyEventHandler(this.textBox_KeyUp);
            // Because base.OnMouseClick raises MouseClick, this handler runs in addition to the
            // OnMouseClick override.
            this.MouseMove += new MouseEventHandler(this.SearchTextBox_MouseMove);
            this.MouseClick += new MouseEventHandler(this.SearchTextBox_MouseClick);
        }
        /// <summary>
        /// 绘制搜索图标
        /// </summary>
        /// <param name="g">绘图板</param>
        /// <param name="image">图片</param>
        private void DrawIcon(Graphics g, Image image)
        {
            if (image != null)
            {
                // Stretches the whole image into IconRect, whatever its aspect ratio.
                g.DrawImage(image, IconRect, new Rectangle(0, 0, image.Width, image.Height), GraphicsUnit.Pixel);
            }
        }
        /// <summary>
        /// 绘制初始文本
        /// </summary>
        /// <param name="g">绘图板</param>
        private void DrawInitText(Graphics g)
        {
            // Whitespace-only text counts as empty. When there is real text, the TextBox is shown
            // instead, so the text stays visible while unfocused.
            if (string.IsNullOrEmpty(textBox.Text.Trim()))
            {
                // Sized from the inner height, which is the panel height minus both borders.
                Font font = GetFontForTextBoxHeight(this.Height - this.BorderWidth * 2, this.textBox.Font);
                Point point = new Point(textBox.Location.X + 1, textBox.Location.Y + 1);
                Color color = Color.FromArgb(128, Color.Gray);
                g.DrawString(InitText, font, new SolidBrush(color), new Rectangle(point, this.textBox.Size));
            }
            else
            {
                this.textBox.Visible = true;
            }
        }
        /// <summary>
        /// 依据文本框高度缩放字体
        /// </summary>
        /// <param name="TextBoxHeight">文本框高度</param>
        /// <param name="OriginalFont">原始字体</param>
        private Font GetFontForTextBoxHeight(int TextBoxHeight, Font OriginalFont)
        {
            // The height is clamped to at least 8, reduced by 7 px of padding, then converted from
            // line height to em size. If a family's line spacing is 1.15 times its em height, a
            // height of 30 gives (30-7)/1.15 = 20 px, and a height of 5 gives only 1 px.
            float d_font = TextBoxHeight;
            Font font = new Font(OriginalFont.FontFamily, OriginalFont.Size, OriginalFont.Style, GraphicsUnit.Pixel);
            if (d_font < 8) { d_font = 8; }
            float emHeight = font.FontFamily.GetEmHeight(font.Style);
            float lineSpaceing = font.FontFamily.GetLineSpacing(font.Style);
            float fontHeight = (d_font - 7) * emHeight / lineSpaceing;
            font = new Font(font.FontFamily, fontHeight, font.Style, GraphicsUnit.Pixel);
            return font;
        }
        /// <summary>
        /// 设置文本框大小
        /// </summary>
        private void SetTextBoxSize()
        {
            // The width is the panel width minus both borders and a 5 px margin. With an icon, it
            // also loses the distance from the icon's left edge to the panel's right edge: Width
            // 200, Height 30 and BorderWidth 1 give 193 - 26 = 167.
            int textBoxWidth = this.Width - this.BorderWidth * 2 - 5; //预计文本框宽度
            if (SearchIcon != null && SearchIcon.Width > 0)
            {
                textBoxWidth -= this.Width - IconRect.X; //搜索图标有无占据空间
            }
            this.textBox.Width = textBoxWidth;
            // The font is set before computing y because the TextBox height follows its font.
            this.textBox.Font = GetFontForTextBoxHeight(this.Height, this.textBox.Font); //依据文本框高度调整字体大小
            int x = this.BorderWidth + 2; //文本框x坐标
            int y = (this.Height - this.textBox.Height) / 2 + 1; //文本框y坐标
            this.textBox.Location = new Point(x, y);
        }
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // Guards against size changes that arrive before InitializeComponent has created
            // textBox.
            if (this.textBox != null)
            {
                SetTextBoxSize();
            }
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            Graphics screen = e.Graphics;
            // The border and icon go into an off-screen bitmap that is copied in one DrawImage
            // call. Its untouched pixels are transparent, so the placeholder drawn straight on
            // screen just before the copy stays visible.
            Bitmap img = new Bitmap(this.Width, this.Height); //绘制缓冲区
            Graphics buffer = Graphics.FromImage(img);
            // The rectangle is shrunk by BorderWidth so the pen stroke stays inside the panel
            // bounds.
            Rectangle rect = new Rectangle(0, 0, Width - this.BorderWidth, Height - this.BorderWidth);
            this.BorderStyle = BorderStyle.None;

            // This is the class's own Focused property, so it reflects the inner TextBox rather
            // than the panel.
            if (this.Focused) //获取焦点
            {
                buffer.DrawRectangle(new Pen(FocusBorderColor, BorderWidth), rect);
                DrawIcon(buffer, ClearIcon);
            }
            else //失去焦点
            {
                buffer.DrawRectangle(new Pen(BorderColor, BorderWidth), rect);
                DrawIcon(buffer, SearchIcon);
                DrawInitText(screen);
            }
            screen.DrawImage(img, 0, 0);
            img.Dispose();
            buffer.Dispose();
        }
        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            // The TextBox bounds are tested even while it is hidden, so clicking where the text
            // would be reveals and focuses it.
            if (this.textBox.Bounds.Contains(e.Location))
            {
                this.textBox.Visible = true;
                this.textBox.Focus();
            }
        }
        //表面鼠标悬浮在搜索图标上变为小手
        private void SearchTextBox_MouseMove(object sender, MouseEventArgs e)
        {
            // Without a usable SearchIcon the cursor is left unchanged, even though IconRect still
            // covers the right-hand area.
            if (SearchIcon == null || SearchIcon.Width == 0)
            {
                return;
            }
            if (IconRect.Contains(e.X, e.Y))
            {
                this.Cursor = Cursors.Hand;
            }
            else
            {
                this.Cursor = Cursors.IBeam;
            }
        }
        //鼠标单击搜索图标清除文本
        private void SearchTextBox_MouseClick(object sender, MouseEventArgs e)
        {
            // The icon area clears the text whichever icon is currently drawn; every click, on the
            // icon or not, then focuses the TextBox.
            if (IconRect.Contains(e.X, e.Y))
            {
                this.textBox.Visible = true;
                this.textBox.Text = string.Empty;
            }
            this.textBox.Focus();
        }
        //按键
        private void textBox_KeyDown(object sender, KeyEventArgs e)
        {
            this.OnKeyDown(e);
        }
        //按键后开始检索
        private void textBox_KeyUp(object sender, KeyEventArgs e)
        {
            this.OnKeyUp(e);
            // KeyUp is forwarded first, so panel subscribers see the key before SearchStart is
            // raised.
            if (e.KeyCode == Keys.Enter)
            {
                onSearchStart(sender);
            }
        }
        //文本改变
        private void textBox_TextChanged(object sender, EventArgs e)
        {
            this.OnTextChanged(e);
        }
        //获底控件失去焦点时 - 启动缓冲层，隐藏文本框
        private void textBox_LostFocus(object sender, EventArgs e)
        {
            // Refresh repaints immediately, so the border colour, search icon and placeholder
            // replace the hidden TextBox.
            this.textBox.Visible = false;
            this.Refresh();
        }
        //控件获取焦点时 - 关闭缓冲层，显示文本框
        private void textBox_GotFocus(object sender, EventArgs e)
        {
            // Refresh repaints with the focus border and the clear icon.
            this.textBox.Visible = true;
            this.Refresh();
        }

        //搜索开始事件
        public event Action<object, string> SearchStart;
        /// <summary>
        /// The sender passed on is the inner TextBox, not the panel; with no subscribers nothing
        /// happens.
        /// </summary>
        private void onSearchStart(object sender)
        {
            if (SearchStart != null)
            {
                SearchStart(sender, this.textBox.Text);
            }
        }

    }
}
