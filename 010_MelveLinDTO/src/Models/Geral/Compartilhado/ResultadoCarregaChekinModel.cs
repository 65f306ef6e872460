/*
 * Returns the loaded check-in plus a Resposta that starts as a new RespostaResponse, so it is not
 * null after construction.
 */
using MelveLin.DTO.Responses.Mobile;
using MelveLin.DTO.Models.Peca;

namespace MelveLin.DTO.Models.Geral.Compartilhado
{
    public class ResultadoCarregaChekinModel
    {
        public RetornoCheckinModel Checkin { get; set; }
        public RespostaResponse Resposta { get; set; } = new RespostaResponse();
    }
}
