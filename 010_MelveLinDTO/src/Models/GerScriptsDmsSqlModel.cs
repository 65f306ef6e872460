/*
 * Links a script id to a single byte of SQL data. Required never fails on these non-nullable
 * fields.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models
{
    public class GerScriptsDmsSqlModel
    {
        [Required]
        public int id { get; set; }

        [Required]
        public int id_script_dms { get; set; }

        [Required]
        public byte sql_dms { get; set; }
    }
}
