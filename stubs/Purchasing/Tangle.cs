// Stand-in for the obfuscated store key data that InAppPurchase.cs passes to CrossPlatformValidator.
// The bytes are opaque placeholder data: nothing decodes them and the stand-in validator ignores them.
public static class GooglePlayTangle
{
    private static readonly byte[] data = { 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08 };

    public static byte[] Data()
    {
        return (byte[])data.Clone();
    }
}

public static class AppleTangle
{
    private static readonly byte[] data = { 0x08, 0x07, 0x06, 0x05, 0x04, 0x03, 0x02, 0x01 };

    public static byte[] Data()
    {
        return (byte[])data.Clone();
    }
}
