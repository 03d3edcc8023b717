/*
 * Lets the user enter a license owner and key, checks them live against the license policy, and
 * shows the product name and a status line, and turns the buy and online-refresh buttons on or
 * off. OnFormFillIn loads the stored owner and key, rebuilds the status and starts a background
 * download of online license information. OnFormReadOut writes the fields back to the shared
 * AppLicense and then runs the OK callback. A key edited by the user sets m_fNeedsOnlineCheck,
 * which blocks acceptance until a download finishes. OnFormDestroy unhooks the handlers and nulls
 * the fields, and a pending download then sees the null license and returns.
 */
using System;

using Galvira.AppBase;
using Galvira.SubFileSystem;
using Galvira.Forms;

namespace Galvira.StartForms
{
	/// <summary>
	/// Start License panel.
	/// </summary>
	public class StartLicensePanel : FormPanelImpl
	{
		AppLicense m_aAppLicense;
		IAppLicenseShop m_aShop;
		Action m_fnOnOK;
		Action m_fnPayment;
		/// <summary>
		/// Set only by a user edit of the key outside fill-in, and cleared only when a background
		/// download completes; while it is set and the key box is not empty, OnFormAcceptable
		/// returns false.
		/// </summary>
		bool m_fNeedsOnlineCheck;

		FormBannerComponent m_aBanner;
		FormTextComponent m_aLicenseUserTextBox;
		FormTextComponent m_aLicenseKeyTextBox;
		FormStaticComponent m_aLicenseProductComponent;
		FormStaticComponent m_aStatusComponent;
		FormButtonComponent m_aBuyButton;
		FormButtonComponent m_aRefreshOnlineLicenseButton;

		//
		// Construction and destruction
		//

		/// <summary>
		/// Initializes a new instance of the <see cref="Galvira.StartForms.StartLicensePanel"/> class.
		/// </summary>
		/// <param name="fnOnOK">fnOnOK to invoke when everything checks out OK.</param>
		/// <param name="fnPayment">fnPayment to invoke when we need payment.</param>
		public StartLicensePanel(Action fnOnOK, Action fnPayment = null)
		{
			m_aAppLicense = App.Singleton.License;
			// The shop can be null; OnFormCreate then adds no buy button, and BuyButton_Click
			// guards its call with ?.
			m_aShop = App.Singleton.CreateShop(m_aAppLicense.Policy.AppShopClassName);
			m_fnOnOK = fnOnOK;
			m_fnPayment = fnPayment;
		}

		protected override void OnFormCreate()
		{
			AppManifest aManifest = App.Singleton.Manifest;

			// The banner is shown only when there is body text; a null heading falls back to the
			// localized default title.
			if (!String.IsNullOrEmpty(aManifest.AppLicenseBodyText))
			{
				m_aBanner = this.AddBannerComponent();
				m_aBanner.IconName = "ToolShop";
				m_aBanner.IconColorName = "ShinyColorIconInfo";
				m_aBanner.Title = aManifest.AppLicenseHeadingText ?? Txt.Get("StartLicensePanel_Title");
				m_aBanner.Text = aManifest.AppLicenseBodyText;
			}

			AppLicensePolicy aPolicy = m_aAppLicense.Policy; 
			this.AddHeader(aPolicy.Title);
			this.AddSmallText(aPolicy.Description);

			m_aLicenseUserTextBox = this.AddTextComponent(Txt.Get("StartLicensePanel_Username"));
			m_aLicenseUserTextBox.TextChanged += LicenseUserComponent_TextChanged;

			m_aLicenseKeyTextBox = this.AddTextComponent(Txt.Get("StartLicensePanel_LicenseKey"));
			m_aLicenseKeyTextBox.LostFocus += LicenseKeyComponent_LostFocus;
			m_aLicenseKeyTextBox.TextChanged += LicenseKeyComponent_TextChanged;

			// The product and status lines start empty and are filled by _UpdateLicenseStatus.
			m_aLicenseProductComponent = this.AddStaticComponent(String.Empty, String.Empty);

			m_aStatusComponent = this.AddStaticComponent(String.Empty, String.Empty);

			// The buy button needs a shop and a non-sandboxed app; it starts disabled until
			// _UpdateLicenseStatus decides.
			if ((m_aShop != null) && !App.Singleton.AppSandboxed)
			{
				m_aBuyButton = this.AddButtonComponent(String.Empty, String.Empty);
				m_aBuyButton.Enabled = false;
				m_aBuyButton.Click += BuyButton_Click;
			}

			if (m_aAppLicense.OnlineLicenseService != null)
			{
				this.AddDivider();
				m_aRefreshOnlineLicenseButton = this.AddButtonComponent(String.Empty, Txt.Get("StartLicensePanel_Test"));
				m_aRefreshOnlineLicenseButton.Enabled = false;
				m_aRefreshOnlineLicenseButton.Click += RefreshOnlineLicense_Click;
			}
		}

