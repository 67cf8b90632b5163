// Stand-in for the Unity engine's Social API, not the engine: calls go to the active platform.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	public static class Social
	{
		public static ISocialPlatform Active { get; set; }
		public static ILocalUser localUser { get { return Active.localUser; } }
		public static void ReportProgress(string id, double progress, Action<bool> callback) { Active.ReportProgress(id, progress, callback); }
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ReportProgress(string id, double progress, Action<bool> callback);
	}

	public interface ILocalUser
	{
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}

	public interface IAchievement { }
}
