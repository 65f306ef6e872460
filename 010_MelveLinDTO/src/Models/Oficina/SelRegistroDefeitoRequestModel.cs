/*
 * Pairs an Empresa with the Selecionados text.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class SelRegistroDefeitoRequestModel
    {
        public int Empresa { get; set; }
        public string Selecionados { get; set; }
    }
}
