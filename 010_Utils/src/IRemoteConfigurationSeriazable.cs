/// <summary>
/// Two calls: one stores state to remote configuration, the other reads it back.
/// </summary>
public interface IRemoteConfigurationSeriazable
{
  void StoreToRemoteConfiguration();

  void ReadFromRemoteConfiguration();
}
