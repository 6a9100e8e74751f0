/// <summary>
/// A platform service PlatformManager keeps by its ServiceType.
/// </summary>
public interface IPlatformService
{
    void Init();

    ServiceType GetServiceType();
}
