/*
 * Manages the checklist rows of a vehicle proposal in VEI_PROPOSTA_CHECK_LIST, joined to
 * VEI_CHECK_LIST and to mechanic and user names. ConfirmarImportacaoChecklist reconciles the
 * stored rows with a comma-separated list of selected checklist codes. It loads the current rows,
 * rewrites the ones still selected, inserts the missing ones, deletes the unselected rows owned by
 * the requesting user or by no user, and then reloads. The one-argument overload owns a
 * transaction and passes it to every call, so the final reload sees uncommitted changes. The CRUD
 * methods address a row by empresa, revenda, proposta, sequencia and tipo.
 */
using MelveLin.DTO.Requests.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;


namespace MelveLin.Veiculo.Modulo
{
    public class VeiPropostaCheckListModulo: BaseModulo
    {
        FuncoesGerais funcoesGerais { get; set; }

        public VeiPropostaCheckListModulo():base(null)
        { 
        
        }

        /// <summary>
        /// Builds the FuncoesGerais helper over the same DbContext; the parameterless constructor
        /// passes null to the base and leaves it unassigned.
        /// </summary>
        public VeiPropostaCheckListModulo(IMelveLinDbContext dbContext):base(dbContext)
        {
            this.funcoesGerais = new FuncoesGerais(DbContext);
        }

        #region [ ------ Métodos de Negócio ------ ]

        /// <summary>
        /// Returns checklist rows ordered by checklist code. The inner join drops rows whose code
        /// has no VEI_CHECK_LIST entry for the same empresa and revenda, while the left joins leave
        /// NomeMecanico and NomeUsuario null when no match exists. The optional transaction lets
        /// callers read their own uncommitted writes.
        /// </summary>
        public List<VeiPropostaCheckListModel> ObterChecklist(int empresa, int revenda, int? proposta = null, IDbTransaction transaction = null)
        {
            string sql = $@" select     VPCL.EMPRESA            as Empresa,
                                       VPCL.REVENDA            as Revenda,
                                       VPCL.PROPOSTA           as Proposta,
                                       VPCL.SEQUENCIA          as Sequencia,
                                       VPCL.CHECKLIST          as Checklist,
                                       VPCL.STATUS             as Status,
                                       VPCL.DES_CHECK_LIST     as DesCheckListProposta,
                                       VCL.DES_CHECKLIST       as DesChecklist,
                                       VPCL.OBSERVACAO         as Observacao,
                                       VPCL.USUARIO            as Usuario,
                                       VPCL.DTA_RESPOSTA       as DtaResposta,
                                       VPCL.MECANICO           as Mecanico,
                                       OM.NOME                 as NomeMecanico,
                                       VPCL.DTA_INICIO_SERV    as DtaInicioServ,
                                       VPCL.DTA_CONCLUSAO_SERV as DtaConclusaoServ,
                                       VPCL.TIPO               as Tipo,
                                       U.NOME                  as NomeUsuario
                              from VEI_PROPOSTA_CHECK_LIST VPCL
                             inner join VEI_CHECK_LIST VCL on (VPCL.EMPRESA = VCL.EMPRESA and
                                                              VPCL.REVENDA = VCL.REVENDA and
                                                              VPCL.CHECKLIST = VCL.CHECKLIST)
                             LEFT JOIN OFI_MECANICO OM 
                                        on (VPCL.MECANICO = OM.MECANICO and
                                            VPCL.EMPRESA = OM.EMPRESA and
                                            VPCL.REVENDA = OM.REVENDA)
                             LEFT JOIN GER_USUARIO u
                                on VPCL.USUARIO = u.USUARIO 
                             where VPCL.EMPRESA = :empresa
                               and VPCL.REVENDA = :revenda";

            // The proposal filter is added only for a positive value; null or 0 returns the rows
            // of every proposal of that empresa and revenda, even though the proposta parameter is
            // still passed.
            if (proposta.HasValue && proposta > 0)
            {
                sql += " and VPCL.PROPOSTA = :proposta ";
            }

            sql +=  " order by VPCL.CHECKLIST ";

            return this.DbContext.ObterLista<VeiPropostaCheckListModel>(sql, new
            {
                empresa,
                revenda,
                proposta
            },
            transaction);
        }

