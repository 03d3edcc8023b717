/*
 * Hosts a form inside a macOS view tree: a full view holds a toolbar that starts hidden and, once
 * Create has run, a vertical scroll view whose document view is the form view. Components that lay
 * themselves out are kept in the order they were added, and Layout stacks them top to bottom.
 * Layout then sets the form view's height and, when that height changes, asks the window to resize
 * to fit, unless resizing has been denied. Create must run before Layout or SetBackgroundColor,
 * because both use the scroll view that Create builds. Dialogs, file pickers, printing and other
 * host services are passed on to FormHostHelper, usually with the form view's window.
 */
using System;
using System.Collections.Generic;
using System.IO;
using CoreGraphics;
using AppKit;
using Galvira;
using Galvira.AppBase;
using Galvira.Mac;

namespace Galvira.Forms
	{
	public abstract class FormPanelImpl : FormPanel, IFormShareFileHost
		{
		public const float MANDATORYWIDTH_BUTTON = 18;

		/// <summary>
		/// Installs the default component factory only when none is set, so a factory assigned
		/// before this class is first used is kept.
		/// </summary>
		static FormPanelImpl()
			{
			if (FormPanel.FormComponentFactory == null)
				{
				FormPanel.FormComponentFactory = new FormComponentFactoryImpl();
				}
			}

		/// <summary>
		/// Unscaled spacing values in points. The properties below pass them through
		/// ScaleToFontScale on every read, so a change to one of these fields shows up at the next
		/// Layout.
		/// </summary>
		public float g_nPaddingLeft = 24;
		public float g_nPaddingRight = 16;
		public float g_nPaddingTop = 24;
		public float g_nPaddingBottom = 24;
		public float g_nPaddingBetweenComponents = 8;
		public float g_nPaddingComponentAndMandatory = 8;
		public float g_nDefaultLabelWidth = 200;

		public float PaddingLeft => (float)AppTheme.Singleton.ScaleToFontScale(g_nPaddingLeft);
		public float PaddingRight => (float)AppTheme.Singleton.ScaleToFontScale(g_nPaddingRight);
		public float PaddingTop => (float)AppTheme.Singleton.ScaleToFontScale(g_nPaddingTop);
		public float PaddingBottom => (float)AppTheme.Singleton.ScaleToFontScale(g_nPaddingBottom);
		public float PaddingBetweenComponents => (float)AppTheme.Singleton.ScaleToFontScale(g_nPaddingBetweenComponents);
		public float PaddingComponentAndMandatory => (float)AppTheme.Singleton.ScaleToFontScale(g_nPaddingComponentAndMandatory);
		public float DefautLabelWidth => (float)AppTheme.Singleton.ScaleToFontScale(g_nDefaultLabelWidth);

		private readonly List<FormStyle> m_vFormStyles = new();
		private bool m_fUserCanDenyResizingWindow = true;
		private readonly List<IFormComponentLayout> m_vFormComponentLayout = new();

		/// <summary>
		/// The label width is taken from the scaled default once, here; a later change to the font
		/// scale does not update it.
		/// </summary>
		public FormPanelImpl()
			{
			m_nLabelWidth = DefautLabelWidth;

			this.FullView = new NSView(new CGRect(new CGPoint(0, 0), new CGSize(300, 10)));
			this.FullView.AutoresizingMask = NSViewResizingMask.HeightSizable | NSViewResizingMask.WidthSizable;

			this.FullView.AutoresizesSubviews = true;


			// ----             FORM VIEW         -----

			PlatformFormPanelView aFormView = new PlatformFormPanelView();
			aFormView.Frame = new CGRect(0, 0, 300, 10);

			// Once the user drags the window size, automatic window resizing stays off while
			// UserCanDenyResizingWindow is true, until DenyResizeWindow is set back to false.
			aFormView.LiveResize += (sender,e)=>
				{
				if (m_fUserCanDenyResizingWindow == true)
					{
					m_fDenyResizeWindow = true;
					}

				Layout();
				};

			FormView = aFormView;
			FormView.AutoresizingMask = NSViewResizingMask.WidthSizable;
			FormView.AutoresizesSubviews = true;



			// ----                 TOOLBAR     ------ //

			this.FormPanelToolBar = new ShinyToolbar();
			this.FormPanelToolBar.Hidden = true;
			FormPanelToolBar.DefaultTextButtonWidth = 128;
			this.FullView.AddSubview(FormPanelToolBar);
			}

		protected override void OnFormDestroy()
			{
			m_fWasDestroyed = true;
			base.OnFormDestroy();
			}

		public bool UserCanDenyResizingWindow
			{
			get { return m_fUserCanDenyResizingWindow; }
			set { m_fUserCanDenyResizingWindow = value; }
			}

		public NSView FormView { get; private set; }

		public NSView FullView { get; private set; }
		public ShinyToolbar FormPanelToolBar { get; set; }

		private nfloat m_nLabelWidth;

		public nfloat LabelWidth
			{
			get
				{
				return (m_nLabelWidth);
				}
			set
				{
				m_nLabelWidth = value;
				}
			}

		NSAlert m_aPromtSheet;

		private NSScrollView m_aScrollView;
		private bool m_fDenyResizeWindow;
		private bool m_fWasDestroyed;

		private FormCheckBoxGroupLayoutManager m_aCurrentFormCheckBoxGroupLayoutManager;


		private IFormToolbarComponentFactory m_aToolbarFactory;

		/// <summary>
		/// Builds the scroll view around FormView, runs OnFormCreate so subclasses can add
		/// components, then applies the enabled state and toolbar visibility and lays out once.
		/// </summary>
		public void Create(bool fEnabled, CGSize aSize, IFormToolbarComponentFactory aToolbarFactory)
			{
			m_aToolbarFactory = aToolbarFactory;

			FullView.Frame = new CGRect(CGPoint.Empty, aSize);
			FormView.Frame = new CGRect(CGPoint.Empty, aSize);

			m_aScrollView = new ScrollView();
			m_aScrollView.Frame = new CGRect(new CGPoint(0, 0), aSize);
			m_aScrollView.AutoresizingMask = NSViewResizingMask.HeightSizable | NSViewResizingMask.WidthSizable;
			m_aScrollView.AutoresizesSubviews = true;


			m_aScrollView.HasHorizontalRuler = false;
			m_aScrollView.HasVerticalRuler = true;
			m_aScrollView.HasHorizontalScroller = false;
			m_aScrollView.HasVerticalScroller = true;

			m_aScrollView.AutohidesScrollers = true;
			m_aScrollView.VerticalScroller.WantsLayer = true;
			m_aScrollView.VerticalScroller.Layer.BackgroundColor = AppTheme.Singleton.ShinyColorBackground.CGColor;
			m_aScrollView.DocumentView = FormView;

			FullView.AddSubview(m_aScrollView);

			// The form view's width comes from the scroll view's content size, so it fits beside
			// the vertical scroller rather than under it.
			this.FormView.Frame = new CGRect(new CGPoint(0, 0), new CGSize(m_aScrollView.ContentSize.Width, aSize.Height));

			OnFormCreate();


			FormEnabled = fEnabled;
			_ShowToolBar(FormToolbarVisible);
			Layout();
			}

		public void SetSize(CGSize aSize)
			{
			FullView.Frame = new CGRect(CGPoint.Empty, aSize);
			FormView.Frame = new CGRect(CGPoint.Empty, aSize);
			Layout();
			}

		/// <summary>
		/// fHeight is the wanted content height. The title bar height is the window frame height
		/// minus the content view height, and the content height is never less than 200. Example: a
		/// frame of 600 with content of 572 gives a title of 28; a request for 150 becomes 200, the
		/// new height is 228 and fDiff is 372. Y rises by 372, so the window's top edge stays put
		/// in Cocoa's bottom-left coordinates.
		/// </summary>
		private void _ResizeWindow(nfloat fHeight, NSWindow aWindow, bool fLaunch)
			{
			nfloat fTitleHeight = aWindow.Frame.Height - aWindow.ContentView.Frame.Height;
			if (fHeight < 200)
				{
				fHeight = 200;
				}

			nfloat fDiff = aWindow.Frame.Height - (fTitleHeight + fHeight);

			// If the window is already the right height, the frame is left alone.
			if (fDiff == 0)
				{
				return;
				}

			nfloat fNewHeight = fTitleHeight + fHeight;

			if (fLaunch == false)
				{
				// When not launching, the new height is capped at the distance from the screen
				// origin to the window's top, and fDiff = -Y puts the window's bottom at 0.
				if (aWindow.Frame.Y + aWindow.Frame.Height < fNewHeight)
					{
					fNewHeight = aWindow.Frame.Y + aWindow.Frame.Height;

					fDiff = -aWindow.Frame.Y;
					}

				// Sets the frame without animation here; the launch branch below animates it.
				aWindow.SetFrame(
					new CGRect(
						new CGPoint(
						aWindow.Frame.X,
						aWindow.Frame.Y + fDiff),
						new CGSize(
							aWindow.Frame.Width,
							fNewHeight)),
						true,
						false);
				}
			else
				{
				aWindow.SetFrame(
					new CGRect(
						new CGPoint(
						aWindow.Frame.X,
						aWindow.Frame.Y + fDiff),
						new CGSize(
							aWindow.Frame.Width,
							fNewHeight)),
						true,
						true);
				}
			}

		protected override void OnFormToolbarVisibleChanged(EventArgs e)
			{
			_ShowToolBar(FormToolbarVisible);

			base.OnFormToolbarVisibleChanged(e);
			}

		private void _ShowToolBar(bool fShowToolBar)
			{
			// Before Create has run there is no scroll view to shift, so the toolbar is left as it
			// is.
			if (m_aScrollView == null)
				{
				return;
				}

			nfloat fHeight = FullView.Frame.Height;

			if (fShowToolBar == true)
				{
				// The toolbar takes the strip starting at y 0, and the scroll view moves past it
				// and shrinks by the toolbar's height.
				m_aScrollView.Frame = new CGRect(m_aScrollView.Frame.X, FormPanelToolBar.Frame.Height, m_aScrollView.Frame.Width, fHeight - FormPanelToolBar.Frame.Height);
				FormPanelToolBar.SetFrameOrigin(new CGPoint(FormView.Frame.X, 0));
				FormPanelToolBar.Hidden = false;
				}
			else
				{
				m_aScrollView.Frame = new CGRect(m_aScrollView.Frame.X, 0, m_aScrollView.Frame.Width, fHeight);
				FormPanelToolBar.Hidden = true;
				}

			Layout();
			}

		public void SetBackgroundColor(NSColor aColor)
			{
			// Clear turns off background drawing. Any other colour also tints the scroller's
			// layer, which Create made layer-backed.
			if (aColor == NSColor.Clear)
				{
				m_aScrollView.DrawsBackground = false;
				}
			else
				{
				m_aScrollView.DrawsBackground = true;
				m_aScrollView.BackgroundColor = aColor;
				m_aScrollView.VerticalScroller.Layer.BackgroundColor = aColor.CGColor;
				}
			}

		public void AddFormComponentLayout(IFormComponentLayout aFormComponentLayout)
			{
			this.m_vFormComponentLayout.Add(aFormComponentLayout);
			}


		/// <summary>
		/// Only components responsible for their own layout are placed by Layout and get their view
		/// added to FormView. All components still reach the base list.
		/// </summary>
		public override void AddComponent(FormComponent aComponent)
			{
			FormComponentImpl aImpl = aComponent as FormComponentImpl;

			if (aImpl.IsResponsibleForLayout)
				{
				AddFormComponentLayout(aImpl);

				if (aImpl.FormComponentView != null)
					{
					FormView.AddSubview(aImpl.FormComponentView);
					}
				}

			base.AddComponent(aComponent);
			}

		/// <summary>
		/// Example at a font scale of 1: y starts at 24, or at 0 when the first component is a
		/// visible banner. Two visible entries of heights 40 and 30 are placed at 24 and 72. After
		/// both, fInnerY is 110, and the bottom padding brings the form height to 134.
		/// </summary>
		public void Layout()
			{
			nfloat fOldHeight = FormView.Frame.Height;
			nfloat y = PaddingTop;

			if (FormComponents.Length > 0)
				{
				FormBannerComponent aBanner = FormComponents[0] as FormBannerComponent;
				if (aBanner != null)
					{
					if (aBanner.Visible == true)
						{
						y = 0;
						}
					}
				}

			nfloat fInnerY = y;
			for (int i = 0; i < m_vFormComponentLayout.Count; i++)
				{
				IFormComponentLayout aComponent = m_vFormComponentLayout[i];

				if (aComponent.Visible)
					{
					nfloat fHeight = aComponent.GetComponentHeight();

					// The height is read again after the frame is set, because a component may
					// change its height once it knows its width.
					aComponent.SetComponentFrame(new CGRect(0, fInnerY, FormView.Frame.Width, fHeight));

					fHeight = aComponent.GetComponentHeight();

					// A zero-height entry takes no gap after it. MinHeight only moves the next
					// component down; it does not change the frame that was already set.
					if (fHeight == 0)
						{
						continue;
						}

					if (fHeight < aComponent.MinHeight)
						{
						fHeight = aComponent.MinHeight;
						}

					fInnerY += fHeight + PaddingBetweenComponents;
					}
				}

			fInnerY = fInnerY + PaddingBottom;
			FormView.SetFrameSize(new CGSize(FormView.Frame.Width, fInnerY));

			// The tab order is rebuilt on each layout, since components may have changed
			// visibility or key views.
			_SetNextKeyViews();

			m_aScrollView.SetNeedsDisplayInRect(m_aScrollView.VisibleRect());

			// The window is resized only when the form height really changed, so repeated layouts
			// at the same size leave the window alone.
			if (fOldHeight != FormView.Frame.Height)
				{
				ResizeWindow();
				}
			}

		public void ResizeWindow(bool fLaunch = false)
			{
			if (m_fDenyResizeWindow)
				{
				return;
				}

			if (FullView.Window != null)
				{
				// ShinyToolbar.DEFAULTHEIGHT is always added, and the toolbar's own height is
				// added as well when it is shown.
				nfloat fToolbarHeight = ShinyToolbar.DEFAULTHEIGHT;

				if (FormPanelToolBar.Hidden == false)
					{
					fToolbarHeight += FormPanelToolBar.Frame.Height;
					}

				_ResizeWindow(FormView.Frame.Height + fToolbarHeight, FormView.Window, fLaunch);
				}
			}

		/// <summary>
		/// Links the key views in FormComponents order, skipping components that have none. The
		/// last one is not linked back to the first. Nothing happens until the view is in a window.
		/// </summary>
		private void _SetNextKeyViews()
			{
			if (FormView.Window == null)
				{
				return;
				}

			FormComponentImpl aLast = null;
			for (int i = 0; i < FormComponents.Length; i++)
				{
				FormComponentImpl aComponent = (FormComponentImpl)FormComponents[i];

				aComponent.InitKeyView();

				if (aComponent.GetKeyView() != null)
					{
					if (aLast != null)
						{
						aLast.SetNextKeyView(aComponent.GetKeyView());
						}

					aLast = aComponent;
					}
				}
			}

		/// <summary>
		/// Example at scale 1 with the default label width: a labelled control starts at 24 + 8 +
		/// 200 = 232, and a control without a label starts at 24.
		/// </summary>
		public float GetControlXPosition(bool fHasLabel)
			{
			if (fHasLabel == false)
				{
				return (PaddingLeft);
				}
			else
				{
				return PaddingLeft + PaddingBetweenComponents + (float)m_nLabelWidth;
				}
			}

		public nfloat GetContentWidth()
			{
			// The usable width between the left and right padding, for example 300 − 24 − 16 =
			// 260.
			return FormView.Frame.Width - PaddingLeft - PaddingRight;
			}

		public List<FormStyle> FormStyles
			{
			get { return m_vFormStyles; }
			}

		public FormCheckBoxGroupLayoutManager CheckBoxGroupManager
			{
			get
				{
				return (m_aCurrentFormCheckBoxGroupLayoutManager);
				}
			set
				{
				m_aCurrentFormCheckBoxGroupLayoutManager = value;
				}
			}
		public bool WasDestroyed => m_fWasDestroyed;

		public bool DenyResizeWindow
			{
			get
				{
				return (m_fDenyResizeWindow);
				}
			set
				{
				m_fDenyResizeWindow = value;
				}
			}

		/// <summary>
		/// Returns the first style whose tag matches with case-sensitive Equals, or null when the
		/// tag is null or no style matches.
		/// </summary>
		public FormStyle FindStyleByTag(string sStyleTag)
			{
			if (sStyleTag == null)
				{
				return null;
				}

			foreach (FormStyle aStyle in m_vFormStyles)
				{
				if (sStyleTag.Equals(aStyle.StyleTag))
					{
					return aStyle;
					}
				}

			return null;
			}

		/// <summary>
		/// Only the point size is taken from the theme font. The returned font is always a system
		/// font at Bold or Regular weight. Any size other than Small or Large uses the Regular
		/// theme size.
		/// </summary>
		public static NSFont GetFontSize(FormTextSize nTextSize, FormTextWeight nWeight)
			{
			NSFont aFont;

			switch (nTextSize)
				{
				case FormTextSize.Small:
					aFont = AppTheme.Singleton.GetFont(AppThemeFonts.Small);
					break;
				case FormTextSize.Large:
					aFont = AppTheme.Singleton.GetFont(AppThemeFonts.Large);
					break;
				default:
					aFont = AppTheme.Singleton.GetFont(AppThemeFonts.Regular);
					break;
				}

			if (nWeight == FormTextWeight.Bold)
				{
				aFont = NSFont.SystemFontOfSize(aFont.PointSize, NSFontWeight.Bold);
				}
			else
				{
				aFont = NSFont.SystemFontOfSize(aFont.PointSize, NSFontWeight.Regular);
				}
			return aFont;
			}



		/// <summary>
		/// The group's collection view is added to the layout list at the current position, so the
		/// check boxes added before EndCheckBoxGroup are stacked inside it by Layout.
		/// </summary>
		protected override void BeginCheckBoxGroup()
			{
			m_aCurrentFormCheckBoxGroupLayoutManager = new FormCheckBoxGroupLayoutManager(this);

			this.FormView.AddSubview(m_aCurrentFormCheckBoxGroupLayoutManager.CollectionView);

			AddFormComponentLayout(m_aCurrentFormCheckBoxGroupLayoutManager);

			base.BeginCheckBoxGroup();
			}

		protected override void EndCheckBoxGroup()
			{
			m_aCurrentFormCheckBoxGroupLayoutManager = null;

			base.EndCheckBoxGroup();
			}

		protected override FormToolbarComponent AddToolbarComponent(FormButtonKind nKind)
			{
			// Uses the factory passed to Create, so this is only valid after Create has run.
			FormToolbarComponent aComponent = m_aToolbarFactory.AddToolbarComponent(this, nKind);

			AddToolbarComponent(aComponent);

			return aComponent;
			}


		public override void PrintReport(Galvira.Printing.ReportDocument aReport, Printing.ReportPageFormat aPageFormat)
			{
			FormHostHelper.PrintReport(this, aReport, aPageFormat);
			}

		public override void SelectFile(string sFilePath, string sCaption, string sFileTypeName, string[] vsAllowedFileTypes, string[] vsExcludeFileTypes, Action<string> fnFileSelected, Action fnCancel)
			{
			FormHostHelper.SelectFile(sFilePath, sCaption, sFileTypeName, vsAllowedFileTypes, vsExcludeFileTypes, fnFileSelected, fnCancel);
			}

		public override void InvokeUI(Action fnAction)
			{
			FormHostHelper.InvokeUI(fnAction);
			}

		public override void ShowPrompt(string sCaption, string sDescription)
			{
			// The sheet field is passed by reference so the helper can keep the sheet it shows and
			// HidePrompt can close it later.
			FormHostHelper.ShowPrompt(FormView.Window, ref m_aPromtSheet, sCaption, sDescription);
			}

		public override void ShowPrompt(string sCaption, string sDescription, string sCancel, Action aOnCancel)
			{
			FormHostHelper.ShowPrompt(FormView.Window, ref m_aPromtSheet, sCaption, sDescription, sCancel, aOnCancel);
			}


		public override void HidePrompt()
			{
			FormHostHelper.HidePrompt(ref m_aPromtSheet);
			}

		public override void ShowAlert(string sTitle, string sMessage, Action aCallBackCompletion = null)
			{
			FormHostHelper.ShowAlert(FormView.Window, sTitle, sMessage, aCallBackCompletion);
			}

		public override void ShowInfo(string sTitle, string sMessage, Action aCallBackCompletion = null)
			{
			FormHostHelper.ShowInfo(FormView.Window, sTitle, sMessage, aCallBackCompletion);
			}

		public override void ShowPDF(string sFileName)
			{
			FormHostHelper.ShowPDF(sFileName, this.FormView.Window);
			}

		public override void SaveFileAs(object aObjectToSave, string sCaption, string sFileTypeName, string sDefaultFileName, string sDefaultFileExtension, string sDefaultDestinationDirectory, Action<Stream, object, string> fnSaveFileToStream, Action fnCancel)
			{
			FormHostHelper.SaveFileAs(aObjectToSave, sCaption, sFileTypeName, sDefaultFileName, sDefaultFileExtension, sDefaultDestinationDirectory, fnSaveFileToStream, fnCancel);
			}

		public bool ShareFile(string sFilePath)
			{
			return FormHostHelper.ShareFile(sFilePath);
			}

		/// <summary>
		/// Pops a menu anchored at the centre of the component's accessory button, or at its
		/// control when there is none. Each item reports its index through fnSelectionCallback.
		/// </summary>
		public override void ShowSelection(string sTitle, IFormSelectorItem[] vItems, FormComponent aSender, Action<int> fnSelectionCallback)
			{
			FormComponentImpl aImpl = aSender as FormComponentImpl;
			NSView aView = aImpl.GetAccessoryButton() ?? aImpl.GetControl();

			NSMenu aMenu = new NSMenu(sTitle ?? string.Empty);

			for (int i = 0; i < vItems.Length; i++)
				{
				// A copy is taken for each item so that each lambda captures its own index; the
				// for-loop variable is a single variable shared by all iterations.
				int nSelection = i;

				var aItem = vItems[i];
				NSMenuItem aMenuItem = new NSMenuItem(aItem.PrimaryText, (x, y) =>
				{
					fnSelectionCallback(nSelection);
				});

				var aIcon = GetImage(aItem.IconName);

				MenuItemView aView2 = new MenuItemView(aMenuItem, aItem.PrimaryText, aItem.SecondaryText, aIcon);
				aMenuItem.View = aView2;
				// Each row's custom view is 200 points wide and uses the view's preferred height.
				aView2.Frame = new CGRect(0, 0, 200, aView2.PerferredHeight);

				aMenu.AddItem(aMenuItem);
				}

			aMenu.PopUpMenu(null, new CGPoint(aView.Frame.Width / 2, aView.Frame.Height / 2), aView);
			}




		public override void ShowConfirm(string sTitle, string sMessage, Action aConfirmedCallBack, Action aCancelledCallBack = null)
			{
			FormHostHelper.ShowConfirm(FormView.Window, sTitle, sMessage, aConfirmedCallBack, aCancelledCallBack);
			}

		public override void ShowForm(FormPanel aPanel, object aObject, FormMode nMode)
			{
			FormHostHelper.ShowForm(aPanel, aObject, nMode);
			}

		public override void ShowForm(FormPanel aFormPanel, object[] vFormObjects, int nStartIndex, FormMode nFormMode)
			{
			FormHostHelper.ShowForm(aFormPanel, vFormObjects, nStartIndex, nFormMode);
			}

		public override void ShowSettings(FormPanel[] vPanels, string sCaption, object aSettingsObject, FormMode nFormMode)
			{
			FormHostHelper.ShowSettings(vPanels, sCaption, aSettingsObject, nFormMode);
			}

		public override void ShowWizard(FormWizard aWizard)
			{
			FormHostHelper.ShowWizard(aWizard);
			}

		public virtual bool OnCanPrint(object aFormObject)
			{
			return false;
			}

		public virtual void OnPrint(object aFormObject)
			{
			}


		/// <summary>
		/// Four status names map to fixed icons. Any other name is looked up in the icon
		/// collection, tinted with the primary text colour, and falls back to Image.LoadImage. A
		/// blank name gives null.
		/// </summary>
		public virtual NSImage GetImage(string sName)
			{
			if (string.IsNullOrWhiteSpace(sName))
				{
				return null;
				}

			if (sName == "status_fail")
				{
				return FormsImages.StatusFailIcon;
				}

			if (sName == "status_info")
				{
				return FormsImages.StatusInfoIcon;
				}

			if (sName == "status_success")
				{
				return FormsImages.StatusSuccessIcon;
				}
			if (sName == "status_warn")
				{
				return (FormsImages.StatusWarnIcon);
				}

			NSImage aImage = FormIconsSourceCollection.Singleton.GetImage(sName, AppTheme.Singleton.ShinyColorTextPrimary);

			if (aImage != null)
				{
				return aImage;
				}

			return Image.LoadImage(sName);
			}
		}
	}
