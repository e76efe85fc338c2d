/// <summary>
/// One purchased item of an attribution event (MATEventData.Items).
/// </summary>
public class MATItemData
{
	public string Name { get; set; }

	public int Quantity { get; set; }

	public double UnitPrice { get; set; }

	public double Revenue { get; set; }
}
