/*
 * Carries the Empresa, Revenda and long Contato key with the SgPadrao and Exemplo strings.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class AlteraSGPadraoModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
        public string SgPadrao { get; set; }
        public string Exemplo { get; set; }
    }
}
