/*
 * Drives wallet actions for start forms. Each Can* predicate decides whether a command is enabled,
 * and each action shows a panel, confirmation or prompt on the form host, or starts an
 * asynchronous operation on the shared WalletManager singleton. The AsyncCompleted handler hides
 * any open prompt and reports errors. A wallet stored by SetAutoPushWallet is pushed once a cloud
 * file search finishes successfully. Subclasses supply wallet creation, opening and export, and
 * may override network availability; Dispose detaches the singleton's event handlers.
 */
using System;
using System.ComponentModel;
using Galvira.AppBase;
using Galvira.Biometric;
using Galvira.Swat;
using Galvira.Forms;
using Galvira.Cloud;
using Galvira.SubFileSystem;

namespace Galvira.StartForms
{
   public abstract class StartWalletManager : IDisposable
   {
      WalletManager m_aWalletManager;
      IFormHost     m_aFormHost;
      /// <summary>
      /// Wallet waiting to be pushed after the next completed cloud file search. It is set only
      /// when StartSettings.AutoUpload is on, and taken and cleared whenever that search completes.
      /// </summary>
      WalletInfo    m_aAutoPushWallet;

      public StartWalletManager(IFormHost aFormHost)
      { 
         m_aWalletManager = WalletManager.Singleton;
         m_aFormHost = aFormHost;
         // These subscriptions keep this instance reachable from the singleton until Dispose
         // removes them.
         m_aWalletManager.AsyncCompleted += WalletManager_AsyncCompleted;
         m_aWalletManager.CloudFindAllFilesCompleted += WalletManager_CloudFindAllFilesCompleted;
      }

      /// <summary>
      /// A second call leaves the events alone because the manager field is already null. After
      /// Dispose, most members dereference the null manager or host and throw.
      /// </summary>
      public void Dispose()
      {
         if (m_aWalletManager != null)
         {
            m_aWalletManager.AsyncCompleted -= WalletManager_AsyncCompleted;
            m_aWalletManager.CloudFindAllFilesCompleted -= WalletManager_CloudFindAllFilesCompleted;
            m_aWalletManager = null;
         }
         m_aFormHost = null;
      }

      public WalletManager WalletManager
      {
         get { return m_aWalletManager; }
      }

      public IFormHost FormHost
      {
         get { return m_aFormHost; }
      }

      /// <summary>
      /// With auto-upload off nothing changes, so passing null then does not clear a previously
      /// stored wallet.
      /// </summary>
      public void SetAutoPushWallet(WalletInfo aWalletInfo)
      {
         if (StartSettings.AutoUpload)
         {
            m_aAutoPushWallet = aWalletInfo;
         }
      }

      public string CloudStatusText
      {
         get
         {
            // The null-conditional access makes this return null after Dispose instead of
            // throwing.
            ICloudService aService = m_aWalletManager?.Cloud;
            return (aService == null) ? null : CloudFactory.GetCloudStatusText(aService);
         }
      }

      public bool CloudAvailable
      {
         get { return m_aWalletManager.CloudAvailable; }
      }

      public bool CloudAuthorized
      {
         get { return m_aWalletManager.CloudAuthorized; }
      }

      /// <summary>
      /// A null or empty name removes the cloud service. Otherwise the active service is reused
      /// when its name matches, or a new one is created, and then it is either configured in its
      /// panel or connected directly when no panel exists.
      /// </summary>
      public void CloudConnect(string sCloudServiceName)
      {
         // Clears any pending auto-push wallet, subject to the AutoUpload check in
         // SetAutoPushWallet.
         SetAutoPushWallet(null);
         if (String.IsNullOrEmpty(sCloudServiceName))
         {
            m_aWalletManager.RemoveCloudService();
         }
         else
         {
            if (!_EnsureNetworkAvailable()) return;
            ICloudService aService = m_aWalletManager.Cloud;
            String sActiveServiceName = (aService != null) ? aService.Name : null;
            // Example: with service "A" active, connecting "A" reuses the existing instance, while
            // "B" creates a new one. A null from CreateService skips both the panel and the
            // connect.
            if (sCloudServiceName != sActiveServiceName)
            {
               aService = CloudFactory.CreateService(sCloudServiceName);
            }
            if (aService != null)
            {
               var aPanel = CloudFactory.CreatePanel(sCloudServiceName, m_aWalletManager);
               if (aPanel != null)
               {
                  m_aFormHost.ShowForm(aPanel, aService, FormMode.OkCancel);
               }
               else
               {
                  m_aWalletManager.ConnectCloud(aService, true);
               }
            }
         }
      }

