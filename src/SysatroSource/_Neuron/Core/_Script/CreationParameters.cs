/*
 * Carries the name, type, value and optional XML element that neuron constructors receive.
 */
using System.Xml;

namespace DeepThought
{
	public class CreationParameters
	{
		public string name;
		public string type;
		public string value;
		public XmlElement element;

		public CreationParameters(string name, string type, string value, XmlElement element = null)
		{
			this.name = name;
			this.type = type;
			this.value = value;
			this.element = element;
		}
	}
}
