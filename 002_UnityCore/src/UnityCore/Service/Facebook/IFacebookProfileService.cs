/*
 * Facebook profile service that exposes an ID and a logged-in flag. Login with read permissions,
 * login with publish permissions and logout each report success through a bool callback.
 */
using System;

namespace UnityCore.Service.Facebook
{
	public interface IFacebookProfileService : ISharedService
    {
        string ID { get; }
        bool LoggedIn { get; }

        void LoginWithReadPermissions(Action<bool> callback);

        void LoginWithPublishPermissions(Action<bool> callback);

        void LogOut(Action<bool> callback);
	}
}
