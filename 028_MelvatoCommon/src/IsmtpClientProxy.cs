/*
 * Declares a mail-sending contract with a synchronous and an asynchronous method, each taking a
 * body, a subject and recipient addresses.
 */
using System.Collections.Generic;
using System.Net.Mail;

namespace Melvato.Common
{
    public interface ISmtpClientProxy
    {
        IList<MailMessage> AsyncSend(string mailBody, string mailSubject, IList<string> toMailArray);
        IList<MailMessage> Send(string mailBody, string mailSubject, IList<string> toMailArray);
    }

}
