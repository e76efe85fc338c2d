/*
 * Writes product-shop settings through static Begin/Store/End pairs that forward to
 * RemoteConfigurationCore. Products are named by their game object, and their nested parts (price
 * descriptors, purchase processors, offer rules and generators) by their runtime type. Append
 * flattens a loaded document section into a map from lowercase slash paths to attribute values.
 * The Get methods rebuild the same paths from live objects to look values up, and they return null
 * until an Append has found the section.
 */
using System.Collections.Generic;
using System.Xml;


public class RemoteProducts 
{
	private Dictionary<string, string> configurationStorage;
	private readonly string rootElementName;
	
	public RemoteProducts(string rootElementName)
	{
		this.rootElementName = rootElementName;
	}
	
	#region Private local fields
	
	private static readonly string offerRulesNodeName = "OfferRules";
	private static readonly string offerGeneratorNodeName = "OfferGenerator";
	
	#endregion

	#region Public Static Methods
	
	public static void BeginProduct(Product product)
	{
		RemoteConfigurationCore.BeginElement(product.gameObject.name);
	}

	public static void EndProduct()
	{
		RemoteConfigurationCore.EndElement();
	}
	
	public static void StoreProductValue(string key, string value)
	{
		RemoteConfigurationCore.StorePropertyToCurrentElement(key, value);
	}
	
	public static void BeginPriceDescriptor(PriceDescriptorBase descriptor)
	{
		RemoteConfigurationCore.BeginElement(descriptor.GetType().Name);
	}

	public static void EndPriceDescriptor()
	{
		RemoteConfigurationCore.EndElement();
	}
	
	public static void StorePriceDescriptorValue(string key, string value)
	{
		RemoteConfigurationCore.StorePropertyToCurrentElement(key, value);
	}
	
	public static void BeginPurchaseProcessor(ProductPurchaseProcessorBase processor)
	{
		RemoteConfigurationCore.BeginElement(processor.GetType().Name);
	}

	public static void EndPurchaseProcessor()
	{
		RemoteConfigurationCore.EndElement();
	}
	
	public static void StorePurchaseProcessorValue(string key, string value)
	{
		RemoteConfigurationCore.StorePropertyToCurrentElement(key, value);
	}
	
	public static void BeginOfferRules(OfferActivationRules rules)
	{
		RemoteConfigurationCore.BeginElement(rules.GetType().Name);
	}

	public static void EndOfferRules()
	{
		RemoteConfigurationCore.EndElement();
	}
	
	public static void StoreOfferRulesValue(string key, string value)
	{
		RemoteConfigurationCore.StorePropertyToCurrentElement(key, value);
	}
	
	public static void BeginOfferGenerator(OfferContentsGenerator generator)
	{
		RemoteConfigurationCore.BeginElement(generator.GetType().Name);
	}
	
	public static void EndOfferGenerator()
	{
		RemoteConfigurationCore.EndElement();
	}
	
	public static void StoreOfferGeneratorValue(string key, string value)
	{
		RemoteConfigurationCore.StorePropertyToCurrentElement(key, value);
	}
	#endregion
	
	#region Public Methods
	
	/// <summary>
	/// Repeated calls merge into the same map rather than replacing it.
	/// </summary>
	public void Append(XmlDocument xml)
	{
		// start at root context
		var context = XmlUtils.GetChildByName(xml.DocumentElement.ChildNodes, rootElementName) as XmlElement;
		
		if (context != null)
		{
			if (configurationStorage == null)
			{
				configurationStorage = new Dictionary<string, string>();
			}
			
			// store all products
			foreach (XmlElement campaignXmlElement in context.ChildNodes)
			{
				FillDictionary(campaignXmlElement, string.Empty);
			}
		}
	}
	
	#endregion
	
	#region Private Methods
	
	
	/// <summary>
	/// Depth-first walk: the element's name extends the prefix, each attribute becomes
	/// prefix/attribute, and then the children recurse with that prefix. For example, an element
	/// Gem5 with price="10" and a child PriceFixed with amount="3" yields gem5/price -&gt; 10 and
	/// gem5/pricefixed/amount -&gt; 3. Every child node is cast to XmlElement.
	/// </summary>
	private void FillDictionary(XmlElement current, string keyPrefix)
	{
		// append own name at the end
		if (string.IsNullOrEmpty(keyPrefix))
		{
			keyPrefix = current.Name.ToLower();
		}
		else
		{
			keyPrefix = keyPrefix + "/" + current.Name.ToLower();
		}
		
		// store all attributes in dictionary
		foreach (XmlAttribute xmlParameter in current.Attributes)
		{
			var path = keyPrefix + "/" + xmlParameter.Name.ToLower();
			var value = xmlParameter.Value;
			
			// The first occurrence wins, so a duplicate path later in document order is dropped
			// instead of making Add throw.
			if (!configurationStorage.ContainsKey(path))
			{
				configurationStorage.Add(path, value);
			}
		}
		
		// store all child nodes in dictionary
		foreach (XmlElement child in current.ChildNodes)
		{
			FillDictionary(child, keyPrefix);
		}
	}
	
