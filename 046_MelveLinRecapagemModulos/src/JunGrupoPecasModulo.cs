/*
 * Reads and writes rows of JUN_GRUPO_PECAS, each keyed by empresa, revenda and sequencia, that
 * pair a local brand and group with an Alvodor group code, description and send status. Every
 * SELECT aliases its columns to the JunGrupoPecasModel property names so DbContext can map rows
 * onto the model, and every method passes its optional transaction through so callers can group
 * several calls in one unit of work. A row can be found by its key, by brand and group, or by
 * Alvodor code. Inserts fill in a missing sequencia first, and writes report success by whether
 * any row was affected.
 */
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Models.Recapagem;
using System.Data.Common;
using System.Collections.Generic;
using MelveLin.Geral;

namespace MelveLin.Recapagem.Modulos
{
    public class JunGrupoPecasModulo : BaseModulo
    {
        public JunGrupoPecasModulo() : this(null)
        {
        }

        public JunGrupoPecasModulo(IMelveLinDbContext _dbContext) : base(_dbContext)
        {
        }

        public List<JunGrupoPecasModel> ObterListaJunGrupoPecas(int empresa, int revenda, DbTransaction transaction = null)
        {
            // Filters only on empresa and revenda, so this returns every mapping of that revenda;
            // with no ORDER BY, the list order is whatever the database returns.
            string strSql = @"SELECT EMPRESA Empresa,
                               REVENDA Revenda,
                               SEQUENCIA Sequencia,
                               MARCA Marca,
                               GRUPO Grupo,
                               CODIGO_GRUPO_ALVODOR CodigoGrupoAlvodor,
                               DES_GRUPO_ALVODOR DesGrupoAlvodor,
                               STATUS_ENVIO_ALVODOR StatusEnvioAlvodor
                          FROM JUN_GRUPO_PECAS
                         WHERE EMPRESA = :Empresa
                           AND REVENDA = :Revenda ";

            return DbContext.ObterLista<JunGrupoPecasModel>(strSql, new { Empresa = empresa, Revenda = revenda }, transaction: transaction);
        }

        /// <summary>
        /// The identifier model itself is the parameter object, so its Empresa, Revenda and
        /// Sequencia properties bind to :Empresa, :Revenda and :Sequencia by name.
        /// </summary>
        public JunGrupoPecasModel ObterRegistroJunGrupoPecas(JunGrupoPecasBaseModel identificadorRegistro, DbTransaction transaction = null)
        {
            string strSql = @"SELECT EMPRESA Empresa,
                               REVENDA Revenda,
                               SEQUENCIA Sequencia,
                               MARCA Marca,
                               GRUPO Grupo,
                               CODIGO_GRUPO_ALVODOR CodigoGrupoAlvodor,
                               DES_GRUPO_ALVODOR DesGrupoAlvodor,
                               STATUS_ENVIO_ALVODOR StatusEnvioAlvodor
                          FROM JUN_GRUPO_PECAS
                         WHERE EMPRESA = :Empresa
                           AND REVENDA = :Revenda
                           AND SEQUENCIA = :Sequencia";

            JunGrupoPecasModel registro = DbContext.Obter<JunGrupoPecasModel>(strSql, identificadorRegistro, transaction: transaction);

            return registro;
        }

        /// <summary>
        /// Looks the mapping up by the local brand and group pair instead of the key, for when the
        /// caller knows the part group but not the sequencia.
        /// </summary>
        public JunGrupoPecasModel ObterRegistroJunGrupoPecas(int empresa, int revenda, string marca, int grupo, DbTransaction transaction = null)
        {
            string strSql = @"SELECT EMPRESA Empresa,
                               REVENDA Revenda,
                               SEQUENCIA Sequencia,
                               MARCA Marca,
                               GRUPO Grupo,
                               CODIGO_GRUPO_ALVODOR CodigoGrupoAlvodor,
                               DES_GRUPO_ALVODOR DesGrupoAlvodor,
                               STATUS_ENVIO_ALVODOR StatusEnvioAlvodor
                          FROM JUN_GRUPO_PECAS
                         WHERE EMPRESA = :Empresa
                           AND REVENDA = :Revenda
                           AND MARCA = :Marca
                           AND GRUPO = :Grupo";

            JunGrupoPecasModel registro = DbContext.Obter<JunGrupoPecasModel>(strSql, new { Empresa = empresa, Revenda = revenda, Marca = marca, Grupo = grupo }, transaction: transaction);

            return registro;
        }

        /// <summary>
        /// Reverse lookup from the Alvodor group code back to the local row of the given empresa
        /// and revenda.
        /// </summary>
        public JunGrupoPecasModel ObterRegistroJunGrupoPecas(int empresa, int revenda, int codigoGrupoAlvodor, DbTransaction transaction = null)
        {
            string strSql = @"SELECT EMPRESA Empresa,
                               REVENDA Revenda,
                               SEQUENCIA Sequencia,
                               MARCA Marca,
                               GRUPO Grupo,
                               CODIGO_GRUPO_ALVODOR CodigoGrupoAlvodor,
                               DES_GRUPO_ALVODOR DesGrupoAlvodor,
                               STATUS_ENVIO_ALVODOR StatusEnvioAlvodor
                          FROM JUN_GRUPO_PECAS
                         WHERE EMPRESA = :Empresa
                           AND REVENDA = :Revenda
                           AND CODIGO_GRUPO_ALVODOR = :CodigoGrupoAlvodor";

            JunGrupoPecasModel registro = DbContext.Obter<JunGrupoPecasModel>(strSql, new { Empresa = empresa, Revenda = revenda, CodigoGrupoAlvodor = codigoGrupoAlvodor }, transaction: transaction);

            return registro;
        }

