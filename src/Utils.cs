/*
 * Hashes a string's UTF-8 bytes with SHA-1, giving 40 lowercase hex characters.
 */
using System;
using System.Text;
using System.Security.Cryptography;

public static class Utils {

	public static string GetSHA1HashString(string value){
		return Convert.ToHexStringLower(SHA1.HashData(Encoding.UTF8.GetBytes(value)));
	}
}
