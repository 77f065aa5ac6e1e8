// Stand-in for System.Net.Mail.SmtpClient (compiled into the site, it wins over System's type): there is no mail server
// here, and Mono's SmtpClient(host, port) ignores the delivery method of system.net/mailSettings. Send writes each message
// (from, to, cc, subject, body) as an .eml file into the pickup folder that Web.config names (specifiedPickupDirectory).
using System;
using System.IO;
using System.Linq;
using System.Net.Configuration;
using System.Text;
using System.Web.Configuration;
using System.Web.Hosting;

namespace System.Net.Mail
{
    public class SmtpClient : IDisposable
    {
        public SmtpClient(string host, int port)
        {
        }

        public ICredentialsByHost Credentials { get; set; }
        public bool EnableSsl { get; set; }

        /// <summary>The pickup folder of system.net/mailSettings/smtp; a relative one is under the site's root.</summary>
        public static string PickupDirectory
        {
            get
            {
                SmtpSection smtp = WebConfigurationManager.GetSection("system.net/mailSettings/smtp") as SmtpSection;
                string folder = smtp == null ? null : smtp.SpecifiedPickupDirectory.PickupDirectoryLocation;
                if (string.IsNullOrEmpty(folder)) throw new InvalidOperationException("Web.config names no pickup directory for the mail.");
                return Path.IsPathRooted(folder) ? folder : Path.Combine(HostingEnvironment.ApplicationPhysicalPath ?? AppDomain.CurrentDomain.BaseDirectory, folder);
            }
        }

        /// <summary>Writes the message into the pickup folder as a new .eml file.</summary>
        public void Send(MailMessage message)
        {
            StringBuilder eml = new StringBuilder();
            eml.Append("X-Sender: " + message.From.Address + "\r\n");
            eml.Append("From: " + message.From + "\r\n");
            eml.Append("To: " + string.Join(", ", message.To.Select(a => a.ToString())) + "\r\n");
            if (message.CC.Count > 0) eml.Append("Cc: " + string.Join(", ", message.CC.Select(a => a.ToString())) + "\r\n");
            eml.Append("Date: " + DateTime.Now.ToString("r") + "\r\n");
            eml.Append("Subject: =?utf-8?B?" + Convert.ToBase64String(Encoding.UTF8.GetBytes(message.Subject ?? "")) + "?=\r\n");
            eml.Append("MIME-Version: 1.0\r\n");
            eml.Append("Content-Type: " + (message.IsBodyHtml ? "text/html" : "text/plain") + "; charset=utf-8\r\n");
            eml.Append("Content-Transfer-Encoding: 8bit\r\n\r\n");
            eml.Append(message.Body);
            string folder = PickupDirectory;
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, Guid.NewGuid().ToString("N") + ".eml"), eml.ToString(), new UTF8Encoding(false));
        }

        public void Dispose() { }
    }
}
