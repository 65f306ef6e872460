/*
 * Full client investment row on top of the Cliente and Investimento key. It adds a required
 * DesInvestimento of at most 50 characters, the Situacao and Concluido chars, DtaPrevista and
 * DtaConclusao, ValorInvestimento, and optional Empresa, Revenda, Contato and DtaRegistro.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Faturamento
{
    public class FatClienteInvestimentoModel : FatClienteInvestimentoBaseModel
    {
        /// <summary>
        /// Required rejects null or blank descriptions, and MaxLength then checks the length.
        /// </summary>
        [Required, MaxLength(50), Column("DES_INVESTIMENTO")]
        public string DesInvestimento { get; set; }

        [Column("SITUACAO")]
        public char? Situacao { get; set; }

        [Column("DTA_PREVISTA")]
        public DateTime? DtaPrevista  { get; set; }

        [Column("DTA_CONCLUSAO")]
        public DateTime? DtaConclusao { get; set; }

        [Column("VALOR_INVESTIMENTO")]
        public double? ValorInvestimento { get; set; }

        [Column("CONCLUIDO")]
        public char? Concluido { get; set; }

        [Column("EMPRESA")]
        public int? Empresa { get; set; }

        [Column("REVENDA")]
        public int? Revenda { get; set; }

        [Column("CONTATO")]
        public Int64? Contato { get; set; }

        [Column("DTA_REGISTRO")]
        public DateTime? DtaRegistro { get; set; }
    }
}
