using System;
using System.Security.Cryptography;
using System.Text;
using Renvetra.IO.Transport;

namespace TELVILIO
{
	/// <summary>
	/// Packs request JSON for the servers and unpacks their replies. With ConfigBuild.RawDataEnabled
	/// a package is the JSON itself. Otherwise the UTF-8 JSON is encrypted with AES (CBC, PKCS7)
	/// under ENCRYPT_KEY and ENCRYPT_IV, the ciphertext is signed with HMAC-SHA256 under
	/// SECRET_GAME, and the package is base64(signature + ciphertext), which travels in a form
	/// field. AES takes a 16, 24 or 32 byte key and a 16 byte IV, so the key is the SHA-256 of
	/// ENCRYPT_KEY's UTF-8 bytes (AES-256) and the IV the first 16 bytes of the SHA-256 of
	/// ENCRYPT_IV's; any configured strings fit.
	/// </summary>
	public static class UtilData
	{
		private const int SIGNATURE_SIZE = 32;
		private const int IV_SIZE = 16;

		private static readonly byte[] _key = Hash(ConfigBuild.ENCRYPT_KEY, 32);
		private static readonly byte[] _iv = Hash(ConfigBuild.ENCRYPT_IV, IV_SIZE);
		private static readonly byte[] _secret = Encoding.UTF8.GetBytes(ConfigBuild.SECRET_GAME);

		public static string CreateDataPackage(string json)
		{
			if (ConfigBuild.RawDataEnabled)
			{
				return json;
			}

			byte[] cipher;
			using (Aes aes = CreateAes())
			using (ICryptoTransform encryptor = aes.CreateEncryptor())
			{
				byte[] plain = Encoding.UTF8.GetBytes(json);
				cipher = encryptor.TransformFinalBlock(plain, 0, plain.Length);
			}

			byte[] package = new byte[SIGNATURE_SIZE + cipher.Length];
			Array.Copy(Sign(cipher), package, SIGNATURE_SIZE);
			Array.Copy(cipher, 0, package, SIGNATURE_SIZE, cipher.Length);
			return Convert.ToBase64String(package);
		}

		/// <summary>
		/// Throws FormatException for text that is not base64 and CryptographicException for a
		/// package whose signature does not match its content.
		/// </summary>
		public static string DecodeDataPackage(string text)
		{
			if (ConfigBuild.RawDataEnabled)
			{
				return text;
			}

			byte[] package = Convert.FromBase64String(text);
			if (package.Length < SIGNATURE_SIZE + IV_SIZE)
			{
				throw new CryptographicException("Data package too short");
			}

			byte[] cipher = new byte[package.Length - SIGNATURE_SIZE];
			Array.Copy(package, SIGNATURE_SIZE, cipher, 0, cipher.Length);
			byte[] signature = new byte[SIGNATURE_SIZE];
			Array.Copy(package, signature, SIGNATURE_SIZE);
			if (!CryptographicOperations.FixedTimeEquals(signature, Sign(cipher)))
			{
				throw new CryptographicException("Data package signature does not match");
			}

			using (Aes aes = CreateAes())
			using (ICryptoTransform decryptor = aes.CreateDecryptor())
			{
				return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(cipher, 0, cipher.Length));
			}
		}

		/// <summary>
		/// Socket requests carry the same package as HTTP ones, as UTF-8 bytes.
		/// </summary>
		public static ByteString CreateDataSocket(string json)
		{
			return ByteString.FromBytes(Encoding.UTF8.GetBytes(CreateDataPackage(json)));
		}

		private static Aes CreateAes()
		{
			Aes aes = Aes.Create();
			aes.Mode = CipherMode.CBC;
			aes.Padding = PaddingMode.PKCS7;
			aes.Key = _key;
			aes.IV = _iv;
			return aes;
		}

		private static byte[] Sign(byte[] data)
		{
			using (HMACSHA256 hmac = new HMACSHA256(_secret))
			{
				return hmac.ComputeHash(data);
			}
		}

		private static byte[] Hash(string value, int size)
		{
			using (SHA256 sha = SHA256.Create())
			{
				byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(value));
				byte[] result = new byte[size];
				Array.Copy(hash, result, size);
				return result;
			}
		}
	}
}
