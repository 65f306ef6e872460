/*
 * Groups recall entries for one Empresa, Revenda and Contato; Recalls starts as an empty list, so
 * it is not null when the caller sends none.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Requests.Fabrica.DRARORO
{
    public class FabricaDRARORORecallRequestModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
        public List<FabricaDRARORORecallPendenteRequestModel> Recalls { get; set; } = new();
    }
}
