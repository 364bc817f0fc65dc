/*
 * On initialise, loads key-to-text pairs from the Localisation XML resource and serves them by
 * key.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using DeepThought;

public class LocalisationFacade : Neuron
{
	private const string STRINGS_RESOURCE_NAME = "Localisation";
	private Dictionary<string, string> strings = new Dictionary<string, string>();

	public LocalisationFacade(Neuron parent, CreationParameters parameters) : base(parent, parameters) { }

	public override void onMessage(Neuron messageItem, Neuron resultItem)
	{
		base.onMessage(messageItem, resultItem);
		switch (messageItem.getName()) {
		case INITIALISE_STRING:
			intialise();
			break;
		default:
			break;
		}
	}

	#region Public Interface
	public string GetString(string key)
	{
		string value;
		// A missing key logs a warning and returns the key itself, so untranslated text shows its
		// key; GetStringOrEmpty quietly returns empty instead.
		if(strings.TryGetValue(key, out value))
			return value;
		Debug.LogWarning("LocalisationFacade: No string for [" + key + "]");
		return key;
	}

	public string GetStringOrEmpty(string key)
	{
		string value;
		return strings.TryGetValue(key, out value) ? value : string.Empty;
	}
	#endregion

	private void intialise()
	{
		Facades<LocalisationFacade>.Register(this);
		var document = new XmlDocument();
		document.LoadXml(((TextAsset)Resources.Load(STRINGS_RESOURCE_NAME)).text);
		foreach(XmlElement element in document.DocumentElement.GetElementsByTagName("string"))
			strings[element.GetAttribute("key")] = element.InnerText;
		Debug.Log("LocalisationFacade: Loaded [" + strings.Count + "] strings");
	}
}
