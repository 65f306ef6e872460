namespace MelveLin.Geral.Modulos
{
    public partial class GerRevendaModulo
    {
        /// <summary>
        /// Turfview integration flag (GER_REVENDA.INTEGRACAO_TURFVIEW, 'S' or 'N') of the branch this module was built for.
        /// </summary>
        internal string IntegracaoTurfview => DbContext.ObterScalar<string>("SELECT INTEGRACAO_TURFVIEW FROM GER_REVENDA WHERE EMPRESA = :empresa AND REVENDA = :revenda",
                new { empresa = Empresa, revenda = Revenda }) ?? "N";

        /// <summary>
        /// True when the branch looks customers up in the data lake (GER_REVENDA.USA_CONSULTA_CLI_DATALAKE = 'S').
        /// </summary>
        public bool RevendaClienteDataLake(int empresa, int revenda)
            => DbContext.ObterScalar<string>("SELECT USA_CONSULTA_CLI_DATALAKE FROM GER_REVENDA WHERE EMPRESA = :empresa AND REVENDA = :revenda",
                new { empresa, revenda }) == "S";
    }
}
