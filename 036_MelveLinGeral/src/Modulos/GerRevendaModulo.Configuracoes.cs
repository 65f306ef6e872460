using System.Data;

namespace MelveLin.Geral.Modulos
{
    public partial class GerRevendaModulo
    {
        /// <summary>
        /// Parts images folder (GER_REVENDA.DIR_IMAGEM_ITEM) of the branch this module was built for (Empresa, Revenda).
        /// </summary>
        internal string DirImagemItem => DbContext.ObterScalar<string>("SELECT DIR_IMAGEM_ITEM FROM GER_REVENDA WHERE EMPRESA = :empresa AND REVENDA = :revenda",
            new { empresa = Empresa, revenda = Revenda });

        /// <summary>
        /// True when the GER_REVENDA column named by <paramref name="coluna"/> holds 'S' for the branch.
        /// </summary>
        public static bool VerificaConfiguracao(int empresa, int revenda, string coluna)
            => BuscaGerRevenda(empresa, revenda, coluna) == "S";

        /// <summary>
        /// True when the company integrates with SAP (GER_EMPRESA.INTEGRACAO_SAP = 'S').
        /// </summary>
        public static bool GetUsaIntegracaoSap(int empresa)
        {
            var modulo = new GerRevendaModulo();
            return modulo.DbContext.ObterScalar<string>("SELECT INTEGRACAO_SAP FROM GER_EMPRESA WHERE EMPRESA = :empresa",
                new { empresa }) == "S";
        }

        /// <summary>
        /// GER_REVENDA.DEVOLVE_COM_ADJUDICACAO of the branch ('S' or 'N'; null when not set).
        /// </summary>
        public char? ObterDevolveComAdjudicacao(int empresa, int revenda, IDbTransaction transaction = null)
            => DbContext.ObterScalar<char?>("SELECT DEVOLVE_COM_ADJUDICACAO FROM GER_REVENDA WHERE EMPRESA = :empresa AND REVENDA = :revenda",
                new { empresa, revenda }, transaction);

        /// <summary>
        /// Public URL of the MelveLin API (GER_REVENDA.URL_API_MELVELIN_PUBLICA) of the branch this module was built for.
        /// </summary>
        internal string UrlApiMelveLinPublica => DbContext.ObterScalar<string>("SELECT URL_API_MELVELIN_PUBLICA FROM GER_REVENDA WHERE EMPRESA = :empresa AND REVENDA = :revenda",
            new { empresa = Empresa, revenda = Revenda });

        /// <summary>
        /// Sets GER_REVENDA.URL_API_MELVELIN_PUBLICA of the branch this module was built for.
        /// </summary>
        public void AtualizaUrlApiMelveLinPublica(string url)
            => DbContext.Execute("UPDATE GER_REVENDA SET URL_API_MELVELIN_PUBLICA = :url WHERE EMPRESA = :empresa AND REVENDA = :revenda",
                new { url, empresa = Empresa, revenda = Revenda });
    }
}
