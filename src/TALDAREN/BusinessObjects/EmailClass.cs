/*
 * Sends one mail message through an SMTP server and records it in the database. The constructor
 * loads the server name, account name and account password from a settings procedure. Callers then
 * fill the recipient lists, subject, body, attachments and UserId before calling SendEmail. After
 * a successful send, SaveEmailRecord stores UserId with an XML copy of the message built by
 * EmailMessage.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Net;
using System.Net.Mail;
using System.Xml;
using System.Text;
using Products.DataLayer;

namespace TALDAREN.BusinessObjects
{ 
    public class EmailClass
    {

        private DatabaseAccessClass _dbAccessClass = new DatabaseAccessClass(true);
        /// <summary>
        /// The lists start empty, and each setter replaces a whole list, which drops the account
        /// address the constructor put in Bcc.
        /// </summary>
        List<string> _to = new List<string>();
        List<string> _cc = new List<string>();
        List<string> _bcc = new List<string>();
        List<string> _attachments = new List<string>();

        #region Declare Public Variables

        public string Smtp { get; set; }
        public string AccountUsername { get; set; }
        public string AccountPassword { get; set; }
        public List<string> To { get { return _to; }            set { _to = value; } }
        public List<string> Cc { get { return _cc; }            set { _cc = value; }        }
        public List<string> Bcc { get { return _bcc; }            set { _bcc = value; }        }
        public string Subject { get; set; }
        public string Body { get; set; }
        public List<string> Attachments { get { return _attachments; }            set { _attachments = value; }        }
        public int UserId { get; set; }



        #endregion
        

        /// <summary>
        /// Each settings row is matched by its Code. Unknown codes are ignored and a repeated code
        /// overwrites the value, except that every EMAIL_ACCUSER row adds another Bcc entry.
        /// </summary>
        public EmailClass()
        {
            StringBuilder sbSql = new StringBuilder();
            sbSql.Append("stp_TALDAREN_Select_EmailSettings ");

            foreach (DataRow dr in _dbAccessClass.DBDataset(sbSql.ToString().Trim()).Tables[0].Rows)
            {
                switch (dr["Code"].ToString().Trim())
                {
                    case "EMAIL_SMTP":
                        this.Smtp = (dr["Value"].ToString().Trim());
                        break;
                    case "EMAIL_ACCUSER":
                        this.AccountUsername = (dr["Value"].ToString().Trim());
                        // The sending account is added to Bcc, so it gets a copy of every message
                        // unless Bcc is replaced.
                        this.Bcc.Add(this.AccountUsername);
                        break;
                    case "EMAIL_ACCPASS":
                        this.AccountPassword = (dr["Value"].ToString().Trim());
                        break;
                }
            }
        }

        public void SendEmail()
        {
           SmtpClient smtp = new SmtpClient(this.Smtp);
           // The timeout is in milliseconds, so 300000 is five minutes.
           smtp.Timeout = 300000;
           smtp.UseDefaultCredentials = false;
           smtp.Credentials = new NetworkCredential(this.AccountUsername, this.AccountPassword);

           MailMessage message = new MailMessage();
           // The account name is used as the sender, so it has to be a valid address or
           // MailAddress throws.
           message.From = new MailAddress(this.AccountUsername);

           // Each address is parsed here, so one bad address stops the send before anything goes
           // out.
           foreach (string address in this.To)
           {
               message.To.Add(new MailAddress(address));
           }
           foreach (string address in this.Cc)
           {
               message.CC.Add(new MailAddress(address));
           }
           foreach (string address in this.Bcc)
           {
               message.Bcc.Add(new MailAddress(address));
           }
           foreach (string path in this.Attachments)
           {
               // Attachment opens the file at the path, so a missing file throws here.
               Attachment attachment = new Attachment(path);
               if (attachment != null) { message.Attachments.Add(attachment); }
           }
           message.Subject = this.Subject;
           message.Body = this.Body;

           smtp.Send(message);
           // The log is written only after Send returns, so a failed send leaves no record.
           SaveEmailRecord();
        }

        /// <summary>
        /// Passes UserId and the message XML as text to the log procedure, then drops the last two
        /// characters as the other writers do.
        /// </summary>
        private void SaveEmailRecord()
        {
            StringBuilder sbSql = new StringBuilder();
            sbSql.Append("stp_TALDAREN_DIU_EmailLog ");
            sbSql.Append(DatabaseAccessClass.DBValidateNumericInput(UserId));
            sbSql.Append(DatabaseAccessClass.DBValidateStringInput(EmailMessage().InnerXml));

            _dbAccessClass.DBInsert(sbSql.Remove(sbSql.Length - 2, 2).ToString().Trim());
        }

        /// <summary>
        /// Builds a Message element holding From, To, Cc, Bcc, Attachments, Subject and Body in
        /// that order, with one Detail element per address and one Attachment per path; empty lists
        /// still give empty elements.
        /// </summary>
        private XmlDocument EmailMessage()
        {
            XmlDocument xmldoc = new XmlDocument();
            XmlNode nMessage = xmldoc.CreateElement("Message");
            xmldoc.AppendChild(nMessage);
                XmlNode nFrom = xmldoc.CreateElement("From");
                nFrom.AppendChild(xmldoc.CreateTextNode(this.AccountUsername));
            nMessage.AppendChild(nFrom);

                XmlNode nTo = xmldoc.CreateElement("To");
                XmlNode nDetail;
                foreach (string address in this.To)
                {
                    nDetail = xmldoc.CreateElement("Detail");
                    // Text nodes are escaped when written out, so & and < in addresses or body
                    // text do not break the XML.
                    nDetail.AppendChild(xmldoc.CreateTextNode(address));
                    nTo.AppendChild(nDetail);
                }
            nMessage.AppendChild(nTo);

                XmlNode nCc = xmldoc.CreateElement("Cc");
                foreach (string address in this.Cc)
                {
                    nDetail = xmldoc.CreateElement("Detail");
                    nDetail.AppendChild(xmldoc.CreateTextNode(address));
                    nCc.AppendChild(nDetail);
                }
            nMessage.AppendChild(nCc);

                XmlNode nBcc = xmldoc.CreateElement("Bcc");
                foreach (string address in this.Bcc)
                {
                    nDetail = xmldoc.CreateElement("Detail");
                    nDetail.AppendChild(xmldoc.CreateTextNode(address));
                    nBcc.AppendChild(nDetail);
                }
            nMessage.AppendChild(nBcc);

                XmlNode nAttachments = xmldoc.CreateElement("Attachments");
                foreach (string path in this.Attachments)
                {
                    XmlNode nAttachment = xmldoc.CreateElement("Attachment");
                    nAttachment.AppendChild(xmldoc.CreateTextNode(path));
                    nAttachments.AppendChild(nAttachment);
                }
            nMessage.AppendChild(nAttachments);

                XmlNode nSubject = xmldoc.CreateElement("Subject");
                nSubject.AppendChild(xmldoc.CreateTextNode(this.Subject));
            nMessage.AppendChild(nSubject);

                XmlNode nBody = xmldoc.CreateElement("Body");
                nBody.AppendChild(xmldoc.CreateTextNode(this.Body));
            nMessage.AppendChild(nBody);
            

            return xmldoc;
        }

    }
}
