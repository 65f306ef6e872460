/*
 * Ties each FatImpFiscalReducaoZModel property to an upper-case database column through Column
 * attributes, so the column names, not the property names, must match the table. ConsultaPafModel
 * is a separate query input with no column mapping. It carries a date, an optional
 * StatusEnvioArqRedz and a printer number bounded to two digits.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Faturamento
{
    public class FatImpFiscalReducaoZModel
    {
        [Required]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required]
        [Column("REVENDA")]
        public int Revenda { get; set; }

        [Required]
        [Column("IMPRESSORA")]
        public int Impressora { get; set; }

        [Required]
        [Column("DTA_REDUCAO")]
        public DateTime DtaReducao { get; set; }

        [Required]
        [Column("NUM_COO")]
        public int NumCoo { get; set; }

        [Required]
        [Column("CREDUCOES_Z")]
        public int CreducoesZ { get; set; }

        [Required]
        [Column("NUM_CRO")]
        public int NumCro { get; set; }

        /// <summary>
        /// From here on, every amount and counter is nullable, so a missing value (null) can be
        /// told apart from 0.
        /// </summary>
        [Column("VENDA_BRUTA")]
        public decimal? VendaBruta { get; set; }

        [Column("CANCELAMENTOS")]
        public decimal? Cancelamentos { get; set; }

        [Column("DESCONTOS")]
        public decimal? Descontos { get; set; }

        [Column("VENDA_LIQUIDA")]
        public decimal? VendaLiquida { get; set; }

        [Column("SUBST_TRIBUTARIA")]
        public decimal? SubstTributaria { get; set; }

        [Column("ISENCAO")]
        public decimal? Isencao { get; set; }

        [Column("NAO_INCIDENCIA")]
        public decimal? NaoIncidencia { get; set; }

        [Column("ICMS_DEBITADO")]
        public decimal? IcmsDebitado { get; set; }

        [Column("GRANDE_TOTAL_GER")]
        public decimal? GrandeTotalGer { get; set; }

        [Column("NUMERO_MAPA_RESUMO")]
        public int? NumeroMapaResumo { get; set; }

        [Column("USUARIO_GEROU_REDUCAOZ")]
        public int? UsuarioGerouReducaoZ { get; set; }

        [Column("DTA_GEROU_REDUCAOZ")]
        public DateTime? DtaGerouReducaoZ { get; set; }

        [Column("HORA_GEROU_REDUCAOZ")]
        public DateTime? HoraGerouReducaoZ { get; set; }

        /// <summary>
        /// MaxLength(50) bounds only the length, and null is allowed because there is no Required.
        /// </summary>
        [MaxLength(50)]
        [Column("RECIBO_ENVIO_ARQ_REDZ")]
        public string ReciboEnvioArqRedz { get; set; }

        [Column("STATUS_ENVIO_ARQ_REDZ")]
        public int? StatusEnvioArqRedz { get; set; }

        /// <summary>
        /// The property name ContadorEnvioArqrz differs from its column CONTADOR_ENVIO_ARQREG_PAF.
        /// The Column attribute carries the mapping, so renaming the property alone leaves the
        /// column unchanged.
        /// </summary>
        [Column("CONTADOR_ENVIO_ARQREG_PAF")]
        public int? ContadorEnvioArqrz { get; set; }
    }
    /// <summary>
    /// Has no Column attributes. Required cannot fail on the non-nullable DtaReducao, so an absent
    /// date arrives as DateTime.MinValue.
    /// </summary>
    public class ConsultaPafModel
    {
        [Required]
        public DateTime DtaReducao { get; set; }

        /// <summary>
        /// Nullable and without Required, so it may be omitted.
        /// </summary>
        public int? StatusEnvioArqRedz { get; set; }

        /// <summary>
        /// The range 0 to 99 accepts 0, so the default 0 of an absent Impressora passes, while 100
        /// fails with the two-digit message.
        /// </summary>
        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Impressora { get; set; }
    }
}
