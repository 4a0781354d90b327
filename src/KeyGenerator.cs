/*
 * Returns a random int from 1000000000 up to, but not including, int.MaxValue: four cryptographic
 * random bytes are taken modulo the range width 1147483647.
 */
using System;
using System.Security.Cryptography;
using UnityEngine;

public class KeyGenerator
{
    public static int GenerateXORKey()
    {
        int left = 1000000000;
        int right = int.MaxValue;
        byte[] bytes = new byte[4];
        using (var rng = new RNGCryptoServiceProvider())
        {
            rng.GetBytes(bytes);
        }
        uint range = (uint)(right - left);
        return left + (int)(BitConverter.ToUInt32(bytes, 0) % range);
    }
}
