/*
 * Describes one service of a kit, linked by Kit. The time unit, unit value and discount percentage
 * are nullable floats and may be absent.
 */
using MelveLin.Utils;

namespace MelveLin.DTO.Models.Fabrica.Lorneren
{
    public class KitRoaServico
    {
        public int Servico { get; set; }

        public int Kit { get; set; }

        public float? UnidadeTempo { get; set; }

        public float? ValUnitario { get; set; }

        public float? PerDesconto { get; set; }

        public string Descricao { get; set; }
    }
}
