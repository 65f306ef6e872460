/*
 * Carries a payment selection for the Motor calls: the payment values, the identifier, the chosen
 * condition, a percentage and a value as doubles, the client, and a cancel flag.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Pecas.Compartilhado;

namespace MelveLin.DTO.Requests.BeltaroPromo.Motor
{
    public class BeltaroPromoMotorPagamentoRequest
    {
        public InformacoesPagamentoModel Valores { get; set; }
        public DadosIdentificacaoAtendimentoModel Identificador { get; set; }
        public double Percentual { get; set; }
        public double Valor { get; set; }
        public int Condicao { get; set; }
        public OfiFormaPagamentoModel CondicaoSelecionada { get; set; }
        public int Cliente { get; set; }
        public bool CancelaSelecao { get; set; }
        /// <summary>
        /// A char flag; left unset it holds '\0', not a letter.
        /// </summary>
        public char DescontarValorICMSDesoneradoNota { get; set; }
    }
}
