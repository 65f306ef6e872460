/*
 * Reads and writes part-unavailability rows in PEC_INDISPONIBILIDADE through the DbContext
 * inherited from BaseModulo, binding colon-prefixed SQL parameters from the properties of the
 * object passed in. A row is identified by company, branch, factory item and unavailability date,
 * and the single-row read, update and delete all filter on those four columns.
 * RegistraIndisponibilidade combines the single-row read, insert and update into one step that
 * creates a row or adds to the quantity of an existing one.
 * AtualizarMotivoAcaoPecIndisponibilidadeOapRennotia works on its own table, inserting or updating
 * the shortage reason and corrective action keyed by company, branch, contact and item.
 */
using System.Collections.Generic;
using System.Data;
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;

namespace MelveLin.Pecas.Modulos
{
    /// <summary>
    /// Data access for PEC_INDISPONIBILIDADE rows, keyed by company, branch, factory item and
    /// unavailability date, plus the shortage reason and corrective action kept in
    /// PEC_INDISPONIBILIDADE_OAP_RENNOTIA.
    /// </summary>
    public class PecIndisponibilidadeModulo : BaseModulo
    {
        /// <summary>
        /// Chains to the context constructor with null, so both constructors reach the base class
        /// through the same call.
        /// </summary>
        public PecIndisponibilidadeModulo() : this(null) { }
        public PecIndisponibilidadeModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        /// <summary>
        /// Returns every row of one company and branch; there is no ORDER BY, so row order is
        /// whatever the database returns, and the column aliases are what map each column onto a
        /// model property.
        /// </summary>
        public List<PecIndisponibilidadeModel> ObterListaPecIndisponibilidade(int empresa, int revenda, IDbTransaction transaction = null)
        {
            string sql = @"SELECT EMPRESA Empresa,
					REVENDA Revenda,
					ITEM_FABRICA ItemFabrica,
					DTA_INDISPONIBILIDADE DtaIndisponibilidade,
					QUANTIDADE Quantidade,
					CONTATO Contato,
					OBSERVACAO Observacao,
					MOTIVO_FALTA MotivoFalta,
					ACAO_CORRETIVA AcaoCorretiva FROM PEC_INDISPONIBILIDADE  WHERE EMPRESA = :empresa AND REVENDA = :revenda ";
            return DbContext.ObterLista<PecIndisponibilidadeModel>(sql, new { empresa, revenda }, transaction);
        }

        /// <summary>
        /// The four key properties of identificadorRegistro bind the WHERE parameters; the date is
        /// compared by equality, so any time part must match the stored value exactly.
        /// RegistraIndisponibilidade treats a null result as meaning no row exists yet.
        /// </summary>
        public PecIndisponibilidadeModel ObterRegistroPecIndisponibilidade(PecIndisponibilidadeBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            string sql = @"SELECT EMPRESA Empresa,
					REVENDA Revenda,
					ITEM_FABRICA ItemFabrica,
					DTA_INDISPONIBILIDADE DtaIndisponibilidade,
					QUANTIDADE Quantidade,
					CONTATO Contato,
					OBSERVACAO Observacao,
					MOTIVO_FALTA MotivoFalta,
					ACAO_CORRETIVA AcaoCorretiva FROM PEC_INDISPONIBILIDADE WHERE EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND ITEM_FABRICA = :ItemFabrica
					AND DTA_INDISPONIBILIDADE = :DtaIndisponibilidade";
            return DbContext.Obter<PecIndisponibilidadeModel>(sql, identificadorRegistro, transaction);
        }

        /// <summary>
        /// Exceptions from Execute are not caught here, unlike in the update and delete methods;
        /// success is reported only through the returned text.
        /// </summary>
        public string CriaRegistroPecIndisponibilidade(PecIndisponibilidadeModel registro, IDbTransaction transaction = null)
        {
            string sql = @"INSERT INTO PEC_INDISPONIBILIDADE (EMPRESA,
					REVENDA,
					ITEM_FABRICA,
					DTA_INDISPONIBILIDADE,
					QUANTIDADE,
					CONTATO,
					OBSERVACAO,
					MOTIVO_FALTA,
					ACAO_CORRETIVA) VALUES (:Empresa,
					:Revenda,
					:ItemFabrica,
					:DtaIndisponibilidade,
					:Quantidade,
					:Contato,
					:Observacao,
					:MotivoFalta,
					:AcaoCorretiva)";

