/*
 * Declares two validated models whose Column attributes name the database columns of their
 * properties: a request keyed by Empresa, Revenda, invoice series and access key, and a mapping
 * from an origin Revenda and transaction type to a destination transaction type.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq.Expressions;

namespace MelveLin.DTO.Models.Faturamento
{
    public class GetNroInicialRequestModel
    {
        [Required]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required]
        [Column("REVENDA")]
        public int Revenda { get; set; }

        [Required]
        [MaxLength(5)]
        public string SerieNotaFiscal { get; set; }

        /// <summary>
        /// Required rejects null, empty and whitespace-only strings by default, and MaxLength caps
        /// this key at 44 characters, against 5 for SerieNotaFiscal.
        /// </summary>
        [Required]
        [MaxLength(44)]
        public string NotaFiscalChaveAcesso { get; set; }
    }
    public class FatMapaTransferenciaModel
    {
        [Required]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required]
        [Column("REVENDA")]
        public int Revenda { get; set; }

        [Required]
        [Column("REVENDA_ORIGEM")]
        public int RevendaOrigem { get; set; }

        [MaxLength(3)]
        [Required]
        [Column("TIPO_TRANSACAO_ORIGEM")]
        public string TipoTransacaoOrigem { get; set; }

        /// <summary>
        /// Both transaction types are capped at 3 characters, so a 4-character value fails
        /// MaxLength.
        /// </summary>
        [MaxLength(3)]
        [Required]
        [Column("TIPO_TRANSACAO_DESTINO")]
        public string TipoTransacaoDestino { get; set; }
    }
}
