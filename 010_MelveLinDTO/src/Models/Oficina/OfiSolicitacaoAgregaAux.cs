/*
 * ItemEstoque allows seven digits and NroLancamento five, so 10000000 or 100000 fail;
 * PoliticaPrecoPeca may be null and TipoServico holds up to six characters.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class OfiSolicitacaoAgregaAux
    {
        [Required()]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        public int ItemEstoque { get; set; }
        public int? PoliticaPrecoPeca { get; set; }
        [MaxLength(6)]
        public string TipoServico { get; set; }

        [Required()]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        public int NroLancamento { get; set; }
    }
}
