/*
 * Holds two workshop parameters as int codes: FormaContato and OrigemTrafego.
 */
using MelveLin.Utils;

namespace MelveLin.DTO.Models.Fabrica.Lorneren
{
    public class OficinaParametro
    {
        public int FormaContato { get; set; }

        public int OrigemTrafego { get; set; }
    }
}
