/*
 * An integer error value plus a list of untyped messages that stays null until set.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Responses.Mobile
{
    public class RespostaResponse
    {
        public int Erro { get; set; }
        public List<object> Mensagens { get; set; }
    }
}
