/*
 * Reads settings from the VWB_PARAMETRO table, one method per setting or group of settings, each
 * selecting the row for a given EMPRESA and REVENDA through the inherited DbContext. Yes/no flags
 * are stored as strings, and the methods returning bool give true only when the value is exactly
 * "S", so null or any other text yields false. A generic reader returns any column chosen by name
 * after checking the form of that name. Several methods accept a caller's transaction, and the
 * rest run without one.
 */
using MelveLin.DTO.Models.Fabrica.VW;
using MelveLin.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System;
using System.Data;
using System.Text.RegularExpressions;

namespace MelveLin.Fabrica.VW.Modulos
{
    public class VwbParametroModulo : BaseModulo
    {
        public VwbParametroModulo() : this(null) { }

        private readonly FuncoesGerais moduloFuncoes = new FuncoesGerais();
        public VwbParametroModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        /// <summary>
        /// Verifica se a empresa utiliza o SOB
        /// </summary>
        /// <param name="Empresa">Código da empresa</param>
        /// <param name="Revenda">Código da revenda</param>
        /// <returns>true/false</returns>
        public bool UtilizaSob(int Empresa, int Revenda, IDbTransaction transaction = null)
        {
            string sQry = @"select UTILIZA_SOB from VWB_PARAMETRO where EMPRESA = :Empresa and REVENDA = :Revenda";

            // Only an exact uppercase "S" counts as enabled; "s", "N" or null all return false.
            return DbContext.ExecuteScalar<string>(sQry, new { Empresa = Empresa, Revenda = Revenda }, transaction) == "S";
        }

        public bool UtilizaIncomingOrder(int Empresa, int Revenda, IDbTransaction transaction = null)
        {
            string sQry = @"select UTILIZA_INCOMING_ORDER from VWB_PARAMETRO where EMPRESA = :Empresa and REVENDA = :Revenda";

            // Same "S" rule as UtilizaSob, applied to the UTILIZA_INCOMING_ORDER column.
            return DbContext.ExecuteScalar<string>(sQry, new { Empresa = Empresa, Revenda = Revenda }, transaction) == "S";
        }

        /// <summary>
        /// Retorna a URL do elsapro definida no parâmetro do sistema
        /// </summary>
        /// <param name="empresa">Código da empresa</param>
        /// <param name="revenda">Código da revenda</param>
        /// <returns>URL do elsapro</returns>
        public string UrlElsapro(int empresa, int revenda)
        {
            string sQry = @"select URL_ELSAPRO from VWB_PARAMETRO where EMPRESA = :empresa and REVENDA = :revenda";

            return DbContext.ExecuteScalar<string>(sQry, new { empresa, revenda });
        }

        /// <summary>
        /// Retorna o número de DN definido no parâmetro do sistema
        /// </summary>
        /// <param name="empresa">Código da empresa</param>
        /// <param name="revenda">Código da revenda</param>
        /// <returns>Número do DN</returns>
        public string RetornaNumeroDN(int empresa, int revenda)
        {
            string sQry = @"select NUMERO_DN from VWB_PARAMETRO where EMPRESA = :empresa and REVENDA = :revenda";

            return DbContext.ExecuteScalar<string>(sQry, new { empresa, revenda });
        }

        public char? RetornaIntegraDDX(int empresa, int revenda)
        {
            string sQry = @"select INTEGRA_DDX from VWB_PARAMETRO where EMPRESA = :empresa and REVENDA = :revenda";

            return DbContext.ExecuteScalar<char?>(sQry, new { empresa, revenda });
        }

        /// <summary>
        /// Retorna o valor do campo informado
        /// </summary>
        /// <param name="campo">Nome do campo</param>
        /// <param name="empresa">Código da empresa</param>
        /// <param name="revenda">Código da revenda</param>
        public T ObterCampo<T>(string campo, int empresa, int revenda)
        {
            // A column name cannot be sent as a bind parameter, so it is concatenated into the
            // SQL, and the pattern limits it to a letter or underscore followed by letters, digits
            // or underscores. For example "URL_ELSAPRO" passes, while null, "1CAMPO", "A B" or
            // "X;Y" throw ArgumentException before any query runs.
            if (campo == null || !Regex.IsMatch(campo, @"^[A-Za-z_][A-Za-z0-9_]*$"))
                throw new ArgumentException("Nome de campo inválido.", nameof(campo));

            string sQry = @"   SELECT
	                                    " + campo + @"
                                    FROM
	                                    VWB_PARAMETRO
                                    WHERE
	                                    EMPRESA = :Empresa
	                                    AND REVENDA = :Revenda";

            // Only EMPRESA and REVENDA are bound as parameters, and the chosen column is the
            // single value returned.
            return DbContext.ExecuteScalar<T>(sQry, new { Empresa = empresa, Revenda = revenda });
        }

