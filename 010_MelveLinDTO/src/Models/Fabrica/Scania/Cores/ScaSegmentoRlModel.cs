/*
 * Groups an Rla model, an Rlb model and a list of Rlc models; all three are null until assigned.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Fabrica.Scania.Cores
{
    public class ScaSegmentoRlModel
    {
        public ScaSegmentoRlaModel SegmentoRla { get; set; }
       public ScaSegmentoRlbModel SegmentoRlb { get; set; }
        public List<ScaSegmentoRlcModel> SegmentoRlc { get; set; }
    }
}
