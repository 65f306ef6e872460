/*
 * A defect of a company: code, description, complement and defect type, all strings.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class OfiMntDefeitoModel
    {
        public int Empresa { get; set; }
        public string Defeito { get; set; }
        public string DesDefeito { get; set; }
        public string Complemento { get; set; }
        public string TipoDefeito { get; set; }
    }
}
