/*
 * Identifies one invoice by company, branch, number, series and transaction type, and every field
 * carries Required.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Faturamento
{
    public class AlterarStatusRequestModel
    {
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Revenda { get; set; }
        /// <summary>
        /// Because the type is nullable, Required rejects a missing number here; on the int fields
        /// above it cannot fail.
        /// </summary>
        [Required]
        public long? NumeroNotaFiscal { get; set; }
        /// <summary>
        /// Required on strings also rejects empty or whitespace-only text by default, not only
        /// null.
        /// </summary>
        [Required]
        public string SerieNotaFiscal { get; set; }
        [Required]
        public string TipoTransacao { get; set; }
    }
}
