using MelveLin.DTO.Interfaces.Geral;
using MelveLin.DTO.Models.Geral;
using MelveLin.Infra;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;

namespace MelveLin.Geral.Modulos
{
    /// <summary>
    /// Information about the running application: build version, folder, database (type and
    /// address from conexao.dat, server version, GER_DBVERSAO version) and operating system.
    /// </summary>
    public class InfoAplicacaoModulo : BaseModulo, IInfoAplicacaoModulo
    {
        public InfoAplicacaoModulo() : this(null) { }

        public InfoAplicacaoModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        /// <summary>
        /// True when this assembly was built in the Release configuration (the production
        /// build); the start then runs the background services and the database update.
        /// </summary>
        public bool Release
        {
            get
            {
#if DEBUG
                return false;
#else
                return true;
#endif
            }
        }

        public string ObterVersaoBuild()
        {
            var assembly = typeof(InfoAplicacaoModulo).Assembly;
            var versaoInformativa = assembly.GetCustomAttribute<AssemblyInformationalVersionAttribute>()?.InformationalVersion;

            if (!string.IsNullOrWhiteSpace(versaoInformativa))
                return versaoInformativa;

            return assembly.GetName().Version?.ToString();
        }

        public InfoAplicacaoModel ObterInfoAplicacao()
        {
            var conexaoDat = MelveLinDbContextBuilder.ObterConexaoDat();

            return new InfoAplicacaoModel
            {
                versaoBuildAplicacao = ObterVersaoBuild(),
                diretorioAplicacao = System.AppContext.BaseDirectory,
                bancoDados = new InfoBancoDadosModel
                {
                    tipo = conexaoDat?.BancoDados,
                    endereco = conexaoDat?.Database,
                    versao = ObterVersaoServidorBancoDados(),
                    versaoSistema = new GerDBVersaoModulo(DbContext).ObterVersaoBancoDados()
                },
                infoSistemaOperacional = new InfoSistemaOperacionalModel
                {
                    versaoSistemaOperacional = RuntimeInformation.OSDescription,
                    versaoDotNetCore = RuntimeInformation.FrameworkDescription
                }
            };
        }

        /// <summary>
        /// Oracle answers one line per component (V$VERSION); SQL Server one line (@@VERSION).
        /// </summary>
        private List<string> ObterVersaoServidorBancoDados()
        {
            if (DbContext.IsOracle())
                return DbContext.ObterLista<string>("SELECT BANNER FROM V$VERSION");

            return DbContext.ObterLista<string>("SELECT @@VERSION");
        }
    }
}
