// Stand-in for the Steamworks.NET SDK (namespace Steamworks). No Steam client runs here, so the API is never
// initialised (src/Assets/Scripts/MySteamManager.cs keeps MySteamManager.Initialized false and never calls SteamAPI).
// The one call src/ makes, SteamFriends.GetPersonaName() (Game.cs, guarded by MySteamManager.Initialized), does what
// Steamworks.NET does when the API is not initialised: it throws. Written from what src/ calls.
using System;

namespace Steamworks
{
    public static class SteamFriends
    {
        /// <summary>Steam is not initialised here: throws, as Steamworks.NET does before SteamAPI.Init succeeded.</summary>
        public static string GetPersonaName()
        {
            throw new InvalidOperationException("Steamworks is not initialized.");
        }
    }
}