		protected override void OnFormFillIn(Object aObject)
		{
			m_aLicenseUserTextBox.Text = m_aAppLicense.LicenseOwner;
			m_aLicenseKeyTextBox.Text = m_aAppLicense.Policy.FormatLicenseKey(m_aAppLicense.LicenseKey);

			// The status is read from the text boxes, so it must run after they are filled; the
			// refresh that follows does nothing unless the stored key checked out as Success.
			_UpdateLicenseStatus();

			_RefreshOnlineLicenseAsync();
		}

		protected override void OnFormReadOut(Object aObject)
		{
			m_aAppLicense.LicenseOwner = m_aLicenseUserTextBox.Text;
			// The key is stored in the policy's format, so _IsModified compares like with like;
			// the OK callback runs after the license is updated.
			m_aAppLicense.LicenseKey = m_aAppLicense.Policy.FormatLicenseKey(m_aLicenseKeyTextBox.Text);

			if (m_fnOnOK != null)
			{
				m_fnOnOK();
			}
		}

		protected override void OnFormDestroy()
		{
			// Nulling the license makes any pending OnDownloadCompleted return without touching
			// the form.
			m_aAppLicense = null;
			m_aShop = null;
			m_fnOnOK = null;
			m_fnPayment = null;

			if (m_aLicenseUserTextBox != null)
			{
				m_aLicenseUserTextBox.TextChanged -= LicenseUserComponent_TextChanged;
				m_aLicenseUserTextBox = null;
			}

			if (m_aLicenseKeyTextBox != null)
			{
				m_aLicenseKeyTextBox.LostFocus -= LicenseKeyComponent_LostFocus;
				m_aLicenseKeyTextBox.TextChanged -= LicenseKeyComponent_TextChanged;
				m_aLicenseKeyTextBox = null;
			}

			m_aLicenseProductComponent = null;
			m_aStatusComponent = null;

			if (m_aBuyButton != null)
			{
				m_aBuyButton.Click -= BuyButton_Click;
				m_aBuyButton = null;
			}

			if (m_aRefreshOnlineLicenseButton != null)
			{
				m_aRefreshOnlineLicenseButton.Click -= RefreshOnlineLicense_Click;
				m_aRefreshOnlineLicenseButton = null;
			}

			base.OnFormDestroy();
		}

		protected override bool OnFormAcceptable()
		{
			// Accepts an empty key, or a key with no online check pending.
			return m_aLicenseKeyTextBox.IsEmpty || !m_fNeedsOnlineCheck;
		}

		void LicenseUserComponent_TextChanged(object sender, EventArgs e)
		{
			// Filling in sets the text in code, and OnFormFillIn updates the status itself
			// afterwards.
			if (!this.FormFillingIn)
			{
				_UpdateLicenseStatus();
			}
		}

		void LicenseKeyComponent_TextChanged(object sender, EventArgs e)
		{
			if (!this.FormFillingIn)
			{
				_UpdateLicenseStatus();
				m_fNeedsOnlineCheck = true;
			}
		}

		void LicenseKeyComponent_LostFocus(object sender, EventArgs e)
		{
			m_aLicenseKeyTextBox.Text = m_aAppLicense.Policy.FormatLicenseKey(m_aLicenseKeyTextBox.Text);
		}

		void BuyButton_Click(object sender, EventArgs e)
		{
			// Payment goes through the callback only when the online info says payment is
			// required; the callback is copied first so it is still called after FormCancel,
			// whatever happens to the field.
			AppLicenseInformation aInfo = m_aAppLicense.GetOnlineLicenseInformation();

			if ((aInfo != null) && (m_fnPayment != null) && aInfo.PaymentRequired)
			{
				Action fnPayment = m_fnPayment;
				this.FormCancel();
				fnPayment();
			}
			else
			{
				m_aShop?.StartPurchase(m_aAppLicense.Policy);
			}
		}

