/*
 * Builds the settings dialog for the start pages and defines the panels it contains. StartSettings
 * keeps two boolean flags in the app's settings store under fixed keys. It assembles the panel
 * array, adding each optional panel only when that panel's static IsNeeded check passes, and
 * passes the array to a form host. Every panel derives from FormPanelImpl and follows one pattern:
 * the constructor sets icon and title, OnFormCreate adds components and keeps them in fields,
 * OnFormFillIn copies current app values into those components, and OnFormReadOut writes them
 * back. Fill-in and read-out therefore depend on OnFormCreate having run first. CommandAppFactory
 * fills a command strip, reusing commands already registered in an owner collection and creating
 * and registering the missing ones.
 */
using System;
using System.IO;
using Galvira.AppBase;
using Galvira.Forms;
using Galvira.Cloud;
using Galvira.StartForms;

namespace Galvira.StartForms
{
	// --------------------------------------------------------------------------------
    /// <summary>
    /// Access to settings for start pages.
    /// </summary>
	public static class StartSettings
	{
        // --------------------------------------------------------------------------------
        // Private declarations

        private const string STARTSETTINGS_AUTOUPLOAD          = "StartSettings_AutoUpload";
        /// <summary>
        /// Both keys are looked up in App.Singleton.Settings. Renaming either string means values
        /// saved under the old key are no longer read.
        /// </summary>
        private const string STARTSETTINGS_DEFRAGBEFOREUPLOAD = "StartSettings_DefragBeforeUpload";

        // --------------------------------------------------------------------------------
        // Public properties

        /// <summary>
        /// Upload automatically after changes.
        /// </summary>
        public static bool AutoUpload
        {
            // Reads the store on every access with no cached copy, so a value written through the
            // setter is seen by the next get.
            get { return App.Singleton.Settings.GetBoolValue(STARTSETTINGS_AUTOUPLOAD); }
            set { App.Singleton.Settings.SetBoolValue(STARTSETTINGS_AUTOUPLOAD, value); }
        }

        /// <summary>
        /// Defragment a wallet before uploading it to the cloud on the Mac platform.
        /// </summary>
        public static bool DefragBeforeUpload
        {
            // StartSettingsCloudPanel fills its defrag check box from this property and writes the
            // box state back through the setter.
            get { return App.Singleton.Settings.GetBoolValue(STARTSETTINGS_DEFRAGBEFOREUPLOAD); }
            set { App.Singleton.Settings.SetBoolValue(STARTSETTINGS_DEFRAGBEFOREUPLOAD, value); }
        }

        // --------------------------------------------------------------------------------
        // Public members

        /// <summary>
        /// Show the application settings in the provided form host.
        /// </summary>
        /// <param name="aFormHost"></param>
		public static void ShowSettings(IFormHost aFormHost)
        {
            // A new panel array is built on each call, so every showing of the dialog gets fresh
            // panel instances with freshly created components.
            aFormHost.ShowSettings(GetSettingsPanels(aFormHost), Txt.Get("StartSettings_Caption"), null, FormMode.Settings);
        }

        /// <summary>
        /// Get all settings panels.
        /// </summary>
        /// <param name="aFormHost"></param>
        /// <returns></returns>
		public static FormPanel[] GetSettingsPanels(IFormHost aFormHost)
        {
            // The order of the Add calls is the order of the panels: folder, backup, cloud,
            // security, theme, proxy, language. Only the security panel is added without an
            // IsNeeded check.
            var vFormPanels = new System.Collections.Generic.List<FormPanel>();

            // open storage
            if (StartSettingsFolderPanel.IsNeeded)
                vFormPanels.Add(new StartSettingsFolderPanel());

            // backups
            if (StartSettingsBackupPanel.IsNeeded)
                vFormPanels.Add(new StartSettingsBackupPanel());

            // cloud
            if (StartSettingsCloudPanel.IsNeeded)
                vFormPanels.Add(new StartSettingsCloudPanel());

            // security
            vFormPanels.Add(new StartSettingsSecurityPanel());

            // theme
            if (StartSettingsThemePanel.IsNeeded)
                vFormPanels.Add(new StartSettingsThemePanel());

            // proxy
            if (StartSettingsProxyPanel.IsNeeded)
                vFormPanels.Add(new StartSettingsProxyPanel());

            // language
            if (StartSettingsLanguagePanel.IsNeeded)
                vFormPanels.Add(new StartSettingsLanguagePanel());

            // The array is never empty, because the security panel is always added.
            return vFormPanels.ToArray();
        }
	}

    // --------------------------------------------------------------------------------
    /// <summary>
    /// Form page for folder setting on Mac platform.
    /// </summary>
    public class StartSettingsFolderPanel : FormPanelImpl
    {
        // --------------------------------------------------------------------------------
        // Private declarations

        private FormFolderPickerComponent m_aWalletPathComponent;
        private FormFolderPickerComponent m_aBackupPathComponent;
        /// <summary>
        /// Stays null unless OnFormCreate found a non-null iCloud folder path. In that case no
        /// iCloud button exists on the panel.
        /// </summary>
        private FormButtonComponent m_aUseiCloudDriveButton;

        // --------------------------------------------------------------------------------
        // Public members

        /// <summary>
        /// Return if a Folder panel is needed.
        /// </summary>
        public static bool IsNeeded
        {
            // The folder panel is offered only when the app is not sandboxed.
            get { return !App.Singleton.AppSandboxed; }
        }

