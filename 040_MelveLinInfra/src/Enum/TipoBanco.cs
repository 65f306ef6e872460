/*
 * Database engines in a short: Oracle is 0 and SqlServer is 1.
 */
namespace MelveLin.Infra.Enum
{
    public enum TipoBanco : short
    {
        Oracle,
        SqlServer
    }
}
