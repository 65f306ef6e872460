/*
 * Carries a required vehicle code of up to 20 characters, an optional three-character transaction
 * type and a presence indicator, on top of the negotiation keys.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Veiculo
{
    public class RequestValidaTransacaoSelecionadaModel : VeiculoNegociacaoBaseModel
    {
        [Required]
        [MaxLength(20)]
        public string Veiculo { get; set; }

        [MaxLength(3)]
        public string TipoTransacao { get; set; }

        public int? IndicadorPresenca { get; set; }
    }
}