        /// <summary>
        /// The constructor without any parameters is for the Form View.
        /// </summary>
        public StartSettingsFolderPanel()
        {
            FormIconName = "PrefsFolder";

            FormTitle = Txt.Get("StartSettingsFolderPanel_FormTitle");
        }

        /// <summary>
        /// A form host requests the creation of new components.
        /// </summary>
        protected override void OnFormCreate()
        {
            AddHeader(Txt.Get("StartSettingsFolderPanel_WalletPathSubHeader"));

            AddSmallText(Txt.Get("StartSettingsFolderPanel_WalletPathBodyText"));

            // The wallet picker is created before the iCloud button because the button's click
            // handler writes into this picker.
            m_aWalletPathComponent = AddFolderPickerComponent();

            // The iCloud button and its hint text are added only if an iCloud path is known when
            // the components are created.
            if (MacGroupContainer.ICloudFolderPath != null)
            {
                AddSmallText(Txt.Get("StartSettingsFolderPanel_UseICloudButton"));

                m_aUseiCloudDriveButton = AddButtonComponent(string.Empty, "iCloud Drive");
                m_aUseiCloudDriveButton.Click += UseiCloudDriveButton_Click;
            }

            AddHeader(Txt.Get("StartSettingsFolderPanel_BackupSubHeader"));

            AddSmallText(Txt.Get("StartSettingsFolderPanel_BackupBodyText"));

            m_aBackupPathComponent = AddFolderPickerComponent();
        }

        /// <summary>
        /// Get the properties and push them to the UI component.
        /// </summary>
        /// <param name="aObject"></param>
        protected override void OnFormFillIn(object aObject)
        {
            var aWalletManager = Swat.WalletManager.Singleton;

            // DefaultFolderPath always gets the manager's default path. FolderPath stays null
            // unless the user has chosen a path of their own, so the picker can show the default
            // while no custom folder is set.
            m_aWalletPathComponent.DefaultFolderPath = 
                aWalletManager.DefaultWalletFilesPath;
            m_aWalletPathComponent.FolderPath = 
                aWalletManager.HasUserWalletFilesPath ? aWalletManager.WalletFilesPath : null;

            m_aBackupPathComponent.DefaultFolderPath = 
                aWalletManager.DefaultBackupPath;
            // Mirrors the wallet picker: FolderPath is null unless HasUserBackupPath is true.
            m_aBackupPathComponent.FolderPath = 
                aWalletManager.HasUserBackupPath ? aWalletManager.BackupPath : null;
        }

        /// <summary>
        /// Get properties from the UI component and store them in the app.
        /// </summary>
        /// <param name="aObject"></param>
        protected override void OnFormReadOut(object aObject)
        {
            var aWalletManager = Swat.WalletManager.Singleton;

            // The picker values are assigned back unchanged, so a picker with no folder passes
            // null to WalletFilesPath and BackupPath.
            aWalletManager.WalletFilesPath = m_aWalletPathComponent.FolderPath;
            aWalletManager.BackupPath      = m_aBackupPathComponent.FolderPath;
        }

        // --------------------------------------------------------------------------------
        // Event handlers

        private void UseiCloudDriveButton_Click(object sender, EventArgs e)
        {
            // Re-reads the iCloud path when the button is clicked, rather than relying only on the
            // check made when the panel was built.
            if (MacGroupContainer.ICloudFolderPath == null)
                return;

            var sFolder = MacGroupContainer.ICloudFolderPath;
            bool bExists = false;

            // Any exception from Directory.Exists is swallowed and leaves bExists false. A failed
            // check is therefore handled like a missing folder and leads to the help prompt.
            try
            {
                bExists = Directory.Exists(sFolder);
            }
            catch {}

            // Only the wallet picker is changed. Nothing reaches the wallet manager until
            // OnFormReadOut runs.
            if (bExists)
                m_aWalletPathComponent.FolderPath = sFolder;
            else
                _ICloudHelp();
        }

        private void _ICloudHelp()
        {
            // When no help link is available, the click ends with no visible effect.
            if (MacGroupContainer.ICloudFolderHelpLink != null)
            {
                // Passes OpenICloudFolderHelpLink to ShowConfirm as the action that goes with the
                // confirmation.
                this.ShowConfirm(Txt.Get("StartSettingsFolderPanel_NoICloudFoundTitle"), Txt.Get("StartSettingsFolderPanel_NoICloudFoundMessage"),
                    MacGroupContainer.OpenICloudFolderHelpLink);
            }
        }
    }

    // --------------------------------------------------------------------------------
    /// <summary>
    /// Form page for theme settings.
    /// </summary>
    public class StartSettingsThemePanel : FormPanelImpl
    {
        // --------------------------------------------------------------------------------
        // Private declarations

        private static AppThemeFactoryImpl g_aThemeFactory;

        /// <summary>
        /// Set only when the factory supplies more than one theme choice. Null means the panel
        /// shows no theme selector.
        /// </summary>
        private static AppThemeChoice[] g_vThemeChoices;

        static StartSettingsThemePanel()
        {
            // The factory and the choice list are fetched once, when the type is first used, and
            // are shared by all instances of this panel.
            g_aThemeFactory = AppThemeFactoryImplBase.Singleton;

            var vChoices = g_aThemeFactory?.GetAllThemeChoices();

            // Example: a factory returning a single choice leaves g_vThemeChoices null, because
            // there is nothing to choose between.
            if ((vChoices != null) && (vChoices.Length > 1))
                g_vThemeChoices = vChoices;
        }

