/*
 * Adds a numeric Status and a Mensagem text to every field of
 * ImprimirAjusteIndividualInventarioRequest.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class RetornoAjusteIndividualInventarioCgiModel : ImprimirAjusteIndividualInventarioRequest
    {
        public int Status { get; set; }
        public string Mensagem { get; set; }
    }
}