      /// <summary>
      /// Does nothing when no cloud is available or the network check fails. The prompt appears
      /// only if the search actually started, and its cancel button calls CloudStartRefreshCancel.
      /// </summary>
      public void CloudStartRefresh()
      {
         if (m_aWalletManager.CloudAvailable)
         {
            if (!_EnsureNetworkAvailable()) return;
            if (m_aWalletManager.CloudStartFindAllFiles())
            {
               m_aFormHost.ShowPrompt(Txt.Get("StartWalletManager_FindAllFilesHeading"),
                                      Txt.Get("StartWalletManager_FindAllFilesBodyText"),
                                      Txt.Get("StartWalletManager_FindAllFilesCancelButton"),
                                      CloudStartRefreshCancel);
            }
         }
      }

      public void CloudStartRefreshCancel()
      {
         if (m_aWalletManager.Cloud != null)
         {
            m_aWalletManager.Cloud.FindAllFilesCancel();
         }
      }

      /// <summary>
      /// The direction follows the sync state: local-only and local-newer wallets are pushed, with
      /// optional defragmentation first, and cloud-newer and cloud-only wallets are pulled. Any
      /// other state does nothing.
      /// </summary>
      public void CloudSyncWallet(WalletInfo aWalletInfo)
      {
         if (aWalletInfo == null) return;
         if (!_EnsureNetworkAvailable()) return;
         switch (aWalletInfo.SyncState)
         {
            case WalletSyncState.LocalOnly:             // drop-thru
            case WalletSyncState.LocalNewer:
               _CloudStartPush(aWalletInfo, StartSettings.DefragBeforeUpload);
               break;

            case WalletSyncState.CloudNewer:            // drop-thru
            case WalletSyncState.CloudOnly:
               _CloudStartPull(aWalletInfo);
               break;
         }
      }

      public bool CanPushWallet(WalletInfo aWalletInfo)
      {
         // Pushing needs an authorized cloud and a locally available wallet; pulling instead needs
         // the wallet to exist as a cloud file.
         return aWalletInfo != null && m_aWalletManager.CloudAuthorized && aWalletInfo.IsAvailable;
      }

      public void CloudPushWallet(WalletInfo aWalletInfo)
      {
         if (aWalletInfo == null) return;
         if (!_EnsureNetworkAvailable()) return;
         // Pushing over a newer cloud copy asks for confirmation first, and the push runs only
         // from the confirm callback.
         if (aWalletInfo.SyncState == WalletSyncState.CloudNewer)
         {
            FormHost.ShowConfirm(aWalletInfo.WalletName, Txt.Get("StartWalletManager_CloudPushWarning"), delegate { _CloudStartPush(aWalletInfo, StartSettings.DefragBeforeUpload); });
         }
         else
         {
            _CloudStartPush(aWalletInfo, StartSettings.DefragBeforeUpload);
         }
      }

      /// <summary>
      /// Unlike CloudPushWallet, this never asks and pushes only a local-newer wallet. An automatic
      /// push therefore never overwrites a cloud-newer copy and never uploads a local-only wallet.
      /// </summary>
      public void CloudAutoPushWallet(WalletInfo aWalletInfo)
      {
         if (aWalletInfo == null) return;
         if (!_EnsureNetworkAvailable()) return;
         if (aWalletInfo.SyncState == WalletSyncState.LocalNewer)
         {
            _CloudStartPush(aWalletInfo, StartSettings.DefragBeforeUpload);
         }
      }

      public bool CanPullWallet(WalletInfo aWalletInfo)
      {
         return aWalletInfo != null && m_aWalletManager.CloudAuthorized && aWalletInfo.IsCloudFile;
      }

      public void CloudPullWallet(WalletInfo aWalletInfo)
      {
         if (aWalletInfo == null) return;
         if (!_EnsureNetworkAvailable()) return;
         // Pulling over newer local changes asks for confirmation first.
         if (aWalletInfo.SyncState == WalletSyncState.LocalNewer)
         {
            FormHost.ShowConfirm(aWalletInfo.WalletName, Txt.Get("StartWalletManager_CloudPullWarning"), delegate { _CloudStartPull(aWalletInfo); });
         }
         else
         {
            _CloudStartPull(aWalletInfo);
         }
      }