        private FormSelectorComponent m_aThemeSelector;
        private FormStaticComponent   m_aFontScaleText;
        private FormSeekBarComponent  m_aFontScaleSeekBar;
        private FormStaticComponent   m_aRestartInfo;

        /// <summary>
        /// The font-scale width of one seek-bar step. It is set in OnFormCreate only when font
        /// scaling is supported, and both conversion helpers divide or multiply by it.
        /// </summary>
        private double m_nTickScale;

        // --------------------------------------------------------------------------------
        // Public members

        /// <summary>
        /// Return if a Theme panel is needed.
        /// </summary>
        public static bool IsNeeded
        {
            // The panel is needed if there are theme choices to select or if the factory supports
            // font scaling.
            get { return (g_vThemeChoices != null) || g_aThemeFactory.SupportsFontScale; }
        }

        /// <summary>
        /// The constructor without any parameters is for the Form View.
        /// </summary>
        public StartSettingsThemePanel()
        {
            FormIconName = "PrefsTheme";

            FormTitle = Txt.Get("StartSettingsThemePanel_Title");
        }

        /// <summary>
        /// A form host requests the creation of new components.
        /// </summary>
        protected override void OnFormCreate()
        {
            if (g_vThemeChoices != null)
            {
                // --------------------------------------------------------------------------------
                // theme

                AddHeader(Txt.Get("StartSettingsThemePanel_ThemeHeading"));

                AddSmallText(Txt.Get("StartSettingsThemePanel_ThemeBodyText"));

                m_aThemeSelector = AddSelectorComponent();
                // Every item gets both the IsDefault and IsOriginalLanguage flags.
                m_aThemeSelector.Mandatory = true;
                m_aThemeSelector.SelectedIndexChanged += ThemeSelector_SelectedIndexChanged;

                // Each item's first argument is the choice's AssetName. Fill-in sets
                // SelectedObject to an asset-name string, and read-out casts SelectedObject back
                // to one.
                foreach (var aChoice in g_vThemeChoices)
                {
                    var aItem = new FormSelectorItem
                                (
                                    aChoice.AssetName, 
                                    aChoice.DisplayName, 
                                    flags:  FormSelectorItemFlags.IsDefault | FormSelectorItemFlags.IsOriginalLanguage
                                );

                    m_aThemeSelector.AddItem(aItem);
                }
            }

            // With N ticks there are N-1 steps between MinFontScale and MaxFontScale. Example: min
            // 0.8, max 1.2 and 5 ticks give a step of 0.1, and seek-bar positions 0 to 4 stand for
            // 0.8, 0.9, 1.0, 1.1 and 1.2.
            if (g_aThemeFactory.SupportsFontScale)
            {
                // --------------------------------------------------------------------------------
                // font scale

                m_nTickScale = (g_aThemeFactory.MaxFontScale - g_aThemeFactory.MinFontScale) / 
                    (g_aThemeFactory.FontScaleTicks - 1);

                AddHeader(Txt.Get("StartSettingsThemePanel_FontScaleHeading"));

                AddSmallText(Txt.Get("StartSettingsThemePanel_FontScaleBodyText"));

                m_aFontScaleText = AddStaticComponent(Txt.Get("StartSettingsThemePanel_FontScaleTextLabel"));

                m_aFontScaleSeekBar = AddSeekBarComponent(string.Empty);
                // The range 0 to FontScaleTicks-1 matches the step count used to compute
                // m_nTickScale.
                m_aFontScaleSeekBar.SetRange(0, g_aThemeFactory.FontScaleTicks - 1);

                // The seek bar was added with an empty label, so it takes the percentage text
                // component's label as its Name.
                m_aFontScaleSeekBar.Name = m_aFontScaleText.Label;

                m_aFontScaleSeekBar.ValueChanged += FontScaleSeekBar_ValueChanged;
            }

            // --------------------------------------------------------------------------------
            // restart info

            AddHeader(string.Empty);

            // The restart notice starts hidden. Only _UpdateRestartInfo changes its visibility.
            m_aRestartInfo = AddStaticComponent(null, Txt.Get("StartSettingsThemePanel_ThemeRestartInfo"));
            m_aRestartInfo.IconName = "status_info";
            m_aRestartInfo.Visible = false;
        }

        /// <summary>
        /// Get the properties and push them to the UI component.
        /// </summary>
        /// <param name="aObject"></param>
        protected override void OnFormFillIn(object aObject)
        {
            // --------------------------------------------------------------------------------
            // theme

            if (m_aThemeSelector != null)
            {
                // When no theme has been saved, the selector shows the default theme's asset name.
                string sThemeAssetName = AppThemeSettings.ThemeAssetNameSetting ?? 
                    AppThemeChoice.DefaultThemeAssetName;

                m_aThemeSelector.SelectedObject = sThemeAssetName;
            }

            // --------------------------------------------------------------------------------
            // font scale

            if (m_aFontScaleSeekBar != null)
            {
                double aFontScale = AppThemeSettings.ThemeFontScaleSetting;

                // The saved scale is clamped and snapped to the nearest tick before the slider is
                // positioned.
                m_aFontScaleSeekBar.Value = _GetSeekBarValue(aFontScale);

                _UpdateFontScaleText(aFontScale);
            }

            // --------------------------------------------------------------------------------
            // restart info

            _UpdateRestartInfo();
        }

