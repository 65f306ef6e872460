/*
 * Card group placed in FatPagamentoNFEModel.GrupoCartao; TipoIntegracaoPagamento is a nullable
 * char that is null when not given.
 */
using MelveLin.DTO.Attributes;

namespace MelveLin.DTO.Models.Faturamento.NFE
{
    public class FatCartaoNFEModel
    {
        public char? TipoIntegracaoPagamento { get; set; }
        public string Cnpj { get; set; }
        public string TipoBandeira { get; set; }
        public string AutorizaoCartao { get; set; }
    }
}
