using System;
using Galvira.AppBase;
using Galvira.Forms;

namespace Galvira.StartForms
{
    public class StartAboutPanel : FormPanelImpl
    {   
        private FormActionButtonComponent m_aAppHeading;
        private FormComponent m_aAppAbout;
        private FormTextComponent m_aAppExtraInfo;
        /// <summary>
        /// Counts heading clicks while developer mode is off; nothing in this class resets it.
        /// </summary>
        private int m_nClickCount;

        protected override void OnFormCreate()
        {
            m_aAppHeading = AddActionButtonComponent();
            m_aAppHeading.Style = FormMessageStyle.Branding;
            m_aAppHeading.Click += AppHeading_Click;

            m_aAppAbout = AddSmallText(String.Empty);

            AddDivider();
            
            m_aAppExtraInfo = AddTextComponent(null);
            m_aAppExtraInfo.Enabled = false;
        }

        protected override void OnFormFillIn(object aObject)
        {
            App aApp = (App)aObject;

            FormTitle = aApp.Manifest.AppFullName;
            m_aAppHeading.PrimaryText = aApp.Manifest.AppFullName + " " + aApp.AppBuild;
            m_aAppHeading.SecondaryText = aApp.Manifest.AppCopyright;
            m_aAppAbout.Label = aApp.Manifest.AppAbout;

            String sPlatform = aApp.PlatformName + " " + aApp.PlatformVersion;

            // The three paths are added only when the app is not sandboxed, each on its own line
            // after a localized label.
            if (!aApp.AppSandboxed)
            {
                sPlatform += Environment.NewLine + Txt.Get("StartAboutPanel_MyDocumentsPath") + " " + aApp.MyDocumentsPath;
                sPlatform += Environment.NewLine + Txt.Get("StartAboutPanel_AppDataPath") + " " + aApp.AppDataPath;
                sPlatform += Environment.NewLine + Txt.Get("StartAboutPanel_AppPath") + " " + aApp.AppPath;
            }

            m_aAppExtraInfo.Text = sPlatform;
        }

        private void AppHeading_Click(object sender, EventArgs e)
        {
            if (((App)FormObject).Settings.Developer == true)
            {
                ShowInfo(FormTitle, Txt.Get("StartAboutPanel_DevModeAlreadyActivated"));
            }
            else if (++m_nClickCount > 5)
            {
                App.Singleton.Settings.Developer = true;
                ShowInfo(FormTitle, Txt.Get("StartAboutPanel_DevModeActivated"));
            }            
        }
    }
}
