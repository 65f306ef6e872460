/*
 * Extends Response with a single protocolNumber string.
 */
using MelveLin.Utils;

namespace MelveLin.DTO.Models.Fabrica.Lorneren
{
    public class ResponsePuts : Response
    {
        public string protocolNumber { get; set; }
    }
}
