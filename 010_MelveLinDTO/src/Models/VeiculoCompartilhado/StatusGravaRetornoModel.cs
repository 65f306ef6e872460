/*
 * Pairs an int Sequencia with a Mensagem text.
 */
namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class StatusGravaRetornoModel
    {
        public int Sequencia { get; set; }
        public string Mensagem { get; set; }
    }
}
