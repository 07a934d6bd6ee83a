namespace Seldevel.Common
{
    public enum ProductOS
    {
        NotSpecified,
    }
}
