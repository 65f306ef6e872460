/*
 * Carries the shared payment fields for an attendance; DadosConfirmarPagamentosModel extends them
 * with confirmation fields.
 */
using MelveLin.DTO.Models.Geral;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas.Compartilhado
{
    public class DadosPagamentoModel : DadosIdentificacaoAtendimentoModel
    {
        /// <summary>
        /// Required never fails on a non-nullable char or bool, so an unset TipoOperacao arrives as
        /// the null character.
        /// </summary>
        [Required]
        public char TipoOperacao { get; set; }

        public string TipoTransacao { get; set; }
        public decimal Diferenca { get; set; }

        [Required]
        public int Cliente { get; set; }

        [Required]
        public bool NotaDespesa { get; set; }

        public int? ClienteEmissaoNf { get; set; }

    }

    public class DadosConfirmarPagamentosModel : DadosPagamentoModel
    {
        public bool RemoveuAlgumaCondicao { get; set; }

        public int InformaOutros { get; set; }
    }
}
