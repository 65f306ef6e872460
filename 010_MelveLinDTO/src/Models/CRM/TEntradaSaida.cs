/*
 * Two-way direction flag, entry or exit, valued 0 and 1 by declaration order.
 */
namespace MelveLin.DTO.Models.CRM
{
    public enum TEntradaSaida
    {
        Entrada,
        Saida
    }
}