      public bool CanRenameWallet(WalletInfo aWalletInfo)
      {
         return aWalletInfo != null && aWalletInfo.IsAvailable;
      }

      public void RenameWallet(WalletInfo aWalletInfo)
      {
         if (aWalletInfo != null)
         {
            FormPanel aPanel = new StartRenamePanel(m_aWalletManager);
            m_aFormHost.ShowForm(aPanel, aWalletInfo, FormMode.OkCancel);
         }
      }

      public bool CanChangePassword(WalletInfo aWalletInfo)
      {
         return aWalletInfo != null && aWalletInfo.IsAvailable && aWalletInfo.IsWallet;
      }

      public virtual void ChangePassword(WalletInfo aWalletInfo)
      {
         if (aWalletInfo != null)
         {
            FormPanel aPanel = new StartChangePasswordPanel(m_aWalletManager);
            m_aFormHost.ShowForm(aPanel, aWalletInfo, FormMode.OkCancel);
         }
      }

      public bool CanDefragWallet(WalletInfo aWalletInfo)
      {
         return aWalletInfo != null && aWalletInfo.IsAvailable && aWalletInfo.IsWallet;
      }

      public void DefragWallet(WalletInfo aWalletInfo)
      {
         if (aWalletInfo == null) return;
         // Defragmentation starts only after the user confirms, and the result text is shown when
         // the asynchronous defrag calls back.
         FormHost.ShowConfirm(aWalletInfo.WalletName, Txt.Get("StartWalletManager_DefragConfirm"), delegate
            {
               _DefragWalletCore(aWalletInfo, delegate(WalletDefragResult aResult)
                  {
                     FormHost.ShowInfo(aWalletInfo.WalletName, aResult.ResultDisplayText);
                  });
            });
      }

      public bool CanDeleteWallet(WalletInfo aWalletInfo)
      {
         // Unlike rename or export, delete is offered for any non-null wallet, even one that is
         // not available.
         return aWalletInfo != null;
      }

      public virtual void DeleteWallet(WalletInfo aWalletInfo)
      {
         if (aWalletInfo != null)
         {
            FormPanel aPanel = new StartDeletePanel();
            m_aFormHost.ShowForm(aPanel, aWalletInfo, FormMode.OkCancel);
         }
      }

      public bool CanExport(WalletInfo aInfo)
      {
         return (aInfo != null) && aInfo.IsAvailable;
      }

      public bool CanRemoveWallet(WalletInfo aWalletInfo)
      {
         return aWalletInfo != null && m_aWalletManager.CanRemoveWallet(aWalletInfo);
      }

      public void RemoveWallet(WalletInfo aWalletInfo)
      {
         if (aWalletInfo != null)
         {
            m_aWalletManager.RemoveWallet(aWalletInfo);
         }
      }

      public bool CanShowBackupInfo(WalletInfo aWalletInfo)
      {
         return aWalletInfo != null && aWalletInfo.IsWallet;
      }

      public void ShowBackupInfo(WalletInfo aWalletInfo)
      {
         if (aWalletInfo != null)
         {
            StartBackupInfoPanel aPanel = new StartBackupInfoPanel();
            m_aFormHost.ShowForm(aPanel, aWalletInfo, FormMode.OkCancel);
         }
      }

      public bool CanManageBiometry(WalletInfo aWalletInfo)
      {
         return ((aWalletInfo != null) &&
                 (aWalletInfo.IsWallet) &&
                 (aWalletInfo.IsAvailable) &&
                 (TouchKey.HasBiometricAuthentication));
      }

      public void ManageBiometry(WalletInfo aWalletInfo)
      {
         if (aWalletInfo != null)
         {
            StartBiometryPanel aPanel = new StartBiometryPanel();
            m_aFormHost.ShowForm(aPanel, aWalletInfo, FormMode.OkCancel);
         }
      }

      public void ShowSubFileError(WalletInfo aWalletInfo, SubFileResult nResult)
      {
         // aWalletInfo must not be null. Results for which the wallet returns no message show no
         // alert.
         String sMessage = aWalletInfo.GetErrorMessage(nResult);
         if (sMessage != null)
         {
            FormHost.ShowAlert(aWalletInfo.WalletName, sMessage);
         }
      }

      /// <summary>
      /// Always true here; an override returning false makes every network-guarded cloud action
      /// stop with an alert.
      /// </summary>
      public virtual bool IsNetworkAvailable
      {
         get { return true; }
      }

