/*
 * Request identifying one line by NroOs and NroLancamento, together with Empresa, Revenda, Usuario
 * and Contato.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class DetalhePecaOsRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }
        public int NroOs { get; set; }
        public int NroLancamento { get; set; }
        public long Contato { get; set; }
    }
}
