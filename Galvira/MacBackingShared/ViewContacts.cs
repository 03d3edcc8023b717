/*
 * Presents the online contacts list: a header, a table filled from the contacts model view and a
 * toolbar. The toolbar holds a print button, the model view's send/receive command and a button
 * that pops up the table's context menu. OnRemove drops the table source and disposes any of the
 * four menu-item fields that are set.
 */
using CoreGraphics;

using AppKit;

using Foundation;

using Galvira.AppBase;
using Galvira.FinModel;
using Galvira.Forms;

using Galvira.BankingForms;
using Galvira.BankingViews;
using Galvira.Mac;


namespace Galvira.MacBackingShared
{
	public class ViewContacts : ViewBase
	{
		BaseModelTableSource m_aTableSource;

		NSMenuItem m_aNewFinContactMenuItem;
		NSMenuItem m_aNewEbicsContactMenuItem;
		NSMenuItem m_aImportEbicsKeyFileMenuItem;
		NSMenuItem m_aImportEbicsSmartCardMenuItem;

		/// <summary>
		/// The model view is passed to the base class as well, which is where the
		/// OnlineContactsView property reads it back from.
		/// </summary>
		public ViewContacts(Model aModel, CGRect aFrame, OnlineContactsView aOnlineContactsView) : base(aFrame, ViewID.NavContacts_V0, aOnlineContactsView)
		{
			AddHeaderView(ViewID.NavContacts_V0);

			m_aTableSource = new ModelContactsTableSource(aOnlineContactsView);
			AddModelTableView(m_aTableSource);

			AddToolBar();
		}

		protected override void OnRemove()
		{
			base.OnRemove();

			if (m_aTableSource != null)
			{
				m_aTableSource = null;
			}

			if (m_aNewFinContactMenuItem != null)
			{
				m_aNewFinContactMenuItem.Dispose();
				m_aNewFinContactMenuItem = null;
			}

			if (m_aNewEbicsContactMenuItem != null)
			{
				m_aNewEbicsContactMenuItem.Dispose();
				m_aNewEbicsContactMenuItem = null;
			}

			if (m_aImportEbicsKeyFileMenuItem != null)
			{
				m_aImportEbicsKeyFileMenuItem.Dispose();
				m_aImportEbicsKeyFileMenuItem = null;
			}

			if (m_aImportEbicsSmartCardMenuItem != null)
			{
				m_aImportEbicsSmartCardMenuItem.Dispose();
				m_aImportEbicsSmartCardMenuItem = null;
			}
		}

		/// <summary>
		/// Casts the base class's model view, which the constructor sets to the contacts view it
		/// was given.
		/// </summary>
		public OnlineContactsView OnlineContactsView
		{
			get { return (OnlineContactsView) this.ModelObjectView; }
		}


		protected override void OnAddToolBar(ShinyToolbar aToolBar)
		{
			AddPrintButton(aToolBar);

			Command aSendReceiveCommand = OnlineContactsView.GetSendReceiveCommand(BankingMainWindowController.Shared);

			AddLeftCommandButton(aSendReceiveCommand);

			NSButton aContextMenuButton = aToolBar.AddRightImageToolBarButton(Txt.Get("View_ContextMenu"), FinModelImages.GetToolTemplate(FormIconsSourceCollection.Singleton, "ToolContextMenu"), null);

			aContextMenuButton.Activated += (sender, e) =>
			{
				NSButton aSender = (NSButton)sender;
				// Pops up the table view's own context menu at the clicked button's frame origin,
				// with this view as the positioning view.
				ScrollModelTableView.ModelTableView.MenuForEvent(null).PopUpMenu(null, aSender.Frame.Location, this);
			};
		}
	}

}
