/*
 * Holds the three integer key columns MATERIAL, EMPRESA and REVENDA that
 * GmaMateriaisConsumoRevModel inherits. All three default to 0 when unset.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.GestaoMateriaisConsumo
{
    public class GmaMateriaisConsumoRevBaseModel
    {
        [Column("MATERIAL")]
        public int Material { get; set; }

        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Column("REVENDA")]
        public int Revenda { get; set; }
    }
}