        /// <summary>
        /// Get properties from the UI component and store them in the app.
        /// </summary>
        /// <param name="aObject"></param>
        protected override void OnFormReadOut(object aObject)
        {
            // --------------------------------------------------------------------------------
            // theme

            if (m_aThemeSelector != null)
            {
                // The choice is always saved. It is applied at once only if the factory can switch
                // themes live; otherwise the restart notice has already told the user.
                string sThemeAssetName = (string)m_aThemeSelector.SelectedObject;

                AppThemeSettings.ThemeAssetNameSetting = sThemeAssetName;

                if (g_aThemeFactory.CanApplyThemeChoice)
                    g_aThemeFactory.ApplyThemeChoice(sThemeAssetName);
            }
                
            // --------------------------------------------------------------------------------
            // font scale

            if (m_aFontScaleSeekBar != null)
            {
                // The value stored comes from the slider position, so it is always a tick value.
                // Example: a saved 1.03 with min 0.8 and step 0.1 loads as position 2 and is
                // stored back as 1.0, even if the slider is never moved.
                double aFontScale = _GetFontScale(m_aFontScaleSeekBar.Value);

                AppThemeSettings.ThemeFontScaleSetting = aFontScale;

                if (g_aThemeFactory.CanApplyFontScale)
                    g_aThemeFactory.ApplyFontScale(aFontScale);
            }
        }

        // --------------------------------------------------------------------------------
        // Event handlers

        private void ThemeSelector_SelectedIndexChanged(object sender, EventArgs e)
        {
            _UpdateRestartInfo();
        }

        private void FontScaleSeekBar_ValueChanged(object sender, EventArgs e)
        {
            // Updates the percentage text and the restart notice while the user drags. The setting
            // itself changes only in OnFormReadOut.
            var aFontScale = _GetFontScale(m_aFontScaleSeekBar.Value);

            _UpdateFontScaleText(aFontScale);
            _UpdateRestartInfo();
        }

        // --------------------------------------------------------------------------------
        // Private members

        private void _UpdateFontScaleText(double nFontScale)
        {
            // The custom format "#,##0" drops the fraction and adds group separators. Example: a
            // scale of 1.1 gives "110 %".
            var nPercent = nFontScale * 100.0;
            var sPercent = nPercent.ToString("#,##0");

            m_aFontScaleText.Text = sPercent + " %";
        }

        private int _GetSeekBarValue(double nFontScale)
        {
            // Values outside the factory's bounds are clamped first. Example: 2.0 with a maximum
            // of 1.2 becomes 1.2, which maps to the last position.
            if (nFontScale < g_aThemeFactory.MinFontScale)
                nFontScale = g_aThemeFactory.MinFontScale;

            else if (nFontScale > g_aThemeFactory.MaxFontScale)
                nFontScale = g_aThemeFactory.MaxFontScale;

            // Math.Round rounds exact midpoints to the even integer by default. Example: with min
            // 0.8 and step 0.1, a scale of 1.03 gives 2.3, which rounds to position 2.
            return (int)Math.Round((nFontScale - g_aThemeFactory.MinFontScale) / m_nTickScale);
        }

        private double _GetFontScale(int nSeekBarValue)
        {
            // The inverse of _GetSeekBarValue for positions on the slider. Example: position 3
            // with min 0.8 and step 0.1 gives 1.1.
            return g_aThemeFactory.MinFontScale + nSeekBarValue * m_nTickScale;
        }

        private void _UpdateRestartInfo()
        {
            bool bInfoVisible = false;

            // Only changes the factory cannot apply live matter here. Each comparison uses the
            // saved setting, so once OnFormReadOut saves the selection the notice no longer shows
            // for it.
            if ((m_aThemeSelector != null) && !g_aThemeFactory.CanApplyThemeChoice)
            {
                var sThemeAssetNameSetting  = AppThemeSettings.ThemeAssetNameSetting;
                var sThemeAssetNameSelected = (string)m_aThemeSelector.SelectedObject;

                if (sThemeAssetNameSetting != sThemeAssetNameSelected)
                    bInfoVisible = true;
            }

            if ((m_aFontScaleSeekBar != null) && !g_aThemeFactory.CanApplyFontScale)
            {
                var nFontScaleSetting  = AppThemeSettings.ThemeFontScaleSetting;
                var nFontScaleSelected = _GetFontScale(m_aFontScaleSeekBar.Value);

                // This is an exact double comparison. A saved scale that does not fall on a tick
                // differs from every slider value, so the notice can show before anything is
                // moved.
                if (nFontScaleSetting != nFontScaleSelected)
                    bInfoVisible = true;
            }

            // The notice shows if either the theme or the font-scale comparison found a
            // difference.
            m_aRestartInfo.Visible = bInfoVisible;
        }
	}

    // --------------------------------------------------------------------------------
    /// <summary>
    /// Form page for uploading of wallets to the cloud on the Mac platform.
    /// </summary>
    public class StartSettingsCloudPanel : FormPanelImpl
    {
        // --------------------------------------------------------------------------------
        // Private declarations

        private FormCheckBoxComponent m_aAutoUploadCheckBox;
        private FormCheckBoxComponent m_aDefragCheckBox;
        private FormCheckBoxComponent m_aEnabledLoggingCheckBox;
        /// <summary>
        /// Stays null unless the panel instance itself implements IFormShareFileHost, as tested in
        /// OnFormCreate. Fill-in and the click handler allow for that.
        /// </summary>
        private FormButtonComponent   m_aOpenLogButton;

