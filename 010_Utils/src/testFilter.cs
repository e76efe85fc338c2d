/// <summary>
/// Filter that accepts every object: ProcessFilter returns true for any id.
/// </summary>
public class testFilter : BaseFilterScript {
    

    public testFilter() {
    }

    public override bool ProcessFilter(int ObjectId) {
        return true;
    }
}
