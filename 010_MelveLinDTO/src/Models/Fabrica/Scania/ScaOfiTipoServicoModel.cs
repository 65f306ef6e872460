/*
 * Adds warranty data to a service type: an optional goodwill flag, a warranty type code as text
 * and an optional IdTipoGarantia.
 */
namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaOfiTipoServicoModel : ScaOfiTipoServicoBaseModel
    {
        public char? GoodWill { get; set; }
        public string CodTipoGarantia { get; set; }
        public int? IdTipoGarantia { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string TipoServico { get; set; }
    }
}
