public class MailData
{
    public string ID;
    public int mailType;
    public string Attachment;
}
