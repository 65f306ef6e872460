/*
 * Holds only the MATERIAL column. GmaMateriaisConsumoEmpUpdateModel takes this type on its own to
 * supply the original key.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.GestaoMateriaisConsumo
{
    public class GmaMateriaisConsumoEmpBaseModel
    {
        [Column("MATERIAL")]
        public int Material { get; set; }
    }
}
