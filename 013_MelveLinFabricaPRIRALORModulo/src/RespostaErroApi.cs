using System.Dynamic;
using System.Text.Json;

namespace MelveLin.Fabrica.PRIRALOR.Modulo
{
    /// <summary>
    /// Reads an error body of the PRIRALOR API as a loose object; a body that is not JSON gives null.
    /// </summary>
    internal static class RespostaErroApi
    {
        internal static ExpandoObject TentaLerExpando(string corpo)
        {
            try
            {
                return JsonSerializer.Deserialize<ExpandoObject>(corpo);
            }
            catch (JsonException)
            {
                return null;
            }
        }
    }
}
