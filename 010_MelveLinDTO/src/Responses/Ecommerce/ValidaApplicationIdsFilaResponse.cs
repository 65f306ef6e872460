/*
 * Reports one application-id check for a queue: a connection flag, a message and a TipoRetorno
 * enum. CanonicalModel is a string here, not the enum used elsewhere.
 */
using MelveLin.DTO.Enums;

namespace MelveLin.DTO.Responses.Ecommerce
{
    public class ValidaApplicationIdsFilaResponse
    {
        public string ApplicationId { get; set; }
        public bool ConexaoOk { get; set; }
        public string Mensagem { get; set; }
        public int IdFila { get; set; }
        public string CanonicalModel { get; set; }
        public TipoRetornoValidaApplicationIds TipoRetorno { get; set; }
    }
}
