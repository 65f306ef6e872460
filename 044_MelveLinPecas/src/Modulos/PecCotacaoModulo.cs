/*
 * Reads and writes rows of the PEC_COTACAO table through the DbContext that BaseModulo supplies,
 * with each row keyed by empresa, revenda and cotacao number. Most methods take an optional
 * transaction and pass it to every statement they run, so a caller can group several of these
 * calls into one unit of work. Creating a record first reads the current highest cotacao for that
 * empresa and revenda, then inserts the next number. The update and delete methods report their
 * outcome as a message string based on the affected row count, and they turn database errors into
 * BeltaroException with code 412.
 */
using Dapper;
using MelveLin.DTO.Models.Pecas.Cotacao;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;

namespace MelveLin.Pecas.Modulos
{
    /// <summary>
    /// Data-access module for quotation headers: a mix of key lookups, targeted single-column
    /// updates, a guarded delete, a picker descriptor and a filtered search.
    /// </summary>
    public class PecCotacaoModulo : BaseModulo
    {
        public PecCotacaoModulo() : this(null)
        {
        }

        /// <summary>
        /// The context goes to BaseModulo, which exposes it as the DbContext that every statement
        /// in this class runs through.
        /// </summary>
        public PecCotacaoModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        /// <summary>
        /// Lists every cotacao of one empresa and revenda. When statusComlink is null, rows of all
        /// statuses come back; otherwise only rows with that status are returned.
        /// </summary>
        public List<PecCotacaoModel> ObterListaPecCotacao(int empresa, int revenda, CotacaoStatusComlink? statusComlink = null, System.Data.IDbTransaction transaction = null)
        {
            string whereStatusComlink = "";
            if (statusComlink != null)
            {
                // The enum is cast to char and written into the SQL as a quoted literal. The
                // filter therefore matches only when the enum's underlying value equals the
                // character stored in STATUS_COMLINK.
                whereStatusComlink += $@" and STATUS_COMLINK = '{(char)statusComlink.Value}' ";
            }

            // The column aliases match the PecCotacaoModel property names, which is how the mapper
            // fills each model.
            var sql = @"SELECT EMPRESA Empresa,
								REVENDA Revenda,
								COTACAO Cotacao,
								PRAZO_MAXIMO PrazoMaximo,
								DES_COTACAO DesCotacao,
								OBSERVACAO Observacao,
								NUMERO_COMLINK NumeroComlink,
								STATUS_COMLINK StatusComlink,
                                USUARIO Usuario
                           FROM PEC_COTACAO
                          WHERE EMPRESA = :empresa
                            AND REVENDA = :revenda 
                            " + whereStatusComlink;

            // Only empresa and revenda are bound as parameters; the status condition is already
            // part of the SQL text.
            return this.DbContext.ObterLista<PecCotacaoModel>(sql, new { empresa, revenda }, transaction);
        }

        /// <summary>
        /// Fetches one row by its full key. The Empresa, Revenda and Cotacao properties of
        /// identificadorRegistro bind to the named parameters of the same names.
        /// </summary>
        public PecCotacaoModel ObterRegistroPecCotacao(PecCotacaoBaseModel identificadorRegistro, System.Data.IDbTransaction transaction = null)
        {
            string sql = @" SELECT EMPRESA Empresa,
								REVENDA Revenda,
								COTACAO Cotacao,
								PRAZO_MAXIMO PrazoMaximo,
								DES_COTACAO DesCotacao,
								OBSERVACAO Observacao,
								NUMERO_COMLINK NumeroComlink,
								STATUS_COMLINK StatusComlink,
								USUARIO Usuario
                           FROM PEC_COTACAO
                          WHERE EMPRESA = :Empresa
							AND REVENDA = :Revenda
							AND COTACAO = :Cotacao";

            return this.DbContext.Obter<PecCotacaoModel>(sql, identificadorRegistro, transaction);
        }

