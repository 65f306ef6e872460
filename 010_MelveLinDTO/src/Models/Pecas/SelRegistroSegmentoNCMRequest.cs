/*
 * Carries only the Selecionados string, with no Empresa or Revenda.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class SelRegistroSegmentoNCMRequest
    {
        public string Selecionados { get; set; }
    }
}