        // --------------------------------------------------------------------------------
        // Public members

        /// <summary>
        /// Return if a Cloud panel is needed.
        /// </summary>
        public static bool IsNeeded
        {
            // Always true, so GetSettingsPanels always includes the cloud panel.
            get { return true; }
        }

        /// <summary>
        /// The constructor without any parameters is for the Form View.
        /// </summary>
        public StartSettingsCloudPanel()
        {
            FormIconName = "CloudPush";

            FormTitle = Txt.Get("StartSettingsCloudPanel_FormTitle");
        }

        /// <summary>
        /// A form host requests the creation of new components.
        /// </summary>
        protected override void OnFormCreate()
        {
            AddHeader(Txt.Get("StartSettingsCloudPanel_Heading"));
            AddSmallText(Txt.Get("StartSettingsCloudPanel_BodyText"));

            AddSmallText(Txt.Get("StartSettingsCloudPanel_AutoUploadText"));

            m_aAutoUploadCheckBox = AddCheckBoxComponent(null, Txt.Get("StartSettingsCloudPanel_AutoUploadCheckBox"));
            m_aDefragCheckBox     = AddCheckBoxComponent(null, Txt.Get("StartSettingsCloudPanel_DefragCheckBox"));

            AddHeader(Txt.Get("StartSettingsCloudPanel_DiagnosticsHeader"));
            AddSmallText(Txt.Get("StartSettingsCloudPanel_DiagnosticsDesc"));

            m_aEnabledLoggingCheckBox = AddCheckBoxComponent(null, Txt.Get("StartSettingsCloudPanel_DiagnosticsCheckbox"));

            // The test is made on the panel itself, not on the form host. The log button exists
            // only for panel types that also implement IFormShareFileHost.
            if (this is IFormShareFileHost)
            {
                m_aOpenLogButton = AddButtonComponent(null, Txt.Get("StartSettingsCloudPanel_DiagnosticsButton"));
                m_aOpenLogButton.Click += OpenLogButton_Click;
            }
        }

        /// <summary>
        /// Get the properties and push them to the UI component.
        /// </summary>
        /// <param name="aObject"></param>
        protected override void OnFormFillIn(object aObject)
        {
            if (m_aAutoUploadCheckBox != null)
                m_aAutoUploadCheckBox.Checked = StartSettings.AutoUpload;

            m_aDefragCheckBox.Checked = StartSettings.DefragBeforeUpload;
            m_aEnabledLoggingCheckBox.Checked = CloudDiagnostics.Enabled;

            if (m_aOpenLogButton != null)
            {
                // The button is shown and enabled only if the log file exists when the panel is
                // filled in. Turning logging on in this panel does not reveal the button until the
                // next fill-in.
                var bFileExists = File.Exists(CloudDiagnostics.FileName);

                m_aOpenLogButton.Enabled = bFileExists;
                m_aOpenLogButton.Visible = bFileExists;
            }
        }

        /// <summary>
        /// Get properties from the UI component and store them in the app.
        /// </summary>
        /// <param name="aObject"></param>
        protected override void OnFormReadOut(object aObject)
        {
            // cache the check box's state
            if (m_aAutoUploadCheckBox != null)
                StartSettings.AutoUpload = m_aAutoUploadCheckBox.Checked;

            StartSettings.DefragBeforeUpload = m_aDefragCheckBox.Checked;

            // The logging flag goes straight to CloudDiagnostics, like the two upload flags
            // written above.
            CloudDiagnostics.Enabled = m_aEnabledLoggingCheckBox.Checked;
        }

        // --------------------------------------------------------------------------------
        // Event handlers

        private void OpenLogButton_Click(object sender, EventArgs e)
        {
            // The file's existence is checked again at click time before it is shared.
            if (File.Exists(CloudDiagnostics.FileName))
            {
                (this as IFormShareFileHost)?.ShareFile(CloudDiagnostics.FileName);
            }
        }
	}

    // --------------------------------------------------------------------------------
    /// <summary>
    /// Form page for the language choice.
    /// </summary>
    public class StartSettingsLanguagePanel : FormPanelImpl
    {
        // --------------------------------------------------------------------------------
        // Private declarations

        private static string[] g_vsLanguages;

        static StartSettingsLanguagePanel()
        {
            // The manifest's language list is read once, when the type is first used, and is
            // shared by all instances.
            g_vsLanguages = App.Singleton.Manifest.AppLanguages;
        }

        private FormSelectorComponent m_aLanguageSelector;
        private FormStaticComponent   m_aLanguageRestartInfo;

        // --------------------------------------------------------------------------------
        // Public members

        /// <summary>
        /// Return if a Language panel is needed.
        /// </summary>
        public static bool IsNeeded
        {
            // A language panel is offered only when the manifest lists at least two languages.
            get { return g_vsLanguages != null && g_vsLanguages.Length > 1; }
        }

        /// <summary>
        /// The constructor without any parameters is for the Form View.
        /// </summary>
        public StartSettingsLanguagePanel()
        {
            FormIconName = "PrefsLanguage";

            FormTitle = Txt.Get("StartSettingsLanguagePanel_Title");
        }

