/*
 * Carries the criteria for a trip search: Empresa and Revenda are marked Required, while every
 * other criterion is nullable or a bool, so an unset one arrives as null or false.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;


namespace MelveLin.DTO.Models.Parcerias
{
    public class CacUberTripRequest
    {
        [Required]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required]
        [Column("REVENDA")]
        public int Revenda { get; set; }

        [Column("CONTATO")]
        public Int64? Contato { get; set; }



        public bool SomenteMultiplasCorridas { get; set; }






        [Column("CLIENTE")]
        public int? Cliente { get; set; }

        [MaxLength(80)]
        [Column("NOME")]
        public string NomePassageiro { get; set; }

        [MaxLength(20)]
        [Column("CELULAR")]
        public string Celular { get; set; }

        public DateTime? DtaSolicitacaoMinima { get; set; }

        public DateTime? DtaSolicitacaoMaxima { get; set; }

        /// <summary>
        /// The property name differs from its column VALOR_PREVISTO, just as NomePassageiro differs
        /// from NOME.
        /// </summary>
        [Column("VALOR_PREVISTO")]
        public decimal? ValorPrevistoMinimo { get; set; }

        public decimal? DiferencaValor { get; set; }
        /// <summary>
        /// These are four independent flags, so any combination, including none or all, can be set.
        /// </summary>
        public bool StatusNaoIniciada { get; set; }
        public bool StatusEmAndamento { get; set; }
        public bool StatusFinalizada { get; set; }
        public bool StatusCancelada { get; set; }
    }
}
