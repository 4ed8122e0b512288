/*
 * Hosts a single IPage inside a WinForms control and lays it out lazily. Size, parent and page
 * changes only mark bounds dirty and invalidate the control. Painting or becoming visible then
 * computes the page rectangle once per change. Hyperlinks found anywhere in the page's container
 * tree are re-raised as this control's HyperLinkClick.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

#pragma warning disable 1591 

namespace DorsaTro.GuiComponents
{
	public class PageOrChapterBoundVisibleChangedEventArgs : EventArgs
	{
		public readonly bool Visible;

		public PageOrChapterBoundVisibleChangedEventArgs(bool visible)
		{
			Visible = visible;
		}
	}

	public class PageDisplayer : UserControl
	{
		private IPage _displayPage;
		private EventHandler<PageClickEventArgs> _HyperLinkClick;
		/// <summary>
		/// Dirty flag set by UpdateBounds and RedisplayControl and cleared by CalculateBounds, so
		/// each layout pass runs at most once per change.
		/// </summary>
		private bool _needsBoundsCalculation;
		private readonly bool _allowScroll;

		public event EventHandler<PageClickEventArgs> HyperLinkClick
		{
			add { _HyperLinkClick += value; }
			remove { _HyperLinkClick -= value; }
		}

		public PageDisplayer(bool allowScroll)
		{
			_allowScroll = allowScroll;
			AutoScroll = allowScroll;
			BorderStyle = BorderStyle.None;
			Dock = DockStyle.Fill;
		}

		/// <summary>
		/// Detaching the page here unhooks its Changed, Disposed, Loaded and link handlers from
		/// this control.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
				DisplayControl(null);

			base.Dispose(disposing);
		}

		/// <summary>
		/// Passing the page already shown returns at once, so RedisplayControl is the way to force
		/// a new layout of the same page.
		/// </summary>
		public void DisplayControl(IPage page)
		{
			if (page == _displayPage)
				return;

			Visible = false;

			if (_displayPage != null)
			{
                RemovePage(_displayPage);
                // The outgoing page is given a null parent and an empty rectangle so it no longer
                // lays out against this control.
                this._displayPage.SetCalculatedBounds(null, new Rectangle());
			}

			if (_displayPage != null)
				_displayPage.Loaded -= _displayPage_Loaded;
			_displayPage = page;

			if (_displayPage != null)
			{
				_displayPage.Loaded += _displayPage_Loaded;
				UpdateBounds();
				CalculateBounds();
				AddPage(page);
			}

			Visible = true;
		}

		private void _displayPage_Loaded(object sender, EventArgs e)
		{
			// Layout is only refreshed on load once the control is inside a top-level form.
			if (TopLevelControl != null)
				RedisplayControl();
		}

		public void RedisplayControl()
		{
			_needsBoundsCalculation = true;
			CalculateBounds();
		}

		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);
			if (Visible)
				CalculateBounds();
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			UpdateBounds();
		}

		protected override void OnParentChanged(EventArgs e)
		{
			base.OnParentChanged(e);
			UpdateBounds();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			// Bounds are computed before base painting so the page has its position before
			// drawing.
			CalculateBounds();
			base.OnPaint(e);
		}

		private int ScrollbarPixels
		{
			get
			{
				return _allowScroll ? 20 : 0;
			}
		}

		private void AddPage(IPage page)
		{
			page.Changed += _displayPage_Changed;
			page.Disposed += _displayPage_Disposed;
			AddHyperlink(page);
		}

		/// <summary>
		/// A hyperlink node is not searched further; containers are walked recursively.
		/// RemoveHyperlink mirrors this walk so that the same handlers are unhooked.
		/// </summary>
		private void AddHyperlink(INode node)
		{
			if (node is IHyperLink)
			{
				IHyperLink hl = node as IHyperLink;
				hl.LinkClick += HL_LinkClick;
			}
			else if (node is IDSEContainerControl)
			{
				IDSEContainerControl cont = node as IDSEContainerControl;
                foreach (INode child in cont.Contained)
                    AddHyperlink(child);
			}
		}

		private void RemoveHyperlink(INode node)
		{
			if (node is IHyperLink)
			{
				IHyperLink hl = node as IHyperLink;
				hl.LinkClick -= HL_LinkClick;
			}
			else if (node is IDSEContainerControl)
			{
				IDSEContainerControl cont = node as IDSEContainerControl;
                foreach (INode child in cont.Contained)
                    RemoveHyperlink(child);
			}
		}

		private void RemovePage(IPage page)
		{
			page.Changed -= _displayPage_Changed;
			page.Disposed -= _displayPage_Disposed;
			RemoveHyperlink(page);
		}

		/// <summary>
		/// Re-raised with this control as sender, so subscribers need not hook each link.
		/// </summary>
		private void HL_LinkClick(object sender, PageClickEventArgs e)
		{
			if (this._HyperLinkClick != null)
				this._HyperLinkClick(this, e);
		}

		private void _displayPage_Changed(object sender, EventArgs e)
		{
			this.UpdateBounds();
		}

		private void _displayPage_Disposed(object sender, EventArgs e)
		{
			// The field is cleared directly because, with _displayPage null, the
			// DisplayControl(null) call returns at its equality check.
			RemovePage(_displayPage);
            _displayPage = null;
			DisplayControl(null);
		}

		private void UpdateBounds()
		{
			_needsBoundsCalculation = true;
			Invalidate();
		}

		/// <summary>
		/// Example: a 500x400 client with scrolling gives 480x380. A MinSize of 600x300 makes that
		/// 600x380, and a horizontal scroll of 50 puts the page at x = -50.
		/// </summary>
		private void CalculateBounds()
		{
			if (_needsBoundsCalculation)
			{
				_needsBoundsCalculation = false;
				if (_displayPage != null)
				{
					int w = ClientRectangle.Width - ScrollbarPixels;
					int h = ClientRectangle.Height - ScrollbarPixels;

					Size size = _displayPage.MinSize;
					w = Math.Max(w, size.Width);
					h = Math.Max(h, size.Height);

					Rectangle bounds = new Rectangle(-HorizontalScroll.Value, -VerticalScroll.Value, w, h);
					_displayPage.SetCalculatedBounds(this, bounds);
				}
			}
		}
	}

	public class TreeClickEventArgs : EventArgs
	{
		public readonly INode ClickedNode;

		public TreeClickEventArgs(INode node)
		{
			ClickedNode = node;
		}
	}
}
