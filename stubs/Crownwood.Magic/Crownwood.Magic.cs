// Stand-in for the Crownwood.Magic user-interface library, which no package registry serves here:
// the members the program calls, built on System.Windows.Forms. The docking manager docks each
// content beside the document space with a caption bar; the tab control shows pages with a close
// button and raises SelectionChanged and ClosePressed.
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace Crownwood.Magic.Common
{
	public enum VisualStyle { IDE, Plain }
}

namespace Crownwood.Magic.Docking
{
	using Crownwood.Magic.Common;

	public enum State { Floating, DockTop, DockBottom, DockLeft, DockRight }

	public class Content
	{
		internal Panel host;
		public Content(DockingManager manager) { }
		public string Title;
		public Control Control;
		public bool CloseButton;
		public bool CaptionBar;
		public Size DisplaySize;
	}

	public class DockingManager
	{
		Control container;
		public ArrayList Contents = new ArrayList();
		public Control InnerControl;
		Control outerControl;

		public DockingManager(Control container, VisualStyle style)
		{
			this.container = container;
		}

		public void AddContentWithState(Content c, State state)
		{
			c.host = new Panel();
			c.host.Dock = state == State.DockLeft ? DockStyle.Left : state == State.DockTop ? DockStyle.Top
				: state == State.DockBottom ? DockStyle.Bottom : DockStyle.Right;
			c.host.Size = c.DisplaySize;
			c.Control.Dock = DockStyle.Fill;
			c.host.Controls.Add(c.Control);
			if(c.CaptionBar)
			{
				Label caption = new Label();
				caption.Text = c.Title;
				caption.Dock = DockStyle.Top;
				caption.Height = 18;
				caption.BackColor = SystemColors.ActiveCaption;
				caption.ForeColor = SystemColors.ActiveCaptionText;
				c.host.Controls.Add(caption);
			}
			container.Controls.Add(c.host);
		}

		// The contents dock inside the outer control's edge and around the inner control: the inner
		// control goes to the front of the z-order (docked last, filling the rest), the contents next.
		public Control OuterControl
		{
			get { return outerControl; }
			set
			{
				outerControl = value;
				container.Controls.SetChildIndex(InnerControl, 0);
				foreach(Content c in Contents)
					if(c.host != null)
						container.Controls.SetChildIndex(c.host, 1);
			}
		}

		public void SaveConfigToFile(string file, Encoding encoding)
		{
			using(System.IO.StreamWriter w = new System.IO.StreamWriter(file, false, encoding))
			{
				w.WriteLine("<DockingConfig>");
				foreach(Content c in Contents)
					w.WriteLine("  <Content Title=\"{0}\" Dock=\"{1}\" Width=\"{2}\" />", c.Title, c.host != null ? c.host.Dock.ToString() : "", c.DisplaySize.Width);
				w.WriteLine("</DockingConfig>");
			}
		}
	}
}

namespace Crownwood.Magic.Controls
{
	using Crownwood.Magic.Common;

	public class TabPage : System.Windows.Forms.TabPage
	{
		public TabPage(string title, Control control)
		{
			Text = title;
			Form form = control as Form;
			if(form != null)
			{
				form.TopLevel = false;
				form.FormBorderStyle = FormBorderStyle.None;
			}
			// The control keeps the size it gives itself (a score sizes its form to the screen's proportions).
			Controls.Add(control);
			control.Visible = true;
		}

		public string Title
		{
			get { return Text; }
			set { Text = value; }
		}

		public bool Selected
		{
			get { return Parent != null && ((System.Windows.Forms.TabControl)Parent).SelectedTab == this; }
			set
			{
				if(value && Parent != null)
					((System.Windows.Forms.TabControl)Parent).SelectedTab = this;
			}
		}
	}

	public class TabControl : UserControl
	{
		public enum VisualAppearance { MultiDocument, MultiForm, MultiBox }

		System.Windows.Forms.TabControl tabs = new System.Windows.Forms.TabControl();
		Button closeButton = new Button();
		TabPageCollection pages;

		public event EventHandler ClosePressed;
		public event EventHandler SelectionChanged;

		public VisualAppearance Appearance;
		public VisualStyle Style;
		public bool IDEPixelBorder;
		public bool ShowArrows;

		public TabControl()
		{
			pages = new TabPageCollection(this);
			tabs.Dock = DockStyle.Fill;
			tabs.SelectedIndexChanged += delegate(object s, EventArgs e) { OnSelectionChanged(); };
			tabs.KeyUp += delegate(object s, KeyEventArgs e) { OnKeyUp(e); };
			tabs.MouseEnter += delegate(object s, EventArgs e) { OnMouseEnter(e); };
			tabs.MouseLeave += delegate(object s, EventArgs e) { OnMouseLeave(e); };
			closeButton.Text = "x";
			closeButton.Size = new Size(20, 20);
			closeButton.Font = new Font(FontFamily.GenericSansSerif, 7);
			closeButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			closeButton.FlatStyle = FlatStyle.Flat;
			closeButton.Click += delegate(object s, EventArgs e) { if(ClosePressed != null) ClosePressed(this, EventArgs.Empty); };
			Controls.Add(closeButton);
			Controls.Add(tabs);
			closeButton.Location = new Point(Width - closeButton.Width - 2, 1);
			closeButton.BringToFront();
		}

		void OnSelectionChanged()
		{
			if(SelectionChanged != null)
				SelectionChanged(this, EventArgs.Empty);
		}

		public TabPageCollection TabPages
		{
			get { return pages; }
		}

		public int SelectedIndex
		{
			get { return tabs.SelectedIndex; }
			set { tabs.SelectedIndex = value; }
		}

		public class TabPageCollection
		{
			TabControl owner;
			internal TabPageCollection(TabControl owner) { this.owner = owner; }

			public int Count { get { return owner.tabs.TabPages.Count; } }

			public TabPage this[int index]
			{
				get { return (TabPage)owner.tabs.TabPages[index]; }
			}

			public void Add(TabPage page)
			{
				owner.tabs.TabPages.Add(page);
			}

			public void RemoveAt(int index)
			{
				System.Windows.Forms.TabPage page = owner.tabs.TabPages[index];
				bool selected = owner.tabs.SelectedIndex == index;
				owner.tabs.TabPages.RemoveAt(index);
				page.Dispose();
				// Mono keeps the index of a removed selected page (but the last) without showing the
				// page that takes its place or raising SelectedIndexChanged: the stand-in does both.
				if(selected && owner.tabs.SelectedIndex == index)
				{
					owner.tabs.SelectedTab.Show();
					owner.OnSelectionChanged();
				}
			}
		}
	}
}
