namespace MelveLin.DTO.Models.Fabrica.VW
{
    public class GravarSimulacaoResposta
    {
        public string Resposta { get; set; }
        public int IdSimulacao { get; set; }
        public string Chave { get; set; }
    }
}
