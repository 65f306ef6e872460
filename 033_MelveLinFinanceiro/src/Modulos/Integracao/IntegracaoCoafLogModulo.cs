/*
 * Passes a log model to the shared bus logger and returns a fixed message, and pulls the last
 * slash-separated segment out of a method path.
 */
using MelveLin.DTO.Models.Barramentos.BarramentoBeltaro;
using MelveLin.Geral;

namespace MelveLin.Financeiro.Modulos.Integracao
{
    public static class IntegracaoCoafLogModulo
    {
        public static string RegistrarLog(LogModel model)
        {
            FuncoesGerais.RegistrarLogBarramento(model);

            return "Log registrado";
        }

        public static string ObtemMetodo(string metodo)
        {
            if (string.IsNullOrWhiteSpace(metodo)) return string.Empty;

            // For "api/titulo/incluir" this returns "incluir". Text with no slash comes back
            // whole, a trailing slash yields an empty segment, and blank input returns an empty
            // string.
            return ObterUltimoIndice(metodo.Split("/"));
        }

        private static string ObterUltimoIndice(string[] data)
        {
            return data[data.Length - 1];
        }
    }
}
