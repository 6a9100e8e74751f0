/// <summary>
/// Records only whether Init has run; repeated Init calls change nothing.
/// </summary>
public class CustomInMobiAd
{
    public bool IsInitialized { get; private set; }

    public void Init()
    {
        if (IsInitialized)
        {
            return;
        }

        IsInitialized = true;
    }
}