      public virtual void ImportWallet(bool fReplaceDefaultFile)
      {
         FormPanel aPanel = new StartImportWalletPanel(fReplaceDefaultFile);
         m_aFormHost.ShowForm(aPanel, null, FormMode.OkCancel);
      }

      /// <summary>
      /// The prompt is hidden for every completion, including cancelled ones. Cancellation then
      /// shows nothing, while an error shows its exception text.
      /// </summary>
      private void WalletManager_AsyncCompleted(object sender, AsyncCompletedEventArgs e)
      {
         m_aFormHost.HidePrompt();
         if (e.Cancelled) return;
         if (e.Error != null)
         {
            m_aFormHost.ShowAlert(null, Txt.GetExceptionText(e.Error));
         }
      }

      private void WalletManager_CloudFindAllFilesCompleted(object sender, AsyncCompletedEventArgs e)
      {
         // The pending wallet is taken and cleared before the result is checked, so a cancelled or
         // failed search drops it rather than keeping it. A successful search pushes it through
         // CloudAutoPushWallet, which still checks the network and the sync state.
         WalletInfo aWalletInfo = m_aAutoPushWallet;
         m_aAutoPushWallet = null;
         if (!e.Cancelled && e.Error == null && aWalletInfo != null)
         {
            CloudAutoPushWallet(aWalletInfo);
         }
      }

      /// <summary>
      /// Shows the alert itself when returning false, so callers only need to return.
      /// </summary>
      private bool _EnsureNetworkAvailable()
      {
         bool fAvailable = IsNetworkAvailable;
         if (!fAvailable)
         {
            FormHost.ShowAlert(null, Txt.Get("StartWalletManager_NetworkNotAvailable"));
         }
         return fAvailable;
      }

      private void _CloudStartPush(WalletInfo aWalletInfo, bool fDefragBeforePush)
      {
         // After a successful defrag, the push recurses with fDefragBeforePush false, so each push
         // defragments at most once. A failed defrag shows its result text and skips the upload.
         if (fDefragBeforePush)
         {
            _DefragWalletCore(aWalletInfo, delegate(WalletDefragResult aResult)
               {
                  if (aResult.Success)
                  {
                     _CloudStartPush(aWalletInfo, false);
                  }
                  else
                  {
                     FormHost.ShowInfo(aResult.Wallet.WalletName, aResult.ResultDisplayText);
                  }
               });
         }
         else
         {
            // Results other than Started and Failed show neither a prompt nor an alert; the same
            // holds for pulls below.
            switch (m_aWalletManager.CloudStartPushFile(aWalletInfo))
            {
               case CloudSyncState.Started:
                  m_aFormHost.ShowPrompt(aWalletInfo.WalletName, Txt.Get("StartWalletManager_CloudPushBodyText"));
                  break;

               case CloudSyncState.Failed:
                  FormHost.ShowAlert(aWalletInfo.WalletName, Txt.Get("StartWalletManager_CloudStartPushFailed"));
                  break;
            }
         }
      }

      private void _CloudStartPull(WalletInfo aWalletInfo)
      {
         switch (m_aWalletManager.CloudStartPullFile(aWalletInfo))
         {
            case CloudSyncState.Started:
               m_aFormHost.ShowPrompt(aWalletInfo.WalletName, Txt.Get("StartWalletManager_CloudPullBodyText"));
               break;

            case CloudSyncState.Failed:
               FormHost.ShowAlert(aWalletInfo.WalletName, Txt.Get("StartWalletManager_CloudStartPullFailed"));
               break;
         }
      }

      /// <summary>
      /// Shows a progress prompt, hides it when DefragWalletAsync calls back, and then passes the
      /// result to fnFinished when one is given.
      /// </summary>
      private void _DefragWalletCore(WalletInfo aWalletInfo, Action<WalletDefragResult> fnFinished)
      {
         m_aFormHost.ShowPrompt(aWalletInfo.WalletName, Txt.Get("StartWalletManager_Defragging"));
         m_aWalletManager.DefragWalletAsync(aWalletInfo, delegate(WalletDefragResult aResult)
            {
               m_aFormHost.HidePrompt();
               if (fnFinished != null) fnFinished(aResult);
            });
      }

      /// <summary>
      /// These are left to subclasses; CommandWalletExport calls ExportWallet once CanExport has
      /// enabled it.
      /// </summary>
      public abstract void CreateWallet();

      public abstract void OpenWallet();

      public abstract void ExportWallet(WalletInfo aWalletInfo);
   }
}
