/*
 * Describes one service line identified by Empresa, Revenda, NroOs, NroSg and Sequencia, each
 * range-checked. The mapped time, value and entry number are nullable and unchecked, and the last
 * three strings carry no column mapping.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.RENNOTIA.GarantiasClara
{
    public class SgClaraServicosModel
    {
        /// <summary>
        /// Required cannot fail on an int, so the Range check is what rejects out-of-range values
        /// such as -1 or 1000000.
        /// </summary>
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("REVENDA")]
        public int Revenda { get; set; }

        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        [Column("NRO_OS")]
        public int NroOs { get; set; }

        [Required]
        [Range(0, 999999999999, ErrorMessage = "Campo pode ter no máximo de 12 digitos")]
        [Column("NRO_SG")]
        public long NroSg { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("SEQUENCIA")]
        public int Sequencia { get; set; }

        [Column("SERVICO")]
        public int? Servico { get; set; }

        [Column("TEMPO")]
        public double? Tempo { get; set; }

        [Column("VALOR")] 
        public decimal? Valor { get; set; }

        /// <summary>
        /// No Range here, so any int or null passes validation.
        /// </summary>
        [Column("NRO_LANCAMENTO")]
        public int? NroLancamento { get; set; }

        public string MaoDeObra { get; set; }
        public string ModeloServico { get; set; }
        public string Descricao { get; set; }
    }
}
