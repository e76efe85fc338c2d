public class HealthModifier: BaseCardModifier 
{
    public float health_value;

	/// <summary>
	/// health_value is never read here and stays 0.
	/// </summary>
	public HealthModifier(HCXMLParser parser, object xml_node) : base (parser, xml_node)
	{
	}

    public override string ToString() {
        return "health_mod";
    }
}
