/*
 * Converts text to and from Base64 DES ciphertext: encrypt encodes UTF-8 text, encrypts it in CBC
 * mode with PKCS7 padding and Base64-encodes the bytes, while decrypt undoes these steps in
 * reverse order with the same key and IV.
 */
using System;
using UnityEngine;
using System.Security.Cryptography;
using System.Text;
using System.IO;

public class DESEncrypt
{
	private static string KEY="CHANGEME";

	public static string encrypt(string input)
	{
		
		using DESCryptoServiceProvider des = new DESCryptoServiceProvider();
		des.Mode = CipherMode.CBC;
		des.Padding = PaddingMode.PKCS7;

		byte[] buf = Encoding.UTF8.GetBytes(input);
		using MemoryStream stream = new MemoryStream();
		
		// Key and IV both come from the ASCII bytes of KEY, and DES needs exactly 8 bytes, so KEY
		// must stay 8 ASCII characters or these setters throw.
		des.Key = Encoding.ASCII.GetBytes(KEY);
		des.IV = Encoding.ASCII.GetBytes(KEY);
		using ICryptoTransform encryptor = des.CreateEncryptor();
		using CryptoStream coder = new CryptoStream(stream,encryptor, CryptoStreamMode.Write);

		coder.Write(buf,0,buf.Length);
		// This writes the padded final block; without it the stream misses its tail and decrypt
		// fails.
		coder.FlushFinalBlock();
		
		byte[] result = stream.ToArray();
		return Convert.ToBase64String(result);
	}
	
	public static string decrypt(string input)
	{
		DESCryptoServiceProvider des = new DESCryptoServiceProvider();
		des.Mode = CipherMode.CBC;
		des.Padding = PaddingMode.PKCS7;

		des.Key = Encoding.ASCII.GetBytes(KEY);
		des.IV = Encoding.ASCII.GetBytes(KEY);
		using (MemoryStream stream = new MemoryStream()) {
			// Input that is not valid Base64 throws here, and a bad block length or padding throws
			// at FlushFinalBlock.
			byte[] buf = Convert.FromBase64String(input);
			using (CryptoStream coder  = new CryptoStream(stream,des.CreateDecryptor(), CryptoStreamMode.Write)) {
				coder.Write(buf, 0,buf.Length);
				coder.FlushFinalBlock();
			}
			string decryptStr = System.Text.Encoding.UTF8.GetString(stream.ToArray());
			
			return decryptStr;
		}
	}
}
