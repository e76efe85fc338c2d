/// <summary>
/// Card modifier base that reads only the effect attribute from an XML node; duration stays zero.
/// </summary>
public class BaseCardModifier 
{
    public float duration;
    public string effect;

	public BaseCardModifier(HCXMLParser parser, object xml_node) {
		parser.GetValue(xml_node, "effect", ref effect);
	}

    public override string ToString() {
        return "base_mod";
    }
}
