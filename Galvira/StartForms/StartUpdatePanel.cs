/*
 * Shows and edits the app's update settings and the result of the last update check. The
 * constructor takes the shared App and its AppUpdate, plus an IStartUpdate that performs the
 * actual update, and reads the optional release notes link from the manifest. OnFormFillIn copies
 * the automatic-check and beta flags into checkboxes, and their change handlers write them back.
 * _UpdateControls rebuilds the version texts and the update button from the AppUpdate state. The
 * check-now button downloads fresh update data asynchronously and refreshes the panel when the
 * result arrives.
 */
using System;
using Galvira.AppBase;
using Galvira.Forms;

namespace Galvira.StartForms
{
    public class StartUpdatePanel : FormPanelImpl
    {
        private App m_aApp;
        private AppUpdate m_aUpdate;
        private IStartUpdate m_aUpdater;
        private String m_sReleaseNotesURL;
        private FormCheckBoxComponent m_aUpdateCheckBox;
        private FormCheckBoxComponent m_aBetaCheckBox;
        private FormButtonComponent m_aCheckNowButton;
        private FormComponent m_aCurrentVersionInfo;
        private FormComponent m_aVersionHeader;
        private FormComponent m_aVersionBodyText;
        private FormComponent m_aUpdateInfoText;
        private FormButtonComponent m_aUpdateNowButton;
        private FormButtonComponent m_aUpdateReleaseNotesButton;

        public StartUpdatePanel(IStartUpdate aUpdater)
        {
            m_aApp = App.Singleton;
            m_aUpdate = m_aApp.Update;
            m_aUpdater = aUpdater;
            m_sReleaseNotesURL = m_aApp.Manifest.GetAppParameter("AppReleaseNotesLink");
        }

        protected override void OnFormCreate()
        {
            FormTitle = m_aApp.Manifest.AppFullName;

            AddHeader(Txt.Get("StartUpdatePanel_Header"));
            AddSmallText(Txt.Get("StartUpdatePanel_Info"));

            m_aUpdateCheckBox = AddCheckBoxComponent(String.Empty, Txt.Get("StartUpdatePanel_UpdateCheckBox"));
            m_aUpdateCheckBox.CheckedChanged += UpdateCheckBox_CheckedChanged;

            // The beta option is offered only when the manifest publisher equals this fixed name.
            // Otherwise m_aBetaCheckBox stays null and OnFormFillIn skips it.
            if (m_aApp.Manifest.AppPublisher == "Galvira")
            {
                m_aBetaCheckBox = AddCheckBoxComponent(String.Empty, Txt.Get("StartUpdatePanel_BetaCheckBox"));
                m_aBetaCheckBox.CheckedChanged += BetaCheckBox_CheckedChanged;
            }

            m_aCheckNowButton = AddButtonComponent(String.Empty, Txt.Get("StartUpdatePanel_CheckNowButton"));
            m_aCheckNowButton.Click += CheckNowButton_Click;

            m_aCurrentVersionInfo = AddSmallText(String.Empty);

            m_aVersionHeader = AddHeader(String.Empty);

            m_aVersionBodyText = AddSmallText(String.Empty);

            m_aUpdateInfoText = AddStaticComponent(null, String.Empty);
            
            m_aUpdateNowButton = AddButtonComponent(String.Empty, Txt.Get("StartUpdatePanel_UpdateNowButton"));
            m_aUpdateNowButton.Click += UpdateNowButton_Click;

            // Without a release notes link the button is not created, so its click handler can
            // never run.
            if (!String.IsNullOrEmpty(m_sReleaseNotesURL))
            {
                m_aUpdateReleaseNotesButton = AddButtonComponent(String.Empty, Txt.Get("StartUpdatePanel_UpdateReleaseNotesButton"));
                m_aUpdateReleaseNotesButton.Click += UpdateReleaseNotesButton_Click;
            }
        }

        protected override void OnFormFillIn(object aObject)
        {
            // Both checkboxes show the inverse of the stored flags: checked means checking is
            // enabled and beta updates are not ignored.
            m_aUpdateCheckBox.Checked = !m_aUpdate.UpdateDisableCheck;

            if (m_aBetaCheckBox != null)
            {
                m_aBetaCheckBox.Checked = !m_aUpdate.IgnoreBeta;
            }

            _UpdateControls();
        }