        /// <summary>
        /// Retorna o parâmetro responsável por gerar os títulos na tela Processar NF Veículo
        /// </summary>
        /// <param name="empresa">Código da empresa</param>
        /// <param name="revenda">Código da revenda</param>
        public VwbParametroModel RetornaGerarTitulosECondicaoVeiculoVw(int empresa, int revenda, IDbTransaction transaction = null)
        {
            // Only the two selected columns are mapped, so any other property of the returned
            // VwbParametroModel is not filled by this query.
            string sQry = @" SELECT GERAR_TITULOS_NFVEIC GerarTitulosNfveic, 
                                CONDICAO_VEICULO CondicaoVeiculo
                            FROM VWB_PARAMETRO
                      WHERE EMPRESA = :empresa
                        AND REVENDA = :revenda";

            return DbContext.Obter<VwbParametroModel>(sQry, new { empresa, revenda }, transaction);
        }

        public char RetornaAutopart(int empresa, int revenda)
        {
            string query = @"select AUTOPART from VWB_PARAMETRO where EMPRESA = :Empresa and REVENDA = :Revenda";

            return DbContext.ExecuteScalar<char>(query, new { empresa, revenda });
        }

        public UsuarioSenhaPpsModel RetornaUsuarioSenhaPps(int empresa, int revenda, IDbTransaction transaction = null)
        {
            string sQry = @" SELECT USUARIO_PPS UsuariosPps, 
                                SENHA_PPS SenhaPps
                            FROM VWB_PARAMETRO
                      WHERE EMPRESA = :empresa
                        AND REVENDA = :revenda";

            return DbContext.Obter<UsuarioSenhaPpsModel>(sQry, new { empresa, revenda }, transaction);
        }

        public CredenciaisIncomingOrderModel ObterCredenciaisIntegracaoIncomingOrder(int empresa, int revenda, IDbTransaction transaction = null)
        {
            // Credentials, service URL and usage flag come back together in one row.
            // UtilizaIncomingOrder here holds the raw column value, not the bool produced by the
            // UtilizaIncomingOrder method.
            string sQry = @"SELECT USUARIO_INCOMING_ORDER UsuarioIncomingOrder, 
                                 SENHA_INCOMING_ORDER SenhaIncomingOrder, 
                                 URL_WS_INCOMING_ORDER UrlWsIncomingOrder,
                                 UTILIZA_INCOMING_ORDER UtilizaIncomingOrder
                            FROM VWB_PARAMETRO
                           WHERE EMPRESA = :empresa
                             AND REVENDA = :revenda";

            return DbContext.Obter<CredenciaisIncomingOrderModel>(sQry, new { empresa, revenda }, transaction);
        }

        public string RetornaEnviadoOrderService(int empresa, int revenda, string contato, IDbTransaction transaction = null)
        {
            // Joins ILS_ORDER_ENV to VWB_PARAMETRO on NUMERO_DN for the given EMPRESA and REVENDA
            // and keeps only the contact's rows whose ENVIADO_ORDERSERVICE is 'N'. Whenever a row
            // is found, the value returned is therefore 'N', so the result shows whether such a
            // pending row exists for that contact.
            return DbContext.Obter<string>(@"select IOE.ENVIADO_ORDERSERVICE
                                                from ILS_ORDER_ENV IOE
                                                     inner join VWB_PARAMETRO VPA on
                                                           (IOE.NUMERO_DN = VPA.NUMERO_DN)
                                               where IOE.ENVIADO_ORDERSERVICE = 'N'
                                                 and VPA.EMPRESA = :empresa
                                                 and VPA.REVENDA = :revenda
                                                 and IOE.CONTATO = :contato", new { empresa, revenda, contato }, transaction);
        }

        public string UsaApiAutoService(int empresa, int revenda, IDbTransaction transaction = null)
        {
            // Returns API_AUTOSERVICE_ATIVA exactly as stored; ApiAutoserviceAtiva runs the same
            // query and turns the value into a bool.
            return DbContext.Obter<string>(@"SELECT API_AUTOSERVICE_ATIVA
                                               from VWB_PARAMETRO
                                              where EMPRESA = :empresa
                                                and REVENDA = :revenda", new { empresa, revenda }, transaction);
        }

        public bool ApiAutoserviceAtiva(int empresa, int revenda, IDbTransaction transaction = null)
        {
            // True only when the stored flag is exactly "S", the same rule used by UtilizaSob and
            // UtilizaIncomingOrder.
            return DbContext.Obter<string>(@"SELECT API_AUTOSERVICE_ATIVA
                                                from VWB_PARAMETRO
                                               where EMPRESA = :empresa
                                                 and REVENDA = :revenda", new { empresa, revenda }, transaction) == "S";
        }
    }
}