		void RefreshOnlineLicense_Click(object sender, EventArgs e)
		{
			// Save-and-test: a key that differs from the stored one is written out first, which
			// also runs the OK callback, so the download checks the typed key.
			if (_IsModified)
			{
				this.FormReadOut(false);
			}

			_RefreshOnlineLicenseAsync();
		}

		/// <summary>
		/// True when the typed key and the stored key differ after both are put through the
		/// policy's formatting.
		/// </summary>
		bool _IsModified
		{
			get
			{
				String sLicKeyText = m_aAppLicense.Policy.FormatLicenseKey(m_aLicenseKeyTextBox.Text);
				String sLicKeyStored = m_aAppLicense.Policy.FormatLicenseKey(m_aAppLicense.LicenseKey);

				return (sLicKeyText != sLicKeyStored);
			}
		}

		/// <summary>
		/// Sets a refreshing status, then on a pool thread waits 200 ms and downloads; it returns
		/// on the captured context with a blocking Send, or runs inline when there is no context or
		/// it is already current.
		/// </summary>
		void _RefreshOnlineLicenseAsync()
		{
			// This tests the stored license's check result, not the text boxes.
			if (m_aAppLicense.LicenseKeyCheckResult != AppLicenseKeyCheckResult.Success)
			{
				return; // Don't waste time looking outside for a bad password.
			}

			if (m_aAppLicense.OnlineLicenseService == null)
			{
				return; // No need.
			}

			_SetStatus(Txt.Get("StartLicensePanel_Refreshing"), null);

			// Captured on the calling thread; the pool thread's Current differs from it, which is
			// what selects Send.
			var aContext = System.Threading.SynchronizationContext.Current;

			System.Threading.ThreadPool.QueueUserWorkItem((e) =>
			{
				System.Threading.Thread.Sleep(200);
				bool fSuccess = m_aAppLicense.DownloadLicenseInformation();

				if ((aContext != null) && (aContext != System.Threading.SynchronizationContext.Current))
				{
					aContext.Send((s) => OnDownloadCompleted(), null);
				}
				else
				{
					OnDownloadCompleted();
				}

				void OnDownloadCompleted()
				{
					if (m_aAppLicense == null)
					{
						return;
					}

					// The flag is cleared even when the download failed; revalidating lets
					// OnFormAcceptable pass again.
					if (this.m_fNeedsOnlineCheck)
					{
						this.m_fNeedsOnlineCheck = false;
						this.FormRevalidateComponents();
					}

					// Rebuilds the status from the text boxes, which replaces the refreshing text.
					_UpdateLicenseStatus();

					if (!fSuccess)
					{
						this.ShowAlert(null, Txt.Get("StartLicensePanel_DownloadLicenseInfoFailed"), null);
					}
				}
			});
		}

		void _UpdateLicenseStatus()
		{
			String sLicenseOwnerName = m_aLicenseUserTextBox.Text;
			String sLicenseOwnerKey = m_aLicenseKeyTextBox.Text;

			// The product is looked up from the raw key text; no match leaves the product line
			// null.
			AppLicenseProduct aProduct = AppLicenseProductList.Singleton.FindProduct(sLicenseOwnerKey);
			m_aLicenseProductComponent.Text = aProduct?.Name;

			AppLicenseInformation aLicInfo;
			AppLicenseStatus eStatus = _UpdateOwnerLicenseStatus(sLicenseOwnerName, sLicenseOwnerKey, out aLicInfo);

			if (m_aBuyButton != null)
			{
				// Expired enables buying only with online info showing under 30 remaining days,
				// and TrialExpired only when a payment callback exists; any other status enables
				// it.
				switch (eStatus)
				{
				case AppLicenseStatus.Expired:
					m_aBuyButton.Enabled = (aLicInfo != null) && (aLicInfo.RemainDays < 30);
					break;

				case AppLicenseStatus.TrialExpired:
					m_aBuyButton.Enabled = (m_fnPayment != null);
					break;

				default:
					m_aBuyButton.Enabled = true;
					break;
				}

				// The caption comes from the license, then the manifest, then the shop's own link
				// text, taking the first non-null value.
				m_aBuyButton.Caption = m_aAppLicense.GetShopButtonText(m_fnPayment != null) ?? App.Singleton.Manifest.AppShopLinkButton ?? m_aShop.ShopLinkText;
			}

			if (m_aRefreshOnlineLicenseButton != null)
			{
				bool fModified = _IsModified;

				// Refresh is enabled for any non-empty key; its caption changes to save-and-test
				// while the key differs from the stored one.
				bool fCanRefresh = !String.IsNullOrEmpty(sLicenseOwnerKey);
				m_aRefreshOnlineLicenseButton.Enabled = fCanRefresh;

				m_aRefreshOnlineLicenseButton.Caption = fModified ? Txt.Get("StartLicensePanel_SaveAndTest") : Txt.Get("StartLicensePanel_Test");
			}
		}

