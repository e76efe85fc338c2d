/// <summary>
/// Filter that rejects every object: ProcessFilter returns false for any id.
/// </summary>
public class FilterZoneStrike : BaseFilterScript {

    public FilterZoneStrike() {
    }

    public override bool ProcessFilter(int ObjectId) {

        return false;
    }
}
