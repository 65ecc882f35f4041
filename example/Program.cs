/*
 * Runs each flag helper on Read | Execute and prints what it returns, then shows that AsEnumerable
 * rejects an enum without [Flags] by catching the ArgumentException it throws.
 */
using System;
using System.Collections;
using EnumUtils;
using EnumUtils.Extensions;

// Read is 1 and Execute is 4, so the combined value is 5, binary 101, with the Write bit clear.
Enum value = Permissions.Read | Permissions.Execute;
Console.WriteLine($"Value: {value}");

Console.Write("ForeachEnumFlag:");
EnumFlagsUtilities.ForeachEnumFlag(value, flag => Console.Write($" {flag}"));
Console.WriteLine();

BitArray bits = EnumFlagsUtilities.ConvertEnumToBitArray(value);
Console.WriteLine($"ConvertEnumToBitArray: {bits.Count} bits, lowest three {bits[0]} {bits[1]} {bits[2]}");
Console.WriteLine($"IsFlagDefined(Write): {EnumFlagsUtilities.IsFlagDefined(Permissions.Write)}");

Console.Write("GetGenericEnumerator:");
var flags = EnumFlagsUtilities.GetGenericEnumerator(value);
while (flags.MoveNext())
    Console.Write($" {flags.Current}");
Console.WriteLine();

var bitEnumerator = EnumFlagsUtilities.GetEnumerator(value);
// MoveNext must come before Current, because an enumerator starts positioned before its first
// element.
bitEnumerator.MoveNext();
Console.WriteLine($"GetEnumerator, first bit: {bitEnumerator.Current}");
Console.WriteLine($"DoesEnumHaveFlagsAttribute: {EnumFlagsUtilities.DoesEnumHaveFlagsAttribute(value)}");

Console.WriteLine($"AsEnumerable: {string.Join(" ", value.AsEnumerable<Permissions>())}");
// Shifting 5 left by one gives 10, which is Write | Delete; shifting it right by two gives 1,
// which is Read, because the Execute bit moves to position 0 and the Read bit falls off.
Console.WriteLine($"BitShiftLeft(1): {value.BitShiftLeft<Permissions>(1)}");
Console.WriteLine($"BitShiftRight(2): {value.BitShiftRight<Permissions>(2)}");

try
{
    Color.Red.AsEnumerable<Color>();
}
catch (ArgumentException error)
{
    Console.WriteLine($"AsEnumerable on a plain enum: {error.Message}");
}

[Flags]
public enum Permissions { Read = 1, Write = 2, Execute = 4, Delete = 8 }

public enum Color { Red = 1, Green = 2 }
