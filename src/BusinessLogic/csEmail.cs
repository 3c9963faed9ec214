/*
 * Sends a mail message over SMTP using server and account settings read from the database, then
 * logs what was sent. The constructor loads the settings and must run before SendEmail, which
 * relies on Smtp, AccountUsername and AccountPassword; callers fill the recipient lists,
 * Attachments, Subject, Body and UserId in between. SendEmail builds a MailMessage from these,
 * sends and disposes it, and calls SaveEmailRecord only after a successful send. SaveEmailRecord
 * logs the XML built by EmailMessage.
 */
namespace Products.BusinessLogic
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Net;
    using System.Net.Mail;
    using Products.DataLayer;
    using System.Xml;
    using System.Text;

    public class csEmail
    {
        private DatabaseAccessClass _dbAccessClass = new DatabaseAccessClass(true);

        public string Smtp { get; set; }
        public string AccountUsername { get; set; }
        public string AccountPassword { get; set; }

        /// <summary>
        /// The lists start empty, and SendEmail and EmailMessage enumerate all four.
        /// </summary>
        private List<String> _to = new List<string>();
        private List<String> _cc = new List<string>();
        private List<String> _bcc = new List<string>();
        private List<String> _attachments = new List<string>();

        public List<String> To
        {
            get { return _to; }
            set { _to = value; }
        }

        public List<String> Cc
        {
            get { return _cc; }
            set { this._cc = value; }
        }

        /// <summary>
        /// Assigning a new list here drops the sending account address the constructor added to
        /// Bcc; adding to the existing list keeps it.
        /// </summary>
        public List<String> Bcc
        {
            get { return _bcc; }
            set { _bcc = value; }
        }
        public String Subject { get; set; }
        public String Body { get; set; }
        public List<string> Attachments
        {
            get { return _attachments; }
            set { _attachments = value; }
        }
        public int UserId { get; set; }

        /// <summary>
        /// Each settings row names a setting in Code and carries it in Value. Unknown codes are
        /// ignored, and a repeated code lets the later row win, except that every EMAIL_ACCUSER row
        /// also appends to Bcc.
        /// </summary>
        public csEmail()
        {
            StringBuilder stb = new StringBuilder();

            stb.Append("stp_TALDAREN_Select_EmailSettings ");

            DataSet dataSet = _dbAccessClass.DBDataset(stb.ToString().Trim());

            foreach (DataRow row in dataSet.Tables[0].Rows)
            {
                switch (row["Code"].ToString().Trim())
                {
                    case "EMAIL_SMTP":
                        this.Smtp = row["Value"].ToString().Trim();
                        break;
                    case "EMAIL_ACCUSER":
                        this.AccountUsername = row["Value"].ToString().Trim();
                        // Every message therefore blind-copies the sending account, and that
                        // address also appears in the logged Bcc list.
                        this.Bcc.Add(AccountUsername);
                        break;
                    case "EMAIL_ACCPASS":
                        this.AccountPassword = row["Value"].ToString().Trim();
                        break;
                }
            }
        }

        public void SendEmail()
        {

            // If a settings row was missing, the matching property is still null here.
            SmtpClient smtp = new SmtpClient(Smtp);
            
          
            // Timeout is in milliseconds, so 300000 allows a send of up to five minutes.
            smtp.Timeout=300000;
            
            smtp.UseDefaultCredentials = false;
            smtp.Credentials = new NetworkCredential(this.AccountUsername, AccountPassword);

            MailMessage message = new MailMessage();
            
            message.From = new MailAddress(this.AccountUsername);

            // MailAddress parses each string and throws on a malformed address, so one bad entry
            // in To, Cc or Bcc fails the whole call before sending.
            foreach (string to in this.To)
            {
                message.To.Add(new MailAddress(to));
            }
            foreach (string cc in Cc)
            {
                message.CC.Add(new MailAddress(cc));
            }
            foreach (string bcc in Bcc)
            {
                message.Bcc.Add(new MailAddress(bcc));
            }
            foreach (string file in Attachments)
            {
                // Attachment opens the file by path, so a missing file throws here.
                Attachment attachment = new Attachment(file);
                if (attachment != null)
                {
                    message.Attachments.Add(attachment);
                }
            }

            message.Subject = this.Subject;

            message.Body = this.Body;
            

            // If Send throws, the finally still releases the message, attachments and client, and
            // the exception skips SaveEmailRecord, so only sent messages are logged.
            try
            {
                smtp.Send(message);
            }
            finally
            {
                // Releases the attachment files; Mono's MailMessage.Dispose leaves them open.
                message.Attachments.Dispose();
                message.Dispose();
                smtp.Dispose();
            }

            this.SaveEmailRecord();
        }

        /// <summary>
        /// Runs after the message is disposed but reads only this object's properties and lists, so
        /// the log holds the same recipients, attachment paths, subject and body that were sent.
        /// </summary>
        private void SaveEmailRecord()
        {
            StringBuilder strBuilder = new StringBuilder();

            strBuilder.Append("stp_TALDAREN_DIU_EmailLog ");
            strBuilder.Append(DatabaseAccessClass.DBValidateNumericInput(UserId));
            strBuilder.Append(DatabaseAccessClass.DBValidateStringInput(this.EmailMessage().InnerXml));

            _dbAccessClass.DBInsert(strBuilder.Remove (strBuilder.Length -2 ,2).ToString ().Trim ());
        }
        /// <summary>
        /// Builds a Message element with From, To, Cc, Bcc, Attachments, Subject and Body children
        /// in that order. Each address becomes a Detail child and each path an Attachment child,
        /// and an empty list still yields its empty parent element. Values go in as text nodes, so
        /// markup characters are escaped when InnerXml is read.
        /// </summary>
        private XmlDocument EmailMessage()
        {
            XmlDocument xDoc = new XmlDocument();

            XmlNode xRoot = xDoc.CreateElement("Message");

            xDoc.AppendChild(xRoot);

            XmlNode xFrom = xDoc.CreateElement("From");

            xFrom.AppendChild(xDoc.CreateTextNode(AccountUsername));

             xRoot.AppendChild(xFrom);

             XmlNode xTo = xDoc.CreateElement("To");

             XmlNode xNode;
             foreach (string to in this.To)
             {
                 xNode = xDoc.CreateElement("Detail");
                 xNode.AppendChild(xDoc.CreateTextNode(to));
                 xTo.AppendChild(xNode);
             }
             xRoot.AppendChild(xTo);

             XmlNode xCc = xDoc.CreateElement("Cc");

             foreach (string cc in this.Cc)
             {
                 xNode = xDoc.CreateElement("Detail");
                 xNode.AppendChild(xDoc.CreateTextNode(cc));
                 xCc.AppendChild(xNode);
             }
             xRoot.AppendChild(xCc);

             XmlNode xBcc = xDoc.CreateElement("Bcc");

             foreach (string bcc in this.Bcc)
             {
                 xNode = xDoc.CreateElement("Detail");
                 xNode.AppendChild(xDoc.CreateTextNode(bcc));
                 xBcc.AppendChild(xNode);
             }
             xRoot.AppendChild(xBcc);

             XmlNode xAttachments = xDoc.CreateElement("Attachments");

             XmlNode xAttachment;
             foreach (string attachment in this.Attachments)
             {
                 xAttachment = xDoc.CreateElement("Attachment");
                 xAttachment.AppendChild(xDoc.CreateTextNode(attachment));
                 xAttachments.AppendChild(xAttachment);
             }
            
             xRoot.AppendChild(xAttachments);

             XmlNode xSubject = xDoc.CreateElement("Subject");

             xSubject.AppendChild(xDoc.CreateTextNode(this.Subject));

            xRoot.AppendChild ( xSubject);

            XmlNode xBody = xDoc.CreateElement("Body");

            xBody.AppendChild(xDoc.CreateTextNode(this.Body));

            xRoot.AppendChild (xBody);


            return xDoc;
      

            
        }

    }
}
