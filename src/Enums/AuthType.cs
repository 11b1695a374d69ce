namespace ZalvoNia.Enums
{
    public enum AuthType
    {
        Unset = 0,
        Pin = 1,
        Both = 3
    }
}
