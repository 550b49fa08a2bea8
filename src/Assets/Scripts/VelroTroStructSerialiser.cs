using System;
using System.Runtime.InteropServices;

public static class VelrotroInteropServices
{
	public static byte[] StructToBytes(object sourceStruct)
	{
		int size = Marshal.SizeOf(sourceStruct); 
		byte[] mybytearray = new byte[size];
		GCHandle h = GCHandle.Alloc(mybytearray, GCHandleType.Pinned);
		Marshal.StructureToPtr(sourceStruct, h.AddrOfPinnedObject(), false);
		h.Free();
		return mybytearray;
	}

	public static object BytesToStruct(byte[] bytes, Type t)
	{
		GCHandle h = GCHandle.Alloc(bytes, GCHandleType.Pinned);
		object temp = Marshal.PtrToStructure(h.AddrOfPinnedObject(), t);
		h.Free();
		return temp;
	}
}
