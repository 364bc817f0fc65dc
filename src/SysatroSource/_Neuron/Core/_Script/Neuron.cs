/*
 * Builds a tree of named nodes from XML, where each element becomes a node whose tag picks a
 * Neuron subclass by reflection and whose attributes become child nodes of type property.
 * Slash-separated child names find nodes, merge lays more XML over nodes matched by name, and
 * toXml writes the tree back in the same shape. broadcast passes a detached message node to
 * onMessage, parent before children, so subclasses act by overriding onMessage.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

namespace DeepThought
{
	public class Neuron : IEnumerable
	{
		#region Public Consts
		public const string INITIALISE_STRING = "initialise";
		public const string ACTIVATE_STRING = "activate";
		public const string DEACTIVATE_STRING = "deactivate";
		public const string TICK_STRING = "tick";
		public const string ENABLED_STRING = "enabled";
		public const string PROPERTY_TYPE = "property";
		#endregion

		#region Private Members
		/// <summary>
		/// Maps short tags to class names for findType; any other tag is tried as a class name as
		/// it stands.
		/// </summary>
		private static readonly Dictionary<string, string> SHORT_TAGS = new Dictionary<string, string> {
			{ "stat", "StatNeuron" },
			{ "relay", "Relay" },
			{ "uiobj", "GUIObject" },
			{ "achievement", "AchievementNode" },
		};
		private string name;
		private string type;
		private string text = string.Empty;
		private Neuron parent;
		private List<Neuron> children = new List<Neuron>();
		#endregion

		/// <summary>
		/// The node joins its parent before reading attributes, so each attribute except name
		/// becomes a plain Neuron property child here; build has already used name as the node
		/// name.
		/// </summary>
		public Neuron(Neuron parent, CreationParameters parameters)
		{
			name = parameters.name;
			type = parameters.type;
			text = parameters.value ?? string.Empty;
			this.parent = parent;
			if(parent != null)
				parent.children.Add(this);
			if(parameters.element != null){
				foreach(XmlAttribute attribute in parameters.element.Attributes){
					if(attribute.Name != "name")
						new Neuron(this, new CreationParameters(attribute.Name, PROPERTY_TYPE, attribute.Value));
				}
			}
		}

		public virtual void onMessage(Neuron messageItem, Neuron resultItem)
		{
		}

		#region Public Interface
		public string getName() { return name; }
		public void setName(string newName) { name = newName; }
		public string getType() { return type; }
		public Neuron getParent() { return parent; }

		public Neuron getRoot()
		{
			var root = this;
			while(root.parent != null)
				root = root.parent;
			return root;
		}

		/// <summary>
		/// Linear scan: with duplicate names, the child added first wins.
		/// </summary>
		public Neuron getChild(string childName)
		{
			for (int i = 0; i < children.Count; i++) {
				if(children[i].name == childName)
					return children[i];
			}
			return null;
		}

		/// <summary>
		/// Relative to this node; empty segments are skipped, so "a//b", "/a/b" and "a/b/" all
		/// equal "a/b", and an empty path returns this node.
		/// </summary>
		public Neuron tryGetNeuron(string path)
		{
			Neuron current = this;
			foreach(string part in path.Split('/')){
				if(part.Length == 0)
					continue;
				current = current.getChild(part);
				if(current == null)
					return null;
			}
			return current;
		}

		public Neuron getNeuron(string path)
		{
			var found = tryGetNeuron(path);
			if(found == null)
				Debug.LogError("Neuron: [" + name + "] has no neuron at [" + path + "]");
			return found;
		}

		public void getChildren(List<Neuron> outList)
		{
			outList.AddRange(children);
		}

		public IEnumerator GetEnumerator()
		{
			return children.GetEnumerator();
		}

		public string Text
		{
			get{ return text;}
			set{ text = value ?? string.Empty;}
		}

		/// <summary>
		/// Text that does not parse reads as 0; the invariant culture keeps "1.5" readable under
		/// any locale, and setting 2.5f stores "2.5".
		/// </summary>
		public float Number
		{
			get{
				float value;
				float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
				return value;
			}
			set{ text = value.ToString(CultureInfo.InvariantCulture);}
		}

		public bool Boolean
		{
			get{
				bool value;
				bool.TryParse(text, out value);
				return value;
			}
			set{ text = value ? "true" : "false";}
		}

		public string getText(string propertyName)
		{
			var property = getChild(propertyName);
			return property == null ? string.Empty : property.Text;
		}

		public bool getBoolean(string propertyName)
		{
			var property = getChild(propertyName);
			return property != null && property.Boolean;
		}

		/// <summary>
		/// The property holds a path resolved from the root, not from this node; a missing or empty
		/// property gives null without logging.
		/// </summary>
		public Neuron getNeuronRef(string propertyName)
		{
			var path = getText(propertyName);
			if(path.Length == 0)
				return null;
			return getRoot().tryGetNeuron(path);
		}

		public void merge(string xml)
		{
			merge(xml, null);
		}

		/// <summary>
		/// The document element is matched against this node's children; created receives only the
		/// top node of each newly built subtree.
		/// </summary>
		public void merge(string xml, List<Neuron> created)
		{
			var document = new XmlDocument();
			document.LoadXml(xml);
			mergeElement(document.DocumentElement, created);
		}

		/// <summary>
		/// Children stay attached, so the cut-off subtree no longer gets broadcasts or lookups from
		/// the old root.
		/// </summary>
		public void kill()
		{
			if(parent != null)
				parent.children.Remove(this);
			parent = null;
		}

		/// <summary>
		/// The message node uses the message as both name and type and joins no tree, so handlers
		/// compare getName() with constants such as INITIALISE_STRING.
		/// </summary>
		public void broadcast(string message)
		{
			var messageItem = new Neuron(null, new CreationParameters(message, message, string.Empty));
			broadcast(messageItem);
		}

		public string toXml()
		{
			var document = new XmlDocument();
			document.AppendChild(writeElement(document));
			return document.OuterXml;
		}

		public static Neuron generate(string xml)
		{
			var document = new XmlDocument();
			document.LoadXml(xml);
			return build(null, document.DocumentElement);
		}

		public static Neuron create(Neuron parent, CreationParameters parameters)
		{
			// Any subclass named by a tag needs a public constructor taking (Neuron,
			// CreationParameters).
			return (Neuron)findType(parameters.type).GetConstructor(new[] { typeof(Neuron), typeof(CreationParameters) }).Invoke(new object[] { parent, parameters });
		}

		public static UnityEngine.Object FindObjectOfType(Type objectType)
		{
			return UnityEngine.Object.FindObjectOfType(objectType);
		}
		#endregion

		#region Private Methods
		private void broadcast(Neuron messageItem)
		{
			onMessage(messageItem, null);
			// Iterates a copy, so a handler may add or kill children; children added during the
			// broadcast are not reached.
			foreach(Neuron child in new List<Neuron>(children))
				child.broadcast(messageItem);
		}

		private void mergeElement(XmlElement element, List<Neuron> created)
		{
			// Matches by name attribute or tag name only, so a matched node keeps its type even if
			// the tag differs; an unmatched element is built whole as a new child.
			var existing = getChild(element.HasAttribute("name") ? element.GetAttribute("name") : element.Name);
			if(existing == null){
				var added = build(this, element);
				if(created != null)
					created.Add(added);
				return;
			}
			foreach(XmlAttribute attribute in element.Attributes){
				if(attribute.Name == "name")
					continue;
				var property = existing.getChild(attribute.Name);
				if(property == null)
					new Neuron(existing, new CreationParameters(attribute.Name, PROPERTY_TYPE, attribute.Value));
				else
					property.Text = attribute.Value;
			}
			// An element with child elements or empty text leaves the existing text as it was.
			if(!hasChildElements(element) && element.InnerText.Length > 0)
				existing.Text = element.InnerText;
			foreach(XmlNode node in element.ChildNodes){
				if(node is XmlElement)
					existing.mergeElement((XmlElement)node, created);
			}
		}

		private XmlElement writeElement(XmlDocument document)
		{
			var element = document.CreateElement(type);
			element.SetAttribute("name", name);
			foreach(Neuron child in children){
				// A property with no children becomes an attribute, but one called name stays an
				// element so that it cannot overwrite the name attribute. For example, node hp of
				// type stat with text 5 and property max of 10 writes <stat name="hp"
				// max="10">5</stat>.
				if(child.type == PROPERTY_TYPE && child.children.Count == 0 && child.name != "name")
					element.SetAttribute(child.name, child.text);
				else
					element.AppendChild(child.writeElement(document));
			}
			if(!element.HasChildNodes && text.Length > 0)
				element.InnerText = text;
			return element;
		}

		private static bool hasChildElements(XmlElement element)
		{
			foreach(XmlNode node in element.ChildNodes){
				if(node is XmlElement)
					return true;
			}
			return false;
		}

		private static Neuron build(Neuron parent, XmlElement element)
		{
			var neuronName = element.HasAttribute("name") ? element.GetAttribute("name") : element.Name;
			// Only leaf elements keep text, since a parent's InnerText would join all descendant
			// text.
			var value = hasChildElements(element) ? string.Empty : element.InnerText;
			var neuron = create(parent, new CreationParameters(neuronName, element.Name, value, element));
			foreach(XmlNode node in element.ChildNodes){
				if(node is XmlElement)
					build(neuron, (XmlElement)node);
			}
			return neuron;
		}

		private static Type findType(string typeName)
		{
			string className;
			if(!SHORT_TAGS.TryGetValue(typeName, out className))
				className = typeName;
			var assembly = typeof(Neuron).Assembly;
			// Looks only in Neuron's assembly, first under the bare name and then under
			// DeepThought, so "stat" tries StatNeuron, then DeepThought.StatNeuron; a type that is
			// unknown or not a Neuron falls back to Neuron.
			var found = assembly.GetType(className) ?? assembly.GetType("DeepThought." + className);
			if(found != null && typeof(Neuron).IsAssignableFrom(found))
				return found;
			return typeof(Neuron);
		}
		#endregion
	}
}
