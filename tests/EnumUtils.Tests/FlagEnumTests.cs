/*
 * Pins the behaviour of the flag helpers and their extension methods with xUnit facts. The small
 * enums here cover the edge cases: a named zero, a byte-backed enum, a sign bit and a plain enum
 * without [Flags]. The tests also fix the visiting order: ForeachEnumFlag goes from the highest
 * set flag down, while GetGenericEnumerator and AsEnumerable go from the lowest up.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using EnumUtils;
using EnumUtils.Extensions;
using Xunit;

[Flags]
public enum Permissions { Read = 1, Write = 2, Execute = 4 }

public enum Color { Red = 1, Green = 2 }

[Flags]
public enum NamedZero { None = 0, Read = 1, Write = 2, Execute = 4 }

[Flags]
public enum Small : byte { Low = 1, High = 128 }

/// <summary>
/// Sign is bit 31 of the underlying int, its sign bit, so its value is negative.
/// </summary>
[Flags]
public enum Signed { Low = 1, Sign = int.MinValue }

public class EnumFlagsUtilitiesTests
{
    [Fact]
    public void ForeachEnumFlag_CallsOperationWithEachSetFlagHighestFirst()
    {
        var seen = new List<Enum>();
        EnumFlagsUtilities.ForeachEnumFlag(Permissions.Read | Permissions.Execute, seen.Add);
        // Read | Execute is 5, and Execute (4) is expected before Read (1).
        Assert.Equal(new Enum[] { Permissions.Execute, Permissions.Read }, seen);
    }

    [Fact]
    public void ConvertEnumToBitArray_HasEightBitsPerByteAndTheValuesBits()
    {
        BitArray bits = EnumFlagsUtilities.ConvertEnumToBitArray(Permissions.Read | Permissions.Execute);
        // An int-backed enum is four bytes, so 4 × 8 = 32 bits, and the value 5 sets bits 0 and 2.
        Assert.Equal(32, bits.Count);
        Assert.Equal(new[] { true, false, true, false }, bits.Cast<bool>().Take(4));
    }

    [Fact]
    public void IsFlagDefined_IsFalseForUnnamedZeroAndTrueForSetFlag()
    {
        Assert.False(EnumFlagsUtilities.IsFlagDefined((Permissions)0));
        Assert.True(EnumFlagsUtilities.IsFlagDefined(Permissions.Write));
    }

    [Fact]
    public void GetGenericEnumerator_YieldsSetFlagsLowestFirst()
    {
        IEnumerator<Enum> flags = EnumFlagsUtilities.GetGenericEnumerator(Permissions.Read | Permissions.Execute);
        Assert.True(flags.MoveNext());
        Assert.Equal(Permissions.Read, flags.Current);
        Assert.True(flags.MoveNext());
        Assert.Equal(Permissions.Execute, flags.Current);
        Assert.False(flags.MoveNext());
    }

    [Fact]
    public void GetEnumerator_YieldsOneBoolPerBit()
    {
        IEnumerator bits = EnumFlagsUtilities.GetEnumerator(Permissions.Write);
        var values = new List<object>();
        while (bits.MoveNext())
            values.Add(bits.Current);
        Assert.Equal(32, values.Count);
        // Write is 2, so only bit 1 is true; each element comes back as a boxed bool.
        Assert.Equal(new object[] { false, true, false }, values.Take(3));
    }

    [Fact]
    public void DoesEnumHaveFlagsAttribute_TellsFlagsFromPlainEnums()
    {
        Assert.True(EnumFlagsUtilities.DoesEnumHaveFlagsAttribute(Permissions.Read));
        Assert.False(EnumFlagsUtilities.DoesEnumHaveFlagsAttribute(Color.Red));
    }

    [Fact]
    public void ForeachEnumFlag_SkipsNamedZero()
    {
        var seen = new List<Enum>();
        EnumFlagsUtilities.ForeachEnumFlag(NamedZero.Read | NamedZero.Execute, seen.Add);
        // The named zero None is expected not to appear among the flags visited for 5.
        Assert.Equal(new Enum[] { NamedZero.Execute, NamedZero.Read }, seen);
    }

    [Fact]
    public void ByteEnum_HasEightBitsAndWalksBothFlags()
    {
        Enum value = Small.High | Small.Low;
        BitArray bits = EnumFlagsUtilities.ConvertEnumToBitArray(value);
        // A byte-backed enum gives 8 bits, and High is 128, which is bit 7.
        Assert.Equal(8, bits.Count);
        Assert.True(bits[0] && bits[7]);
        var seen = new List<Enum>();
        for (var flags = EnumFlagsUtilities.GetGenericEnumerator(value); flags.MoveNext();)
            seen.Add(flags.Current);
        Assert.Equal(new Enum[] { Small.Low, Small.High }, seen);
    }

    [Fact]
    public void ForeachEnumFlag_WalksTheSignBit()
    {
        var seen = new List<Enum>();
        EnumFlagsUtilities.ForeachEnumFlag(Signed.Sign | Signed.Low, seen.Add);
        // The sign bit is expected first, as the highest flag, even though the int value is
        // negative.
        Assert.Equal(new Enum[] { Signed.Sign, Signed.Low }, seen);
    }
}

public class FlagEnumExtensionsTests
{
    [Fact]
    public void AsEnumerable_GivesSetFlagsLowestFirst()
    {
        Enum value = Permissions.Read | Permissions.Execute;
        Assert.Equal(new[] { Permissions.Read, Permissions.Execute }, value.AsEnumerable<Permissions>());
    }

    [Fact]
    public void BitShiftLeft_MovesEachFlagUp()
    {
        Enum value = Permissions.Read | Permissions.Write;
        // 3 shifted left by one is 6, which is Write | Execute.
        Assert.Equal(Permissions.Write | Permissions.Execute, value.BitShiftLeft<Permissions>(1));
    }

    [Fact]
    public void BitShiftRight_MovesEachFlagDown()
    {
        Enum value = Permissions.Execute;
        Assert.Equal(Permissions.Read, value.BitShiftRight<Permissions>(2));
        Enum signBit = Signed.Sign;
        // int.MinValue shifted right by one is expected to be 1 << 30, so the sign bit must not be
        // copied into bit 31 as an arithmetic shift on int would do.
        Assert.Equal((Signed)(1 << 30), signBit.BitShiftRight<Signed>(1));
    }

    [Fact]
    public void AsEnumerable_RejectsPlainAndNullEnums()
    {
        var error = Assert.Throws<ArgumentException>(() => Color.Red.AsEnumerable<Color>());
        // The message is compared exactly, so any change to its text fails this test.
        Assert.Equal("Passed enum is not a flags enumeration.", error.Message);
        Assert.Throws<ArgumentNullException>(() => ((Enum)null).AsEnumerable<Permissions>());
    }

    [Fact]
    public void BitShift_RejectsNullEnum()
    {
        Assert.Throws<ArgumentNullException>(() => ((Enum)null).BitShiftLeft<Permissions>(1));
    }
}
