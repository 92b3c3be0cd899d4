// Stand-in for the Unity engine's social API (UnityEngine.Social, UnityEngine.SocialPlatforms).
// Before a platform is activated, sign-in fails, as it does in Unity without a platform.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
        bool authenticated { get; }
        string userName { get; }
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        sealed class NoPlatform : ISocialPlatform, ILocalUser
        {
            public ILocalUser localUser => this;
            public void Authenticate(Action<bool> callback) => callback(false);
            public bool authenticated => false;
            public string userName => "";
        }

        static ISocialPlatform _active;

        public static ISocialPlatform Active
        {
            get => _active ??= new NoPlatform();
            set => _active = value;
        }

        public static ILocalUser localUser => Active.localUser;
    }
}
