/*
 * Key of a client investment: Cliente up to 99999999 and Investimento from 0 to 999. A fourth
 * digit, as in 1000, fails validation.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Faturamento
{
    public class FatClienteInvestimentoBaseModel
    {
        [Required, Range(0, 99999999, ErrorMessage = "Campo pode ter no máximo de 8 digitos"), Column("CLIENTE")]
        public int Cliente { get; set; }

        [Required, Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos"), Column("INVESTIMENTO")]
        public int Investimento { get; set; }
    }
}
