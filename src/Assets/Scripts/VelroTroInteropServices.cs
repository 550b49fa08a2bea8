/*
 * Converts structs to and from byte arrays by pinning a managed buffer and marshalling into or out
 * of it. It also computes a 16-bit two's-complement sum over bytes. StructToStruct chains both
 * conversions to reinterpret one layout as another type.
 */
using System.Runtime.InteropServices;
using System;

public static class VelroTroInteropServices
{
    public static byte[] StructToBytes(object sourceStruct)
    {
        var sourceSize = Marshal.SizeOf(sourceStruct);
        var bytes = new byte[sourceSize];
        var handle = GCHandle.Alloc(bytes, GCHandleType.Pinned);
        Marshal.StructureToPtr(sourceStruct, handle.AddrOfPinnedObject(), false);
        handle.Free();
        return bytes;
    }

    public static object BytesToStruct(byte[] bytes, Type t)
    {
        var handle = GCHandle.Alloc(bytes, GCHandleType.Pinned);
        var destStruct = Marshal.PtrToStructure(handle.AddrOfPinnedObject(), t);
        handle.Free();
        return destStruct;
    }

    public static object StructToStruct(object sourceStruct, Type t)
    {
        var bytes = StructToBytes(sourceStruct);

        return BytesToStruct(bytes, t);
    }

    public static ushort CalculateLRC(byte[] bytes)
    {

        byte[] paddedBytes;
        // An odd length gets a trailing zero byte so the data splits evenly into 16-bit words.
        if (bytes.Length % 2 != 0)
        {
            paddedBytes = new byte[(bytes.Length + 1)];
            Array.Copy(bytes, paddedBytes, bytes.Length);
            paddedBytes[paddedBytes.Length - 1] = 0;
        }
        else
        {
            paddedBytes = bytes;
        }

        UInt16[] bytesAsUint = new UInt16[paddedBytes.Length / 2];
        // Words take the platform's byte order; on little-endian, bytes 01 02 become 0x0201.
        Buffer.BlockCopy(paddedBytes, 0, bytesAsUint, 0, paddedBytes.Length);

        UInt16 lrc = 0;

        foreach (UInt16 word in bytesAsUint)
            lrc += word;

        // Negation makes sum plus result wrap to zero; a sum of 3 returns 0xFFFD.
        return (UInt16)((~lrc) + 1);

    }



}