		void _SetStatus(String sStatusText, String sIcon)
		{
			m_aStatusComponent.Text = sStatusText;
			m_aStatusComponent.IconName = sIcon;
		}

		/// <summary>
		/// Sets the status line and returns the license status. The result stays None, and aLicInfo
		/// null, unless the key check succeeds; on success the notification may adjust the status
		/// it returns.
		/// </summary>
		AppLicenseStatus _UpdateOwnerLicenseStatus(String sLicenseOwnerName, String sLicenseOwnerKey, out AppLicenseInformation aLicInfo)
		{
			String sStatusIcon;
			String sStatusText;

			AppLicenseStatus eLicenseStatus = AppLicenseStatus.None;
			aLicInfo = null;

			// When both fields are empty, the policy check is skipped and an info status is shown.
			if (String.IsNullOrEmpty(sLicenseOwnerName) && String.IsNullOrEmpty(sLicenseOwnerKey))
			{
				sStatusIcon = "status_info";
				sStatusText = Txt.Get("StartLicensePanel_NoLicenseInfo");
			}
			else
			{
				AppLicenseKeyCheckResult eCheckResult = m_aAppLicense.Policy.CheckLicenseKey(sLicenseOwnerName, sLicenseOwnerKey, out var eProductType);

				switch (eCheckResult)
				{
				case AppLicenseKeyCheckResult.Success:
					eLicenseStatus = m_aAppLicense.GetLicenseStatus(sLicenseOwnerName, sLicenseOwnerKey);
					aLicInfo = m_aAppLicense.GetOnlineLicenseInformation(sLicenseOwnerKey);
					var aNotification = new AppLicenseNotification(eLicenseStatus, aLicInfo);
					eLicenseStatus = aNotification.LicenseStatus;
					sStatusIcon = aNotification.StatusIconName;
					sStatusText = aNotification.StatusText;
					break;

				case AppLicenseKeyCheckResult.KeyTooShort:
					sStatusIcon = "status_fail";
					sStatusText = Txt.Get("StartLicensePanel_LicenseKeyTooShort");
					break;

				case AppLicenseKeyCheckResult.KeyTooLong:
					sStatusIcon = "status_fail";
					sStatusText = Txt.Get("StartLicensePanel_LicenseKeyTooLong");
					break;

				case AppLicenseKeyCheckResult.KeyBadChecksum:
					sStatusIcon = "status_fail";
					sStatusText = Txt.Get("StartLicensePanel_LicenseKeyBadCheckSum");
					break;

				case AppLicenseKeyCheckResult.KeyBadSalt:
					sStatusIcon = "status_fail";
					sStatusText = Txt.Get("StartLicensePanel_LicenseKeyWrongSalt");
					break;

				case AppLicenseKeyCheckResult.KeyOwnerMismatch:
					sStatusIcon = "status_fail";
					sStatusText = Txt.Get("StartLicensePanel_LicenseKeyWrongOwner");
					break;

				case AppLicenseKeyCheckResult.NoLicenseKey:
					sStatusIcon = "status_info";
					sStatusText = Txt.Get("StartLicensePanel_LicenseKeyNeeded");
					break;

				case AppLicenseKeyCheckResult.NoLicenseOwner:
					sStatusIcon = "status_info";
					sStatusText = Txt.Get("StartLicensePanel_NoLicensorName");
					break;

				default:
					sStatusIcon = "status_fail";
					sStatusText = Txt.Get("StartLicensePanel_LicenseKeyWrong");
					break;
				}
			}

			_SetStatus(sStatusText, sStatusIcon);

			return eLicenseStatus;
		}
	}
}
