/*
 * A code and name pair for one productive mechanic.
 */
namespace MelveLin.DTO.Models.Oficina.Cadastro.ManutencaoMecanico
{
    public class ResponseMecanicoProdutivo
    {
        public int Codigo { get; set; }
        public string Nome { get; set; }
    }
}
