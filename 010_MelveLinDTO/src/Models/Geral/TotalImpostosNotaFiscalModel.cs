/*
 * Holds two optional integer totals, where null tells an unset value apart from zero.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class TotalImpostosNotaFiscalModel
    {
        public int? ValorIsento { get; set; }
        public int? ValorOutros { get; set; }
    }
}