	/// <summary>
	/// Gets the product configuration value.
	/// </summary>
	/// <returns>
	/// The product configuration value.
	/// </returns>
	/// <param name='product'>
	/// Product.
	/// </param>
	/// <param name='parameterName'>
	/// Parameter name.
	/// </param>
	public string GetProductConfigurationValue(Product product, string parameterName)
	{
		string result = null;
		
		if (configurationStorage != null)
		{
			// Matches attributes stored directly on the product element, one level deep.
			var path = product.gameObject.name.ToLower() + "/" + parameterName.ToLower();
			configurationStorage.TryGetValue(RemoteConfigurationCore.CorrectIdentifierString(path), out result);
		}
		
		return result;
	}
	
	/// <summary>
	/// Gets the price descriptor configuration value.
	/// </summary>
	/// <returns>
	/// The price descriptor configuration value.
	/// </returns>
	/// <param name='descriptor'>
	/// Descriptor.
	/// </param>
	/// <param name='parameterName'>
	/// Parameter name.
	/// </param>
	public string GetPriceDescriptorConfigurationValue(PriceDescriptorBase descriptor, string parameterName)
	{
		string result = null;
		
		if (configurationStorage != null)
		{
			// The key has two levels before the parameter: the owning product's object name, then
			// the descriptor's runtime type name, which is the element name BeginPriceDescriptor
			// wrote.
			var path = descriptor.GetProduct().gameObject.name.ToLower() + "/" + descriptor.GetType().Name.ToLower() + "/" + parameterName.ToLower();
			configurationStorage.TryGetValue(RemoteConfigurationCore.CorrectIdentifierString(path), out result);
		}
		
		return result;
	}
	
	/// <summary>
	/// Gets the purchase processor configuration value.
	/// </summary>
	/// <returns>
	/// The purchase processor configuration value.
	/// </returns>
	/// <param name='processor'>
	/// Processor.
	/// </param>
	/// <param name='parameterName'>
	/// Parameter name.
	/// </param>
	public string GetPurchaseProcessorConfigurationValue(ProductPurchaseProcessorBase processor, string parameterName)
	{
		string result = null;
		
		if (configurationStorage != null)
		{
			// Uses the same product/type/parameter layout as price descriptors, with the
			// processor's own type name.
			var path = processor.GetProduct().gameObject.name.ToLower() + "/" + processor.GetType().Name.ToLower() + "/" + parameterName.ToLower();
			configurationStorage.TryGetValue(RemoteConfigurationCore.CorrectIdentifierString(path), out result);
		}
		
		return result;
	}
	
	public string GetOfferRulesConfigurationValue(OfferActivationRules rules, string parameterName)
	{
		string result = null;
		
		if (configurationStorage != null)
		{
			// The offer's object name takes the product slot, so rules are read from under the
			// offer's element.
			var path = (rules.GetOffer).gameObject.name.ToLower() + "/" + rules.GetType().Name.ToLower() + "/" + parameterName.ToLower();
			configurationStorage.TryGetValue(RemoteConfigurationCore.CorrectIdentifierString(path), out result);
		}
		
		return result;
	}
	
	public string GetOfferGeneratorConfigurationValue(OfferContentsGenerator generator, string parameterName)
	{
		string result = null;
		
		if (configurationStorage != null)
		{
			var path = (generator.GetOffer()).gameObject.name.ToLower() + "/" + generator.GetType().Name.ToLower() + "/" + parameterName.ToLower();
			configurationStorage.TryGetValue(RemoteConfigurationCore.CorrectIdentifierString(path), out result);
		}
		
		return result;
	}
	
	public string GetShopParameterConfugurationValue(string parameterName)
	{
		string result = null;
		if(configurationStorage != null)
		{
			// Shop-wide settings sit under an element named after the runtime type of
			// ProductsManager.Instance, in lower case.
			var path = ProductsManager.Instance.GetType().Name.ToLower() + "/"  + parameterName.ToLower();
			configurationStorage.TryGetValue(RemoteConfigurationCore.CorrectIdentifierString(path), out result);
		}
		return result;
	}

	#endregion
}
