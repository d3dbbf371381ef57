// Stand-in of the share plug-in (SocialConector) that the result screen posts to: it prints the service and
// the text instead of opening Twitter or LINE.
using UnityEngine;

public static class SocialConector
{
	public enum ServiceType { Twitter, Line }

	public static void PostMessage(ServiceType service, string message)
	{
		MonoBehaviour.print("share to " + service + ": " + message.Replace("\n", "\\n"));
	}
}