            if (DbContext.Execute(sql, registro, transaction) > 0)
            {
                return "Registro gravado com sucesso";
            }

            return "Nenhum registro foi gravado";
        }

        public string AlteraRegistroPecIndisponibilidade(PecIndisponibilidadeModel registro, PecIndisponibilidadeBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            // SET also rewrites the four key columns, so an update can move a row to a different
            // key; the WHERE clause locates the row by the Original* parameters instead.
            string sql = @"UPDATE PEC_INDISPONIBILIDADE SET EMPRESA = :Empresa,
					REVENDA = :Revenda,
					ITEM_FABRICA = :ItemFabrica,
					DTA_INDISPONIBILIDADE = :DtaIndisponibilidade,
					QUANTIDADE = :Quantidade,
					CONTATO = :Contato,
					OBSERVACAO = :Observacao,
					MOTIVO_FALTA = :MotivoFalta,
					ACAO_CORRETIVA = :AcaoCorretiva WHERE EMPRESA = :OriginalEmpresa
					AND REVENDA = :OriginalRevenda
					AND ITEM_FABRICA = :OriginalItemFabrica
					AND DTA_INDISPONIBILIDADE = :OriginalDtaIndisponibilidade";

            // One parameter object has to supply both the new column values and every Original*
            // key parameter named in the WHERE clause.
            var objeto = new PecIndisponibilidadeUpdateModel(registro, identificadorRegistro);

            try
            {
                if (DbContext.Execute(sql, objeto, transaction) > 0)
                {
                    return "Registro atualizado com sucesso";
                }
                return "Nenhum registro foi atualizado";
            }
            catch (System.Exception error)
            {
                // Any failure is rethrown as BeltaroException carrying the full text of the
                // original exception, with an empty second argument.
                throw new BeltaroException("Erro ao atualizar registro na tabela 'PEC_INDISPONIBILIDADE'." +
                                "Verifique se a tabela está em uso, ou se há alguma FK vinculada." + error.ToString(), "");
            }
        }

        public string ExcluiRegistroPecIndisponibilidade(int Empresa,
int Revenda,
string ItemFabrica,
System.DateTime DtaIndisponibilidade, IDbTransaction transaction = null)
        {
            string sql = @"DELETE FROM PEC_INDISPONIBILIDADE WHERE EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND ITEM_FABRICA = :ItemFabrica
					AND DTA_INDISPONIBILIDADE = :DtaIndisponibilidade";
            try
            {
                // Only the key properties are filled in; they are the only parameters the DELETE
                // statement names.
                int r = DbContext.Execute(sql, new PecIndisponibilidadeModel { Empresa = Empresa,
Revenda = Revenda,
ItemFabrica = ItemFabrica,
DtaIndisponibilidade = DtaIndisponibilidade}, transaction);
                if (r > 0)
                {
                    // The message includes the affected count, e.g. "1 registro(s) excluído(s) com
                    // sucesso".
                    return r + " registro(s) excluído(s) com sucesso";
                }
                else
                {
                    return "Nenhum registro foi excluído.";
                }
            }
            catch (System.Exception error)
            {
                throw new BeltaroException("Erro ao excluir registro na tabela 'PEC_INDISPONIBILIDADE'." + error.ToString());
            }
        }

