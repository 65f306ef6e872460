/*
 * Identifies a contact by company, dealer and long contact code, and carries nullable traffic
 * origin and subtype values.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class UpdateTrafegoModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
        public int? OrigemTrafego { get; set; }
        public int? SubTipoTrafego { get; set; }
    }
}
