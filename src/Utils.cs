using System.Text;
using System.Security.Cryptography;

public static class Utils {

	public static string GetSHA1HashString(string value){
		byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(value));
		StringBuilder sb = new StringBuilder();
		for(int i = 0; i < hash.Length; i++){
			sb.Append(hash[i].ToString("x2"));
		}
		return sb.ToString();
	}
}
