/*
 * Describes one parts line identified by Empresa, Revenda, NroOs, NroSg and Sequencia, each
 * range-checked. The other mapped values are nullable, so validation accepts them missing, and the
 * last three strings have no column mapping.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.RENNOTIA.GarantiasClara
{
    public class SgClaraItensPecasModel
    {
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

        /// <summary>
        /// 999999999999 does not fit an int, so this Range uses its double overload: a value of
        /// 1000000000000 is compared as a double and fails.
        /// </summary>
        [Required]
        [Range(0, 999999999999, ErrorMessage = "Campo pode ter no máximo de 12 digitos")]
        [Column("NRO_SG")]
        public long NroSg { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("SEQUENCIA")]
        public int Sequencia { get; set; }

        [Column("PECA_CAUSADORA")]
        public string PecaCausadora { get; set; }

        /// <summary>
        /// Nullable with no Required, so a row without a stock item stays null instead of becoming
        /// zero.
        /// </summary>
        [Column("ITEM_ESTOQUE")]
        public int? ItemEstoque { get; set; }

        [Column("QTD_OS")]
        public double? QtdOs { get; set; }

        [Column("QTD_SG")]
        public double? QtdSg { get; set; }

        [Column("VAL_UNITARIO")]
        public decimal? ValUnitario { get; set; }

        public string DesItemEstoque { get; set; }
        public string ItemEdicao { get; set; }
        public string ItemEstoquePub { get; set; }
    }
}
