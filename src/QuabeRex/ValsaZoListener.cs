/*
 * Declares one callback that receives the authorized flag both before and after a change, so an
 * implementer can tell which way it went.
 */
namespace QuabeRex
{
	public interface ValsaZoListener
	{
		void OnAuthorChanged(bool beforeAuthorized, bool newAuthorized);
	}
}
