/*
 * Identifies the work-order entry a part return applies to, along with the acting user, company,
 * dealership and contact.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class DevolverPecaRequest
    {
        public int Usuario { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int NroOs { get; set; }
        public long Contato { get; set; }
        public int NroLancamento { get; set; }
    }
}
