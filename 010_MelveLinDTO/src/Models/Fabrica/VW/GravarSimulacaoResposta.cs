/*
 * Result of storing a simulation: the nested Resposta, a numeric IdSimulacao and the Chave.
 */
namespace MelveLin.DTO.Models.Fabrica.VW
{
    public class GravarSimulacaoResposta
    {
        public BancoVWResposta Resposta { get; set; }
        public int IdSimulacao { get; set; }
        public string Chave { get; set; }
    }
}
