/*
 * Sends an HTML mail to the developers through the SMTP server set in the program's config
 * (system.net/mailSettings); the receivers are the appSettings value ExceptionMailTo.
 */
using System.Configuration;
using System.Net.Mail;

namespace WinSorting.WPF.Utils
{
    public static class MailHelper
    {
        public static void Send(string subject, string body)
        {
            using (var client = new SmtpClient())
            using (var message = new MailMessage())
            {
                message.To.Add(ConfigurationManager.AppSettings["ExceptionMailTo"]);
                message.Subject = subject;
                message.Body = body;
                message.IsBodyHtml = true;
                client.Send(message);
            }
        }
    }
}
