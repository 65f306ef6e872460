/*
 * Links a seller number to a reception-hours code.
 */
using MelveLin.Utils;

namespace MelveLin.DTO.Models.Fabrica.Lorneren
{
    public class HorarioVendedor
    {
        public long Vendedor { get; set; }

        public int HorarioRecepcao { get; set; }
    }
}
