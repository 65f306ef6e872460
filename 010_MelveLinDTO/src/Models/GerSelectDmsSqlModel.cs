/*
 * Links a select id to one byte of SQL data. Required cannot fail on these value types.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models
{
    public class GerSelectDmsSqlModel
    {
        [Required]
        public int id { get; set; }

        [Required]
        public int id_select_dms { get; set; }

        [Required]
        public byte sql { get; set; }
    }
}
