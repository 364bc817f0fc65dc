/*
 * Collects key-value pairs for the next metric. LogCustomMetric writes the metric name and every
 * pair to the Unity log, then clears them, so each batch belongs to one metric. It registers as
 * the global facade on the initialise message.
 */
using System.Collections.Generic;
using UnityEngine;
using DeepThought;

public class TrackingFacade : Neuron
{
	private Dictionary<string, string> metricData = new Dictionary<string, string>();

	public TrackingFacade(Neuron parent, CreationParameters parameters) : base(parent, parameters)
	{
	}

	public override void onMessage(Neuron messageItem, Neuron resultItem)
	{
		base.onMessage(messageItem, resultItem);
		switch(messageItem.getName())
		{
		case INITIALISE_STRING:
			Facades<TrackingFacade>.Register(this);
			break;
		default:
			break;
		}
	}

	public void setMetricData(string key, string value)
	{
		metricData[key] = value;
	}

	public void LogCustomMetric(string metricName)
	{
		string data = string.Empty;
		foreach(KeyValuePair<string, string> pair in metricData)
		{
			// With level=3 set, a metric named win logs "TrackingFacade: Metric [win] [level=3]".
			data += " [" + pair.Key + "=" + pair.Value + "]";
		}
		Debug.Log("TrackingFacade: Metric [" + metricName + "]" + data);
		metricData.Clear();
	}
}
