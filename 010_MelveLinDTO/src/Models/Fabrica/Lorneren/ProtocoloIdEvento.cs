/*
 * Pairs a protocol string, possibly null, with an event id.
 */
using MelveLin.Utils;

namespace MelveLin.DTO.Models.Fabrica.Lorneren
{
    public class ProtocoloIdEvento
    {
        public string? Protocolo { get; set; }

        public int IdEvento { get; set; }
    }
}
