/*
 * Opens a URL through the shared workspace; null or empty input returns false without trying.
 */
using AppKit;
using Foundation;

namespace Galvira.Forms
{
  public static class FormHelper
  {
    internal static bool OpenUrl(string sUrl)
    {
      if (string.IsNullOrEmpty(sUrl))
      {
        return false;
      }

      var aAddress = new NSUrl(sUrl);

      return NSWorkspace.SharedWorkspace.OpenUrl(aAddress);
    }
  }
}