        /// <summary>
        /// A form host requests the creation of new components.
        /// </summary>
        protected override void OnFormCreate()
        {
            AddHeader(Txt.Get("StartSettingsLanguagePanel_LanguageHeader"));
            AddSmallText(Txt.Get("StartSettingsLanguagePanel_LanguageInfoText"));

            m_aLanguageSelector = AddSelectorComponent();
            // The null choice stands for "no explicit language". Selecting it makes read-out store
            // null in Settings.Language.
            m_aLanguageSelector.NullChoiceText = Txt.Get("StartSettingsLanguagePanel_Language_Default");

            // Codes with an empty name or an empty display name are left out of the selector.
            foreach (string sLanguage in g_vsLanguages)
            {
                var sDisplay = _GetLanguageName(sLanguage);

                if (!string.IsNullOrEmpty(sLanguage) && !string.IsNullOrEmpty(sDisplay))
                    m_aLanguageSelector.AddItem(sDisplay, sLanguage);
            }

            m_aLanguageSelector.ItemSelected += LanguageSelector_ItemSelected;

            m_aLanguageRestartInfo = AddStaticComponent(null, Txt.Get("StartSettingsLanguagePanel_LanguageInfoRestart"));
            m_aLanguageRestartInfo.IconName = "status_info";

            // Runs before any fill-in, while nothing is selected, so the first result compares the
            // current culture with the current UI culture.
            _UpdateLanguageInfoVisibility();
        }

        /// <summary>
        /// Get the properties and push them to the UI component.
        /// </summary>
        /// <param name="aObject"></param>
        protected override void OnFormFillIn(object aObject)
        {
            // A null Language selects the null choice whose text was set in OnFormCreate.
            m_aLanguageSelector.SelectedObject = App.Singleton.Settings.Language;
        }

        /// <summary>
        /// Get properties from the UI component and store them in the app.
        /// </summary>
        /// <param name="aObject"></param>
        protected override void OnFormReadOut(object aObject)
        {
            App.Singleton.Settings.Language = (string)m_aLanguageSelector.SelectedObject;
        }

        // --------------------------------------------------------------------------------
        // Event handlers

        private void LanguageSelector_ItemSelected(object sender, EventArgs e)
        {
            _UpdateLanguageInfoVisibility();
        }

        // --------------------------------------------------------------------------------
        // Private members

        private void _UpdateLanguageInfoVisibility()
        {
            // With nothing selected, the current culture's tag is compared instead. Example:
            // selecting "de" while the UI culture is "en-US" shows the restart notice; selecting
            // the null choice while both cultures are "en-US" hides it.
            var sCultureSelectedLanguage = (string)m_aLanguageSelector.SelectedObject ?? System.Globalization.CultureInfo.CurrentCulture.IetfLanguageTag;
            var sUICultureLanguage       = System.Globalization.CultureInfo.CurrentUICulture.IetfLanguageTag;

            m_aLanguageRestartInfo.Visible = sCultureSelectedLanguage != sUICultureLanguage;
        }

        private static string _GetLanguageName(string sLanguage)
        {
            // CultureInfo.GetCultureInfo is called for every code, including the four handled
            // below. An unknown code therefore throws CultureNotFoundException here instead of
            // reaching the default branch.
            var aCultureInfo = System.Globalization.CultureInfo.GetCultureInfo(sLanguage);

            // Four exact codes get names from the app's own text table. Any other code uses the
            // culture's DisplayName. Matching is case-sensitive, so "DE" takes the default branch.
            switch (sLanguage)
            {
                case "de":
                    return Txt.Get("StartSettingsLanguagePanel_Language_German");

                case "de-CH":
                    return Txt.Get("StartSettingsLanguagePanel_Language_Swiss");

                case "en":
                    return Txt.Get("StartSettingsLanguagePanel_Language_English");

                case "fr":
                    return Txt.Get("StartSettingsLanguagePanel_Language_French");

                default:
                    return aCultureInfo?.DisplayName ?? sLanguage;
            }
        }
	}

    // --------------------------------------------------------------------------------
    /// <summary>
    /// Form page for networking proxy settings.
    /// </summary>
    public class StartSettingsProxyPanel : FormPanelImpl
    {
        // --------------------------------------------------------------------------------
        // Private declarations

        private FormCheckBoxComponent m_aHttpEnableCheckBox;
        private FormTextComponent     m_aHttpAddressTextBox;
        private FormTextComponent     m_aHttpPortTextBox;
        private FormTextComponent     m_aHttpUserTextBox;
        private FormPasswordComponent m_aHttpPasswordTextBox;

        // --------------------------------------------------------------------------------
        // Public members

        /// <summary>
        /// Return if a Proxy panel is needed.
        /// </summary>
        public static bool IsNeeded
        {
            // The proxy panel is offered only on Windows.
            get { return App.Singleton.IsPlatform(AppPlatform.Windows); }
        }

        /// <summary>
        /// The constructor without any parameters is for the Form View.
        /// </summary>
        public StartSettingsProxyPanel()
        {
            FormIconName = "PrefsProxy";

            FormTitle = Txt.Get("StartSettingsProxyPanel_Title");
        }

