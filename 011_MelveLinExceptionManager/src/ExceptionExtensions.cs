using System.Text;

namespace MelveLin.ExceptionManager
{
    /// <summary>
    /// Texto de uma exceção para logs: a mensagem dela seguida das mensagens das exceções internas
    /// (separadas por " -> "), sem repetir uma mensagem igual à anterior.
    /// </summary>
    public static class ExceptionExtensions
    {
        public static string RetornaMensagemDeErro(this Exception e)
        {
            if (e == null)
                return string.Empty;

            var texto = new StringBuilder(e.Message);
            var anterior = e.Message;
            for (var interna = e.InnerException; interna != null; interna = interna.InnerException)
            {
                if (interna.Message != anterior)
                    texto.Append(" -> ").Append(interna.Message);
                anterior = interna.Message;
            }

            return texto.ToString();
        }
    }
}
