// Stand-in for the XMail mail service's proxy, which is not to be had here. It really sends:
// each message goes to System.Net.Mail.SmtpClient, which delivers it into the pickup folder that
// the XMailPickupDirectory app setting names.
using System;
using System.Configuration;
using System.IO;
using System.Net.Mail;
using NGX.Framework.Client.Security;

namespace XMail
{
    public class IRecipientsCollection
    {
        public string tEmailAddress;
        public string tFriendlyName;
    }

    public class IMessage
    {
        public IRecipientsCollection[] collRecipients;
        public string tSenderFriendlyName;
        public string tSenderEmailAddress;
        public string tSubject;
        public string tBody;
    }

    public class ISendMessage
    {
        public IMessage objMessage;
        public bool bWaitForDeliverance;
    }

    public class ISendMessageReply
    {
        public bool bSuccess;
    }

    public interface XMail30PortType
    {
        ISendMessageReply SendMessage(ISendMessage request);
    }

    public static class XMailPortTypeFactory
    {
        public static XMail30PortType CreateProxy(SecurityContext securityContext, object owner)
        {
            return new PickupFolderProxy();
        }

        private class PickupFolderProxy : XMail30PortType
        {
            public ISendMessageReply SendMessage(ISendMessage request)
            {
                IMessage message = request.objMessage;
                ISendMessageReply reply = new ISendMessageReply();
                try
                {
                    string folder = Path.GetFullPath(ConfigurationManager.AppSettings["XMailPickupDirectory"]);
                    Directory.CreateDirectory(folder);
                    using (MailMessage mail = new MailMessage())
                    {
                        mail.From = new MailAddress(message.tSenderEmailAddress, message.tSenderFriendlyName);
                        foreach (IRecipientsCollection recipient in message.collRecipients)
                            mail.To.Add(new MailAddress(recipient.tEmailAddress, recipient.tFriendlyName));
                        mail.Subject = message.tSubject;
                        mail.Body = message.tBody;
                        SmtpClient client = new SmtpClient();
                        client.DeliveryMethod = SmtpDeliveryMethod.SpecifiedPickupDirectory;
                        client.PickupDirectoryLocation = folder;
                        client.Send(mail);
                    }
                    reply.bSuccess = true;
                }
                catch (Exception)
                {
                    reply.bSuccess = false;
                }
                return reply;
            }
        }
    }
}
