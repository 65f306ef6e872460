using System;
using System.Collections.Generic;

namespace MelveLin.Utils
{
    /// <summary>
    /// Validation failure of a register: the messages go back to the client as they are (the
    /// controllers answer 400 with Erro, a list of texts).
    /// </summary>
    public class ErrException : Exception
    {
        public List<string> Erro { get; } = new List<string>();

        public ErrException(string mensagem) : base(mensagem)
        {
            Erro.Add(mensagem);
        }
    }
}
