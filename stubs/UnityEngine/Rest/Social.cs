// Stands in for UnityEngine.Social and the UnityEngine.SocialPlatforms interfaces. The default platform is a
// local one with no account service behind it: its user is never signed in (Authenticate answers false).
// Another platform (e.g. Google Play Games) becomes active by setting Social.Active.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public interface IUserProfile
	{
		string userName { get; }
	}

	public interface ILocalUser : IUserProfile
	{
		void Authenticate(Action<bool> callback);
	}

	public interface IAchievement
	{
	}

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
	}

	internal sealed class LocalSocialPlatform : ISocialPlatform
	{
		private readonly LocalSocialUser user = new LocalSocialUser();

		public ILocalUser localUser { get { return user; } }
	}

	internal sealed class LocalSocialUser : ILocalUser
	{
		public string userName { get { return string.Empty; } }

		public void Authenticate(Action<bool> callback)
		{
			if (callback != null)
				callback(false);
		}
	}
}

namespace UnityEngine
{
	public sealed class Social
	{
		private static ISocialPlatform active;

		public static ISocialPlatform Active
		{
			get
			{
				if (active == null)
					active = new LocalSocialPlatform();
				return active;
			}
			set { active = value; }
		}
	}
}
