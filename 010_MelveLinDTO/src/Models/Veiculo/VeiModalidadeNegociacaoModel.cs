/*
 * One modalidade attached to a negotiation, keyed by empresa, revenda, proposta, negociacao and a
 * sequencia, with fields mirroring the code, description, value, observations, payment condition
 * and FI account of VeiModalidadeModel.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiModalidadeNegociacaoModel
    {
        [Required]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required]
        [Column("REVENDA")]
        public int Revenda { get; set; }

        [Required]
        [Column("PROPOSTA")]
        public int Proposta { get; set; }

        [Required]
        [Column("NEGOCIACAO")]
        public int Negociacao { get; set; }

        [Required]
        [Column("SEQUENCIA")]
        public int Sequencia { get; set; }

        /// <summary>
        /// Declared long while VeiModalidadeModel.Codigo is int, so an int code converts implicitly
        /// but a long cannot be assigned back without a cast.
        /// </summary>
        [Required]
        [Column("COD_MODALIDADE")]
        public long CodModalidade { get; set; }

        /// <summary>
        /// Limited to 50 characters, while VeiModalidadeModel.Descricao has no length limit.
        /// </summary>
        [Required]
        [MaxLength(50)]
        [Column("DES_MODALIDADE")]
        public string? DesModalidade { get; set; }

        [Column("VALOR")]
        public decimal? Valor { get; set; }

        [MaxLength(100)]
        [Column("OBSERVACAO")]
        public string? Observacao { get; set; }

        [MaxLength(100)]
        [Column("OBSERVACAO_INTERNA")]
        public string? ObservacaoInterna { get; set; }

        [Column("COND_PAGAMENTO")]
        public int? CondPagamento { get; set; }

        [Column("CONTA_FI")]
        public int? ContaFi { get; set; }

        [Column("RESPOTA_PERGUNTA")]
        public char? RespotaPergunta { get; set; }
    }
}
