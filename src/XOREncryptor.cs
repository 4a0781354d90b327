/// <summary>
/// XOR with the same key twice gives back the value, so both methods are identical.
/// </summary>
public static class XOREncryptor
{
	//apply the XOR to an integer
	public static int EncryptValue (int value, int XORKey) {
		return value ^ XORKey;
	}

	//apply the same XOR to get the original value back
	public static int DencryptValue (int value, int XORKey) {
		return value ^ XORKey;
	}

	public static int CreateXORKey()
	{
		return KeyGenerator.GenerateXORKey();
	}
}
