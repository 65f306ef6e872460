/*
 * Adds a PerguntaExcluirPeca string to the fields it inherits from ExcluirPecaBaseRequest.
 */
using MelveLin.DTO.Models.Oficina;

namespace MelveLin.DTO.Models.Pecas
{
    public class ExcluirPecaRequest : ExcluirPecaBaseRequest
    {
        public string PerguntaExcluirPeca { get; set; }
    }
}
