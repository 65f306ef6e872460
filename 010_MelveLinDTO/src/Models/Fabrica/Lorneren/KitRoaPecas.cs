/*
 * Describes one stock item of a kit, with a float quantity and a double unit price; Kit links it
 * to KitRoa.
 */
using MelveLin.Utils;

namespace MelveLin.DTO.Models.Fabrica.Lorneren
{
    public class KitRoaPecas
    {
        public int Kit { get; set; }

        public int ItemEstoque { get; set; }

        public float Quantidade { get; set; }

        public double ValUnitario { get; set; }

        public string DescItemEstoque { get; set; }
    }
}
