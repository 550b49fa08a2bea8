using System.Runtime.InteropServices;
using System;

public static class VelroTroInteropServices
{
    public static byte[] StructToBytes(object sourceStruct)
    {
        var sourceSize = Marshal.SizeOf(sourceStruct);
        var bytes = new byte[sourceSize];
        var pointer = GCHandle.Alloc(bytes, GCHandleType.Pinned);
        Marshal.StructureToPtr(sourceStruct, pointer.AddrOfPinnedObject(), false);
        pointer.Free();
        return bytes;
    }

    public static object BytesToStruct(byte[] bytes, Type t)
    {
        var pointer = GCHandle.Alloc(bytes, GCHandleType.Pinned);
        var destStruct = Marshal.PtrToStructure(pointer.AddrOfPinnedObject(), t);
        pointer.Free();
        return destStruct;
    }

    public static object StructToStruct(object sourceStruct, Type t)
    {
        var bytes = StructToBytes(sourceStruct);

        var destStruct = BytesToStruct(bytes, t);

        return destStruct;
    }

    public static ushort CalculateLRC(byte[] bytes)
    {

        byte[] bArr;
        if (bytes.Length % 2 != 0)
        {
            bArr = new byte[(bytes.Length + 1)];
            Array.Copy(bytes, bArr, bytes.Length);
            bArr[bArr.Length - 1] = (byte)0;
        }
        else
        {
            bArr = bytes;
        }

        UInt16[] bytesAsUint = new UInt16[bArr.Length / 2];
        Buffer.BlockCopy(bArr, 0, bytesAsUint, 0, bArr.Length);

        UInt16 lrc = (UInt16)0;

        foreach (UInt16 ut in bytesAsUint)
            lrc += ut;

        return (UInt16)((~lrc) + 1);

    }



}
