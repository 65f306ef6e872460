/*
 * Mirrors ServiceParts with the same names but no JSON attributes. Here both codes are marked
 * nullable, while amounts and prices stay floats.
 */
using MelveLin.Utils;

namespace MelveLin.DTO.Models.Fabrica.Lorneren
{
    public class PecasAux
    {
        public string? PartCode { get; set; }
        public float PartAmmount { get; set; }
        public float DealerPartAmmount { get; set; }
        public float DealerPartPrice { get; set; }
        public float DealerPartPpsPrice { get; set; }
        public float DealerPartTotalPrice { get; set; }
        public string? DealerPartCode { get; set; }
    }
}
