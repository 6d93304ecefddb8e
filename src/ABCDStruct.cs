/*
 * Groups four unsigned 32-bit fields into one struct, copied by value.
 */
using System;

internal struct ABCDStruct
{
	public UInt32 A;
	public UInt32 B;
	public UInt32 C;
	public UInt32 D;
}
