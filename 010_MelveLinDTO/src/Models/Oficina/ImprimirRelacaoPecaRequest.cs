/*
 * Request carrying the integer keys, NroOs and a long Contato; no field is validated.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class ImprimirRelacaoPecaRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }
        public int NroOs { get; set; }
        public long Contato { get; set; }
    }
}
