/*
 * Extends VeiModeloSimplesModel with the Scania texts, Cmkg and PesoBruto, named and typed as in
 * VeiModeloCompletoModel, so those values map one to one.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiModeloScaniaModel : VeiModeloSimplesModel
    {
        public string DesMarcaScania { get; set; }
        public string ModResumidoScania { get; set; }
        public string PotScania { get; set; }
        public string TracaoScania { get; set; }
        public string Cmkg { get; set; }
        public int? PesoBruto { get; set; }
        public string DesChassiScania { get; set; }
        public string ClasModeloScania { get; set; }
    }
}
