/*
 * Manages workshop requests in OFI_SOLICITACAO and the part and service rows tied to them: it
 * reads and writes the OS service type and quote number, lists mechanics for selection, moves part
 * or service rows between a given request number and request number 1, reassigns the mechanic, and
 * creates a new request from the attendance counter. Linking and unlinking run from the four
 * Vincular/Desvincular methods through AtualizaSolicitacao. For each request, it copies the
 * matching row of the requested-items table and of the quote table under the target number,
 * repoints the OS rows, and deletes the originals. The link, unlink and mechanic methods take an
 * optional IDbTransaction. When none is given they open, commit and roll back their own; otherwise
 * the caller owns commit and rollback. SQL is built partly by interpolating values into the text
 * and partly by named parameters that DbContext.Execute binds from anonymous objects or request
 * models.
 */
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Results.Oficina.Atendimento;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Enums;
using MelveLin.Utils.Model;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace MelveLin.Oficina.Modulo
{
    public partial class OfiSolicitacaoModulo : BaseModulo, IOfiSolicitacaoModulo
    {
        /// <summary>
        /// Reads TIPO_SERVICO_OS of the request that carries the given quote number, then maps the
        /// text back to the enum by comparing it with each value's ObterDescricao text.
        /// </summary>
        public TipoServicoOficinaEnum ObterTipoServicoOsPorOrcamento(int empresa, int revenda, long contato, int orcamento)
        {
            var sql = CNPUtils.MontaSQLTop($@"TIPO_SERVICO_OS from OFI_SOLICITACAO
								where EMPRESA = {empresa}
								   and REVENDA = {revenda}
								   and CONTATO = {contato}
								   and NRO_ORCAMENTO = {orcamento}", Conexao.GetInstance().BancoDeDados, false);

			var tipoServicoOS = Conexao.GetInstance().GetScalar<string>(sql);

            // Padrao, Revisao and Cortesia are matched by exact text, and any other value falls
            // through to Servico, so an unrecognised type is treated as Servico.
            if (tipoServicoOS == TipoServicoOficinaEnum.Padrao.ObterDescricao())
                return TipoServicoOficinaEnum.Padrao;
            else if (tipoServicoOS == TipoServicoOficinaEnum.Revisao.ObterDescricao())
                return TipoServicoOficinaEnum.Revisao;
            else if (tipoServicoOS == TipoServicoOficinaEnum.Cortesia.ObterDescricao())
                return TipoServicoOficinaEnum.Cortesia;
            else
                return TipoServicoOficinaEnum.Servico;
        }

        /// <summary>
        /// Writes the description, TIPO_SERVICO and TIPO_SERVICO_OS of one request in a single
        /// UPDATE, so the stored OS type always follows the service type written with it.
        /// </summary>
        public void AtualizaDescricaoTipoOsOfiSolicitacao(int empresa, int revenda, long contato, int nroSolicitacao, string descricao, string tipoServico, IDbTransaction dbTransaction = null)
        {
            OfiTipoServicoModulo tipoServicoModulo = new OfiTipoServicoModulo();
            // The OS type is derived from tipoServico through OfiTipoServicoModulo and stored as
            // its description text, the same form that ObterTipoServicoOsPorOrcamento compares
            // against.
            var tipoServicoOs = tipoServicoModulo.GetOfiTipoServicoOs(empresa, revenda, tipoServico).ObterDescricao();

            var sql = new StringBuilder();
            sql.Append(@"UPDATE OFI_SOLICITACAO 
						 SET DES_SOLICITACAO = :descricao,
							 TIPO_SERVICO = :tipoServico,
							 TIPO_SERVICO_OS = :tipoServicoOs
						 WHERE EMPRESA = :empresa
					       AND REVENDA = :revenda
					       AND CONTATO = :contato
					       AND NRO_SOLICITACAO = :nroSolicitacao");

            DbContext.Execute(sql.ToString(), new { empresa, revenda, contato, nroSolicitacao, descricao, tipoServico, tipoServicoOs }, dbTransaction);

        }

        /// <summary>
        /// Fills in the quote number only on requests that have none yet and that match the given
        /// OS service type. When nroSolicitacao is greater than 0, only that request is updated.
        /// When usaMelveLin is set and no request number is given, the update is limited to
        /// SITUACAO = 1. The service type description is placed directly into the SQL text.
        /// </summary>
        public void AlteraNroOrcamento(int empresa, int revenda, long contato, int orcamento, TipoServicoOficinaEnum tipoServico, int? nroSolicitacao = null, bool usaMelveLin = false, IDbTransaction dbTransaction = null)
        {
            var sql = new StringBuilder();
            // Example: nroSolicitacao 4 adds AND NRO_SOLICITACAO = 4 and skips the SITUACAO
            // filter. Null compares false with 0, so it adds no request filter, and with
            // usaMelveLin it adds SITUACAO = 1. A negative number adds neither filter.
            sql.Append($@"UPDATE OFI_SOLICITACAO 
						 SET NRO_ORCAMENTO = :orcamento
						 WHERE EMPRESA = :empresa
					       AND REVENDA = :revenda
					       AND CONTATO = :contato
					       AND TIPO_SERVICO_OS = '{tipoServico.ObterDescricao()}'
						   {(nroSolicitacao > 0 ? $" AND NRO_SOLICITACAO = {nroSolicitacao}" : "")}
                           {(usaMelveLin && (nroSolicitacao ?? 0) == 0 ? " AND SITUACAO = 1 " : "")}
						   AND NRO_ORCAMENTO is null");

            // Only the four named values are bound, because the service type and request number
            // are already written into the text.
            DbContext.Execute(sql.ToString(), new { empresa, revenda, contato, orcamento }, dbTransaction);
        }

        /// <summary>
        /// Returns the mechanic query without ORDER BY so that each caller picks the sort; only
        /// rows with PRODUTIVO = 'S' and STATUS other than 2 are listed.
        /// </summary>
        public string MontaConsultaSelRegistroMecanico(int empresa, int revenda)
        {
            var sql = new StringBuilder();
            sql.Append($@"SELECT MECANICO, NOME 
                      FROM OFI_MECANICO
                      WHERE EMPRESA = {empresa} 
                        AND REVENDA = {revenda}
                        AND PRODUTIVO = 'S'
                        AND STATUS != 2");

            return sql.ToString();
        }

        public SelRegistro ObterSelRegistroMecanico(int empresa, int revenda, int usuario)
        {
            // Configures a single-choice list keyed by the non-string Mecanico column and shown by
            // Nome, and runs execute before returning, so callers receive it already executed.
            SelRegistro sel = new SelRegistro
            {
                fChaveTipoString = false,
                fCampoChave = "Mecanico",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fCommandText = $"{MontaConsultaSelRegistroMecanico(empresa, revenda)} ORDER BY NOME ",
                Colunas = new string[] { "Mecanico", "Nome" },
                fIndice = 0,
                fMultiplaEscolha = false,
                fSelecionados = "",
                fCampoDescricao = "Nome",
                fUsuario = usuario
            };

            sel.execute();
            return sel;
        }

        public SQLPaginacaoResultado<OfiSolicitacaoSelRegistroFiltroModel> ObterSelRegistroMecanicoPaginado(SQLPaginacaoRequest<OfiSolicitacaoSelRegistroFiltroModel, OfiSolicitacaoSelRegistro> pFiltro)
        {
            // DadosAdicionais supplies the empresa and revenda for the query, so a missing one is
            // rejected before any SQL is built.
            if (pFiltro.DadosAdicionais == null)
                throw new BeltaroException("Dados adicionais não podem ser nulo.");

            var sql = MontaConsultaSelRegistroMecanico(pFiltro.DadosAdicionais.Empresa, pFiltro.DadosAdicionais.Revenda);

            // The same base query feeds the paging helper, with NOME passed as in the unpaged
            // list's ORDER BY.
            return new SQLPaginacao().SQLPaginationExecute<OfiSolicitacaoSelRegistroFiltroModel, OfiSolicitacaoSelRegistro, OfiSolicitacaoSelRegistroFiltroModel>(pFiltro, sql, true, "NOME");
        }

        /// <summary>
        /// Gives the value to copy for one column. NRO_SOLICITACAO, matched case-insensitively,
        /// becomes nroSolicitacao when linking and 1 when unlinking, and every other column keeps
        /// its value. For example, linking to request 5 turns 1 into 5, and unlinking 5 turns it
        /// back into 1.
        /// </summary>
        public object ValorColunaDic(string coluna, object valColuna, TipoVinculoSolicitacao tipoVinculo, int? nroSolicitacao)
        {
            if (coluna.ToUpper().Equals("NRO_SOLICITACAO"))
            {
                return tipoVinculo == TipoVinculoSolicitacao.VINCULAR ? nroSolicitacao : 1;
            }
            return valColuna;
        }

        /// <summary>
        /// Builds the INSERT that copies one row of tabelaAtualiza to the target request number, or
        /// returns an empty string when no source row exists. The source row for the given
        /// NroLancamento sits at request 1 when linking and at request.NroSolicitacao when
        /// unlinking.
        /// </summary>
        public string MontaSqlAtualizaSolicitacao(OfiSolicitacaoRequestModel request, string tabelaAtualiza, TipoVinculoSolicitacao tipoVinculo)
        {
            var sql = new StringBuilder();
            sql.Append($@"SELECT * 
							FROM {tabelaAtualiza} 
							WHERE EMPRESA = {request.Empresa}
							AND REVENDA = {request.Revenda}
							AND CONTATO = {request.Contato}
							AND NRO_SOLICITACAO = {(tipoVinculo == TipoVinculoSolicitacao.DESVINCULAR ? request.NroSolicitacao : 1)}
							AND NRO_LANCAMENTO = {request.NroLancamento}");

            // Only the first row returned is copied.
            DataTable tbSolic = Conexao.GetInstance().GetData(sql.ToString()).Tables[0];
            if (tbSolic.Rows.Count > 0)
            {
                dynamic dicOs = new System.Dynamic.ExpandoObject();
                var rowOs = tbSolic.Rows[0];
                var dycOsColumns = new List<string>();
                foreach (DataColumn col in tbSolic.Columns)
                {
                    // Null columns are left out of both the column list and the values, so the
                    // insert never names them.
                    if (rowOs[col] != DBNull.Value)
                    {
                        dycOsColumns.Add(col.ColumnName);
                        ((IDictionary<String, Object>)dicOs).Add(col.ColumnName, ValorColunaDic(col.ColumnName, rowOs[col], tipoVinculo, request.NroSolicitacao));
                    }
                }
                sql.Clear();
                // Each column gets a parameter of the same name, e.g. INSERT INTO t
                // (EMPRESA,NRO_SOLICITACAO) values (:EMPRESA,:NRO_SOLICITACAO), and the expando
                // keys carry those same names.
                sql.Append($@"INSERT INTO {tabelaAtualiza} ({String.Join(',', dycOsColumns)}) values ({String.Join(',', dycOsColumns.Select(x => ":" + x))})");
                // AtualizaSolicitacao later runs the returned text with a null parameter object.
                return Conexao.GetInstance().MapeiaPropriedadesParaSQLExpandoObject(sql.ToString(), dicOs);
            }

            return "";
        }

        /// <summary>
        /// Moves the OS rows of one launch from the source request number to the target one: 1 to
        /// NroSolicitacao when linking, the reverse when unlinking. When the copy in
        /// tabelaSolicitacao was inserted, it also deletes the source row there. Returns the OS
        /// rows updated plus the rows deleted.
        /// </summary>
        public int AtualizaTabelaOs(string tabelaOs, string tabelaSolicitacao, TipoVinculoSolicitacao tipoVinculo, bool temRegistros, OfiSolicitacaoRequestModel request, IDbTransaction dbTransaction)
        {
            var sql = new StringBuilder();
            sql.Append($@"UPDATE {tabelaOs}
							   SET NRO_SOLICITACAO = {(tipoVinculo == TipoVinculoSolicitacao.VINCULAR ? request.NroSolicitacao : 1)}
							 WHERE EMPRESA = :Empresa
							   AND REVENDA = :Revenda
							   AND CONTATO = :Contato
							   AND NRO_SOLICITACAO = {(tipoVinculo == TipoVinculoSolicitacao.DESVINCULAR ? request.NroSolicitacao : 1)}
							   AND NRO_LANCAMENTO_SOL = :NroLancamento");

            // Empresa, Revenda, Contato and NroLancamento are bound by name from the request
            // model, and OS rows match the launch through NRO_LANCAMENTO_SOL rather than
            // NRO_LANCAMENTO.
            int regAtualizado = DbContext.Execute(sql.ToString(), request, dbTransaction);

            // The source row is deleted only when its copy was inserted, so a copy that inserted
            // nothing leaves the original in place.
            if (temRegistros)
            {
                sql.Clear();
                sql.Append($@"DELETE FROM {tabelaSolicitacao}
						  WHERE EMPRESA = :Empresa
					        AND REVENDA = :Revenda
						    AND CONTATO = :Contato
                            AND NRO_SOLICITACAO = {(tipoVinculo == TipoVinculoSolicitacao.DESVINCULAR ? request.NroSolicitacao : 1)}
						    AND NRO_LANCAMENTO = :NroLancamento");

                regAtualizado += DbContext.Execute(sql.ToString(), request, dbTransaction);
            }

            return regAtualizado;
        }

        /// <summary>
        /// Picks the requested, quote and OS tables by item type, then moves each request's rows to
        /// the target number. Example: linking request 5, launch 3 copies the OFI_PECA_SOLICITADA
        /// row at request 1, launch 3 as request 5, sets the matching OFI_PECA_OS rows from 1 to 5,
        /// and deletes the request-1 row. The same copy and delete then runs on OFI_PECA_ORCAMENTO.
        /// </summary>
        public int AtualizaSolicitacao(IEnumerable<OfiSolicitacaoRequestModel> listaRequest, TipoItemSolicitacao tipoItem, TipoVinculoSolicitacao tipoVinculo, IDbTransaction dbTransaction = null)
        {
            var tabelaAtualiza = tipoItem == TipoItemSolicitacao.PECA ? "OFI_PECA_SOLICITADA" : "OFI_SERVICO_SOLICITADO";
            var tabelaOrc = tipoItem == TipoItemSolicitacao.PECA ? "OFI_PECA_ORCAMENTO" : "OFI_SERVICO_ORCAMENTO";
            var tabelaOs = tipoItem == TipoItemSolicitacao.PECA ? "OFI_PECA_OS" : "OFI_SERVICO_OS";

            var regAtualizado = 0;

            foreach (var request in listaRequest)
            {
                var solicitaSql = MontaSqlAtualizaSolicitacao(request, tabelaAtualiza, tipoVinculo);
                bool temRegistros = false;

                if (!String.IsNullOrEmpty(solicitaSql))
                {
                    // The insert count only decides whether the original may be deleted; it is not
                    // added to the returned total.
                    temRegistros = DbContext.Execute(solicitaSql, null, dbTransaction) > 0;
                    // OS rows are repointed only when a requested row existed for this launch.
                    regAtualizado += AtualizaTabelaOs(tabelaOs, tabelaAtualiza, tipoVinculo, temRegistros, request, dbTransaction);
                }

                // The quote table is handled separately from the requested table, so a launch that
                // has only a quote row is still moved.
                var orcamentoSql = MontaSqlAtualizaSolicitacao(request, tabelaOrc, tipoVinculo);

                if (!String.IsNullOrEmpty(orcamentoSql))
                {
                    temRegistros = DbContext.Execute(orcamentoSql, null, dbTransaction) > 0;
                    if (temRegistros)
                    {
                        var sql = new StringBuilder();
                        sql.Append($@"DELETE FROM {tabelaOrc}
									  WHERE EMPRESA = :Empresa
									    AND REVENDA = :Revenda
									    AND CONTATO = :Contato
                                        AND NRO_SOLICITACAO = {(tipoVinculo== TipoVinculoSolicitacao.DESVINCULAR ? request.NroSolicitacao : 1)}
									    AND NRO_LANCAMENTO = :NroLancamento");

                        regAtualizado += DbContext.Execute(sql.ToString(), request, dbTransaction);
                    }
                }
            }
            return regAtualizado;
        }

        /// <summary>
        /// Links parts by moving their rows from request 1 to each request's NroSolicitacao; a
        /// transaction passed in by the caller is neither committed nor rolled back here.
        /// </summary>
        public int VincularPecaSolicitacao(IEnumerable<OfiSolicitacaoRequestModel> listaRequest, IDbTransaction dbTransaction = null)
        {
            bool transacaoLocal = false;

            if (dbTransaction == null)
            {
                dbTransaction = DbContext.BeginTrasaction();
                transacaoLocal = true;
            }

            try
            {
                // The locally opened transaction is committed even when zero rows changed.
                var regAtualizado = AtualizaSolicitacao(listaRequest, TipoItemSolicitacao.PECA, TipoVinculoSolicitacao.VINCULAR, dbTransaction);

                if (transacaoLocal)
                    DbContext.CommitTransaction();

                return regAtualizado;
            }
            catch (Exception e)
            {
                if (transacaoLocal)
                {
                    DbContext.RollbackTransaction();
                }
                // Any failure is rethrown as BeltaroException carrying only the message, so the
                // original exception type and stack trace are not passed on.
                throw new BeltaroException(e.Message);
            }
        }

        /// <summary>
        /// Unlinks parts by moving their rows from each request's NroSolicitacao back to request 1.
        /// </summary>
        public int DesvincularPecaSolicitacao(IEnumerable<OfiSolicitacaoRequestModel> listaRequest, IDbTransaction dbTransaction = null)
        {
            bool transacaoLocal = false;

            if (dbTransaction == null)
            {
                dbTransaction = DbContext.BeginTrasaction();
                transacaoLocal = true;
            }

            try
            {
                // Unlinking commits a local transaction even when zero rows changed, as linking
                // does.
                var regAtualizado = AtualizaSolicitacao(listaRequest, TipoItemSolicitacao.PECA, TipoVinculoSolicitacao.DESVINCULAR, dbTransaction);

                if (transacaoLocal)
                    DbContext.CommitTransaction();

                return regAtualizado;
            }
            catch (Exception e)
            {
                if (transacaoLocal)
                {
                    DbContext.RollbackTransaction();
                }
                throw new BeltaroException(e.Message);
            }
        }

        /// <summary>
        /// Same flow as VincularPecaSolicitacao, applied to the service tables.
        /// </summary>
        public int VincularServicoSolicitacao(IEnumerable<OfiSolicitacaoRequestModel> listaRequest, IDbTransaction dbTransaction = null)
        {
            bool transacaoLocal = false;

            if (dbTransaction == null)
            {
                dbTransaction = DbContext.BeginTrasaction();
                transacaoLocal = true;
            }

            try
            {
                var regAtualizado = AtualizaSolicitacao(listaRequest, TipoItemSolicitacao.SERVICO, TipoVinculoSolicitacao.VINCULAR, dbTransaction);

                if (transacaoLocal)
                    DbContext.CommitTransaction();

                return regAtualizado;
            }
            catch (Exception e)
            {
                if (transacaoLocal)
                {
                    DbContext.RollbackTransaction();
                }
                throw new BeltaroException(e.Message);
            }
        }

        /// <summary>
        /// Same flow as DesvincularPecaSolicitacao, applied to the service tables.
        /// </summary>
        public int DesvincularServicoSolicitacao(IEnumerable<OfiSolicitacaoRequestModel> listaRequest, IDbTransaction dbTransaction = null)
        {
            bool transacaoLocal = false;

            if (dbTransaction == null)
            {
                dbTransaction = DbContext.BeginTrasaction();
                transacaoLocal = true;
            }

            try
            {
                var regAtualizado = AtualizaSolicitacao(listaRequest, TipoItemSolicitacao.SERVICO, TipoVinculoSolicitacao.DESVINCULAR, dbTransaction);

                if (transacaoLocal)
                    DbContext.CommitTransaction();

                return regAtualizado;
            }
            catch (Exception e)
            {
                if (transacaoLocal)
                {
                    DbContext.RollbackTransaction();
                }
                throw new BeltaroException(e.Message);
            }
        }

        /// <summary>
        /// Adds plural endings when more than one row changed: 1 gives Registro atualizado com
        /// sucesso!, 3 gives Registros atualizados com sucesso!, and zero or less gives the none
        /// message.
        /// </summary>
        public string MsgRegAtualizado(int registros)
        {
            if (registros > 0)
                return $"Registro{(registros > 1 ? "s" : "")} atualizado{(registros > 1 ? "s" : "")} com sucesso!";
            else
                return "Nenhum registro foi atualizado!";
        }

        /// <summary>
        /// Sets the request's mechanic on its OS part rows and requested part rows, across every
        /// launch of that request, and returns the sum of both counts.
        /// </summary>
        public int AtualizaPecasMecanicos(OfiSolicitacaoRequestModel request, IDbTransaction dbTransaction)
        {
            var sql = new StringBuilder();
            sql.Append(@"UPDATE OFI_PECA_OS
					    	SET MECANICO = :Mecanico
						  WHERE EMPRESA = :Empresa
							AND REVENDA = :Revenda
							AND CONTATO = :Contato
							AND NRO_SOLICITACAO = :NroSolicitacao");

            var regAtualizado = DbContext.Execute(sql.ToString(), request, dbTransaction);

            sql.Clear();

            sql.Append(@"UPDATE OFI_PECA_SOLICITADA
						    SET MECANICO = :Mecanico
						  WHERE EMPRESA = :Empresa
					        AND REVENDA = :Revenda
						    AND CONTATO = :Contato
						    AND NRO_SOLICITACAO = :NroSolicitacao");

            return regAtualizado += DbContext.Execute(sql.ToString(), request, dbTransaction);
        }

        /// <summary>
        /// Service counterpart of AtualizaPecasMecanicos, working over OFI_SERVICO_OS and
        /// OFI_SERVICO_SOLICITADO.
        /// </summary>
        public int AtualizaServicosMecanicos(OfiSolicitacaoRequestModel request, IDbTransaction dbTransaction)
        {
            var sql = new StringBuilder();
            sql.Append(@"UPDATE OFI_SERVICO_OS
							SET MECANICO = :Mecanico
						  WHERE EMPRESA = :Empresa
							AND REVENDA = :Revenda
							AND CONTATO = :Contato
							AND NRO_SOLICITACAO = :NroSolicitacao");

            var regAtualizado = DbContext.Execute(sql.ToString(), request, dbTransaction);

            sql.Clear();

            sql.Append(@"UPDATE OFI_SERVICO_SOLICITADO
						    SET MECANICO = :Mecanico
						  WHERE EMPRESA = :Empresa
					        AND REVENDA = :Revenda
						    AND CONTATO = :Contato
						    AND NRO_SOLICITACAO = :NroSolicitacao");

            return regAtualizado += DbContext.Execute(sql.ToString(), request, dbTransaction);
        }

        /// <summary>
        /// Changes the mechanic on a request's parts and services. Parts change only while no OS
        /// number is known, while services change whenever the request has any. A null mechanic is
        /// refused when services exist and AutoShopMecanicoRequerido is 'S'.
        /// </summary>
        public string AtualizarMecanicoPecaServicoSolicitacao(OfiSolicitacaoRequestModel request, IDbTransaction dbTransaction = null)
        {
            bool transLocal = false;
            if (dbTransaction == null)
            {
                dbTransaction = DbContext.BeginTrasaction();
                transLocal = true;
            }

            try
            {
                // A NroOs in the request skips the lookup; nroOs stays null only when neither
                // source gives one, and only then are parts updated.
                var nroOs = request.NroOs ?? new OfiOrdemServicoModulo().ObterNroOs(request.Empresa, request.Revenda, request.Contato, null);

                var ofiAtdmModulo = new OfiAtendimentoModulo();
                IList<ManutencaoAtendimentoPecasItem> listaPecas;
                IList<ManutencaoAtendimentoServicosItem> listaServicos;

                listaPecas = ofiAtdmModulo.ObterManutencaoAtendimentoPecas(request.Empresa, request.Revenda, request.Contato, null, null,null, request.NroSolicitacao);
                listaServicos = ofiAtdmModulo.ObterManutencaoAtendimentoServicos(request.Empresa, request.Revenda, request.Contato, null, true, null, null, true, request.NroSolicitacao); 
                
                var regAtualizado = 0;
                // A null setting counts as 'N', so the mechanic is required only when the setting
                // is explicitly 'S'.
                if (request.Mecanico == null && listaServicos.Count > 0 &&
                    (new OfiParametroModulo().ObterParametrosConfiguracaoAutoshop(request.Empresa, request.Revenda, request.Usuario)
                    .AutoShopMecanicoRequerido ?? 'N') == 'S')
                {
                    throw new BeltaroException("É obrigatório informar o Mecânico para alterar os serviços vinculados. Verifique!");
                }

                if (listaPecas.Count > 0 && nroOs == null)
                {
                    regAtualizado += AtualizaPecasMecanicos(request, dbTransaction);
                }
                if (listaServicos.Count > 0)
                {
                    regAtualizado += AtualizaServicosMecanicos(request, dbTransaction);
                }

                // The commit comes before the open-OS check, so service changes made above stay
                // committed when that error follows.
                if (transLocal)
                    DbContext.CommitTransaction();

                // With an OS number present the part update was skipped above, and the caller gets
                // an error even though any service change went through.
                if (listaPecas.Count > 0 && nroOs != null)
                {
                    // Clearing the flag stops the catch block from rolling back a transaction that
                    // was already committed. The exception is still rewrapped as BeltaroException.
                    transLocal = false;
                    throw new BeltaroParametrosRequestInvalidos("Atendimento possui O.S. aberta. Não é possível alterar o mecânico da peça.");
                }
                // Unlike MsgRegAtualizado, the success text stays singular whatever the count.
                return regAtualizado > 0? "Registro atualizado com sucesso!" : "Nenhum registro foi atualizado!";
            }
            catch (Exception e)
            {
                if (transLocal)
                {
                    DbContext.RollbackTransaction();
                }

                throw new BeltaroException(e.Message);
            }
        }

        /// <summary>
        /// Reads the counter before opening the transaction, then writes it through
        /// AtualizaBrirazoSolicitacao. The new request number is the value that was read plus 1.
        /// For example, a stored 7 produces request 8.
        /// </summary>
        public int IncluiSolicitacaoOS(OfiSolicitacaoModel model)
        {
            string sql = @"
                              select BRIRAZO_SOLICITACAO Codigo
                                from OFI_ATENDIMENTO 
                               where EMPRESA = :Empresa
                                 and REVENDA = :Revenda
                                 and CONTATO = :Contato";

            // A null result, whether from no OFI_ATENDIMENTO row or from a null counter, stops the
            // call before any transaction opens.
            int? brirazoSolicitação = DbContext.ObterScalar<int?>(sql,
                                                                  new { model.Empresa, model.Revenda, model.Contato });

            if (brirazoSolicitação == null)
            {
                throw new BeltaroException("[Erro 2323] Contato não encontrado.");
            }

            // Both helpers are built on this module's DbContext, and their calls below are given
            // trans.
            var atendimentoModulo = new OfiAtendimentoModulo(DbContext);
            var tipoServicoModulo = new OfiTipoServicoModulo(DbContext);

            var trans = DbContext.BeginTrasaction();

            try
            {
                brirazoSolicitação = brirazoSolicitação + 1;

                atendimentoModulo.AtualizaBrirazoSolicitacao(model.Empresa, model.Revenda, model.Contato, trans);

                // A missing service type throws inside the try, so the counter update above is
                // rolled back with it.
                var tipo = tipoServicoModulo.GetOfiTipoServico(model.Empresa, model.Revenda, model.TipoServico, trans);

                if (tipo == null)
                {
                    throw new BeltaroException("TipoServico não encontrado.");
                }

                // The new request sets BrirazoPeca and ProximoServico to 1 and takes TipoServicoOs
                // as the first character of the type's TipoServicoOS text; an empty text throws
                // and rolls back.
                var solicitacao = new OfiSolicitacaoModel
                {
                    Empresa = model.Empresa,
                    Revenda = model.Revenda,
                    Contato = model.Contato,
                    NroSolicitacao = brirazoSolicitação.Value,
                    DesSolicitacao = model.DesSolicitacao,
                    Situacao = model.Situacao,
                    BrirazoPeca = 1,
                    ProximoServico = 1,
                    TipoServico = tipo.TipoServico,
                    TipoServicoOs = tipo.TipoServicoOS[0],
                    DtaInclusao = model.DtaInclusao,
                };

                CriaRegistroOfiSolicitacao(solicitacao, trans);

                DbContext.CommitTransaction(trans);

                return brirazoSolicitação.Value;

            }
            catch
            {
                // Unlike the link methods, this rethrows the original exception unchanged after
                // the rollback.
                DbContext.RollbackTransaction(trans);

                throw;
            }
        }
    }
}
