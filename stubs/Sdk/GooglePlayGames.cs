// Stand-in for the Google Play Games plugin (namespaces GooglePlayGames, GooglePlayGames.BasicApi): a sign-in service
// where nobody signs in. src/GPGManager.cs only imports the two namespaces (its own isAuthenticate stays false) and
// calls nothing in them, so this file only makes the namespaces exist with one member-less type.
namespace GooglePlayGames.BasicApi
{
    /// <summary>The plugin's client configuration; src/ uses none of it.</summary>
    public class PlayGamesClientConfiguration
    {
    }
}
