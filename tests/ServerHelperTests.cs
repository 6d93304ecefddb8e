/*
 * Checks ServerHelper's JSON parsing and checksums on a fixed reply whose entries sit under
 * numeric keys. Raw checksum strings join values with a "|" after each one, in the order the keys
 * are given, and the final checksum is an MD5 over that string.
 */
using System.Collections;
using Xunit;

public class ServerHelperTests
{
    /// <summary>
    /// Key "2" is absent, so ordered reads stop after entries "0" and "1" and never reach "3".
    /// </summary>
    const string REPLY = "{\"status\":\"success\",\"0\":{\"id\":7,\"name\":\"Ann\"},\"1\":{\"id\":9,\"name\":\"Bo\"},\"3\":{\"id\":1,\"name\":\"Cy\"}}";

    [Fact]
    public void Md5SumOfAKnownString()
    {
        // Md5Sum returns the digest as 32 lower-case hex characters.
        Assert.Equal("5d41402abc4b2a76b9719d911017c592", MD5Wrapper.Md5Sum("hello"));
    }

    [Fact]
    public void ChecksumsJoinTheValuesInKeyOrder()
    {
        Hashtable reply = ServerHelper.GetHashtable(REPLY);
        Assert.Equal("a|b|", ServerHelper.GetChecksumRaw(new[] { "a", "b" }));
        Assert.Equal(string.Empty, ServerHelper.GetChecksumRaw(new string[0]));
        // Keys missing from the entry are skipped, leaving the rest in argument order: name then
        // id gives "Ann|7|".
        Assert.Equal("Ann|7|", ServerHelper.GetChecksumRaw((Hashtable)reply["0"], "name", "missing", "id"));
        // Walks the entries in index order up to the gap, writing each entry's keys in the given
        // order.
        Assert.Equal("7|Ann|9|Bo|", ServerHelper.GetOrderedChecksumRawWithKeys(reply, "id", "name"));
        // GetChecksum appends fixed text to the raw string before hashing it.
        Assert.Equal(MD5Wrapper.Md5Sum("7|Ann|YOUR_LICENSE_KEY"), ServerHelper.GetChecksum("7|Ann|"));
    }

    [Fact]
    public void OrderedArraysStopAtTheFirstMissingIndex()
    {
        Hashtable reply = ServerHelper.GetHashtable(REPLY);
        Assert.Equal(2, ServerHelper.GetOrderedHashtableArray(reply).Length);
        Hashtable names = ServerHelper.GetHashtable("{\"0\":\"x\",\"1\":\"y\",\"2\":\"z\"}");
        Assert.Equal(new[] { "x", "y", "z" }, ServerHelper.GetOrderedStringArray(names));
        Assert.Equal("x|y|z|", ServerHelper.GetOrderChecksumRaw(names));
    }

    [Fact]
    public void ReturnParamIsValidOnlyWithSuccessAndTheRightChecksum()
    {
        string raw = "7|Ann|";
        string good = "{\"status\":\"success\",\"checksum\":\"" + ServerHelper.GetChecksum(raw) + "\"}";
        // Valid only when status is success and the checksum equals GetChecksum of the expected
        // raw; the overload without raw checks the status, and a null table is invalid.
        Assert.True(ServerHelper.ValidateReturnParam(ServerHelper.GetHashtable(good), raw, "GetScores", "url"));
        Assert.False(ServerHelper.ValidateReturnParam(ServerHelper.GetHashtable(good.Replace("success", "error")), raw, "GetScores", "url"));
        Assert.False(ServerHelper.ValidateReturnParam(ServerHelper.GetHashtable(good), "8|Ann|", "GetScores", "url"));
        Assert.True(ServerHelper.ValidateReturnParam(ServerHelper.GetHashtable(good), "GetScores"));
        Assert.False(ServerHelper.ValidateReturnParam(null, "GetScores"));
    }
}
