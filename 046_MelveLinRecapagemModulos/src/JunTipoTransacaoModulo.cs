/*
 * Maintains the JUN_TIPO_TRANSACAO table of transaction types. Each type is identified by EMPRESA,
 * REVENDA and the string code TIPO_TRANSACAO, and carries a description. Reads list the types of a
 * company and revenda, or fetch one type by its full key. Writes insert a type, update it under
 * its original key, or delete it by key. SQL goes with a parameter object and the optional
 * transaction to the inherited DbContext, and writes return Portuguese status text derived from
 * the affected-row count.
 */
using MelveLin.DTO.Models.Recapagem;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System.Collections.Generic;
using System.Data.Common;

namespace MelveLin.Recapagem.Modulos
{
    public class JunTipoTransacaoModulo : BaseModulo
    {
        /// <summary>
        /// The parameterless constructor chains with a null context, and the other constructor
        /// forwards its context to BaseModulo.
        /// </summary>
        public JunTipoTransacaoModulo() : this(null) { }
        public JunTipoTransacaoModulo(IMelveLinDbContext _dbContext) : base(_dbContext) { }
        /// <summary>
        /// Returns every type of the company and revenda. TIPO_TRANSACAO is not filtered, and no
        /// ordering is requested.
        /// </summary>
        public List<JunTipoTransacaoModel> ObterListaJunTipoTransacao(int empresa,
                                                                      int revenda,
                                                                      DbTransaction transaction = null)
        {
            var sql = @"SELECT EMPRESA Empresa,
                               REVENDA Revenda,
                               TIPO_TRANSACAO TipoTransacao,
                               DES_TIPO_TRANSACAO DesTipoTransacao
                          FROM JUN_TIPO_TRANSACAO
                         WHERE EMPRESA = :Empresa
                           AND REVENDA = :Revenda " ;

            return DbContext.ObterLista<JunTipoTransacaoModel>(sql, new { Empresa = empresa, Revenda = revenda }, transaction);
        }

        /// <summary>
        /// The three key binds are read from identificadorRegistro's Empresa, Revenda and
        /// TipoTransacao members.
        /// </summary>
        public JunTipoTransacaoModel ObterRegistroJunTipoTransacao(JunTipoTransacaoBaseModel identificadorRegistro, DbTransaction transaction = null)
        {
            var sql = @"SELECT EMPRESA Empresa,
                               REVENDA Revenda,
                               TIPO_TRANSACAO TipoTransacao,
                               DES_TIPO_TRANSACAO DesTipoTransacao
                          FROM JUN_TIPO_TRANSACAO
                         WHERE EMPRESA = :Empresa
                           AND REVENDA = :Revenda
                           AND TIPO_TRANSACAO = :TipoTransacao";

            return DbContext.Obter<JunTipoTransacaoModel>(sql, identificadorRegistro, transaction);
        }

        public string CriaRegistroJunTipoTransacao(JunTipoTransacaoModel registro, DbTransaction transaction = null)
        {
            var sql = @"INSERT INTO JUN_TIPO_TRANSACAO (EMPRESA,
                                                        REVENDA,
                                                        TIPO_TRANSACAO,
                                                        DES_TIPO_TRANSACAO)
                                                VALUES (:Empresa,
                                                        :Revenda,
                                                        :TipoTransacao,
                                                        :DesTipoTransacao)";

            // A non-positive affected-row count returns the "nothing saved" text; any other count
            // returns the success text.
            if (DbContext.Execute(sql, registro, transaction) <= 0)
            {
                return "Nenhum registro foi gravado";
            }
            return "Registro gravado com sucesso";
        }


        public string AlteraRegistroJunTipoTransacao(JunTipoTransacaoModel registro, JunTipoTransacaoBaseModel identificadorRegistro, DbTransaction transaction = null)
        {
            // SET also rewrites the key columns while WHERE uses the Original binds, so a type
            // code can be renamed here. Example: original TipoTransacao "A" with
            // registro.TipoTransacao "B" turns row A into row B.
            var sql = @"UPDATE JUN_TIPO_TRANSACAO SET EMPRESA = :Empresa,
                                                      REVENDA = :Revenda,
                                                      TIPO_TRANSACAO = :TipoTransacao,
                                                      DES_TIPO_TRANSACAO = :DesTipoTransacao
                         WHERE EMPRESA = :OriginalEmpresa
                           AND REVENDA = :OriginalRevenda
                           AND TIPO_TRANSACAO = :OriginalTipoTransacao";

            if (DbContext.Execute(sql, new JunTipoTransacaoUpdateModel(registro, identificadorRegistro), transaction) <= 0)
            {
                return "Nenhum registro foi atualizado";
            }
            return "Registro atualizado com sucesso";
        }
        
        /// <summary>
        /// Deletes the rows matching the full key, with the three binds filled from the anonymous
        /// object's PascalCase members. Zero affected rows returns the "nothing deleted" text.
        /// </summary>
        public string DeletaRegistroJunTipoTransacao(int empresa, int revenda, string tipoTransacao, DbTransaction transaction = null)
        {
            var sql = @"DELETE FROM JUN_TIPO_TRANSACAO
                         WHERE EMPRESA = :Empresa
                           AND REVENDA = :Revenda
                           AND TIPO_TRANSACAO = :TipoTransacao";
            if (DbContext.Execute(sql, new { Empresa = empresa, Revenda = revenda, TipoTransacao = tipoTransacao }, transaction) <= 0)
            {
                return "Nenhum registro foi excluído";
            }
            return "Registro excluído com sucesso";
        }
    }
}
