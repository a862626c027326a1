using System.Security.Cryptography;
using System.Text;

/// <summary>
/// The cipher DataManager uses for the local data files when IsEncrypt is on: AES with a key and IV
/// that stay the same between runs, so what EncryptData writes DecryptData reads back.
/// </summary>
public static class GlobalDataHelper
{
	public static SymmetricAlgorithm DataEncryptAlgorithm()
	{
		Aes aes = Aes.Create();
		byte[] seed = SHA256.HashData(Encoding.UTF8.GetBytes(UnityEngine.Application.persistentDataPath));
		aes.Key = seed;
		aes.IV = MD5.HashData(seed);
		return aes;
	}
}
