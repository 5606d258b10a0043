using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Signs what the game sends to its server and checks what comes back: a checksum is the keyed SHA-256
/// (HMAC) of the data, in lower-case hex. The server holds the same primary key.
/// </summary>
public class LegoAPI
{
	public static readonly LegoAPI instance = new LegoAPI();

	//----------------
	// PUBLIC VARIABLES
	//----------------
	public string primaryKey = "city-primary-key";

	//----------------
	// PUBLIC METHODS
	//----------------
	public string CalculateChecksum(string data, string key)
	{
		byte[] hash = HMACSHA256.HashData(Encoding.UTF8.GetBytes(key), Encoding.UTF8.GetBytes(data));
		return Convert.ToHexString(hash).ToLowerInvariant();
	}

	public bool ValidateChecksum(string response, string checksum)
	{
		return CalculateChecksum(response, primaryKey) == checksum;
	}
}
