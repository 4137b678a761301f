// Stand-in for the Helpshift SDK's HelpshiftSdk (Helpshift), the in-game support desk: shows nothing, and no reply
// from support ever comes (no unread messages).
namespace Helpshift
{
    public class HelpshiftSdk
    {
        private static HelpshiftSdk s_instance;

        public static HelpshiftSdk getInstance()
        {
            return s_instance ?? (s_instance = new HelpshiftSdk());
        }

        public void showConversation()
        {
        }

        public void showFAQs()
        {
        }

        public int getNotificationCount(bool isAsync)
        {
            return 0;
        }
    }
}
