/*
 * Reads, lists, inserts and updates rows of the RENNOTIA_PORTAL_CLIENTES_OS_CIT table through the
 * inherited DbContext, one plain SQL statement per method. Rows are identified by EMPRESA,
 * REVENDA, NRO_OS and TIPO_SERVICO, and the single-row read and the update both match all four.
 * Every method takes an optional DbTransaction and hands it to DbContext unchanged, so a caller
 * can group several of these calls in one transaction. Writes return a Portuguese message string
 * chosen by the affected-row count, not the count itself.
 */
using System.Collections.Generic;
using System.Data.Common;
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.Infra.Modulos;
using MelveLin.Infra.Interfaces;

namespace MelveLin.Fabrica.RENNOTIA.Modulo
{
    public class RennotiaPortalClientesOsCitModulo : BaseModulo
    {
        #region Construtores
        /// <summary>
        /// The parameterless constructor forwards null as the context to the other constructor.
        /// </summary>
        public RennotiaPortalClientesOsCitModulo() : this(null)
        { }

        public RennotiaPortalClientesOsCitModulo(MelveLin.Infra.Interfaces.IMelveLinDbContext _dbContext)
                    : base(_dbContext)
        { }
        #endregion

        #region Métodos Públicos
        /// <summary>
        /// Builds a select on all four key columns and lets DbContext.Obter fill the placeholders
        /// from identificadorRegistro.
        /// </summary>
        public RennotiaPortalClientesOsCitModel ObterRegistroRennotiaPortalClientesOsCit(RennotiaPortalClientesOsCitBaseModel identificadorRegistro, DbTransaction transaction = null)
        {
            #region SQL
            // The column aliases rename each column to the model's property spelling, for example
            // DES_SOLICITACAO becomes DesSolicitacao, so the result can be mapped onto
            // RennotiaPortalClientesOsCitModel.
            string sql = @"SELECT EMPRESA Empresa,
                               REVENDA Revenda,
                               NRO_OS NroOs,
                               TIPO_SERVICO TipoServico,
                               DES_SOLICITACAO DesSolicitacao,
                               STATUS_PORTAL_CLIENTES_RENNOTIA StatusPortalClientesRennotia,
                               DTA_ENVIO_RENNOTIA DtaEnvioRennotia
                          FROM RENNOTIA_PORTAL_CLIENTES_OS_CIT
                         WHERE EMPRESA = :Empresa
                           AND REVENDA = :Revenda
                           AND NRO_OS = :NroOs
                           AND TIPO_SERVICO = :TipoServico";
            #endregion SQL

            return DbContext.Obter<RennotiaPortalClientesOsCitModel>(sql, identificadorRegistro, transaction: transaction);
        }

        /// <summary>
        /// Filters on only three of the four key columns, so the list holds every row of one OS,
        /// which can include several TIPO_SERVICO values.
        /// </summary>
        public List<RennotiaPortalClientesOsCitModel> ObterListaRennotiaPortalClientesOsCit(int empresa, int revenda, int nroOs, DbTransaction transaction = null)
        {
            #region SQL
            string sql = @"SELECT EMPRESA Empresa,
                               REVENDA Revenda,
                               NRO_OS NroOs,
                               TIPO_SERVICO TipoServico,
                               DES_SOLICITACAO DesSolicitacao,
                               STATUS_PORTAL_CLIENTES_RENNOTIA StatusPortalClientesRennotia,
                               DTA_ENVIO_RENNOTIA DtaEnvioRennotia
                          FROM RENNOTIA_PORTAL_CLIENTES_OS_CIT
                         WHERE EMPRESA = :Empresa
                           AND REVENDA = :Revenda
                           AND NRO_OS = :NroOs";
            #endregion SQL

            // An anonymous object supplies Empresa, Revenda and NroOs, matching the :Empresa,
            // :Revenda and :NroOs placeholders by name.
            return DbContext.ObterLista<RennotiaPortalClientesOsCitModel>(sql, new { Empresa = empresa, Revenda = revenda, NroOs = nroOs }, transaction: transaction);
        }

        /// <summary>
        /// Each VALUES placeholder is filled from the property of registro with the same name.
        /// </summary>
        public string CriaRegistroRennotiaPortalClientesOsCit(RennotiaPortalClientesOsCitModel registro, DbTransaction transaction = null)
        {
            #region SQL
            string sql = @"INSERT INTO RENNOTIA_PORTAL_CLIENTES_OS_CIT (EMPRESA,
                                                                REVENDA,
                                                                NRO_OS,
                                                                TIPO_SERVICO,
                                                                DES_SOLICITACAO,
                                                                STATUS_PORTAL_CLIENTES_RENNOTIA,
                                                                DTA_ENVIO_RENNOTIA)
                                                        VALUES (:Empresa,
                                                                :Revenda,
                                                                :NroOs,
                                                                :TipoServico,
                                                                :DesSolicitacao,
                                                                :StatusPortalClientesRennotia,
                                                                :DtaEnvioRennotia)";
            #endregion SQL

            // Any positive row count yields the success text and zero yields the failure text, so
            // callers must compare strings to tell the outcomes apart.
            return DbContext.Execute(sql, registro, transaction: transaction) > 0 ? "Registro gravado com sucesso" : "Nenhum registro foi gravado";
        }

        public string AlteraRegistroRennotiaPortalClientesOsCit(RennotiaPortalClientesOsCitModel registro, RennotiaPortalClientesOsCitBaseModel identificadorRegistro, DbTransaction transaction = null)
        {
            #region SQL
            // The SET list also rewrites the key columns, so one call can move a row to a new key:
            // with OriginalTipoServico 1 and TipoServico 2, the row found under type 1 is saved
            // under type 2.
            string sql = @"UPDATE RENNOTIA_PORTAL_CLIENTES_OS_CIT SET EMPRESA = :Empresa,
                                                              REVENDA = :Revenda,
                                                              NRO_OS = :NroOs,
                                                              TIPO_SERVICO = :TipoServico,
                                                              DES_SOLICITACAO = :DesSolicitacao,
                                                              STATUS_PORTAL_CLIENTES_RENNOTIA = :StatusPortalClientesRennotia,
                                                              DTA_ENVIO_RENNOTIA = :DtaEnvioRennotia
                         WHERE EMPRESA = :OriginalEmpresa
                           AND REVENDA = :OriginalRevenda
                           AND NRO_OS = :OriginalNroOs
                           AND TIPO_SERVICO = :OriginalTipoServico";
            #endregion SQL

            // New values come from registro and the Original-prefixed WHERE values from
            // identificadorRegistro, both merged into one parameter object. If no row matches the
            // original key, the count is zero and the failure text is returned.
            return DbContext.Execute(sql, new RennotiaPortalClientesOsCitUpdateModel(registro, identificadorRegistro), transaction: transaction) > 0 ? "Registro atualizado com sucesso" : "Nenhum registro foi atualizado";
        }
        #endregion Métodos Públicos
    }
}
