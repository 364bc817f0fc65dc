/*
 * A numeric or list statistic stored in property children: value holds a number, rule an optional
 * EStatisticsRule name, and values a comma-separated list. Numeric changes either replace the
 * value or add to it. List changes either replace the list or merge into it without duplicates.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace DeepThought
{
	public class StatNeuron : Neuron
	{
		public class StatValue
		{
			private Neuron valueNeuron;

			public StatValue(Neuron valueNeuron)
			{
				this.valueNeuron = valueNeuron;
			}

			public int Int { get{ return (int)valueNeuron.Number;} }
			public string getText() { return valueNeuron.Text; }
			public void setText(string newText) { valueNeuron.Text = newText; }
		}

		private const string RULE_STRING = "rule";
		private const string VALUE_STRING = "value";
		private const string CSV_VALUES_STRING = "values";

		public StatNeuron(Neuron parent, CreationParameters parameters) : base(parent, parameters) { }

		public StatValue Value { get{ return new StatValue(this.VerifyProperty(VALUE_STRING, "0"));} }

		private EStatisticsRule Rule
		{
			get{
				var rule = getText(RULE_STRING);
				if(rule.Length == 0)
					return EStatisticsRule.NO_RULE;
				// The name is upper-cased before parsing, so "increment" parses; an unknown name
				// makes Enum.Parse throw.
				return (EStatisticsRule)Enum.Parse(typeof(EStatisticsRule), rule.ToUpperInvariant());
			}
		}

		public int GetSafeInt()
		{
			// Rounds rather than truncating as Value.Int does: 2.7 gives 3 here but 2 there.
			return Mathf.RoundToInt(this.VerifyProperty(VALUE_STRING, "0").Number);
		}

		public void OverrideStat(float newValue)
		{
			ModifyStat(newValue, EStatisticsRule.OVERRIDE);
		}

		public void ModifyStat(float amount, EStatisticsRule rule)
		{
			if(rule == EStatisticsRule.NO_RULE)
				rule = Rule;
			var valueNeuron = this.VerifyProperty(VALUE_STRING, "0");
			// Anything other than OVERRIDE adds, including a stored rule of NO_RULE: a value of 3
			// with amount 2 becomes 5.
			if(rule == EStatisticsRule.OVERRIDE)
				valueNeuron.Number = amount;
			else
				valueNeuron.Number = valueNeuron.Number + amount;
		}

		public string[] GetStringValues()
		{
			return getText(CSV_VALUES_STRING).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
		}

		public void SetStringValues(string[] newValues)
		{
			this.VerifyProperty(CSV_VALUES_STRING, string.Empty).Text = string.Join(",", newValues);
		}

		public void ModifyCSVStat(StatNeuron modifier)
		{
			if(modifier.Rule == EStatisticsRule.OVERRIDE){
				SetStringValues(modifier.GetStringValues());
				return;
			}
			var values = new List<string>(GetStringValues());
			// Existing order is kept and new entries are appended: [a,b] merged with [b,c] gives
			// a,b,c.
			foreach(string value in modifier.GetStringValues()){
				if(!values.Contains(value))
					values.Add(value);
			}
			SetStringValues(values.ToArray());
		}
	}
}
