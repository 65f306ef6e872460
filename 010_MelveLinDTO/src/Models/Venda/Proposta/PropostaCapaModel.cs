/*
 * Holds a proposal's fiscal note header: number, series, date and total.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Diagnostics.CodeAnalysis;

namespace MelveLin.DTO.Models.Venda.Proposta
{
    public class PropostaCapaModel
    {
        /// <summary>
        /// The Range bound exceeds int, so the double overload of Range applies; a twelve-digit
        /// number passes, while 1000000000000 fails.
        /// </summary>
        [Column("NUMERO_NOTA_FISCAL")]
        [Range(0, 999999999999)]
        public long NumeroNotaFiscal { get; set; }

        [Column("SERIE_NOTA_FISCAL")]
        [MaxLength(5)]
        public string SerieNotaFiscal { get; set; }

        [Column("DTA_DOCUMENTO")]
        public DateTime? DtaDocumento { get; set; }

        [Column("TOT_NOTA_FISCAL")]
        public decimal? TotNotaFiscal { get; set; }
    }
}
