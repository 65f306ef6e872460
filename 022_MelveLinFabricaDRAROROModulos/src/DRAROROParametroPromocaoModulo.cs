/*
 * Looks up the file directory stored in DRARORO_PARAMETRO_PROMOCAO for a company; EMPRESA is the
 * only key, so every dealer of a company shares one value.
 */
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;

namespace MelveLin.Fabrica.DRARORO.Modulos
{
    public class DRAROROParametroPromocaoModulo : Infra.Modulos.BaseModulo
    {
        private const string SELECT_DIRETORIO = "Select DIR_ARQUIVOS From DRARORO_PARAMETRO_PROMOCAO Where EMPRESA = :Empresa";

        public DRAROROParametroPromocaoModulo() : this(null)
        {
        }

        public DRAROROParametroPromocaoModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        /// <summary>
        /// Unlike the other parameter lookups, this one takes no transaction argument, so it always
        /// runs outside any caller's transaction.
        /// </summary>
        public string ObterDiretorio(int pEmpresa)
        {
            return this.DbContext.ObterScalar<string>(SELECT_DIRETORIO,
                                                      new { Empresa = pEmpresa });
        }
    }
}
