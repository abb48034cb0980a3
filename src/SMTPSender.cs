/*
 * Sends a mail from the configured sender address to the receiver over SMTP. The body is made of
 * the given paragraphs and the subject is fixed. It connects to the configured host on port 25
 * with SSL enabled and logs in with the sender address and the stored password. The message is
 * disposed when sending returns or throws.
 */
using System;
using System.Net;
using System.Net.Mail;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using UnityEngine;

[Serializable]
public class SMTPSender
{
    [SerializeField] private string sender;
    [SerializeField] private string receiver;

    [Header("SMTP config")]
    [SerializeField] private string smtpHost;
    [SerializeField] private string smtpPassword;
 
    public void SendMail(params string[] paragraphs)
    {
        //From
        using (MailMessage mail = new MailMessage())
        {
            mail.From = new MailAddress(sender);
            
            mail.To.Add(receiver);
            mail.Subject = "Test Bug Report";
            // Example: the paragraphs "a" and "b" give the body "a\n\nb"; no arguments give an
            // empty body.
            mail.Body = string.Join("\n\n", paragraphs);
     
            SmtpClient smtp = new SmtpClient(smtpHost);
            smtp.Port = 25;
            smtp.DeliveryMethod = SmtpDeliveryMethod.Network;
            smtp.EnableSsl = true;
            smtp.UseDefaultCredentials = false; 
            //credentials
            smtp.Credentials = new NetworkCredential(sender, smtpPassword);
     
            smtp.Send(mail);
        }
    } 
}