        public string CriaRegistroJunGrupoPecas(JunGrupoPecasModel registro, DbTransaction transaction = null)
        {
            string strSql = @"INSERT INTO JUN_GRUPO_PECAS (EMPRESA,
                                                     REVENDA,
                                                     SEQUENCIA,
                                                     MARCA,
                                                     GRUPO,
                                                     CODIGO_GRUPO_ALVODOR,
                                                     DES_GRUPO_ALVODOR,
                                                     STATUS_ENVIO_ALVODOR)
                                             VALUES (:Empresa,
                                                     :Revenda,
                                                     :Sequencia,
                                                     :Marca,
                                                     :Grupo,
                                                     :CodigoGrupoAlvodor,
                                                     :DesGrupoAlvodor,
                                                     :StatusEnvioAlvodor)";

            // A Sequencia of 0 means the caller has not chosen a key, so the next number for
            // JUN_GRUPO_PECAS.SEQUENCIA is fetched inside the same transaction as the insert. The
            // value is written back onto the passed model, so the caller can read the assigned key
            // afterwards. For example, a model with Sequencia 0 gets a new number, while one with
            // Sequencia 7 is inserted as 7.
            if (registro.Sequencia == 0)
            {
                registro.Sequencia = (new FuncoesGerais(DbContext)).BuscaProximoNumeroTran(registro.Empresa, registro.Revenda, "JUN_GRUPO_PECAS", "SEQUENCIA", 1, "", 0, transaction);
            }

            // The number of rows affected decides the message. An insert that hits a constraint
            // error is not turned into a message here.
            if (DbContext.Execute(strSql, registro, transaction: transaction) > 0)
            {
                return "Registro gravado com sucesso";
            }
            else
            {
                return "Nenhum registro foi gravado";
            }
        }

        /// <summary>
        /// The SET list includes the key columns, so this can move a row to a new empresa, revenda
        /// or sequencia. The WHERE clause instead uses the Original values taken from
        /// identificadorRegistro.
        /// </summary>
        public string AlteraRegistroJunGrupoPecas(JunGrupoPecasModel registro, JunGrupoPecasBaseModel identificadorRegistro, DbTransaction transaction = null)
        {
            string strSql = @"UPDATE JUN_GRUPO_PECAS SET EMPRESA = :Empresa,
                                                   REVENDA = :Revenda,
                                                   SEQUENCIA = :Sequencia,
                                                   MARCA = :Marca,
                                                   GRUPO = :Grupo,
                                                   CODIGO_GRUPO_ALVODOR = :CodigoGrupoAlvodor,
                                                   DES_GRUPO_ALVODOR = :DesGrupoAlvodor,
                                                   STATUS_ENVIO_ALVODOR = :StatusEnvioAlvodor
                         WHERE EMPRESA = :OriginalEmpresa
                           AND REVENDA = :OriginalRevenda
                           AND SEQUENCIA = :OriginalSequencia";

            // JunGrupoPecasUpdateModel combines the new values with the old key. It must expose
            // both the plain properties and OriginalEmpresa, OriginalRevenda and OriginalSequencia
            // for every placeholder to bind.
            if (DbContext.Execute(strSql, new JunGrupoPecasUpdateModel(registro, identificadorRegistro), transaction: transaction) > 0)
            {
                return "Registro atualizado com sucesso";
            }
            else
            {
                return "Nenhum registro foi atualizado";
            }
        }

        /// <summary>
        /// Changes only the three Alvodor columns and leaves brand, group and key untouched.
        /// cdGrupoErp is written into CODIGO_GRUPO_ALVODOR. The result is true when at least one
        /// row matched the key.
        /// </summary>
        public bool AtualizaStatusEnvio(string status, string descricao, int cdGrupoErp, JunGrupoPecasBaseModel identificadorRegistro, DbTransaction transaction = null)
        {
            string strSql = @"update JUN_GRUPO_PECAS set STATUS_ENVIO_ALVODOR = :StatusEnvioAlvodor,
                                                       DES_GRUPO_ALVODOR = :DesGrupoAlvodor,
                                                       CODIGO_GRUPO_ALVODOR = :CodigoGrupoAlvodor
                             where EMPRESA = :OriginalEmpresa
                               AND REVENDA = :OriginalRevenda
                               AND SEQUENCIA = :OriginalSequencia";

            // An anonymous object names the parameters explicitly, because the placeholders use
            // the Original prefix while the key comes from a base model without those names.
            return DbContext.Execute(strSql, new { StatusEnvioAlvodor = status, DesGrupoAlvodor = descricao, CodigoGrupoAlvodor = cdGrupoErp, OriginalEmpresa = identificadorRegistro.Empresa, OriginalRevenda = identificadorRegistro.Revenda, OriginalSequencia = identificadorRegistro.Sequencia }, transaction: transaction) > 0;
        }

        /// <summary>
        /// Deletes by the full key. If no row matches, the method returns the "nothing deleted"
        /// message instead of throwing.
        /// </summary>
        public string DeletaRegistroJunGrupoPecas(int empresa, int revenda, int sequencia, DbTransaction transaction = null)
        {
            string strSql = @"DELETE FROM JUN_GRUPO_PECAS
                         WHERE EMPRESA = :Empresa
                           AND REVENDA = :Revenda
                           AND SEQUENCIA = :Sequencia";

            // The affected row count chooses the message, so callers must compare the returned
            // text to tell success from a missing row.
            if (DbContext.Execute(strSql, new { Empresa = empresa, Revenda = revenda, Sequencia = sequencia }, transaction: transaction) > 0)
            {
                return "Registro excluído com sucesso";
            }
            else
            {
                return "Nenhum registro foi excluído";
            }
        }
    }
}
