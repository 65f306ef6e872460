/*
 * Reads per-dealer settings from DRARORO_PARAMETRO, keyed by EMPRESA and REVENDA, and works out
 * the DN by asking GerRevendaModulo for the dealer's brand and passing the call to
 * SuzParametroModulo or MitParametroModulo. Every query runs on the DbContext given to the base
 * class and accepts an optional transaction, which is also passed on to the brand modules.
 */
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Interfaces;
using System.Data;

namespace MelveLin.Fabrica.DRARORO.Modulos
{
    /// <summary>
    /// Per-dealer settings for the registration e-mail, read from DRARORO_PARAMETRO. The DN comes
    /// from the brand's own parameter module.
    /// </summary>
    public class DRAROROParametroModulo : Infra.Modulos.BaseModulo
    {
        /// <summary>
        /// Pipe-separated patterns given to CNPMarcas.VerificaMarca in ObterDn;
        /// FabricaDRARORORegistroIVVModulo.ObterLogotipoMarca repeats the same literal strings, so
        /// a change here must be made there too.
        /// </summary>
        private const string MARCA_MITSUBISHI_TIPO_CARACTER = "MIT|MITS";
        private const string MARCA_SUZUKI_TIPO_CARACTER = "SUZU|SZK";
        private const string SELECT_AMBIENTE_IVV_HOMOLOGACAO = "Select AMBIENTE_IVV_HOMOLOGACAO From DRARORO_PARAMETRO Where EMPRESA = :Empresa and REVENDA = :Revenda";
        private const string SELECT_EMAIL_IVV_HOMOLOGACAO = "Select EMAIL_IVV_HOMOLOGACAO From DRARORO_PARAMETRO Where EMPRESA = :Empresa and REVENDA = :Revenda";

        public DRAROROParametroModulo() : this(null)
        {
        }

        public DRAROROParametroModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        /// <summary>
        /// True only when the column holds exactly "S"; any other value, or no row for the dealer,
        /// gives false.
        /// </summary>
        public bool AmbienteIvvHomologacao(int pEmpresa, int pRevenda, IDbTransaction transaction = null)
        {
            return this.DbContext.ObterScalar<string>(SELECT_AMBIENTE_IVV_HOMOLOGACAO,
                                                      new { Empresa = pEmpresa, Revenda = pRevenda },
                                                      transaction) == "S";
        }

        public string ObterDn(int pEmpresa, int pRevenda, IDbTransaction transaction = null)
        {
            GerRevendaModulo RevendaModulo = new GerRevendaModulo(this.DbContext);
            var marca = RevendaModulo.ObterMarca(pEmpresa, pRevenda, transaction);

            // A null or empty brand means the dealer wasn't found, so it stops with error 2008
            // instead of reaching the group check at the end.
            if (string.IsNullOrEmpty(marca))
            {
                throw new BeltaroException(string.Format("[Erro 2008] Revenda não encontrada. Código [{0}.{1}]", pEmpresa, pRevenda));
            }

            // The SuzParametroModulo pattern is tested first, so a brand that matches both
            // patterns is served by it; a brand that matches neither reaches the final exception.
            if (MelveLin.Utils.CNPComponentes.CNPMarcas.VerificaMarca(marca, MARCA_SUZUKI_TIPO_CARACTER))
            {
                SuzParametroModulo suzParametroModulo = new SuzParametroModulo(this.DbContext);
                return suzParametroModulo.ObterDn(pEmpresa, pRevenda, transaction);
            }
            else if (MelveLin.Utils.CNPComponentes.CNPMarcas.VerificaMarca(marca, MARCA_MITSUBISHI_TIPO_CARACTER))
            {
                MitParametroModulo mitParametroModulo = new MitParametroModulo(this.DbContext);
                return mitParametroModulo.ObterDn(pEmpresa, pRevenda, transaction);
            }

            throw new BeltaroException($"Empresa {pEmpresa} e revenda {pRevenda} não faz parte do grupo DRARORO.");
        }

        /// <summary>
        /// Returns the raw column value; FabricaDRARORORegistroIVVModulo uses it as the recipient
        /// only when AmbienteIvvHomologacao is true.
        /// </summary>
        public string ObterEmailIvvHomologacao(int pEmpresa, int pRevenda, IDbTransaction transaction = null)
        {
            return this.DbContext.ObterScalar<string>(SELECT_EMAIL_IVV_HOMOLOGACAO,
                                                      new { Empresa = pEmpresa, Revenda = pRevenda },
                                                      transaction);
        }
    }
}
