/*
 * Service line of an order, adding an optional entry number, labour id and main and sub group
 * codes to its base.
 */
using MelveLin.DTO.Models.Fabrica.Ixrano;

namespace MelveLin.DTO.Results.Fabrica.Scania
{
    public class ScaOfiServicoOsModel : ScaOfiServicoOsBaseModel
    {
        public int? NroLancamento { get; set; }
        public string LabourId { get; set; }
        public string Maingroup { get; set; }
        public string Subgroup { get; set; }
    }
}
