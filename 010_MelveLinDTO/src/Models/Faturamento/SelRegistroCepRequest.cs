/*
 * Carries only Selecionados, a single string holding the selection.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class SelRegistroCepRequest
    {
        public string Selecionados { get; set; }
    }
}
