/*
 * Returns an optional list of message strings and an optional result flag. Both start null.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Geral
{
    public class ReceberAutorizacaoSolicitadaModel
    {
        public List<string>? Mensagem { get; set; }
        public bool? Result { get; set; }
    }
}
