/*
 * Holds a single origin value, NotaFiscalVendaDireta, fixed at 40.
 */
namespace MelveLin.DTO.Enums
{
    public enum EnumOrigem
    {
        NotaFiscalVendaDireta = 40
    }
}
