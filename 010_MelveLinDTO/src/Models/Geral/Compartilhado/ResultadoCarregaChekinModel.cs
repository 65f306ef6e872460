using MelveLin.DTO.Models.Peca;

namespace MelveLin.DTO.Models.Geral.Compartilhado
{
    public class ResultadoCarregaChekinModel
    {
        public RetornoCheckinModel Checkin { get; set; }
        public string Resposta { get; set; }
    }
}
