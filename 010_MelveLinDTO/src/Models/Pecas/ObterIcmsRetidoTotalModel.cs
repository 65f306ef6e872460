/*
 * Holds the retained ICMS value and base totals as float, each mapped to its result column.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Pecas
{
    public class ObterIcmsRetidoTotalModel
    {
        [Column("VAL_ICMS_RETIDO")]
        public float ValorICMSTotal { get; set; }
        [Column("BASE_ICMS_RETIDO")]
        public float BaseICMSTotal { get; set; }

    }
}
