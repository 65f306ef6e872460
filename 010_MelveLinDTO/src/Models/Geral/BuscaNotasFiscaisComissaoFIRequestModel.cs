/*
 * Holds Empresa and Revenda as required inputs, plus optional note-number and document-date bounds
 * and single-value filters, each mapped to a column name. The four JsonIgnore properties are
 * skipped by System.Text.Json in both directions, so a JSON body cannot set them and their values
 * have to be assigned in code.
 */
namespace MelveLin.DTO.Models.Geral
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    using System.Text.Json.Serialization;

    public class BuscaNotasFiscaisComissaoFIRequestModel
    {
        /// <summary>
        /// With no Range here, Required on these non-nullable ints accepts any value, including 0
        /// from an absent field.
        /// </summary>
        [Required]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required]
        [Column("REVENDA")]
        public int Revenda { get; set; }

        /// <summary>
        /// CodigoFornecedor is a string but maps to the CLIENTE column.
        /// </summary>
        [Column("CLIENTE")]
        public string CodigoFornecedor { get; set; }

        /// <summary>
        /// Each Inicial and Final bound is nullable on its own, so either end can be null
        /// independently of the other.
        /// </summary>
        [Column("NUMERO_NOTA_FISCAL_INICIAL")]
        public long? NumeroNotaFiscalInicial { get; set; }

        [Column("NUMERO_NOTA_FISCAL_FINAL")]
        public long? NumeroNotaFiscalFinal { get; set; }

        [Column("DTA_DOCUMENTO_INICIAL")]
        public DateTime? DataDocumentoInicial { get; set; }

        [Column("DTA_DOCUMENTO_FINAL")]
        public DateTime? DataDocumentoFinal { get; set; }

        [Column("MODALIDADE")]
        public char? Modalidade { get; set; }

        [Column("STATUS")]
        public char? Status { get; set; }

        [Column("SERIE_NOTA_FISCAL")]
        public string SerieNotaFiscal { get; set; }

        [Column("NRO_REQUISICAO_SERV")]
        public int? NroRequisicaoServ { get; set; }

        [JsonIgnore]
        [Column("NUMERO_NOTA_FISCAL")]
        public long? NumeroNotaFiscal { get; set; }

        [JsonIgnore]
        [MaxLength(3)]
        [Column("TIPO_TRANSACAO")]
        public string TipoTransacao { get; set; }

        [JsonIgnore]
        [Column("CONTADOR")]
        public int? Contador { get; set; }

        [JsonIgnore]
        [Column("TIPO_REMESSA")]
        public string TipoRemessa { get; set; }
    }
}
