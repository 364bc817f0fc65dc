/*
 * Keeps a neuron's text payload AES-encrypted and Base64-encoded in its data property. Every
 * instance uses the same fixed key and IV.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace DeepThought
{
	public class EncryptedNeuron : Neuron
	{
		private const string DATA_STRING = "data";
		private static readonly byte[] KEY = Encoding.UTF8.GetBytes("DeepThoughtNeuronSaveDataKey2013");
		private static readonly byte[] IV = Encoding.UTF8.GetBytes("EncryptedNeuron!");
		private static readonly Aes aes = Aes.Create();

		private Neuron dataNeuron;

		public EncryptedNeuron(Neuron parent, CreationParameters parameters) : base(parent, parameters)
		{
			dataNeuron = this.VerifyProperty(DATA_STRING, string.Empty);
			try{
				// If the stored text cannot be decoded and decrypted, it is treated as plaintext
				// and encrypted in place, so plain data becomes encrypted once loaded.
				getData();
			}catch(Exception){
				setData(dataNeuron.Text);
			}
		}

		public string getData()
		{
			var encrypted = Convert.FromBase64String(dataNeuron.Text);
			return Encoding.UTF8.GetString(aes.CreateDecryptor(KEY, IV).TransformFinalBlock(encrypted, 0, encrypted.Length));
		}

		public void setData(string newData)
		{
			var plain = Encoding.UTF8.GetBytes(newData);
			dataNeuron.Text = Convert.ToBase64String(aes.CreateEncryptor(KEY, IV).TransformFinalBlock(plain, 0, plain.Length));
		}
	}
}
