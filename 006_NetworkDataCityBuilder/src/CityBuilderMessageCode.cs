/*
 * Numbers the city-builder message kinds from 1000 to 1015 and gives several of them a second name
 * bound to the same number.
 */
namespace Network.Data.CityBuilder
{
  public enum CityBuilderMessageCode
  {
    /// <summary>
    /// The codes run one after another from 1000, so a new code needs an unused number; two names
    /// with one number compare as the same code.
    /// </summary>
    UpdateUnitsInfo = 1000,
    GetUnitsInfo = 1001,
    GetProfile = 1002,
    UpdateProfile = 1003,
    GetFractionsInfo = 1004,
    GetReliefElementsInfo = 1005,
    Relief = 1006,
    GetUserResources = 1007,
    ClearRelief = 1008,
    ClearReliefTaskCompleted = 1009,
    GetClearReliefTasks = 1010,
    DeleteClearReliefTask = 1011,
    GetWorldRegions = 1012,
    GetConflicts = 1013,
    GetUnitsTypesInfo = 1014,
    GetPriceList = 1015,

    // Other names the requests, handlers and managers use for the codes above.
    GetFractions = GetFractionsInfo,
    GetReliefElements = GetReliefElementsInfo,
    GetUnitsTypes = GetUnitsTypesInfo,
    GetResources = GetUserResources,
    UpdateUserUnitsInfo = UpdateUnitsInfo,
    CompleteProfile = UpdateProfile,
  }
}
