/*
 * Owns the system tray icon with its context menu and a second tray icon used for update notices.
 * The constructor builds the main icon and menu and shows them at once; each menu click and a left
 * click on the icon are forwarded to the public Action hooks, which the owner assigns and which
 * are skipped when null. ShowBubbleTip shows the update icon with a balloon, and Close disposes
 * both icons.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using WelreZa.UI.Controller;
using WelreZa.Configuration;
using WelreZa.Controller.Properties;

namespace WelreZa.UI.New.Controller.SubModule
{
	public sealed class NotifyBar
	{
		private NotifyIcon _notifyIcon;
		private NotifyIcon _updateIcon;
		private Action<NotifyIcon> _updateAction;
		private ContextMenuStrip _notifyIconMenu;
		private ToolStripMenuItem _openFolderToolStripMenuItem;
		private ToolStripMenuItem _officalSiteToolStripMenuItem;
		private ToolStripSeparator _toolStripSeparator;
		private ToolStripMenuItem _mainFormToolStripMenuItem;
		private ToolStripMenuItem _settingsToolStripMenuItem;
		private ToolStripMenuItem _exitToolStripMenuItem;

		/// <summary>
		/// Hooks set by the owner; a null hook makes its click do nothing.
		/// </summary>
		public Action ToggleViewVisible;
		public Action ShowFromSystemBar;
		public Action GoOfficialSite;
		public Action OpenBasePath;
		public Action ShowSetting;
		public Action Quit;

		public NotifyBar()
		{
			CreateNotifyIcon();
		}

		/// <summary>
		/// Disposing a NotifyIcon removes it from the tray, so Close must run before exit or the
		/// icons may linger; the update icon exists only after ShowBubbleTip has run.
		/// </summary>
		public void Close()
		{
			if (_updateIcon != null)
			{
				_updateIcon.Dispose();
			}

			if (_notifyIcon != null)
			{
				_notifyIcon.Dispose();
			}
		}

		public void SetSettingEnable(bool enable)
		{
			_settingsToolStripMenuItem.Enabled = enable;
		}

		public void SetMainFormEnable(bool enable)
		{
			_mainFormToolStripMenuItem.Enabled = enable;
		}

		/// <summary>
		/// The update icon is created and wired once; both handlers read _updateAction when
		/// clicked, so each call replaces the action a later click will run, with the icon passed
		/// in.
		/// </summary>
		public void ShowBubbleTip(string caption, string info, string tip, Action<NotifyIcon> action)
		{
			if (_updateIcon == null)
			{
				_updateIcon = new NotifyIcon();
				_updateIcon.MouseClick += (s, e) => _updateAction.UICall(_updateIcon);
				_updateIcon.BalloonTipClicked += (s, e) => _updateAction.UICall(_updateIcon);
			}

			_updateAction = action;

			_updateIcon.Icon = Resources.update_normal;
			_updateIcon.Text = tip;
			_updateIcon.BalloonTipIcon = ToolTipIcon.Info;
			_updateIcon.BalloonTipTitle = caption;
			_updateIcon.BalloonTipText = info;
			_updateIcon.Visible = true;
			// The balloon timeout is in milliseconds, so 100000 asks for 100 seconds.
			_updateIcon.ShowBalloonTip(100000);
		}

		private static object GetField(object o, string fieldName, Type type)
		{
			var members = type.GetMember(
				fieldName,
				BindingFlags.Instance
				| BindingFlags.NonPublic
				| BindingFlags.GetField);

			if (members.Length == 0)
			{
				return -1;
			}

			var field = members[0] as FieldInfo;
			return field.GetValue(o);
		}

		private static object GetField(object o, string fieldName)
		{
			return GetField(o, fieldName, o.GetType());
		}

		private static int GetNotifyIconID(NotifyIcon notifyIcon)
		{
			return (int) GetField(notifyIcon, "id");
		}

		private static IntPtr GetNotifyIconHandle(NotifyIcon notifyIcon)
		{
			var window = GetField(notifyIcon, "window");

			if (window == null)
			{
				return IntPtr.Zero;
			}

			return (IntPtr) GetField(window, "handle", window.GetType().BaseType);
		}

		#region 通知工具栏

		/// <summary>
		/// Called from the constructor, so the tray icon is visible as soon as a NotifyBar exists;
		/// the AddRange order is the order the menu shows its items.
		/// </summary>
		private void CreateNotifyIcon()
		{
			_notifyIcon = new NotifyIcon();
			_notifyIconMenu = new ContextMenuStrip();
			_openFolderToolStripMenuItem = new ToolStripMenuItem();
			_officalSiteToolStripMenuItem = new ToolStripMenuItem();
			_toolStripSeparator = new ToolStripSeparator();
			_mainFormToolStripMenuItem = new ToolStripMenuItem();
			_settingsToolStripMenuItem = new ToolStripMenuItem();
			_exitToolStripMenuItem = new ToolStripMenuItem();
			_notifyIcon.ContextMenuStrip = _notifyIconMenu;
			_notifyIcon.Icon = Resources.logo;
			_notifyIcon.Text = Config.SoftwareChineseName;
			_notifyIcon.Visible = true;
			_notifyIcon.MouseClick += notifyIcon_MouseClick;
			_notifyIconMenu.Items.AddRange(new ToolStripItem[] {
				_openFolderToolStripMenuItem,
				_officalSiteToolStripMenuItem,
				_toolStripSeparator,
				_mainFormToolStripMenuItem,
				_settingsToolStripMenuItem,
				_exitToolStripMenuItem
			});
			_notifyIconMenu.Name = "notifyIconMenu";
			_notifyIconMenu.Size = new Size(149, 148);

			//
			// _openFolderToolStripMenuItem
			//
			_openFolderToolStripMenuItem.Font = new Font(
				"Microsoft YaHei",
				9F,
				FontStyle.Bold,
				GraphicsUnit.Point,
				(byte) 134);
			_openFolderToolStripMenuItem.Name = "OpenFolderToolStripMenuItem";
			_openFolderToolStripMenuItem.Size = new Size(148, 22);
			_openFolderToolStripMenuItem.Text = "打开漫画目录";
			_openFolderToolStripMenuItem.Click += OpenFolderToolStripMenuItem_Click;

			//
			// _officalSiteToolStripMenuItem
			//
			_officalSiteToolStripMenuItem.Name = "officalSiteToolStripMenuItem";
			_officalSiteToolStripMenuItem.Size = new Size(148, 22);
			_officalSiteToolStripMenuItem.Text = "打开官方网站";
			_officalSiteToolStripMenuItem.Click += officalSiteToolStripMenuItem_Click;

			//
			// _toolStripSeparator
			//
			_toolStripSeparator.Name = "toolStripSeparator2";
			_toolStripSeparator.Size = new Size(145, 6);

			//
			// _mainFormToolStripMenuItem
			//
			_mainFormToolStripMenuItem.Name = "mainFormToolStripMenuItem";
			_mainFormToolStripMenuItem.Size = new Size(148, 22);
			_mainFormToolStripMenuItem.Text = "显示主界面";
			_mainFormToolStripMenuItem.Click += mainFormToolStripMenuItem_Click;

			//
			// _settingsToolStripMenuItem
			//
			_settingsToolStripMenuItem.Name = "settingsToolStripMenuItem";
			_settingsToolStripMenuItem.Size = new Size(148, 22);
			_settingsToolStripMenuItem.Text = "设置";
			_settingsToolStripMenuItem.Click += settingsToolStripMenuItem_Click;

			//
			// _exitToolStripMenuItem
			//
			_exitToolStripMenuItem.Name = "exitToolStripMenuItem";
			_exitToolStripMenuItem.Size = new Size(148, 22);
			_exitToolStripMenuItem.Text = "退出";
			_exitToolStripMenuItem.Click += exitToolStripMenuItem_Click;
		}

		/// <summary>
		/// Only the left button toggles the view; the right button opens the ContextMenuStrip
		/// assigned to the icon.
		/// </summary>
		private void notifyIcon_MouseClick(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				if (ToggleViewVisible != null)
				{
					ToggleViewVisible();
				}
			}
		}

		private void mainFormToolStripMenuItem_Click(object sender, EventArgs e)
		{
			if(ShowFromSystemBar != null)
			{
				ShowFromSystemBar();
			}
		}

		private void officalSiteToolStripMenuItem_Click(object sender, EventArgs e)
		{
			if(GoOfficialSite != null)
			{
				GoOfficialSite();
			}
		}

		private void OpenFolderToolStripMenuItem_Click(object sender, EventArgs e)
		{
			if (OpenBasePath != null)
			{
				OpenBasePath();
			}
		}

		private void settingsToolStripMenuItem_Click(object sender, EventArgs e)
		{
			if (ShowSetting != null)
			{
				ShowSetting();
			}
		}

		/// <summary>
		/// Quit runs only the owner's hook; the tray icons are removed only by Close.
		/// </summary>
		private void exitToolStripMenuItem_Click(object sender, EventArgs e)
		{
			if (Quit != null)
			{
				Quit();
			}
		}

		#endregion
	}
}
