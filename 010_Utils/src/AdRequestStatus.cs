/// <summary>
/// Four ad request states: nothing yet, requested, ready and error.
/// </summary>
public enum AdRequestStatus
{
  Nothing,
  Requested,
  Ready,
  Error,
}