        /// <summary>
        /// Public entry point that runs outside any transaction. CriaRegistroPecCotacao calls the
        /// private overload instead, so the read shares the insert's transaction.
        /// </summary>
        public int BuscaProximoNroCotacao(int Empresa, int Revenda)
        {
            return BuscaProximoNroCotacao(Empresa, Revenda, null);
        }

        /// <summary>
        /// Numbers restart for each empresa and revenda pair. When the pair has no rows, MAX
        /// returns NULL, nextId is null and the result is 1. When the highest existing cotacao is
        /// 41, the result is 42.
        /// </summary>
        private int BuscaProximoNroCotacao(int Empresa, int Revenda, System.Data.IDbTransaction transaction)
        {
            string sql = @"select max(COTACAO) cotacao 
                    from PEC_COTACAO
                   where EMPRESA = :Empresa
                     and REVENDA = :Revenda";

            // This read runs inside the transaction passed in, when there is one.
            int? nextId = DbContext.ExecuteScalar<int?>(sql, new { Empresa, Revenda }, transaction);
            return (nextId ?? 0) + 1;
        }

        /// <summary>
        /// DesCotacao and Observacao are upper-cased in place on the model that is passed in, so
        /// the caller sees the changed text afterwards. The Cotacao value on registro is never
        /// read; the number is always generated here.
        /// </summary>
        public MensagemInclusaoCotacao CriaRegistroPecCotacao(PecCotacaoModel registro, System.Data.IDbTransaction transaction = null)
        {
            MensagemInclusaoCotacao mensagem = new MensagemInclusaoCotacao();

            if (registro.DesCotacao != null)
            {
                registro.DesCotacao = registro.DesCotacao.ToUpper();
            }
            if (registro.Observacao != null)
            {
                registro.Observacao = registro.Observacao.ToUpper();
            }
            // The number comes from the same transaction that the insert uses, so the read and the
            // write happen in one unit when a transaction is supplied.
            int NumeroNovaCotacao = BuscaProximoNroCotacao(registro.Empresa, registro.Revenda, transaction);

            // The generated number is written directly into the SQL text. Every other value binds
            // from the registro property with the matching name.
            string sql = $@"INSERT INTO PEC_COTACAO (EMPRESA,
											 	 REVENDA,
												 COTACAO,
												 PRAZO_MAXIMO,
												 DES_COTACAO,
												 OBSERVACAO,
												 NUMERO_COMLINK,
												 STATUS_COMLINK,
								                 USUARIO)
                                        VALUES (:Empresa,
												:Revenda,
												{NumeroNovaCotacao},
												:PrazoMaximo,
												:DesCotacao,
												:Observacao,
												:NumeroComlink,
												:StatusComlink,
								                :Usuario)";

            // A positive count means the row was written, and the caller receives the generated
            // number as the new record's key.
            int qtdLinhasAfetas = this.DbContext.Execute(sql, registro, transaction);
            if (qtdLinhasAfetas > 0)
            {
                mensagem.Cotacao = NumeroNovaCotacao;
                mensagem.Mensagem = "Registro gravado com sucesso";
            }
            else
            {
                // Cotacao 0 tells the caller that nothing was inserted, because generated numbers
                // start at 1.
                mensagem.Cotacao = 0;
                mensagem.Mensagem = "Nenhum registro foi gravado";
            }

            return mensagem;
        }

