/// <summary>
/// Processor that adds nothing beyond the base purchase event and has no remote values.
/// </summary>
public class ProductPurchaseProcessorDisableAds : ProductPurchaseProcessorBase
{
    public override void Process(string compressedProcessData)
    {
        base.Process(compressedProcessData);
    }

    protected override void StoreValuesToRemoteConfiguration()
    {
    }

    public override void ReadFromRemoteConfiguration()
    {
    }
}
