using System.Collections;

/// <summary>
/// A platform service that signs a player in.
/// </summary>
public interface IAuthBase
{
    bool IsAuth();

    string GetId();

    IEnumerator ProcessAuth(AuthResult authResult);

    IEnumerator ProcessGetSocialInfo(SocialInfo info);

    void LogoutAuth();
}