        /// <summary>
        /// Overwrites every non-key column of the row located by identificadorRegistro. The key
        /// columns themselves are never changed by this statement.
        /// </summary>
        public string AlteraRegistroPecCotacao(PecCotacaoModel registro, PecCotacaoBaseModel identificadorRegistro, System.Data.IDbTransaction transaction = null)
        {
            string sql = $@" UPDATE PEC_COTACAO SET PRAZO_MAXIMO = :PrazoMaximo,
												DES_COTACAO = :DesCotacao,
												OBSERVACAO = :Observacao,
												NUMERO_COMLINK = :NumeroComlink,
												STATUS_COMLINK = :StatusComlink,
								                USUARIO =  :Usuario
									      WHERE EMPRESA = :OriginalEmpresa
										    AND REVENDA = :OriginalRevenda
											AND COTACAO = :OriginalCotacao";

            try
            {
                // PecCotacaoUpdateModel combines the new values with the old key, supplying the
                // Original* parameters used in the WHERE clause.
                int qtdLinhasAfetas = this.DbContext.Execute(sql, new PecCotacaoUpdateModel(registro, identificadorRegistro), transaction);

                if (qtdLinhasAfetas > 0)
                {
                    return "Registro atualizado com sucesso";
                }
                else
                {
                    return "Nenhum registro foi atualizado";
                }
            }
            catch (Exception e)
            {
                // The original exception is carried only as text appended to the message. The
                // constructor's third argument is null, so no inner exception object is attached.
                throw new BeltaroException("Erro ao atualizar registro na tabela 'PEC_COTACAO'.Verifique se a tabela está em uso, ou se há alguma FK vinculada." + e.ToString(), "", null, 412);
            }
        }

        /// <summary>
        /// Changes only PRAZO_MAXIMO of one row identified by its full key. It returns the "not
        /// updated" message when no row matches that key.
        /// </summary>
        public string AlteraPrazoMaximo(int empresa, int revenda, int cotacao, int prazoMaximo, System.Data.IDbTransaction transaction = null)
        {
            string sql = @" UPDATE PEC_COTACAO SET PRAZO_MAXIMO = :prazoMaximo
                          WHERE EMPRESA = :empresa
							AND REVENDA = :revenda
							AND COTACAO = :cotacao";

            try
            {
                var qtdLinhasAfetas = this.DbContext.Execute(sql, new { empresa, revenda, cotacao, prazoMaximo }, transaction);

                if (qtdLinhasAfetas > 0)
                {
                    return "Registro atualizado com sucesso";
                }
                else
                {
                    return "Nenhum registro foi atualizado";
                }
            }
            catch (Exception e)
            {
                throw new BeltaroException("Erro ao atualizar registro na tabela 'PEC_COTACAO'.Verifique se a tabela está em uso, ou se há alguma FK vinculada." + e.ToString(), "", null, 412);
            }
        }

        /// <summary>
        /// Changes only the USUARIO column of one row, identified the same way as in
        /// AlteraPrazoMaximo.
        /// </summary>
        public string AlteraUsuario(int empresa, int revenda, int cotacao, int usuario, System.Data.IDbTransaction transaction = null)
        {
            string sql = @" UPDATE PEC_COTACAO SET USUARIO = :usuario
                          WHERE EMPRESA = :empresa
							AND REVENDA = :revenda
							AND COTACAO = :cotacao";

            try
            {
                var qtdLinhasAfetas = this.DbContext.Execute(sql, new { empresa, revenda, cotacao, usuario }, transaction);

                if (qtdLinhasAfetas > 0)
                {
                    return "Registro atualizado com sucesso";
                }
                else
                {
                    return "Nenhum registro foi atualizado";
                }
            }
            catch (Exception e)
            {
                throw new BeltaroException("Erro ao atualizar registro na tabela 'PEC_COTACAO'.Verifique se a tabela está em uso, ou se há alguma FK vinculada." + e.ToString(), "", null, 412);
            }
        }

