/*
 * Collects optional auxiliary dates, counts and texts. Every property is nullable or a string, so
 * an empty instance passes validation.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas.Compartilhado
{
    public class AuxiliarModel
    {
        public DateTime? DataVencimentoSeguro { get; set; }

        public DateTime? DataVencimentoLicenciamento { get; set; }

        public int? PeriodicidadeTroca { get; set; }

        public int? PrazoFinanciamento { get; set; }

        public DateTime? DataDespacho { get; set; }

        [MaxLength(20)]
        public string Localizacao { get; set; }

        public DateTime? DataB2BPrevisaoEntrega { get; set; }

        [MaxLength(2000)]
        public string ObservacaoDanfe { get; set; }

        public double? ValorTotalTaxaAdicional { get; set; }

        /// <summary>
        /// Null skips the pattern; otherwise the char is converted to a one-letter string that must
        /// be exactly S or N.
        /// </summary>
        [RegularExpression("[NS]", ErrorMessage = "S -> Sim " +
        " N -> Não")]
        public char? JaGerouPreNota { get; set; }

        [MaxLength(30)]
        public string TrackingCode { get; set; }
    }
}
