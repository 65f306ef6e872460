/*
 * Identifies one cancelled invoice by Empresa, Revenda, note number, transaction type, series and
 * counter, with digit-count or length limits on most fields.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Veiculo
{
    public class FiltroDadosContatoNotaFiscalCanceladaModel
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Revenda { get; set; }

        /// <summary>
        /// The 12-digit bound is larger than an int can hold, so this Range uses its double
        /// constructor; 999999999999 is still exact as a double.
        /// </summary>
        [Required]
        [Range(0, 999999999999, ErrorMessage = "Campo pode ter no máximo de 12 digitos")]
        public long NumeroNotaFiscal { get; set; }

        [Required]
        [MaxLength(3)]
        public string TipoTransacao { get; set; }

        [Required]
        [MaxLength(4)]
        public string SerieNota { get; set; }

        [Required]
        public int Contador { get; set; }
    }
}
