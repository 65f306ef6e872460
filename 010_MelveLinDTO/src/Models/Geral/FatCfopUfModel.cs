/*
 * Adds six nullable double columns, each mapped by its Column name, to the key columns of
 * FatCfopUfBaseModel; null means no value was given.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Geral
{
    public class FatCfopUfModel : FatCfopUfBaseModel
    {
        /// <summary>
        /// None of the six doubles has a Range, so any value, a negative one included, passes
        /// validation.
        /// </summary>
        [Column("ALIQ_ICMS_UF_DESTINO")]
        public double? AliqIcmsUfDestino { get; set; }

        [Column("ALIQ_ICMS_UF_ENVOLVI")]
        public double? AliqIcmsUfEnvolvi { get; set; }

        [Column("ALIQ_ICMS_COMB_POBRE")]
        public double? AliqIcmsCombPobre { get; set; }

        [Column("PCT_BASE")]
        public double? PctBase { get; set; }

        [Column("PER_ACRESCIMO_PARTILHA")]
        public double? PerAcrescimoPartilha { get; set; }

        [Column("ALIQ_FCP_ST")]
        public double? AliqFcpSt { get; set; }
    }
}