        /// <summary>
        /// Matches rows by NUMERO_COMLINK alone, without empresa or revenda. Every row carrying
        /// that number is updated, whichever company or branch it belongs to.
        /// </summary>
        public string AlteraStatusComlink(long numeroComlink, CotacaoStatusComlink statusComlink, System.Data.IDbTransaction transaction = null)
        {
            string sql = @" UPDATE PEC_COTACAO SET STATUS_COMLINK = :statusComlink WHERE NUMERO_COMLINK = :numeroComlink ";

            try
            {
                // The enum is cast to char so that the column receives a single status character
                // rather than a number.
                var qtdLinhasAfetas = this.DbContext.Execute(sql, new { numeroComlink, statusComlink = (char)statusComlink }, transaction);

                if (qtdLinhasAfetas > 0)
                {
                    return "Registro atualizado com sucesso";
                }
                else
                {
                    return "Nenhum registro foi atualizado";
                }
            }
            catch (Exception e)
            {
                throw new BeltaroException($"Erro ao atualizar status comlink na tabela 'PEC_COTACAO'." + e.ToString(), "", null, 412);
            }
        }

        /// <summary>
        /// The delete is refused while any item, service or supplier row still references the
        /// cotacao. All three counts run before the delete, and they use the same transaction as
        /// the delete.
        /// </summary>
        public string ExcluiRegistroPecCotacao(int Empresa, int Revenda, int Cotacao, System.Data.IDbTransaction transaction = null)
        {
            string sqlItem = "SELECT COUNT(*) FROM PEC_COTACAO_ITEM WHERE EMPRESA = :Empresa AND REVENDA = :Revenda AND COTACAO = :Cotacao";
            // PecCotacaoModel serves here only as a carrier for the Empresa, Revenda and Cotacao
            // parameters.
            var registroItem = this.DbContext.ObterScalar<long>(sqlItem, new PecCotacaoModel { Empresa = Empresa, Revenda = Revenda, Cotacao = Cotacao }, transaction);

            string sqlServico = "SELECT COUNT(*) FROM PEC_COTACAO_SERVICO WHERE EMPRESA = :Empresa AND REVENDA = :Revenda AND COTACAO = :Cotacao";
            var registroServico = this.DbContext.ObterScalar<long>(sqlServico, new PecCotacaoModel { Empresa = Empresa, Revenda = Revenda, Cotacao = Cotacao }, transaction);

            string sqlFornecedor = "SELECT COUNT(*) FROM PEC_COTACAO_FORNECEDOR WHERE EMPRESA = :Empresa AND REVENDA = :Revenda AND COTACAO = :Cotacao";
            var registroFornecedor = this.DbContext.ObterScalar<long>(sqlFornecedor, new PecCotacaoModel { Empresa = Empresa, Revenda = Revenda, Cotacao = Cotacao }, transaction);

            // Any nonzero count blocks the delete. For example, counts of 0 items, 0 services and
            // 2 suppliers still lead to the exception.
            if (registroItem != 0 || registroServico != 0 || registroFornecedor != 0)
            {
                throw new BeltaroException(String.Format("Exclusão não permitida, existe [{0}] itens peças ou [{1}] serviços ou [{2}] fornecedores cadastros para cotação: {3}.",
                    registroItem.ToString().ToInt(), registroServico.ToString().ToInt(), registroFornecedor.ToString().ToInt(), Cotacao.ToString().ToInt()), null, 412);
            }

            // The delete runs only after all three dependency checks have passed.
            string sql = @"DELETE FROM PEC_COTACAO WHERE EMPRESA = :Empresa AND REVENDA = :Revenda	AND COTACAO = :Cotacao";


            try
            {
                var qtdLinhasAfetas = this.DbContext.Execute(sql, new PecCotacaoModel { Empresa = Empresa, Revenda = Revenda, Cotacao = Cotacao }, transaction);
                if (qtdLinhasAfetas > 0)
                {
                    // The message begins with the number of deleted rows, taken from the affected
                    // count.
                    return qtdLinhasAfetas.ToString() + "registro(s) excluído(s) com sucesso.";
                }
                else
                {
                    return "Nenhum registro foi excluído.";
                }
            }
            catch (Exception e)
            {
                throw new BeltaroException("Erro ao excluir registro na tabela 'PEC_COTACAO'." + e.ToString(), null, 412);
            }
        }

