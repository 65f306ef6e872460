/*
 * Log row mapped by Column attributes; NroSec maps to NRO_SEQ despite the differing name, and
 * Status has no attribute and so no column name set here.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Faturamento.EFDReinf
{
    public class FatEFDReinfLogModel
    {
        [Column("NRO_SEQ")]
        public string NroSec { get; set; }
        [Column("VALOR")]
        public string Valor { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("PARAMETRO")]
        public string Parametro { get; set; }
        public string Status { get; set; }
    }
}
