/*
 * Holds a protocol number under the lowercase name protocolNumber.
 */
using MelveLin.Utils;

namespace MelveLin.DTO.Models.Fabrica.Lorneren
{
    public class Protocolo
    {
        public string protocolNumber { get; set; }
    }
}