        /// <summary>
        /// Looks up the cotacao number that was linked to a given Comlink number within one empresa
        /// and revenda.
        /// </summary>
        public int ObterCotacaoEnviadaParaComlink(int empresa, int revenda, long numeroComlink, System.Data.IDbTransaction transaction = null)
        {
            string sql = @"select COTACAO from PEC_COTACAO where EMPRESA = :empresa and REVENDA = :revenda and NUMERO_COMLINK = :numeroComlink ";

            return this.DbContext.ObterScalar<int>(sql, new { empresa, revenda, numeroComlink }, transaction);
        }

        /// <summary>
        /// Reports whether a linked cotacao has status 'C', which ConsultaPecCotacao labels
        /// 'Cancelada'.
        /// </summary>
        public bool CotacaoComlinkCancelada(int empresa, int revenda, long numeroComlink, System.Data.IDbTransaction transaction = null)
        {
            string sql = @"select COTACAO from PEC_COTACAO where EMPRESA = :empresa and REVENDA = :revenda and NUMERO_COMLINK = :numeroComlink and STATUS_COMLINK = 'C' ";

            var cotacao = this.DbContext.ObterScalar<int?>(sql, new { empresa, revenda, numeroComlink }, transaction);

            // No matching row gives null, which becomes 0 and then false. A match such as cotacao
            // 17 gives true.
            return (cotacao ?? 0) > 0;
        }

        /// <summary>
        /// Builds and runs a single-choice selection descriptor that lists the cotacao code and
        /// description for the filter's empresa and revenda. The selection already made is passed
        /// in through fSelecionados.
        /// </summary>
        public SelRegistro SelRegistroPecCotacao(SelRegistroPecCotacaoModel pFiltro)
        {
            SelRegistro selRegistro = new SelRegistro();
            selRegistro.fCampoChave = "Cód.";
            selRegistro.fCampoDescricao = "Descrição";
            selRegistro.fChaveTipoString = false;
            selRegistro.Colunas = new string[] { "Cód.", "Descrição" };
            selRegistro.fSeparadorCampo = ".";
            selRegistro.fSeparadorRegistro = ", ";
            // Empresa and Revenda are written into the command text as values, and the rows are
            // ordered by cotacao number.
            selRegistro.fCommandText = $@"SELECT COTACAO, 
											DES_COTACAO 
									FROM PEC_COTACAO 
								    WHERE EMPRESA = {pFiltro.Empresa} 
                                        AND REVENDA = {pFiltro.Revenda}
                                    ORDER BY COTACAO";
            selRegistro.fIndice = 0;
            selRegistro.fMultiplaEscolha = false;
            selRegistro.fSelecionados = pFiltro.Selecionados;
            SelRegistro selRegistroResult = selRegistro;
            // execute runs on the same object that the method returns, so the caller receives the
            // descriptor after it has run.
            selRegistroResult.execute();
            return selRegistroResult;
        }

