/*
 * Wraps one Modelo string, a single-column shape for DRARORO data.
 */
using MelveLin.Utils;

namespace MelveLin.DTO.Models.Fabrica.DRARORO
{
    public class DraroroPromocaoModeloModel
    {
        public string Modelo { get; set; }
    }
}
