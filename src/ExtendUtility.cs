/*
 * Adds a stream copy extension that moves every byte from one stream to another in 16 KB chunks.
 */
using System.IO;
using System.Security.Cryptography;
using UnityEngine;

public static class ExtendUtility
{
    public static void CopyTo(this Stream input, Stream output)
    {
        byte[] buffer = new byte[16 * 1024];
        int bytesRead;
        // Read returns 0 only at end of input, and each write uses just the bytes actually read.
        while ((bytesRead = input.Read(buffer, 0, buffer.Length)) > 0)
        {
            output.Write(buffer, 0, bytesRead);
        }
    }
}
