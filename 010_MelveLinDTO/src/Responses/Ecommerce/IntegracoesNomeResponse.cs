/*
 * Pairs an integration id with its name, with no logic.
 */
namespace MelveLin.DTO.Responses.Ecommerce
{
    public class IntegracoesNomeResponse
    {
        public int IdIntegracao { get; set; }
        public string Integracao { get; set; }
    }
}
