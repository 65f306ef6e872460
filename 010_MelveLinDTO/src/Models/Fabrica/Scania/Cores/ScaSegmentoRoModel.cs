/*
 * Pairs one Roa record with a list of Rob records; both start null.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Fabrica.Scania.Cores
{
    public class ScaSegmentoRoModel
    {
        public ScaSegmentoRoaModel SegmentoRoa { get; set; }
        public List<ScaSegmentoRobModel> SegmentoRob { get; set; }
    }
}
