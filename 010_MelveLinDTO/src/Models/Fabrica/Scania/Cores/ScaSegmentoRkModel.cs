/*
 * Groups a ScaSegmentoRkaModel and a ScaSegmentoRkbModel with lists of Rkc, Rkd and Rke models.
 * None of the five properties is initialized, so each stays null until a caller assigns it.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Fabrica.Scania.Cores
{
    public class ScaSegmentoRkModel
    {
        public ScaSegmentoRkaModel SegmentoRka { get; set; }
        public ScaSegmentoRkbModel SegmentoRkb { get; set; }
        public List<ScaSegmentoRkcModel> SegmentoRkc { get; set; }
        public List<ScaSegmentoRkdModel> SegmentoRkd { get; set; }
        public List<ScaSegmentoRkeModel> SegmentoRke { get; set; }
    }
}