        /// <summary>
        /// A form host requests the creation of new components.
        /// </summary>
        protected override void OnFormCreate()
        {
            AddHeader(Txt.Get("StartSettingsProxyPanel_HttpHeader"));
            AddSmallText(Txt.Get("StartSettingsProxyPanel_HttpInfoText"));

            // The check box controls whether the four proxy fields are enabled, through
            // HttpEnableCheckBox_CheckedChanged.
            m_aHttpEnableCheckBox = AddCheckBoxComponent(string.Empty, Txt.Get("StartSettingsProxyPanel_HttpEnable"));
            m_aHttpEnableCheckBox.CheckedChanged += HttpEnableCheckBox_CheckedChanged;

            m_aHttpAddressTextBox = AddTextComponent(Txt.Get("StartSettingsProxyPanel_HttpAddressLabel"));
            m_aHttpAddressTextBox.Mandatory = true;
            // All proxy fields start disabled. Only the CheckedChanged handler enables them.
            m_aHttpAddressTextBox.Enabled = false;

            m_aHttpPortTextBox = AddTextComponent(
                Txt.Get("StartSettingsProxyPanel_HttpPortLabel"), 
                FormTextInputMode.Digits);

            // The character set limits the port field to decimal digits, on top of the Digits
            // input mode.
            m_aHttpPortTextBox.Charset = "0123456789";
            m_aHttpPortTextBox.Mandatory = true;
            m_aHttpPortTextBox.Enabled = false;

            m_aHttpUserTextBox = AddTextComponent(Txt.Get("StartSettingsProxyPanel_HttpUserLabel"));
            m_aHttpUserTextBox.Enabled = false;

            m_aHttpPasswordTextBox = AddPasswordComponent(Txt.Get("StartSettingsProxyPanel_HttpPasswordLabel"));
            m_aHttpPasswordTextBox.Enabled = false;
        }

        /// <summary>
        /// Get the properties and push them to the UI component.
        /// </summary>
        /// <param name="aObject"></param>
        protected override void OnFormFillIn(object aObject)
        {
            var aSettings = App.Singleton.ProxySettings;

            m_aHttpEnableCheckBox.Checked = aSettings.UseHttpProxy;
            m_aHttpAddressTextBox.Text = aSettings.HttpProxyServerAddress;
            // A stored port outside 1 to 65535, including 0, is shown as an empty field.
            _SetPort(m_aHttpPortTextBox, aSettings.HttpProxyServerPort);
            m_aHttpUserTextBox.Text = aSettings.HttpProxyUserName;
            m_aHttpPasswordTextBox.Text = aSettings.HttpProxyPassword;
        }

        /// <summary>
        /// Validate properties for correctness.
        /// </summary>
        /// <param name="aObject"></param>
        /// <returns></returns>
        protected override string OnFormValidate(object aObject)
        {
            // Only enabled fields are validated, so leftover text in the disabled fields does not
            // block saving while the proxy is off.
            if (m_aHttpAddressTextBox.Enabled)
            {
                if (!_ValidateProxyServerAddress(m_aHttpAddressTextBox.Text))
                    return Txt.Get("StartSettingsProxyPanel_BadHttpAddress");
            }

            if (m_aHttpPortTextBox.Enabled)
            {
                if (!_ValidateProxyServerPort(m_aHttpPortTextBox.Text))
                    return Txt.Get("StartSettingsProxyPanel_BadHttpPort");
            }

            // The base class validation runs only after both proxy checks pass. The first failing
            // check returns its message.
            return base.OnFormValidate(aObject);
        }

        /// <summary>
        /// Get properties from the UI component and store them in the app.
        /// </summary>
        /// <param name="aObject"></param>
        protected override void OnFormReadOut(object aObject)
        {
            // store the configuration
            var aSettings = App.Singleton.ProxySettings;

            // All fields are written back even when the proxy is disabled, so address, port and
            // credentials are kept for later.
            aSettings.UseHttpProxy = m_aHttpEnableCheckBox.Checked;
            aSettings.HttpProxyServerAddress = m_aHttpAddressTextBox.Text;
            // An empty, non-numeric or out-of-range port is stored as 0.
            aSettings.HttpProxyServerPort = _GetPort(m_aHttpPortTextBox);
            aSettings.HttpProxyUserName = m_aHttpUserTextBox.Text;
            aSettings.HttpProxyPassword = m_aHttpPasswordTextBox.Text;

            // install the configuration
            try
            {
                // Any exception from EstablishProxy is logged and swallowed. The settings assigned
                // above stay changed even if installing them fails.
                aSettings.EstablishProxy();
            }

            catch (Exception e)
            {
                App.Singleton.Logging.Exception(e, "AppProxySettings.EstablishProxy");
            }
        }

        // --------------------------------------------------------------------------------
        // Event handlers

        private void HttpEnableCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            var bTextFieldsEnabled = m_aHttpEnableCheckBox.Checked;

            m_aHttpAddressTextBox.Enabled = bTextFieldsEnabled;
            m_aHttpPortTextBox.Enabled = bTextFieldsEnabled;
            m_aHttpUserTextBox.Enabled = bTextFieldsEnabled;
            m_aHttpPasswordTextBox.Enabled = bTextFieldsEnabled;
        }

        // --------------------------------------------------------------------------------
        // Private members

        private void _SetPort(FormTextComponent aPortTextBox, int nPort)
        {
            // Example: 8080 becomes "8080", while 0 or 70000 clears the field.
            if (nPort > 0 && nPort < 65536)
                aPortTextBox.Text = nPort.ToString();
            else
                aPortTextBox.Text = null;
        }

