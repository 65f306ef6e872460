/*
 * Describes one GNRE record tied to an Empresa, a Revenda and an invoice (number, series,
 * transaction type and Contador). It also carries the send date, environment, return code and
 * text, an optional receipt number, receipt date and estimated processing time, the XML payload, a
 * status and the tax type. Each field is bounded by DataAnnotations checks.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Financeiro.GNRE
{
    public class FinGnreDadosModel
    {
        /// <summary>
        /// No RangeAttribute constructor takes long, so the two long bounds bind to the double
        /// overload and the value is compared as a double; 0 is accepted here.
        /// </summary>
        [Required]
        [Range(0, 999999999999, ErrorMessage = "O campo {0} aceita apenas valores de 1 à 999999999999.")]
        public long SequenciaGnre { get; set; }

        /// <summary>
        /// Required never fails on a non-nullable int, but an unset value stays 0, falls below the
        /// lower bound of 1, and fails the Range check.
        /// </summary>
        [Required]
        [Range(1, 999999, ErrorMessage = "O campo {0} aceita apenas valores de 1 à 999999.")]
        public int Empresa { get; set; }

        [Required]
        [Range(1, 99, ErrorMessage = "O campo {0} aceita apenas valores de 1 à 99.")]
        public int Revenda { get; set; }

        [Required]
        [Range(1, 999999999999, ErrorMessage = "O campo {0} aceita apenas valores de 1 à 999999999999.")]
        public long NumeroNotaFiscal { get; set; }

        [Required]
        [MaxLength(5, ErrorMessage = "O campo {0} permite no máximo 5 caracteres.")]
        public string SerieNotaFiscal { get; set; }

        [Required]
        [MaxLength(3, ErrorMessage = "O campo {0} permite no máximo 3 caracteres.")]
        public string TipoTransacao { get; set; }

        [Required]
        [Range(1, 99999, ErrorMessage = "O campo {0} aceita apenas valores de 1 à 99999.")]
        public int Contador { get; set; }

        [Required]
        [Range(1, 2, ErrorMessage = "O campo {0} aceita apenas os valores 1 ou 2.")]
        public int Ambiente { get; set; }

        [Required]
        public DateTime DtaEnvio { get; set; }

        /// <summary>
        /// Although not marked Required, an unset CodRetorno is 0, lies outside 1–999, and fails
        /// validation until a code is set.
        /// </summary>
        [Range(1, 999, ErrorMessage = "O campo {0} aceita apenas valores de 1 à 999.")]
        public int CodRetorno { get; set; }

        [MaxLength(255, ErrorMessage = "O campo {0} aceita no máximo 255 caracteres.")]
        public string DesRetorno { get; set; }

        /// <summary>
        /// Range treats null as valid, so only a receipt number that is present must lie in
        /// 0–9999999999.
        /// </summary>
        [Range(0, 9999999999, ErrorMessage = "O campo {0} aceita apenas valores entre 0 e 9999999999.")]
        public long? NumeroRecibo { get; set; }

        public DateTime? DtaRecibo { get; set; }

        [Range(0, 999999, ErrorMessage = "O campo {0} aceita apenas valores entre 0 e 999999.")]
        public int? TempoEstProc { get; set; }

        public string XmlDadosGnre { get; set; }

        public char? Status { get; set; }

        [RegularExpression("[FID]")]
        public char TipoImposto { get; set; }
    }
}
