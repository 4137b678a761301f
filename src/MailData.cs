public class MailData
{
    public string ID;
    public int mailType;
    public string Attachment;
    // A server mail's own text and photo (a local mail's come from the localMails config).
    public string Content;
    public string Photo;
}
