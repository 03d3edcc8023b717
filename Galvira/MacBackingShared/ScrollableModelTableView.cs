using AppKit;
using CoreGraphics;
using Galvira.FinModel;

namespace Galvira.MacBackingShared
{
	/// <summary>A model table in a scroll view.</summary>
	public class ScrollableModelTableView : NSScrollView
	{
		private ModelTableView m_aModelTableView;

		/// <summary>Creates the scroll view and its table of the rows of a source.</summary>
		public ScrollableModelTableView(CGRect aFrame, BaseModelTableSource aTableSource, Model aModel) : base(aFrame)
		{
			HasVerticalScroller = true;
			HasHorizontalScroller = true;
			AutohidesScrollers = true;
			AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable;

			m_aModelTableView = new ModelTableView(new CGRect(0, 0, aFrame.Width, aFrame.Height), aTableSource, aModel);
			m_aModelTableView.AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable;
			DocumentView = m_aModelTableView;
		}

		/// <summary>The table.</summary>
		public ModelTableView ModelTableView
		{
			get { return m_aModelTableView; }
		}

		/// <summary>Lets go of the table and its source.</summary>
		public void Teardown()
		{
			// Clearing the source before removal detaches it from the table first. A second call
			// only resets DocumentView again.
			if (m_aModelTableView != null)
			{
				m_aModelTableView.Source = null;
				m_aModelTableView.RemoveFromSuperview();
				m_aModelTableView = null;
			}
			DocumentView = null;
		}
	}
}
