/*
 * Pairs one RJB segment with its list of RJC segments; both start null until set.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Fabrica.Scania.Cores
{
    public class ScaSegmentoRjModel
    {
        public ScaSegmentoRjbModel SegmentoRjb { get; set; }
        public List<ScaSegmentoRjcModel> SegmentoRjc { get; set; }
    }
}
