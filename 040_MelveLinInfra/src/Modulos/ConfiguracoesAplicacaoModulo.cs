using System;
using System.IO;

namespace MelveLin.Infra.Modulos
{
    /// <summary>
    /// Where the application's settings live. The settings root is the application's own folder
    /// (AppContext.BaseDirectory): conexao.dat (and senhabd.dat, when present) are copied there by
    /// the build, beside MelveLin.dll.
    /// </summary>
    public static class ConfiguracoesAplicacaoModulo
    {
        public static string ObterDiretorioRaizConfiguracoes()
        {
            return System.AppContext.BaseDirectory;
        }

        /// <summary>
        /// The folder of the documents served to the web front end: wwwroot under the settings root.
        /// </summary>
        public static string ObterDiretorioRaizDocumentosWeb()
        {
            return Path.Combine(ObterDiretorioRaizConfiguracoes(), "wwwroot");
        }
    }
}