        private void UpdateCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // Setting Checked during fill-in raises this handler; the FormFillingIn guard keeps
            // those programmatic changes from being written back.
            if (!FormFillingIn)
            {
                m_aUpdate.UpdateDisableCheck = !m_aUpdateCheckBox.Checked;
            }
        }

        private void BetaCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (!FormFillingIn)
            {
                m_aUpdate.IgnoreBeta = !m_aBetaCheckBox.Checked;
                // The beta handler also refreshes the controls, while the update checkbox handler
                // does not.
                _UpdateControls();
            }
        }

        private void CheckNowButton_Click(object sender, EventArgs e)
        {
            m_aUpdate.DownloadUpdateXmlAsync((AppUpdate.DownloadUpdateResult nResult) =>
            {
                // The callback refreshes the controls for any result. Only a Failed result shows
                // an alert; every other result shows the same message as the body text.
                _UpdateControls();

                if (nResult != AppUpdate.DownloadUpdateResult.Failed)
                {
                    ShowInfo(null, _GetUpdateInfoMessage());
                }
                else
                {
                    ShowAlert(null, Txt.Get("StartUpdatePanel_CheckNowFailed"));
                }
            });
        }

        private void UpdateNowButton_Click(object sender, EventArgs e)
        {
            // The form is cancelled before handing over to the updater. The updater receives the
            // beta setup URL when a beta is available and the regular one otherwise.
            FormCancel();
            m_aUpdater.UpdateNow(m_aUpdate.BetaUpdateAvailable ? m_aUpdate.BetaUpdateSetupUrl : m_aUpdate.UpdateSetupUrl);
        }

        private void UpdateReleaseNotesButton_Click(object sender, EventArgs e)
        {
            m_aApp.LaunchWebPage(m_sReleaseNotesURL);
        }

        private void _UpdateControls()
        {
            // The status line shows the current build and the date and time of the last check,
            // both in short format.
            m_aCurrentVersionInfo.Label = Txt.Format("StartUpdatePanel_VersionCurrent", m_aApp.AppBuild, m_aUpdate.UpdateLastCheck.ToShortDateString(), m_aUpdate.UpdateLastCheck.ToShortTimeString());
            m_aVersionBodyText.Label = _GetUpdateInfoMessage();

            // A beta update takes precedence over a regular one: if both are available, the
            // header, info text and button follow the beta values, the same order
            // _GetUpdateInfoMessage uses.
            if (m_aUpdate.BetaUpdateAvailable)
            {
                m_aVersionHeader.Label = Txt.Format("StartUpdatePanel_BetaHeader", m_aUpdate.BetaUpdateVersion);
                m_aUpdateInfoText.Text = m_aUpdate.BetaUpdateInfo;
                m_aUpdateInfoText.Visible = !String.IsNullOrEmpty(m_aUpdate.BetaUpdateInfo);
                // The button is enabled only when the chosen update has a setup URL, and the info
                // text is hidden when it is empty.
                m_aUpdateNowButton.Enabled = !String.IsNullOrEmpty(m_aUpdate.BetaUpdateSetupUrl);
            }
            else if (m_aUpdate.UpdateAvailable)
            {    
                m_aVersionHeader.Label = Txt.Format("StartUpdatePanel_VersionHeader", m_aUpdate.UpdateVersion);
                m_aUpdateInfoText.Text = m_aUpdate.UpdateInfo;
                m_aUpdateInfoText.Visible = !String.IsNullOrEmpty(m_aUpdate.UpdateInfo);
                m_aUpdateNowButton.Enabled = !String.IsNullOrEmpty(m_aUpdate.UpdateSetupUrl);
            }
            else
            {            
                // With no update, the header shows the running build, the info text is hidden and
                // the update button is disabled.
                m_aVersionHeader.Label = Txt.Format("StartUpdatePanel_VersionHeader", m_aApp.AppBuild);
                m_aUpdateInfoText.Visible = false;
                m_aUpdateNowButton.Enabled = false;
            }
        }

        private String _GetUpdateInfoMessage()
        {
            if (m_aUpdate.BetaUpdateAvailable)
            {
                return Txt.Format("StartUpdatePanel_BetaBodyText", m_aUpdate.BetaUpdateVersion);
            }

            if (m_aUpdate.UpdateAvailable)
            {
                return Txt.Format("StartUpdatePanel_VersionBodyText", m_aUpdate.UpdateVersion);
            }
            else
            {
                return Txt.Format("StartUpdatePanel_NoUpdateBodyText", m_aApp.AppBuild);
            }
        }
    }
}