        /// <summary>
        /// Opens a transaction, runs the reconciliation inside it and commits. Any failure rolls
        /// back every insert, update and delete already done and is rethrown as BeltaroException
        /// 412, with "Erro:" prefixed to the inner message.
        /// </summary>
        public List<VeiPropostaCheckListModel> ConfirmarImportacaoChecklist(ConfirmarImportacaoChecklistModel pFiltro)
        {
            IDbTransaction transaction = this.DbContext.BeginTrasaction();
            List<VeiPropostaCheckListModel> retorno = null;

            try
            {
                // Passing the transaction explicitly selects the two-parameter overload; called
                // with one argument, this line would resolve to this same method again.
                retorno = this.ConfirmarImportacaoChecklist(pFiltro, transaction);

                transaction.Commit();
            }
            catch (Exception ex)
            {
                transaction.Rollback();
                throw new BeltaroException("Erro:" + ex.Message, (System.Diagnostics.StackTrace)null, 412, "", null);
            }
            return retorno;
        }

        /// <summary>
        /// Does the reconciliation in the caller's transaction and returns the reloaded rows;
        /// committing or rolling back is left to the caller.
        /// </summary>
        public List<VeiPropostaCheckListModel> ConfirmarImportacaoChecklist(ConfirmarImportacaoChecklistModel pFiltro, IDbTransaction transaction = null)
        {
            try
            {
                // Loads the existing rows once. The later loops compare against and mark this
                // in-memory list, which is not refreshed after inserts, so each token is matched
                // only against rows present at the start.
                var checklists = ObterChecklist(pFiltro.Empresa, pFiltro.Revenda, pFiltro.Proposta, transaction);

                if (!string.IsNullOrEmpty(pFiltro.Selecionados))
                {
                    var selecionados = pFiltro.Selecionados.Split(',');

                    foreach (var item in checklists)
                    {
                        // Rows owned by the requesting user or by no user are marked with the
                        // in-memory value "DELETAR" as deletion candidates. Rows of other users
                        // are never marked, so this method never deletes them.
                        if ((item.Usuario == pFiltro.Usuario) || (item.Usuario == null))
                        {
                            item.DesCheckListProposta = "DELETAR";
                        }
                    }

                    foreach (var item in selecionados)
                    {
                        bool registroParaInserir = true;
                        //Verifica se o item selecionado já existe e caso exista, ignora a inserção
                        foreach (var checks in checklists)
                        {
                            if ((item.Replace(".", ",").ToDouble()).ToString() == checks.Checklist?.ToString())
                            {
                                registroParaInserir = false;
                                // Clearing the marker spares the row from the final delete loop.
                                // The update then writes the row back onto itself, using the same
                                // object as both new data and key, with DES_CHECK_LIST set to
                                // null.
                                checks.DesCheckListProposta = null;
                                AlteraRegistroVeiPropostaCheckList(checks, checks, transaction);
                                break;
                            }
                        }

                        // No loaded row has this code, so a new row is inserted with tipo 'E' and
                        // status 'N', and the code serves as both checklist and sequencia. A token
                        // read as 15 yields Checklist 15 and Sequencia 15. Usuario is not set
                        // here.
                        if (registroParaInserir)
                        {
                            var registro = new VeiPropostaCheckListModel
                            {
                                Empresa = pFiltro.Empresa,
                                Revenda = pFiltro.Revenda,
                                Proposta = pFiltro.Proposta,
                                Tipo = 'E',
                                Checklist = (item.Replace(".", ",").ToDouble()).ToString().ToInt(),
                                Sequencia = (item.Replace(".", ",").ToDouble()).ToString().ToInt(),
                                DesCheckListProposta = null,
                                Status = 'N'
                            };
                            var retornoGrava = CriaRegistroVeiPropostaCheckList(registro, transaction);
                        }

                    }
                }
                else
                {
                    //Deleta tudo do usuário ou sem usuário
                    foreach (var item in checklists)
                    {
                        // The same ownership test as the marking loop applies, so rows of other
                        // users are kept even when nothing is selected.
                        if ((item.Usuario == pFiltro.Usuario) || (item.Usuario == null))
                        {
                            var retornoExclui = ExcluiRegistroVeiPropostaCheckList(item.Empresa, item.Revenda, item.Proposta, item.Sequencia, item.Tipo, transaction);
                        }
                    }
                }

                //Deleta os itens que não foram selecionados
                foreach (var item in checklists)
                {
                    // Acts only on rows still carrying the in-memory marker, which in the
                    // selection branch are the owned or unowned rows that no token matched.
                    if ((item.Usuario == pFiltro.Usuario) || (item.Usuario == null))
                    {
                        if (item.DesCheckListProposta == "DELETAR")
                        {
                            var retornoExclui = ExcluiRegistroVeiPropostaCheckList(item.Empresa, item.Revenda, item.Proposta, item.Sequencia, item.Tipo, transaction);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure is rethrown as BeltaroException 412 carrying the full exception
                // text, stack included; the transaction is left for the caller to roll back.
                throw new BeltaroException("Erro:" + e.ToString(), (System.Diagnostics.StackTrace)null, 412, "", null);
            }
            // Reloads through the same transaction, so the result reflects the changes above
            // before they are committed.
            return this.ObterChecklist(pFiltro.Empresa, pFiltro.Revenda, pFiltro.Proposta, transaction);
        }

        #endregion

        #region [ -----  CRUD ------ ]

        /// <summary>
        /// Realiza a inserção dos dados de um registro do tipo VeiPropostaCheckListModel na base de dados.
        /// </summary>
        /// <param name="registro">Registro <see cref="VeiPropostaCheckListModel" /> que será inserido na base de dados</param>
        /// <param name="transaction">Transação com o banco de dados</param>
        /// <returns>Mensagem de retorno indicando se o registro foi ou não gravado</returns>
        public string CriaRegistroVeiPropostaCheckList(VeiPropostaCheckListModel registro, IDbTransaction transaction = null)
        {
            string insertQuery = @"INSERT INTO VEI_PROPOSTA_CHECK_LIST (
					EMPRESA,
					REVENDA,
					PROPOSTA,
					SEQUENCIA,
					CHECKLIST,
					STATUS,
					DES_CHECK_LIST,
					OBSERVACAO,
					USUARIO,
					DTA_RESPOSTA,
					MECANICO,
					DTA_INICIO_SERV,
					DTA_CONCLUSAO_SERV,
					TIPO)
					VALUES (
					:Empresa,
					:Revenda,
					:Proposta,
					:Sequencia,
					:Checklist,
					:Status,
					:DesCheckListProposta,
					:Observacao,
					:Usuario,
					:DtaResposta,
					:Mecanico,
					:DtaInicioServ,
					:DtaConclusaoServ,
					:Tipo)";
            // Parameters bind by name to the colon placeholders, so each anonymous-object member
            // must keep its placeholder's name. The returned message depends only on whether the
            // affected-row count is positive.
            int linhasAfetadas = this.DbContext.Execute(insertQuery, new
            {
                registro.Empresa,
                registro.Revenda,
                registro.Proposta,
                registro.Sequencia,
                registro.Checklist,
                registro.Status,
                registro.DesCheckListProposta,
                registro.Observacao,
                registro.Usuario,
                registro.DtaResposta,
                registro.Mecanico,
                registro.DtaInicioServ,
                registro.DtaConclusaoServ,
                registro.Tipo,
            }, transaction);
            if (linhasAfetadas > 0) return "Registro gravado com sucesso";
            return "Nenhum registro foi gravado";
        }

        /// <summary>
        /// Realiza alteração dos dados de um registro do banco de dados do tipo VeiPropostaCheckListModel, e retorna uma lista com todos os registro atualizados
        /// </summary>
        /// <param name="registro">Registro <see cref="VeiPropostaCheckListModel" /> com os novos dados</param>
        /// <param name="identificadorRegistro">Filtro <see cref="VeiPropostaCheckListBaseModel" /> criado a partir dos dados que estavam armazenados no banco de dados</param>
        /// <param name="transaction">Transação com o banco de dados</param>
        /// <returns>Lista <see cref="VeiPropostaCheckListModel" /> dos dados do tipo VeiPropostaCheckList atualizados</returns>
        public List<VeiPropostaCheckListModel> RealizaAlteracaoRetornaLista(VeiPropostaCheckListModel registro, VeiPropostaCheckListBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            // Updates first, then reloads every row for the identifier's empresa, revenda and
            // proposta in the same transaction, so the caller gets the whole list and not just the
            // changed row.
            AlteraRegistroVeiPropostaCheckList(registro, identificadorRegistro, transaction);
            return ObterChecklist(identificadorRegistro.Empresa, identificadorRegistro.Revenda, identificadorRegistro.Proposta, transaction);
        }

        /// <summary>
        /// Realiza alteração dos dados de um registro do banco de dados do tipo VeiPropostaCheckListModel
        /// </summary>
        /// <param name="registro">Registro <see cref="VeiPropostaCheckListModel" /> com os novos dados</param>
        /// <param name="identificadorRegistro">Filtro <see cref="VeiPropostaCheckListBaseModel" /> criado a partir dos dados que estavam armazenados no banco de dados</param>
        /// <param name="transaction">Transação com o banco de dados</param>
        /// <returns>Mensagem de retorno indicando se o registro foi ou não alterado</returns>
        public string AlteraRegistroVeiPropostaCheckList(VeiPropostaCheckListModel registro, VeiPropostaCheckListBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            // EMPRESA, REVENDA, PROPOSTA, SEQUENCIA and TIPO appear only in the WHERE clause, so
            // this update never moves a row to another key. Both the SET values and the Original*
            // key values come from the VeiPropostaCheckListUpdateModel built from the two
            // arguments.
            string updateQuery = @"UPDATE VEI_PROPOSTA_CHECK_LIST SET 
						CHECKLIST = :Checklist,
						STATUS = :Status,
						DES_CHECK_LIST = :DesCheckListProposta,
						OBSERVACAO = :Observacao,
						USUARIO = :Usuario,
						DTA_RESPOSTA = :DtaResposta,
						MECANICO = :Mecanico,
						DTA_INICIO_SERV = :DtaInicioServ,
						DTA_CONCLUSAO_SERV = :DtaConclusaoServ
					WHERE
						EMPRESA = :OriginalEmpresa
					AND REVENDA = :OriginalRevenda
					AND PROPOSTA = :OriginalProposta
					AND SEQUENCIA = :OriginalSequencia
					AND TIPO = :OriginalTipo";
            try
            {
                // A key with no matching row is not an error; zero affected rows just yields the
                // not-updated message.
                int linhasAfetadas = this.DbContext.Execute(updateQuery, new VeiPropostaCheckListUpdateModel(registro, identificadorRegistro), transaction);
                if (linhasAfetadas > 0) return "Registro atualizado com sucesso";
                return "Nenhum registro foi atualizado";
            }
            catch (Exception ex)
            {
                throw new BeltaroException($"Erro ao atualizar registro na tabela 'VEI_PROPOSTA_CHECK_LIST'. Verifique se a tabela está em uso, ou se há alguma FK vinculada.{ex.ToString()}", "", (System.Diagnostics.StackTrace)null, 412, "", null);
            }
        }

        /// <summary>
        /// Realiza exclusão de um registro na base de dados do tipo VeiPropostaCheckListModel
        /// </summary>
        /// <param name="empresa">Empresa do registro que será excluído</param>
        /// <param name="revenda">Revenda do registro que será excluído</param>
        /// <param name="proposta">Proposta do registro que será excluído</param>
        /// <param name="sequencia">Sequencia do registro que será excluído</param>
        /// <param name="tipo">Tipo do registro que será excluído</param>
        /// <param name="transaction">Transação com o banco de dados</param>
        public string ExcluiRegistroVeiPropostaCheckList(int empresa, int revenda, int proposta, int sequencia, char tipo, IDbTransaction transaction = null)
        {
            try
            {
                string deleteQuery = @"DELETE FROM VEI_PROPOSTA_CHECK_LIST WHERE EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND PROPOSTA = :Proposta
					AND SEQUENCIA = :Sequencia
					AND TIPO = :Tipo";
                // Deletes by the full five-column key, binding from a model that carries only
                // those values. The message reports the affected count, so one matching row gives
                // "1 registro(s) excluído(s) com sucesso".
                int linhasAfetadas = DbContext.Execute(deleteQuery, new VeiPropostaCheckListModel()
                {
                    Empresa = empresa,
                    Revenda = revenda,
                    Proposta = proposta,
                    Sequencia = sequencia,
                    Tipo = tipo
                },
                transaction);
                if (linhasAfetadas > 0) return linhasAfetadas.ToString() + " registro(s) excluído(s) com sucesso";
                return "Nenhum registro foi excluído.";
            }
            catch (Exception ex)
            {

                // Database errors are rethrown as BeltaroException 412 with the full exception
                // text appended to the message.
                throw new BeltaroException($"Erro ao excluir registro na tabela 'VEI_PROPOSTA_CHECK_LIST'.{ex.ToString()}", (System.Diagnostics.StackTrace)null, 412, "", null);
            }
        }

        #endregion [ -----  CRUD ------ ]

    }

}
