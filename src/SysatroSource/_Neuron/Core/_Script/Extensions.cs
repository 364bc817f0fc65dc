/*
 * Neuron helpers. VerifyProperty returns the named child and creates it as a property with the
 * default value only when absent, so reading a property can also add it.
 */
using DeepThought;

public static class Extensions
{
	public static Neuron CreateNode(string name, string type, Neuron parent, string value)
	{
		return Neuron.create(parent, new CreationParameters(name, type, value));
	}

	public static Neuron VerifyProperty(this Neuron neuron, string name, string defaultValue)
	{
		var property = neuron.getChild(name);
		if(property == null)
			property = CreateNode(name, Neuron.PROPERTY_TYPE, neuron, defaultValue);
		return property;
	}
}
