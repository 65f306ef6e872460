/*
 * Wraps a single string property, Selecionados, which defaults to null.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class SelRegistroOrigemRequest
    {
        public string Selecionados { get; set; }
    }
}
