/*
 * Filter for searching FI commission records by date range, proposal, return type, client and
 * status, scoped by the inherited Empresa and Revenda.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo.Transacoes.Saidas
{
    public class BuscaComissaoFIModalRequestModel : NotaComissaoFIBaseModel
    {
        /// <summary>
        /// Both bounds name DTA_ENTRADA_SAIDA, so together they bound one date column. Either bound
        /// may be null.
        /// </summary>
        [Column("DTA_ENTRADA_SAIDA")]
        public DateTime? DtaEntradaSaidaInicial { get; set; }

        [Column("DTA_ENTRADA_SAIDA")]
        public DateTime? DtaEntradaSaidaFinal { get; set; }

        [Column("PROPOSTA")]
        public string Proposta { get; set; }

        [Column("TIPO_RETORNO")]
        public string TipoRetorno { get; set; }
        [Column("CLIENTE")]
        public int Cliente { get; set; }

        /// <summary>
        /// The pattern must match the whole text of the char. Space, P, M, A, F or C passes, a
        /// lowercase 'p' fails, and null skips the check.
        /// </summary>
        [Column("SITUACAO")]
        [RegularExpression("[ PMAFC]", ErrorMessage = "P -> Pendente, M -> Manual, A -> Automatico, F -> Faturado, C -> Cancelado")]
        public char? Situacao { get; set; }

        public bool Ordenar { get; set; }
    }
}