        public List<ConsultaPecCotacaoResponse> ConsultaPecCotacao(ConsultaPecContacaoRequest request)
        {
            // This must run first. It turns a filter that has only a start value into a one-value
            // range, and the range conditions below need both bounds.
            ConsisteFiltroConsultaPecCotacao(request);

            // DISTINCT is needed because the optional join to PEC_COTACAO_FORNECEDOR can yield one
            // row per supplier for the same cotacao. The CASE maps the status characters S, E, N
            // and C to labels; any other value yields NULL.
            string sql = @"select
							 distinct PCO.COTACAO Cotacao
							 , PCO.EMPRESA Empresa
							 , PCO.REVENDA Revenda
							 , PCO.PRAZO_MAXIMO PrazoMaximo
							 , PCO.DES_COTACAO DesCotacao
							 , PCO.STATUS_COMLINK StatusComlink
							 , case
								 PCO.STATUS_COMLINK 
                                 when 'S' then 'Não enviada'
								 when 'E' then 'Aguardando cotação'
								 when 'N' then 'Finalizada'
								 when 'C' then 'Cancelada'
							  end DescricaoStatusComlink
							, PCO.NUMERO_COMLINK NumeroComlink ";

            sql += @" from
							PEC_COTACAO PCO ";
            // The supplier table is added only when a supplier or date filter is present. The join
            // condition below is guarded by the same test, which prevents a cross join.
            if (request.Fornecedor != null || request.DataCotacaoInicial != null)
            {
                sql += "  , PEC_COTACAO_FORNECEDOR PCF";
            }

            sql += $@"	where
							PCO.EMPRESA = {request.Empresa}
							and PCO.REVENDA = {request.Revenda} ";

            if (request.Fornecedor != null || request.DataCotacaoInicial != null)
            {
                sql += "and PCO.EMPRESA = PCF.EMPRESA and PCO.REVENDA = PCF.REVENDA  and PCO.COTACAO = PCF.COTACAO";
            }
            // IncluiComLink true keeps only cotacoes that have a positive Comlink number. Both
            // false and null leave the results unfiltered.
            if (request.IncluiComLink != null)
            {
                if ((bool)request.IncluiComLink)
                {
                    sql += " and PCO.NUMERO_COMLINK > 0 "; //Apenas Cotações Vinculadas ao Comlink
                }
            }

            // When only CotacaoFinal is given, this condition is skipped, because
            // ConsisteFiltroConsultaPecCotacao fills in only a missing final value.
            if (request.CotacaoInicial != null && request.CotacaoFinal != null)
            {
                sql += $" and PCO.COTACAO >= {request.CotacaoInicial} and PCO.COTACAO <= {request.CotacaoFinal} ";
            }

            // The range applies to the supplier's DTA_COTACAO, so a cotacao matches when any one
            // of its supplier rows falls within the dates.
            if (request.DataCotacaoInicial != null && request.DataCotacaoFinal != null)
            {
                // The adjusted dates are written back onto request, which is the parameter object
                // for :DataCotacaoInicial and :DataCotacaoFinal. They must be set before
                // ObterLista runs.
                request.DataCotacaoInicial = request.DataCotacaoInicial.Value.Date.PrimeiraHora();
                request.DataCotacaoFinal = request.DataCotacaoFinal.Value.Date.UltimaHora();
                sql += "  and PCF.DTA_COTACAO BETWEEN :DataCotacaoInicial AND :DataCotacaoFinal ";
            }

            if (request.Fornecedor != null)
            {
                sql += $" and PCF.FORNECEDOR = {request.Fornecedor} ";
            }
            sql += " order by PCO.EMPRESA, PCO.REVENDA, PCO.COTACAO";

            // The request object supplies the named date parameters. The other filters are already
            // embedded in the SQL text.
            var retorno = this.DbContext.ObterLista<ConsultaPecCotacaoResponse>(sql, request);
            // An empty result is reported as an exception with code 412 rather than as an empty
            // list.
            if (retorno.Count == 0)
            {
                throw new BeltaroException("Nenhum registro encontrado para as opções informadas.", "", null, 412);
            }

            return retorno;
        }

        /// <summary>
        /// Mutates the request in place. For example, CotacaoInicial 10 with a null CotacaoFinal
        /// becomes the range 10 to 10, and the date fields are filled the same way.
        /// </summary>
        private static void ConsisteFiltroConsultaPecCotacao(ConsultaPecContacaoRequest request)
        {
            if (request.CotacaoInicial != null)
            {
                request.CotacaoFinal = request.CotacaoFinal ?? request.CotacaoInicial; //se final nao for preenchido deixa igual inicial
            }

            if (request.DataCotacaoInicial != null)
            {
                request.DataCotacaoFinal = request.DataCotacaoFinal ?? request.DataCotacaoInicial; //se final nao for preenchido deixa igual inicial
            }
        }
    }
}
