/*
 * Describes a kit with its factory code, number and description, and separate parts and services
 * prices as doubles.
 */
using MelveLin.Utils;

namespace MelveLin.DTO.Models.Fabrica.Lorneren
{
    public class KitRoa
    {
        public string KitFabrica { get; set; }

        public int Kit { get; set; }

        public string DesKit { get; set; }

        public double PrecoPecas { get; set; }

        public double PrecoServicos { get; set; }
    }
}
