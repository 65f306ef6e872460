using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.GestaoMateriaisConsumo
{
    /// <summary>
    /// Key of a GMA_PARAMETRO row.
    /// </summary>
    public class GmaParametroBaseModel
    {
        [Column("PARAMETRO")]
        public int Parametro { get; set; }
    }
}
