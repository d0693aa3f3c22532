/*
 * Pair of calls to pause and later resume change notifications.
 */
namespace MeldaZa.CoreAssets.GUI.Framework;

public interface ISuspendNotifications
{
	void SuspendNotifications();

	void ResumeNotifications();
}
