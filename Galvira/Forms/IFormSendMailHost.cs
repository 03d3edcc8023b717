using Galvira.AppBase;

namespace Galvira.Forms
{
    /// <summary>
    /// A host that can send e-mails.
    /// </summary>
    public interface IFormSendMailHost
    {
        /// <summary>
        /// Sends the given e-mail.
        /// </summary>
        /// <param name="aEmail">The e-mail to send.</param>
        bool SendEMail(AppEmail aEmail);
    }
}
