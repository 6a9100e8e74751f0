/// <summary>
/// Lists three services, Facebook, Google and GameCenter, with values 0 to 2.
/// </summary>
public enum ServiceType
{
    Facebook,
    Google,
    GameCenter
}