        /// <summary>
        /// Read, insert and update are each called without a transaction argument, and the strings
        /// they return are discarded.
        /// </summary>
        internal void RegistraIndisponibilidade(PecIndisponibilidadeBaseModel chave, long contato, decimal quantidade)
        {
            PecIndisponibilidadeModel indisponibilidade = this.ObterRegistroPecIndisponibilidade(chave);
            if (indisponibilidade is null)
            {
                PecIndisponibilidadeModel novaIndisponibilidade = new PecIndisponibilidadeModel
                {
                    DtaIndisponibilidade = chave.DtaIndisponibilidade,
                    Empresa = chave.Empresa,
                    ItemFabrica = chave.ItemFabrica,
                    Quantidade = quantidade,
                    Revenda = chave.Revenda
                };
                // Only a positive contact is stored, so passing 0 leaves Contato at its default on
                // a new row and keeps the existing contact on an existing one.
                if (contato > 0)
                    novaIndisponibilidade.Contato = contato;
                this.CriaRegistroPecIndisponibilidade(novaIndisponibilidade);
                return;
            }

            if (contato > 0)
                indisponibilidade.Contato = contato;
            // Quantities accumulate: a stored 3 plus a quantidade of 2 is written back as 5.
            indisponibilidade.Quantidade += quantidade;
            // chave is passed as the original key, and because the record was read with that same
            // key, the key columns are rewritten with unchanged values.
            this.AlteraRegistroPecIndisponibilidade(indisponibilidade, chave);
        }

        public string AtualizarMotivoAcaoPecIndisponibilidadeOapRennotia(AtualizaMotivoAcaoOapModel request)
        {
            string sqlSelect = @"
                                    SELECT 
                                        EMPRESA Empresa, 
                                        REVENDA Revenda, 
                                        CONTATO Contato, 
                                        ITEM_FABRICA ItemFabrica, 
                                        DTA_INDISPONIBILIDADE DtaIndisponibilidade,
										QUANTIDADE Quantidade,
                                        MOTIVO_FALTA MotivoFalta, 
                                        ACAO_CORRETIVA AcaoCorretiva
                                    FROM 
                                        PEC_INDISPONIBILIDADE_OAP_RENNOTIA
                                    WHERE 
                                        EMPRESA = :Empresa 
                                        AND REVENDA = :Revenda 
                                        AND CONTATO = :Contato 
                                        AND ITEM_FABRICA = :ItemFabrica";

            // The match ignores DtaIndisponibilidade, so there is at most one match per company,
            // branch, contact and item, whatever the date in the request.
            var itemEncontrado = DbContext.Obter<AtualizaMotivoAcaoOapModel>(sqlSelect, request);
            if (itemEncontrado is not null)
            {
                // ---> ATUALIZA O ITEM ENCONTRADO NO BANCO
                if (string.IsNullOrEmpty(request.MotivoFalta))
                {
                    // A blank field in the request falls back to the stored value, so a caller
                    // that sends only the reason keeps the existing corrective action.
                    request.MotivoFalta = itemEncontrado.MotivoFalta;
                }

                if (string.IsNullOrEmpty(request.AcaoCorretiva))
                {
                    request.AcaoCorretiva = itemEncontrado.AcaoCorretiva;
                }

                // Only the two text columns change on this path; the date and quantity in the
                // request are ignored.
                string sqlUpdate = @"
                                            UPDATE PEC_INDISPONIBILIDADE_OAP_RENNOTIA
                                            SET 
                                                MOTIVO_FALTA = :MotivoFalta, 
                                                ACAO_CORRETIVA = :AcaoCorretiva
                                            WHERE 
                                                EMPRESA = :Empresa 
                                                AND REVENDA = :Revenda 
                                                AND CONTATO = :Contato 
                                                AND ITEM_FABRICA = :ItemFabrica";

                DbContext.Execute(sqlUpdate, request);
            }
            else
            {
                // The date and quantity come from the request only when inserting, and blank
                // reason or action values are inserted as they are.
                string sqlInsert = @"
                                    INSERT INTO PEC_INDISPONIBILIDADE_OAP_RENNOTIA
                                    (
                                        EMPRESA, 
                                        REVENDA, 
                                        CONTATO, 
                                        ITEM_FABRICA, 
                                        DTA_INDISPONIBILIDADE, 
                                        QUANTIDADE,
                                        MOTIVO_FALTA, 
                                        ACAO_CORRETIVA
                                    )
                                    VALUES
                                    (
                                        :Empresa, 
                                        :Revenda, 
                                        :Contato, 
                                        :ItemFabrica,
                                        :DtaIndisponibilidade,
                                        :Quantidade,
                                        :MotivoFalta,
                                        :AcaoCorretiva
                                    )";

                DbContext.Execute(sqlInsert, request);
            }

            // The same message is returned for insert and update, and regardless of how many rows
            // Execute affected.
            return "Registro atualizado com sucesso";
        }
    }
}
