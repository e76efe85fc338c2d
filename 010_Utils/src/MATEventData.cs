/*
 * Optional fields of one tracked event; EmbeddedMATPluginCore copies each nullable property only
 * when it holds a value.
 */
using Utils.CrossPromotion.MAT;

public class MATEventData
{
	public MATEventData()
	{
	}
	
	public int? Id { get; set; }
	
	public MATItemData[] Items;
	
	public double? Revenue { get; set; }
	
	public string Receipt;
	
	public string ContentId;
	
	public int? Level { get; set; }
	
	public int? Quantity { get; set; }
	
	public double? Rating { get; set; }
	
	public string CurrencyCode;
}