        private int _GetPort(FormTextComponent aPortTextBox)
        {
            int nPort = 0;

            // A failed TryParse leaves nPort at 0. A parsed value outside 1 to 65535 is also reset
            // to 0, so "70000" saves as 0.
            if (!string.IsNullOrEmpty(aPortTextBox.Text) && int.TryParse(aPortTextBox.Text, out nPort))
            {
                if (nPort <= 0 || nPort >= 65536)
                    nPort = 0;
            }

            return nPort;
        }

        private bool _ValidateProxyServerAddress(string sAddress)
        {
            bool bValid = true;

            if (!string.IsNullOrEmpty(sAddress) && !Uri.IsWellFormedUriString(sAddress, UriKind.Absolute))
            {
                var eAddressType = Uri.CheckHostName(sAddress);

                if (eAddressType != UriHostNameType.Dns && 
                    eAddressType != UriHostNameType.IPv4 && 
                    eAddressType != UriHostNameType.IPv6)
                {
                    bValid = false;
                }
            }

            return bValid;
        }

        private bool _ValidateProxyServerPort(string sPort)
        {
            bool bValid = true;

            if (!string.IsNullOrEmpty(sPort))
            {
                int nPort;

                // Accepts 0 through 65535. A "0" that passes here is still saved as 0 by _GetPort
                // and shown empty by _SetPort.
                if (!int.TryParse(sPort, out nPort))
                {
                    bValid = false;
                }

                else if (nPort < 0 || nPort > UInt16.MaxValue)
                    bValid = false;
            }

            return bValid;
        }
	}

	// --------------------------------------------------------------------------------
    /// <summary>
    /// Command Factory for Mac app.
    /// </summary>
	public static class CommandAppFactory
	{
		/// <summary>
		/// Strip order: About (Mac only), Updates (if supported), a divider, Settings, then License
		/// when the conditions below are met.
		/// </summary>
		public static void AddCommands(CommandStrip aCommandStrip, CommandCollection vOwnerCollection, IFormHost aFormHost)
		{
			// Every id goes through ProduceCommand, so a command already in vOwnerCollection is
			// reused instead of being created again.
			Action<string> __AddCommand = sCommandId =>
            {
				var aCommandInfo = ProduceCommand(vOwnerCollection, aFormHost, sCommandId);
				aCommandStrip.Add(aCommandInfo);
			};

			if (App.Singleton.Platform == AppPlatform.Mac)
				__AddCommand(CommandHelpAbout.COMMANDID);

            if (App.Singleton.SupportsUpdates)
                __AddCommand(CommandAppUpdates.COMMANDID);

			aCommandStrip.AddDivider();

			__AddCommand(CommandAppSettings.COMMANDID);

			var aLicense = App.Singleton.License;

			if (aLicense.LicenseOwnerKeyRequired)
			{
				// The condition reduces to "not Mac, or not sandboxed". The License command is
				// left out only on a sandboxed Mac, or when no owner key is required.
				if (App.Singleton.Platform != AppPlatform.Mac || 
					(App.Singleton.Platform == AppPlatform.Mac && !App.Singleton.AppSandboxed))
				{
					__AddCommand(CommandAppLicense.COMMANDID);
				}
			}
		}

		public static CommandInfo ProduceCommand(CommandCollection vOwnerCollection, IFormHost aFormHost, string sCommandId)
		{
			// A command already registered under this id is returned as it is, without being
			// created or added again.
			var aCommandInfo = vOwnerCollection.Get(sCommandId);

			if (aCommandInfo != null)
				return aCommandInfo;
		
			// Only the four known ids create a command. Any other id leaves aCommandInfo null, and
			// null is returned.
			switch (sCommandId)
			{
				case CommandHelpAbout.COMMANDID:
					aCommandInfo = new CommandHelpAbout(aFormHost);
					break;

                case CommandAppLicense.COMMANDID:
                    aCommandInfo = new CommandAppLicense(aFormHost);
                    break;

				case CommandAppSettings.COMMANDID:
					aCommandInfo = new CommandAppSettings(aFormHost);
					break;

				case CommandAppUpdates.COMMANDID:
					aCommandInfo = new CommandAppUpdates(aFormHost);
					break;
			}

			// New commands are registered in the owner collection so later calls with the same id
			// return this instance.
			if (aCommandInfo != null)
				vOwnerCollection.Add(aCommandInfo);

			return aCommandInfo;
		}
	}

	// --------------------------------------------------------------------------------
    /// <summary>
    /// Command to view the license of the app.
    /// </summary>
    class CommandAppLicense : CommandMain
    {
        public const string COMMANDID = "CommandAppLicense";

        public CommandAppLicense(IFormHost aFormHost) : base(CommandAppLicense.COMMANDID, aFormHost)
        {
			IconName = "ToolShop";
			Name = Txt.Get("CommandAppLicense_Caption");
			// Bound to Control+Shift+L.
			ShortcutKeys = CommandShortcutKey.L | CommandShortcutKey.Control | CommandShortcutKey.Shift;
        }

        public override void Execute()
        {
			// The requirement is checked again when the command runs. If no owner key is required,
			// Execute does nothing.
			if (App.Singleton.License.LicenseOwnerKeyRequired)
			{
	            // The license panel is created with two null arguments and shown in OkCancel mode
	            // on the command's owner form host.
	            var aPanel = new StartLicensePanel(null, null);
                OwnerFormHost.ShowForm(aPanel, null, FormMode.OkCancel);
            }
        }
    }
}
