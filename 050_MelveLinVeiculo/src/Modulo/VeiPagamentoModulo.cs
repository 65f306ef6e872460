/*
 * Stores, reads and updates the payment rows of a vehicle sales proposal in VEI_PAGAMENTO, keyed
 * by company, dealership, proposal, negotiation and payment number, and runs the financial
 * approval of those payments. Approval requests enter through AprovarRejeitarTodosPagamento,
 * AlteraAprovacaoPagamento or AlteraFinanciamento. Each one checks the user's credentials and
 * permission functions first, then writes the payment situation. AtualizaPagamentos or
 * AtualizaFinanciamento then reduce all payment situations of the negotiation to one status and
 * store it on the negotiation. AtualizaProposta moves the proposal's situation from that status,
 * sends internal messages to the seller and writes e-commerce status records. Plain reads and
 * writes go through the DbContext inherited from BaseModulo and can share a caller's transaction
 * where a parameter allows it.
 */
using Dapper;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Fabrica.Drabetix;
using MelveLin.DTO.Models.Financeiro.Compartilhado;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Geral.Cadastro.Usuarios;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.Drabetix.Modulo;
using MelveLin.Faturamento.Modulo;
using MelveLin.Financeiro.Compartilhado.Modulo;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Geral;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net;
using System.Text;

namespace MelveLin.Veiculo.Modulo
{
    /// <summary>
    /// Queries run through the inherited DbContext. Collaborating modules are mostly created on the
    /// spot with their parameterless constructors, except in ObterCondicaoFinanciamento, which
    /// hands its own DbContext to VeiParametroModulo.
    /// </summary>
    public class VeiPagamentoModulo : BaseModulo
    {
        /// <summary>
        /// Leaves context selection to BaseModulo's parameterless constructor; the approval methods
        /// create other modules this same way.
        /// </summary>
        public VeiPagamentoModulo() : base() { }

        /// <summary>
        /// Lets a caller supply the context, so this module's queries run against that context.
        /// </summary>
        public VeiPagamentoModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        /// <summary>
        /// Shared select over VEI_PAGAMENTO with no where clause; callers append one beginning with
        /// " where". Each alias must equal a property name of the target model because the mapper
        /// fills properties by name. A new column therefore needs both the select entry and a
        /// matching property.
        /// </summary>
        private const string SQL_FROM_VEI_PAGAMENTO = @" select VP.EMPRESA as Empresa,
                                                                VP.REVENDA as Revenda,
                                                                VP.PROPOSTA as Proposta,
                                                                VP.NEGOCIACAO as Negociacao,
                                                                VP.NUMERO_PAGAMENTO as NumeroPagamento,
                                                                VP.USU_FINANCEIRO as UsuFinanceiro,
                                                                VP.DTA_APR_FINANCEIRO as DtaAprFinanceiro,
                                                                VP.CONDICAO as Condicao,
                                                                VP.RECIBO as Recibo,
                                                                VP.IDENTIFICACAO as Identificacao,
                                                                VP.VAL_PAGAMENTO as ValPagamento,
                                                                VP.SITUACAO as Situacao,
                                                                VP.DTA_VENCIMENTO as DtaVencimento,
                                                                VP.DES_PAGAMENTO as DesPagamento,
                                                                VP.TITULO as Titulo,
                                                                VP.DUPLICATA as Duplicata,
                                                                VP.CLIENTE as Cliente,
                                                                VP.TIPO as Tipo,
                                                                VP.REVENDA_TITULO as RevendaTitulo,
                                                                VP.IDENTIFICACAO_FORD as IdentificacaoFord,
                                                                VP.NRO_PAC as NroPac,
                                                                VP.EMPRESA_AVALIACAO as EmpresaAvaliacao,
                                                                VP.AVALIACAO as Avaliacao,
                                                                VP.USADO_CP_EMPRESA as UsadoCpEmpresa,
                                                                VP.USADO_CP_REVENDA as UsadoCpRevenda,
                                                                VP.USADO_CP_TITULO as UsadoCpTitulo,
                                                                VP.USADO_CP_DUPLICATA as UsadoCpDuplicata,
                                                                VP.USADO_CP_CLIENTE as UsadoCpCliente,
                                                                VP.USADO_CP_TIPO as UsadoCpTipo,
                                                                VP.VAL_TAXA_ADICIONAL as ValTaxaAdicional,
                                                                VP.VAL_BASE_PISCOFINS_ST as ValBasePiscofinsSt,
                                                                VP.VAL_PIS_ST as ValPisSt,
                                                                VP.VAL_COFINS_ST as ValCofinsSt,
                                                                VP.VAL_BASE_CSLL as ValBaseCsll,
                                                                VP.VAL_CSLL as ValCsll,
                                                                VP.FI_INTEGRADO as FiIntegrado,
                                                                VP.VAL_CUSTO_TAXA_CARTAO as ValCustoTaxaCartao,
                                                                VP.MODALIDADE_SEQ as ModalidadeSeq,
                                                                VP.DTA_VINCULO_AVALIACAO as DtaVinculoAvaliacao	
                                                           from VEI_PAGAMENTO VP ";


        #region Comandos básicos INSERT / UPDATE / DELETE

        /// <summary>
        /// The insert text is generated from the model's properties by CNPUtils.MontaSQLInsert. It
        /// is executed with an empty parameter object, so the values must travel inside the
        /// generated text.
        /// </summary>
        public void PostVeiPagamento(object Model, IDbTransaction transaction = null)
        {
            try
            {
                string sqlInsert = CNPUtils.MontaSQLInsert(Model, "VEI_PAGAMENTO", false);

                // With a caller transaction the insert joins it through DbContext; without one it
                // goes through the Conexao singleton instead of this module's context.
                if (transaction != null)
                {
                    DbContext.Execute(sqlInsert, new { }, transaction, true);
                }
                else
                {
                    Conexao.GetInstance().ManipulasiData(sqlInsert);
                }
            }
            catch (Exception e)
            {
                // Any failure is rethrown as a plain Exception that carries only the table name
                // and the original message, not the original exception object.
                throw new Exception("Falha ao gravar " + "VEI_PAGAMENTO" + ". " + e.Message);
            }
        }

        /// <summary>
        /// Despite its name, this updates a VEI_PAGAMENTO row. The SET part comes from
        /// CNPUtils.MontaSQLUpdate, and the where clause appended below binds the full five-column
        /// key from the same Model. Model must therefore expose Empresa, Revenda, Proposta,
        /// Negociacao and NumeroPagamento.
        /// </summary>
        public void PutVeiAvaliacaoProposta(object Model, IDbTransaction transaction = null)
        {
            try
            {
                string sqlUpdate = CNPUtils.MontaSQLUpdate(Model, "VEI_PAGAMENTO", false);

                sqlUpdate += @" where EMPRESA = :Empresa
                                 and REVENDA = :Revenda
                                 and PROPOSTA = :Proposta
                                 and NEGOCIACAO = :Negociacao
                                 and NUMERO_PAGAMENTO = :NumeroPagamento";

                DbContext.Execute(sqlUpdate, Model, transaction);
            }
            catch (Exception e)
            {
                throw new Exception("Falha ao atualizar " + "VEI_PAGAMENTO" + ". " + e.Message);
            }
        }

        /// <summary>
        /// Sets RECIBO on the payments of a negotiation. Passing recibo as null writes a null
        /// receipt. There is no try/catch here, so database errors reach the caller unchanged.
        /// </summary>
        public void PutVeiPagamentoRecibo(int empresa, int revenda, int proposta, int negociacao
            , int? numeroPagamento = null, int? recibo = null, IDbTransaction transaction = null)
        {
            string sqlUpdate = $@"UPDATE
								        VEI_PAGAMENTO
							        SET
								        RECIBO = :Recibo
							        WHERE
								        EMPRESA = :Empresa
								        AND REVENDA = :Revenda
								        AND PROPOSTA = :Proposta
								        AND NEGOCIACAO = :Negociacao";

            // Without a payment number, every payment of the negotiation gets the same receipt.
            // For example, negotiation 1 with payments 1 to 3 and numeroPagamento null updates all
            // three; numeroPagamento 2 updates only the second.
            if (numeroPagamento != null)
            {
                sqlUpdate += " AND NUMERO_PAGAMENTO = :NumeroPagamento";
            }

            DbContext.Execute(sqlUpdate, new
            {
                Empresa = empresa,
                Revenda = revenda,
                Proposta = proposta,
                Negociacao = negociacao,
                NumeroPagamento = numeroPagamento,
                Recibo = recibo
            }, transaction);
        }

        /// <summary>
        /// Removes payments of one negotiation; when NumeroPagamento is null the key filter stops
        /// at the negotiation, so all of its payments are deleted. Failures are rewrapped the same
        /// way as in PostVeiPagamento.
        /// </summary>
        public void DeleteVeiPagamento(int Empresa, int Revenda, int Proposta, int Negociacao, int? NumeroPagamento = null, IDbTransaction transaction = null)
        {
            try
            {
                string sqlDelete = @"delete from VEI_PAGAMENTO 
                                      where EMPRESA = :Empresa
                                        and REVENDA = :Revenda
                                        and PROPOSTA = :Proposta
                                        and NEGOCIACAO = :Negociacao
                                        " +
                 (NumeroPagamento != null ? " and NUMERO_PAGAMENTO = :NumeroPagamento " : "");
                DbContext.Execute(sqlDelete, new
                {
                    Empresa = Empresa,
                    Revenda = Revenda,
                    Proposta = Proposta,
                    Negociacao = Negociacao,
                    NumeroPagamento = NumeroPagamento
                }, transaction);
            }
            catch (Exception e)
            {
                throw new Exception("Falha ao excluir " + "VEI_PAGAMENTO" + ". " + e.Message);
            }
        }
        #endregion

        /// <summary>
        /// Returns every payment of one negotiation in whatever order the database yields, since
        /// there is no order by. The anonymous members' names match the lower-case placeholders
        /// they bind to.
        /// </summary>
        public List<VeiPagamentoModel> ObterVeiPagamentos(int empresa, int revenda, int proposta, int negociacao, IDbTransaction transaction = null)
        {
            string sqlSelect = SQL_FROM_VEI_PAGAMENTO;
            sqlSelect += @" where VP.EMPRESA = :empresa
                              and VP.REVENDA = :revenda
                              and VP.PROPOSTA = :proposta
                              and VP.NEGOCIACAO = :negociacao";
            return DbContext.ObterLista<VeiPagamentoModel>(sqlSelect, new
            {
                empresa,
                revenda,
                proposta,
                negociacao
            }, transaction);
        }

        /// <summary>
        /// Adds the approving user's login, the condition description, TIPO_PAGTO and
        /// SOLICITA_APROVACAO to each payment. The left joins keep payments whose condition or user
        /// is missing, with those added fields null. This is the list the approval methods iterate.
        /// TipoPagto feeds BuscaFuncao and VerificaAdiantamentocomChequeDevolvido, and
        /// SolicitaAprovacao decides whether the per-type permission is checked.
        /// </summary>
        public List<PagamentoFinanceiraPropostaModel> ObterPagamentoFinanceiraProposta(int empresa, int revenda, int proposta, int negociacao)
        {
            string sqlSelect = @"  select VP.EMPRESA as Empresa,
                                                                VP.REVENDA as Revenda,
                                                                VP.PROPOSTA as Proposta,
                                                                VP.NEGOCIACAO as Negociacao,
                                                                VP.NUMERO_PAGAMENTO as NumeroPagamento,
                                                                VP.USU_FINANCEIRO as UsuFinanceiro,
                                                                VP.DTA_APR_FINANCEIRO as DtaAprFinanceiro,
                                                                VP.CONDICAO as Condicao,
                                                                VP.RECIBO as Recibo,
                                                                VP.IDENTIFICACAO as Identificacao,
                                                                VP.VAL_PAGAMENTO as ValPagamento,
                                                                VP.SITUACAO as Situacao,
                                                                VP.DTA_VENCIMENTO as DtaVencimento,
                                                                VP.DES_PAGAMENTO as DesPagamento,
                                                                VP.TITULO as Titulo,
                                                                VP.DUPLICATA as Duplicata,
                                                                VP.CLIENTE as Cliente,
                                                                VP.TIPO as Tipo,
                                                                VP.REVENDA_TITULO as RevendaTitulo,
                                                                VP.IDENTIFICACAO_FORD as IdentificacaoFord,
                                                                VP.NRO_PAC as NroPac,
                                                                VP.EMPRESA_AVALIACAO as EmpresaAvaliacao,
                                                                VP.AVALIACAO as Avaliacao,
                                                                VP.USADO_CP_EMPRESA as UsadoCpEmpresa,
                                                                VP.USADO_CP_REVENDA as UsadoCpRevenda,
                                                                VP.USADO_CP_TITULO as UsadoCpTitulo,
                                                                VP.USADO_CP_DUPLICATA as UsadoCpDuplicata,
                                                                VP.USADO_CP_CLIENTE as UsadoCpCliente,
                                                                VP.USADO_CP_TIPO as UsadoCpTipo,
                                                                VP.VAL_TAXA_ADICIONAL as ValTaxaAdicional,
                                                                VP.VAL_BASE_PISCOFINS_ST as ValBasePiscofinsSt,
                                                                VP.VAL_PIS_ST as ValPisSt,
                                                                VP.VAL_COFINS_ST as ValCofinsSt,
                                                                VP.VAL_BASE_CSLL as ValBaseCsll,
                                                                VP.VAL_CSLL as ValCsll,
                                                                VP.FI_INTEGRADO as FiIntegrado,
                                                                VP.VAL_CUSTO_TAXA_CARTAO as ValCustoTaxaCartao,
                                                                VP.MODALIDADE_SEQ as ModalidadeSeq,
                                                                VP.DTA_VINCULO_AVALIACAO as DtaVinculoAvaliacao,

																GU.LOGIN LoginUsuFinanceiro,
																FCP.DES_CONDICAO DesCondicao,
																FCP.TIPO_PAGTO TipoPagto,
																FCP.SOLICITA_APROVACAO SolicitaAprovacao

                                                           from VEI_PAGAMENTO VP  
															   left JOIN FAT_CONDICAO_PAGAMENTO FCP ON 
															   (FCP.EMPRESA = VP.EMPRESA AND FCP.CONDICAO = VP.CONDICAO)
															   left JOIN GER_USUARIO GU ON 
															   (GU.USUARIO = VP.USU_FINANCEIRO)
                                where VP.EMPRESA = :empresa
                              and VP.REVENDA = :revenda
                              and VP.PROPOSTA = :proposta
                              and VP.NEGOCIACAO = :negociacao";
            return DbContext.ObterLista<PagamentoFinanceiraPropostaModel>(sqlSelect, new 
            { 
                empresa = empresa,
                revenda = revenda,
                proposta = proposta,
                negociacao = negociacao
            });
        }


        /// <summary>
        /// The inner join drops any payment whose condition has no FAT_CONDICAO_PAGAMENTO row for
        /// the same company. The four integer keys are written into the text instead of bound as
        /// parameters.
        /// </summary>
        public List<VeiPagamentoFAAModel> ObterFAAVeiPagamentos(int Empresa, int Revenda, int Proposta, int Negociacao, string Chassi = null, bool ConsultaSaldoRestante = true)
        {
            var negociacaoModulo = new VeiNegociacaoModulo();
            string sql = $@" select VP.EMPRESA as Empresa,
                                                                VP.REVENDA as Revenda,
                                                                VP.PROPOSTA as Proposta,
                                                                VP.NEGOCIACAO as Negociacao,
                                                                VP.NUMERO_PAGAMENTO as NumeroPagamento,
                                                                VP.USU_FINANCEIRO as UsuFinanceiro,
                                                                VP.DTA_APR_FINANCEIRO as DtaAprFinanceiro,
                                                                VP.CONDICAO as Condicao,
                                                                VP.RECIBO as Recibo,
                                                                VP.IDENTIFICACAO as Identificacao,
                                                                VP.VAL_PAGAMENTO as ValPagamento,
                                                                VP.SITUACAO as Situacao,
                                                                VP.DTA_VENCIMENTO as DtaVencimento,
                                                                VP.DES_PAGAMENTO as DesPagamento,
                                                                VP.TITULO as Titulo,
                                                                VP.DUPLICATA as Duplicata,
                                                                VP.CLIENTE as Cliente,
                                                                VP.TIPO as Tipo,
                                                                VP.REVENDA_TITULO as RevendaTitulo,
                                                                VP.IDENTIFICACAO_FORD as IdentificacaoFord,
                                                                VP.NRO_PAC as NroPac,
                                                                VP.EMPRESA_AVALIACAO as EmpresaAvaliacao,
                                                                VP.AVALIACAO as Avaliacao,
                                                                VP.USADO_CP_EMPRESA as UsadoCpEmpresa,
                                                                VP.USADO_CP_REVENDA as UsadoCpRevenda,
                                                                VP.USADO_CP_TITULO as UsadoCpTitulo,
                                                                VP.USADO_CP_DUPLICATA as UsadoCpDuplicata,
                                                                VP.USADO_CP_CLIENTE as UsadoCpCliente,
                                                                VP.USADO_CP_TIPO as UsadoCpTipo,
                                                                VP.VAL_TAXA_ADICIONAL as ValTaxaAdicional,
                                                                VP.VAL_BASE_PISCOFINS_ST as ValBasePiscofinsSt,
                                                                VP.VAL_PIS_ST as ValPisSt,
                                                                VP.VAL_COFINS_ST as ValCofinsSt,
                                                                VP.VAL_BASE_CSLL as ValBaseCsll,
                                                                VP.VAL_CSLL as ValCsll,
                                                                VP.FI_INTEGRADO as FiIntegrado,
                                                                VP.VAL_CUSTO_TAXA_CARTAO as ValCustoTaxaCartao,
                                                                VP.MODALIDADE_SEQ as ModalidadeSeq,
                                                                VP.DTA_VINCULO_AVALIACAO as DtaVinculoAvaliacao,
                                                                FCP.TIPO_PAGTO as TipoPagto,
                                                                FCP.DES_CONDICAO as DesCondicao
                                                           from VEI_PAGAMENTO VP 
                            inner join FAT_CONDICAO_PAGAMENTO FCP ON (FCP.EMPRESA = VP.EMPRESA and FCP.CONDICAO = VP.CONDICAO)
                            where VP.EMPRESA = {Empresa}
                              and VP.REVENDA = {Revenda}
                              and VP.PROPOSTA = {Proposta}
                              and VP.NEGOCIACAO = {Negociacao}";

            var lstPagFaa = DbContext.ObterLista<VeiPagamentoFAAModel>(sql);

            // The remaining balance is a property of the whole negotiation. It is read once and
            // copied onto every payment row, so with a balance of 1500 and three payments all
            // three carry 1500.
            if (ConsultaSaldoRestante)
            {
                var SaldoRestante = negociacaoModulo.GetNegociacaoFAA(Empresa, Revenda, Proposta, Chassi, Negociacao)?.FirstOrDefault()?.SaldoRestante;
                lstPagFaa.ForEach(x => x.SaldoRestante = SaldoRestante ?? 0);
            }
            return lstPagFaa;
        }

        /// <summary>
        /// Short per-payment summary, with number, condition description, due date, value,
        /// identification and situation. The left join keeps payments whose condition is missing,
        /// leaving Descricao null.
        /// </summary>
        public List<FormaPagAprGerencialModel> ObterFormaPagamento(int empresa, int revenda, int proposta, int negociacao)
        {
            string sqlSelect = $@"select VP.NUMERO_PAGAMENTO AS NrPag,  
                            FC.DES_CONDICAO as Descricao, 
                            VP.DTA_VENCIMENTO as Vencimento, 
                            VP.VAL_PAGAMENTO as Valor,
                            VP.IDENTIFICACAO as Identificacao,
                            VP.SITUACAO as Situacao
                            from VEI_PAGAMENTO VP 
                            left join FAT_CONDICAO_PAGAMENTO FC on(FC.EMPRESA = VP.EMPRESA and VP.CONDICAO = FC.CONDICAO)
                            where VP.EMPRESA = {empresa}
                            and VP.REVENDA = {revenda}
                            and VP.PROPOSTA = {proposta}
                            and VP.NEGOCIACAO = {negociacao}";

            return DbContext.ObterLista<FormaPagAprGerencialModel>(sqlSelect, true);
        }

        /// <summary>
        /// Deletes every payment of the negotiation that has both this condition and this modality
        /// sequence. The anonymous object takes its member names from the method parameters, so
        /// they bind to placeholders of the same spelling, including :proposa. Renaming a parameter
        /// breaks that binding.
        /// </summary>
        public void DeletaCondicaoPagModalidade(int empresa, int revenda, int proposa, int negociacao, int condicao, long modalidadeSeq)
        {

            string sqlDelete = @"DELETE FROM VEI_PAGAMENTO WHERE EMPRESA = :empresa AND REVENDA = :revenda AND PROPOSTA = :proposa AND NEGOCIACAO = :negociacao AND CONDICAO = :condicao AND MODALIDADE_SEQ = :modalidadeSeq";

            DbContext.Execute(sqlDelete, new { empresa, revenda, proposa, negociacao, condicao, modalidadeSeq });

        }

        /// <summary>
        /// Builds and runs a SelRegistro single-choice picker of payment conditions for the
        /// company. The picker has an integer key, "Código" and "Descrição" columns, and the
        /// caller's current selection preselected. The used or new flag decides which
        /// transaction-type parameter restricts the list through FAT_REFCRUZADA_PAGTO.
        /// </summary>
        public SelRegistro SelRegistroVeiculoCondicaoPagamento(SelRegistroVeiculoCondicaoPagamentoModel pFiltro)
        {

            // The vehicle parameters are read before the query is built because their transaction
            // types decide the filter. The code assumes a parameter row exists for the company and
            // dealership.
            var lParametro = new VeiParametroModulo().ObterVeiParametro(pFiltro.Empresa, pFiltro.Revenda);

            SelRegistro lSelRegistroCondicaoPagamento = new SelRegistro();
            lSelRegistroCondicaoPagamento.fChaveTipoString = false;
            lSelRegistroCondicaoPagamento.fCampoChave = "Código";
            lSelRegistroCondicaoPagamento.fSeparadorCampo = ".";
            lSelRegistroCondicaoPagamento.fSeparadorRegistro = ", ";
            lSelRegistroCondicaoPagamento.fCampoDescricao = "Descrição";
            lSelRegistroCondicaoPagamento.fMultiplaEscolha = false;

            string sql = $"select C.CONDICAO, C.DES_CONDICAO from FAT_CONDICAO_PAGAMENTO C where C.EMPRESA = {pFiltro.Empresa}";
            // The cross-reference lookup uses the dealership returned by RevendaIntegracaoContabil
            // when there is one, and the filter's own dealership otherwise. For example, if
            // dealership 2 maps to 1, R.REVENDA is compared with 1.
            var lRevenda = new GerRevendaModulo().RevendaIntegracaoContabil(pFiltro.Empresa, pFiltro.Revenda) ?? pFiltro.Revenda;

            // 'U' uses the used-vehicle transaction type, and any other value uses the sale
            // transaction type. If the chosen parameter is empty no exists clause is added, so
            // every condition of the company is listed. A 'U' filter with an empty used type does
            // not fall back to the sale type, because the else-if belongs to the outer if.
            if (pFiltro.NovoUsado == 'U')
            {
                if (!string.IsNullOrEmpty(lParametro.TipoTransacaoVendaUsado))
                {
                    // The parameter value is placed between single quotes inside IN (...) as it
                    // stands.
                    sql += $@" and exists
                         (select R.CONDICAO
                            from FAT_REFCRUZADA_PAGTO R
                           where R.EMPRESA        = C.EMPRESA
                             and R.CONDICAO       = C.CONDICAO
                             and R.REVENDA        = {lRevenda}
                             and R.TIPO_TRANSACAO IN ('{lParametro.TipoTransacaoVendaUsado}')) ";
                }
            }
            else if (!string.IsNullOrEmpty(lParametro.TipoTransacaoVenda))
            {

                sql += $@" and exists
                         (select R.CONDICAO
                            from FAT_REFCRUZADA_PAGTO R
                           where R.EMPRESA        = C.EMPRESA
                             and R.CONDICAO       = C.CONDICAO
                             and R.REVENDA        = {lRevenda}
                             and R.TIPO_TRANSACAO IN ('{lParametro.TipoTransacaoVenda}')) ";
            }

            // The command text, columns, index and preselection are all assigned before execute(),
            // which runs the query with this configuration.
            lSelRegistroCondicaoPagamento.fCommandText = sql;

            lSelRegistroCondicaoPagamento.Colunas = new string[2] { "Código", "Descrição" };
            lSelRegistroCondicaoPagamento.fIndice = 0;
            lSelRegistroCondicaoPagamento.fSelecionados = pFiltro.Selecionados;
            lSelRegistroCondicaoPagamento.execute();

            return lSelRegistroCondicaoPagamento;
        }

        /// <summary>
        /// Maps a payment-type letter to the permission-function number checked by
        /// FuncoesGerais.PermissaoFuncao when a condition requires approval. The twelve letters get
        /// consecutive numbers from 505 to 516; for example 'P' gives 507. A null or unlisted
        /// letter falls back to 6, the same number required for approving normal-sale proposals.
        /// </summary>
        public int BuscaFuncao(char? tipo)
        {
            switch (tipo)
            {
                case 'D':
                    return 505;
                case 'C':
                    return 506;
                case 'P':
                    return 507;
                case 'T':
                    return 508;
                case 'F':
                    return 509;
                case 'V':
                    return 510;
                case 'A':
                    return 511;
                case 'N':
                    return 512;
                case 'O':
                    return 513;
                case 'H':
                    return 514;
                case 'R':
                    return 515;
                case 'B':
                    return 516;
                default:
                    return 6;
            }
        }

        /// <summary>
        /// Blocks approval of an advance-type payment whose linked cheque title has status "DE".
        /// The result is returned as built unless that case is found; then Result is true and
        /// Mensagem names the cheque. Callers decide whether to collect the message or throw it.
        /// </summary>
        public VerificaAdiantamentocomChequeDevolvidoResult VerificaAdiantamentocomChequeDevolvido(PagamentoFinanceiraPropostaModel model, AprovarRejeitarTodosPagamentoRequest request, bool aprovaReprovaTodas = false)
        {
            var result = new VerificaAdiantamentocomChequeDevolvidoResult();

            var finTituloModulo = new FinTituloModulo();

            var veiProposta = new VeiPropostaModulo().GetVeiProposta(request.Empresa, request.Revenda, request.Proposta);

            // The check runs only for conditions of payment type 'A'. It runs when the payment's
            // situation is 'A' or when the caller forces it; both approval paths in this module
            // force it.
            if (model.TipoPagto == 'A' && (model.Situacao == 'A' || aprovaReprovaTodas))
            {
                // A payment without a title is looked up with title 0.
                var Titulo = model.Titulo ?? 0;

                // The client comes from the request, not from the payment row. A null operation or
                // a null title status leaves the result unflagged.
                var OPeracao = finTituloModulo.GetOperacaoTituloPagamento(request.Empresa, request.Revenda, request.Cliente, Titulo);


                if (OPeracao != null)
                {
                    var TituloPagamento = finTituloModulo.RetornaStatusTituloPagamento(request.Empresa, request.Revenda, OPeracao.Value);

                    if (TituloPagamento != null)
                        if (TituloPagamento.Status == "DE")
                        {
                            result.Mensagem = string.Format("Cheque de nº [{0}] do Adiantamento esta devolvivo, voce não conseguirá aprovar.", TituloPagamento.Titulo);
                            result.Result = true;
                        }
                }
            }

            return result;
        }

        /// <summary>
        /// Approves (aprovar true) or rejects every payment of a negotiation for one authenticated
        /// user. Failures of individual payments are gathered instead of stopping the loop, so
        /// permitted payments are still written. The gathered messages are raised at the end.
        /// </summary>
        public void AprovarRejeitarTodosPagamento(AprovarRejeitarTodosPagamentoRequest request, bool aprovar)
        {
            var login = new Login();
            // The password is checked with the credentials exactly as received. DescriptarLogin
            // then yields the login used to find the user id, and a missing user stops everything
            // before any write.
            if (login.ValidaSenhaUsuario(request.LoginUsuario, request.SenhaUsuario))
            {
                var encodedLogin = login.DescriptarLogin(new EfetuarLogin { login = request.LoginUsuario, senha = request.SenhaUsuario });
                var usuario = new GerUsuarioModulo().RetornaUsuarioLogin(encodedLogin.login);
                if (usuario == null)
                {
                    throw new BeltaroException($"Usuário não encontrado. [{encodedLogin.login}].", null, (int)HttpStatusCode.PreconditionFailed);
                }
                var usuarioId = usuario.Value;

                var pagamentos = ObterPagamentoFinanceiraProposta(request.Empresa, request.Revenda, request.Proposta, request.Negociacao);
                var veiPropostaModel = new VeiPropostaModulo().GetVeiProposta(request.Empresa, request.Revenda, request.Proposta);
                var funcoesGerais = new FuncoesGerais();
                var usuariosModulo = new UsuariosModulo();
                // Sale type 'N' requires function 6, and 'D' or 'F' require 629. Any other sale
                // type passes with no sale-type permission check.
                if (veiPropostaModel.TipoVenda == 'N' && !funcoesGerais.PermissaoFuncao(usuarioId, 6))
                {
                    throw new BeltaroException($"Usuário não possui permissão para Aprovação Financeira de Proposta do Tipo de Venda Normal. (Função: 6)", null, (int)HttpStatusCode.PreconditionFailed);
                }
                else if ((veiPropostaModel.TipoVenda == 'D' || veiPropostaModel.TipoVenda == 'F') && !funcoesGerais.PermissaoFuncao(usuarioId, 629))
                {
                    throw new BeltaroException($"Usuário não possui permissão para Aprovação Financeira de Proposta do Tipo de Venda Direta. (Função: 629)", null, (int)HttpStatusCode.PreconditionFailed);
                }

                var exceptionList = new ExceptionList();

                foreach (var pagamento in pagamentos)
                {
                    // Conditions that ask for approval also need the function chosen by
                    // BuscaFuncao for their payment type. Without it the payment is skipped and
                    // left unchanged, and only a message is recorded.
                    if (pagamento.SolicitaAprovacao == 'S')
                    {
                        var funcao = BuscaFuncao(pagamento.TipoPagto);
                        if (!funcoesGerais.PermissaoFuncao(usuarioId, funcao))
                        {
                            exceptionList.AddMessage($"Usuário não possui permissão para esta função.\r\nFunção [{funcao} - {funcoesGerais.BuscaDescricaoFuncao(funcao)}].");
                            continue;
                        }
                    }

                    // The returned-cheque check runs only when approving. It is forced, so it
                    // applies to every advance-type payment whatever its current situation.
                    if (aprovar)
                    {
                        var Result = VerificaAdiantamentocomChequeDevolvido(pagamento, request, true);

                        if (Result.Result)
                        {
                            exceptionList.AddMessage(Result.Mensagem);

                            continue;
                        }
                    }

                    // Writes the new situation, the approving user id and today's date without
                    // time.
                    string sqlUpdate = @"UPDATE VEI_PAGAMENTO SET
                                   SITUACAO = :Situacao,
                                   USU_FINANCEIRO = :Usuario,
                                   DTA_APR_FINANCEIRO = :Data
                            WHERE 
                                EMPRESA = :Empresa AND 
                                REVENDA = :Revenda AND 
                                PROPOSTA = :Proposta AND 
                                NEGOCIACAO = :Negociacao AND 
                                NUMERO_PAGAMENTO = :NumeroPagamento ";

                    // The in-memory row is updated too because AtualizaPagamentos receives it and
                    // rewrites the same row from these values.
                    pagamento.Situacao = aprovar ? 'A' : 'R';
                    pagamento.UsuFinanceiro = usuarioId;
                    DbContext.Execute(sqlUpdate, new
                    {
                        pagamento.Situacao
                        , pagamento.Empresa
                        , pagamento.Revenda
                        , pagamento.Proposta
                        , pagamento.Negociacao
                        , pagamento.NumeroPagamento
                        , Usuario = usuarioId
                        , Data = DateTime.Now.Date
                        , usuFinanceiro = usuariosModulo.BuscarLoginUsuario(usuarioId).Login
                    });

                    // Each processed payment triggers a full recalculation of the negotiation and
                    // proposal status, so the proposal may change and send messages once per
                    // payment.
                    AtualizaPagamentos(pagamento.Empresa, pagamento.Revenda, pagamento.Proposta, pagamento.Negociacao, usuarioId, request.Veiculo, pagamento);
                }
                // A final recalculation with no model rewrites no payment. It makes the
                // negotiation and proposal reflect all rows, even when the loop processed nothing.
                AtualizaPagamentos(request.Empresa, request.Revenda, request.Proposta, request.Negociacao, usuarioId, request.Veiculo, null);
                // The collected messages are raised only after all writes; payments and statuses
                // already stored are not undone here.
                exceptionList.RaiseBeltaroException(HttpStatusCode.PreconditionFailed);
            }
            else
            {
                throw new BeltaroException($"Usuário ou senha inválida.", null, (int)HttpStatusCode.PreconditionFailed);
            }
        }


        /// <summary>
        /// Atualiza os pagamentos e os dados contidos em Vei_negociacao e Vei_proposta
        /// </summary>
        public void AtualizaPagamentos(int empresa, int revenda, int proposta, int negociacao, int usuario, string veiculo, PagamentoFinanceiraPropostaModel model)
        {
            // status starts as 'A' and becomes the negotiation's aggregate. Each payment situation
            // other than 'A' overwrites it until an 'R' is recorded, after which it stays 'R'. For
            // example, A,N,P gives P; N,R,N gives R; and an empty list leaves A.
            char? status = 'A';


            var pagamentos = ObterPagamentoFinanceiraProposta(empresa, revenda, proposta, negociacao);
            var timeNow = DateTime.Now;
            var lData = timeNow.Date;

            foreach (var pag in pagamentos)
            {
                // Only the payment matching the model's number is rewritten. Its situation is
                // copied first so the aggregate below sees the new value. User and date are kept
                // for 'A' or 'R' and cleared for any other situation.
                if (model != null && pag.NumeroPagamento == model.NumeroPagamento)
                {
                    pag.Situacao = model.Situacao;
                    if (model.Situacao == 'A' || model.Situacao == 'R')
                    {
                        pag.UsuFinanceiro = model.UsuFinanceiro;
                        // The stored approval date is always today's date without time, not a date
                        // carried by the model.
                        pag.DtaAprFinanceiro = lData;
                    }
                    else
                    {
                        pag.UsuFinanceiro = null;
                        pag.DtaAprFinanceiro = null;
                    }

                    string sqlUpdate = @"UPDATE VEI_PAGAMENTO SET
                                   USU_FINANCEIRO = :UsuFinanceiro,
                                   DTA_APR_FINANCEIRO = :DtaAprFinanceiro,
                                   SITUACAO = :Situacao
                            WHERE 
                                EMPRESA = :Empresa AND 
                                REVENDA = :Revenda AND 
                                PROPOSTA = :Proposta AND 
                                NEGOCIACAO = :Negociacao AND 
                                NUMERO_PAGAMENTO = :NumeroPagamento ";

                    DbContext.Execute(sqlUpdate, new
                    {
                        pag.Empresa
                        ,
                        pag.Revenda
                        ,
                        pag.Proposta
                        ,
                        pag.Negociacao
                        ,
                        pag.NumeroPagamento
                        ,
                        pag.Situacao
                        ,
                        pag.UsuFinanceiro
                        ,
                        pag.DtaAprFinanceiro
                    });
                }

                if (pag.Situacao != 'A' && status != 'R')
                {
                    status = pag.Situacao;
                }
            }

            VeiNegociacaoModulo veiNegociacaoModulo = new VeiNegociacaoModulo();
            var veiNegociacao = veiNegociacaoModulo.GetVeiNegociacao(empresa, revenda, proposta, negociacao, false);

            // When the negotiation has a financed value above zero, its financing approval joins
            // the aggregate under the same rule. For example, all payments 'A' with financing 'N'
            // gives 'N'. A null financed value counts as 0 and is ignored.
            if (veiNegociacao.ValFinanciado.GetValueOrDefault(0) > 0)
            {

                if (veiNegociacao.AprFinanciamento != 'A' && status != 'R')
                {
                    status = veiNegociacao.AprFinanciamento;
                }
            }

            // The aggregate and today's date are stored on the negotiation whatever the status is,
            // and then the proposal is moved from the same status.
            veiNegociacao.AprFinanceira = status;
            veiNegociacao.DtaAprFinanceira = lData;

            veiNegociacaoModulo.PutVeiNegociacao(veiNegociacao);
            AtualizaProposta(empresa, revenda, proposta, negociacao, usuario, veiculo, status);

        }

        /// <summary>
        /// A missing date defaults to now. The message is sent through the internal mail first and
        /// then recorded against the proposal, with MensData as the message date and MensRevenda as
        /// its dealership.
        /// </summary>
        public void GravaMensagem(GravaMensagemRequest model)
        {
            if (model.MensData == null) model.MensData = DateTime.Now;



            GerMensagemCorreioInterno.GravaMensagem(model.MensUsuarioOrigem, model.MensUsuarioDestino, model.MensAssunto, model.MensMensagem);

            VeiMensagemPropostaModel veiMensagemPropostaModel = new VeiMensagemPropostaModel
            {
                Empresa = model.Empresa,
                Revenda = model.MensRevenda,
                Proposta = model.MensProposta,
                DtaMensagem = model.MensData.Value,
                UsuarioOrigem = model.MensUsuarioOrigem,
                UsuarioDestino = model.MensUsuarioDestino
            };

            new VeiMensagemPropostaModulo().PostVeiMensagemProposta(veiMensagemPropostaModel);
        }

        /// <summary>
        /// Moves the proposal's situation from the aggregate status situacao, notifies the seller's
        /// user, saves the proposal and, for one dealership brand, writes e-commerce records.
        /// statusPageModifier holds the situation read before any change because the branches below
        /// overwrite pVeiProposta.Situacao.
        /// </summary>
        public void AtualizaProposta(int empresa, int revenda, int proposta, int negociacao, int usuarioFinanceiro, string veiculo, char? situacao)
        {
            VeiPropostaModulo veiPropostaModulo = new VeiPropostaModulo();
            var pVeiProposta = veiPropostaModulo.GetVeiProposta(empresa, revenda, proposta);
            var parametros = new VeiParametroModulo().ObterVeiParametro(empresa, revenda);
            char statusPageModifier = pVeiProposta.Situacao;
            var modifier = pVeiProposta;

            var modVeiNegociacao = new VeiNegociacaoModulo().GetVeiNegociacao(empresa, revenda, proposta, negociacao, false);

            // Approval moves a proposal in '2' to '5' and copies the negotiation's approval date.
            // The seller's user gets a credit-approved message; the destination is 0 when the
            // seller has no linked user.
            if (situacao == 'A' && pVeiProposta.Situacao == '2')
            {
                pVeiProposta.Situacao = '5';
                pVeiProposta.DtaAprovacaoFinanceiro = modVeiNegociacao.DtaAprFinanceira;

                GravaMensagemRequest gravaMensagemRequest = new GravaMensagemRequest();
                gravaMensagemRequest.Empresa = empresa;
                gravaMensagemRequest.MensProposta = proposta;
                gravaMensagemRequest.MensUsuarioOrigem = usuarioFinanceiro;
                gravaMensagemRequest.MensUsuarioDestino = new FatVendedorModulo().BuscaUsuarioPorVendedor(empresa, revenda, pVeiProposta.Vendedor) ?? 0;
                gravaMensagemRequest.MensAssunto = $"Cred. Fin. Aprovado - Proposta [{gravaMensagemRequest.MensProposta}]";
                gravaMensagemRequest.MensMensagem = gravaMensagemRequest.MensAssunto;
                gravaMensagemRequest.MensRevenda = revenda;

                GravaMensagem(gravaMensagemRequest);
            }
            // Rejection 'R' or 'N' notifies the seller when the proposal was in '5' or '8'. It
            // then returns the proposal to '2' unless it is in '7' or '9', and clears the approval
            // date.
            if (situacao == 'R' || situacao == 'N')
            {
                if (pVeiProposta.Situacao == '5' || pVeiProposta.Situacao == '8')
                {
                    GravaMensagemRequest gravaMensagemRequest = new GravaMensagemRequest();
                    gravaMensagemRequest.Empresa = empresa;
                    gravaMensagemRequest.MensProposta = proposta;
                    gravaMensagemRequest.MensUsuarioOrigem = usuarioFinanceiro;
                    gravaMensagemRequest.MensUsuarioDestino = new FatVendedorModulo().BuscaUsuarioPorVendedor(empresa, revenda, pVeiProposta.Vendedor) ?? 0;
                    gravaMensagemRequest.MensAssunto = $"Proposta [{gravaMensagemRequest.MensProposta}] Reaberta Pelo Financeiro";
                    gravaMensagemRequest.MensMensagem = gravaMensagemRequest.MensAssunto;
                    gravaMensagemRequest.MensRevenda = revenda;

                    GravaMensagem(gravaMensagemRequest);
                }



                if (pVeiProposta.Situacao != '7' && pVeiProposta.Situacao != '9')
                {

                    pVeiProposta.Situacao = '2';
                }

                pVeiProposta.DtaAprovacaoFinanceiro = null;
            }
            // For 'N', a proposal that started in '7' stays in '7' with no date. One that started
            // in '9' stays in '9' and gets the negotiation's date back, undoing the null set just
            // above. For example, 'N' on '9' sends no message, keeps '9' and ends with the
            // negotiation date.
            if (situacao == 'N' && statusPageModifier == '7')
            {
                pVeiProposta.Situacao = '7';
                pVeiProposta.DtaAprovacaoFinanceiro = null;
            }
            else if (situacao == 'N' && statusPageModifier == '9')
            {
                pVeiProposta.Situacao = '9';
                pVeiProposta.DtaAprovacaoFinanceiro = modVeiNegociacao.DtaAprFinanceira;
            }

            veiPropostaModulo.PutVeiProposta(modifier, pVeiProposta, usuarioFinanceiro);

            // This block runs for every situation, including rejection. It applies only when the
            // dealership's brand equals the code tested here and UtilizaEcommerce returns 'S', and
            // it always inserts an AprovadoCredito record for the vehicle.
            var revenModel = new GerRevendaModulo(empresa, revenda);
            if (revenModel.Marca == "NISS")
            {
                char? drabetix = new NisParametroModulo().UtilizaEcommerce(empresa, revenda);
                if (drabetix == 'S')
                {
                    new VeiVeiculoModulo().InserirRegistroECommerce(empresa, revenda, veiculo, TipoRegistroECommerce.AprovadoCredito);

                    if (parametros.VinculaFinanceiro == 'S')
                    {
                        var nisEcommerceStatusModulo = new NisEcommerceStatusModulo(null);
                        var lastOrderId = nisEcommerceStatusModulo.UltimaSequenciaStsEcom(empresa, revenda, pVeiProposta.Contato);
                        // With VinculaFinanceiro 'S', a status record with StatusEnvio '2' is
                        // added for the contact's order. It is skipped when the latest status of
                        // the latest order is already 2, so repeated calls do not duplicate it.
                        if (nisEcommerceStatusModulo.ObterOrderStatus(empresa, revenda, lastOrderId) != 2)
                        {
                            var orderId = new NisEcommerceReservaModulo(null).ObterOrderStatus(empresa, revenda, pVeiProposta.Contato);
                            nisEcommerceStatusModulo.CriaRegistroNisEcommerceStatus(new NisEcommerceStatusModel
                            {
                                Empresa = empresa,
                                Revenda = revenda,
                                OrderId = orderId,
                                Mensagem = "Aprovação Financeira da Proposta",
                                StatusEnvio = '2',
                                Contato = pVeiProposta.Contato
                            });
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Changes the situation of one payment for an authenticated user. First() throws when the
        /// payment number is not among the negotiation's payments. The two blocking checks run
        /// before the credentials are examined.
        /// </summary>
        public void AlteraAprovacaoPagamento(AlteraAprovacaoPagamentoRequest model)
        {
            var pagamento = ObterPagamentoFinanceiraProposta(model.Empresa, model.Revenda, model.Proposta, model.Negociacao).
                Where(x => x.NumeroPagamento == model.NumeroPagamento).First();

            pagamento.Situacao = model.Situacao;

            if (pagamento.Situacao == 'A')
            {
                // Finds a cancelled advance title ('AD', status 'CA') linked to this condition
                // through the proposal's final negotiation, not through the requested one. The
                // payment row itself supplies the parameters by property name, including Condicao
                // and RevendaTitulo.
                string sql = $@"select DISTINCT FT.TITULO 
                    from VEI_PAGAMENTO VPG, FIN_TITULO FT, FAT_CONDICAO_PAGAMENTO FCP, 
                         VEI_PROPOSTA VP, CAC_CONTATO CC 
                    where VP.EMPRESA    = :Empresa
                    and VP.REVENDA    = :Revenda
                    and VP.PROPOSTA   = :Proposta
                    and CC.EMPRESA = VP.EMPRESA 
                    and CC.REVENDA = VP.REVENDA 
                    and CC.CONTATO = VP.CONTATO 
                    and VPG.EMPRESA = VP.EMPRESA 
                    and VPG.REVENDA = VP.REVENDA 
                    and VPG.PROPOSTA = VP.PROPOSTA 
                    and VPG.NEGOCIACAO = VP.NEGOCIACAO_FINAL
                    and FCP.EMPRESA = VPG.EMPRESA 
                    and FCP.CONDICAO = VPG.CONDICAO 
                    and FCP.CONDICAO =  :Condicao
                    and FCP.TIPO_PAGTO = 'A'
                    and FT.EMPRESA = VPG.EMPRESA 
                    and FT.REVENDA = VPG.REVENDA_TITULO 
                    and FT.TITULO  = VPG.TITULO 
                    and FT.DUPLICATA = VPG.DUPLICATA 
                    And FT.CLIENTE   = CC.CLIENTE 
                    and FT.TIPO      = 'AD'
                    and FT.STATUS    = 'CA'
                    and VPG.REVENDA_TITULO = :RevendaTitulo ";

                var numAdiantamento = DbContext.ExecuteScalar<long?>(sql, pagamento);
                if(numAdiantamento.HasValue)
                {
                    throw new BeltaroException($"Atenção! Esta Condição de Pagamento não pode ser Aprovada, pois trata-se do Adinatamento nro.[{numAdiantamento}] que está cancelado!", null, (int)HttpStatusCode.PreconditionFailed);
                }
            }

            // The returned-cheque check is forced, so it also blocks rejection or other situation
            // changes of an affected advance.
            var result = VerificaAdiantamentocomChequeDevolvido(pagamento, model, true);
            if (result.Result)
                throw new BeltaroException(result.Mensagem, null, (int)HttpStatusCode.PreconditionFailed);
            var login = new Login();
            // Unlike the bulk method, credentials are decoded first and the decoded pair is
            // validated.
            var encodedLogin = login.DescriptarLogin(new EfetuarLogin { login = model.LoginUsuario, senha = model.SenhaUsuario });
            var usuario = new GerUsuarioModulo().RetornaUsuarioLogin(encodedLogin.login);
            var fnc = new FuncoesGerais();
            var veiPropostaModel = new VeiPropostaModulo().GetVeiProposta(model.Empresa, model.Revenda, model.Proposta);
            if (usuario != null)
            {
                // The user id is set before the password check; AtualizaPagamentos stores it only
                // when the new situation is 'A' or 'R'.
                pagamento.UsuFinanceiro = usuario.Value;
                if (login.ValidaSenhaUsuario(encodedLogin.login, encodedLogin.senha, false))
                {
                    // The user needs function 6 or 629 at all, and then the one matching the sale
                    // type. Each throw below is reached only when the branch above it did not
                    // return.
                    if (fnc.PermissaoFuncao(usuario.Value, 6) || fnc.PermissaoFuncao(usuario.Value, 629))
                    {
                        if (veiPropostaModel.TipoVenda == 'N' && !fnc.PermissaoFuncao(usuario.Value, 6))
                        {
                            throw new BeltaroException($"Usuário não possui permissão para Aprovação Financeira de Proposta do Tipo de Venda Normal. (Função: 6)", null, (int)HttpStatusCode.PreconditionFailed);
                        }
                        else if ((veiPropostaModel.TipoVenda == 'D' || veiPropostaModel.TipoVenda == 'F') && !fnc.PermissaoFuncao(usuario.Value, 629))
                        {
                            throw new BeltaroException($"Usuário não possui permissão para Aprovação Financeira de Proposta do Tipo de Venda Direta. (Função: 629)", null, (int)HttpStatusCode.PreconditionFailed);
                        }

                        if (pagamento.SolicitaAprovacao == 'S')
                        {
                            var funcao = BuscaFuncao(pagamento.TipoPagto);
                            if (!fnc.PermissaoFuncao(usuario.Value, funcao))
                            {
                                throw new BeltaroException($"Usuário não possui permissão para esta função.\r\nFunção [{funcao} - {fnc.BuscaDescricaoFuncao(funcao)}].", null, (int)HttpStatusCode.PreconditionFailed);
                            }
                        }

                        // The user passed on for the proposal update and its messages is the
                        // request's Usuario, not the id looked up here.
                        AtualizaPagamentos(model.Empresa, model.Revenda, model.Proposta, model.Negociacao, model.Usuario, model.Veiculo, pagamento);
                        return;
                    }
                    throw new BeltaroException($"Usuário não possui permissão para esta função.\r\nFunção [{"6 ou 629"}].", null, (int)HttpStatusCode.PreconditionFailed);

                }
                throw new BeltaroException($"Usuário ou senha inválida.", null, (int)HttpStatusCode.PreconditionFailed);
            }
            throw new BeltaroException($"Usuário não encontrado. [{encodedLogin.login}].", null, (int)HttpStatusCode.PreconditionFailed);
        }

        /// <summary>
        /// Uses the same aggregate rule as AtualizaPagamentos over the payment situations, then
        /// adds the requested financing approval, without checking a financed value. For example,
        /// payments A,A with request 'R' gives 'R' and no date; payments A,N with request 'A' gives
        /// 'N'.
        /// </summary>
        public void AtualizaFinanciamento(AlteraFinanciamentoRequest model, int usuarioFinanciamento)
        {
            var pagamentos = ObterPagamentoFinanceiraProposta(model.Empresa, model.Revenda, model.Proposta, model.Negociacao);
            char? status = 'A';
            char? aprFinanciamento;
            DateTime? dtaAprFinanceira = null;
            var timeNow = DateTime.Now;
            var lData = timeNow.Date;


            foreach (var pg in pagamentos)
            {
                if (pg.Situacao != 'A' && status != 'R')
                {
                    status = pg.Situacao;
                }
            }

            if (model.AprFinanciamento != 'A' && status != 'R')
            {
                status = model.AprFinanciamento;
            }
            aprFinanciamento = status;
            dtaAprFinanceira = null;
            // The approval date includes the current time and is set only when the result is 'A'.
            if (aprFinanciamento == 'A') { dtaAprFinanceira = timeNow; }

            // Both the requested financing approval and the aggregate are passed, so the
            // negotiation stores them separately.
            new VeiNegociacaoModulo().AlteraAprovacaoFinanceira(model.Empresa, model.Revenda, model.Proposta, model.Negociacao, usuarioFinanciamento
                , model.AprFinanciamento, aprFinanciamento, dtaAprFinanceira);

            AtualizaProposta(model.Empresa, model.Revenda, model.Proposta, model.Negociacao, usuarioFinanciamento
                , model.Veiculo, status);
        }

        /// <summary>
        /// Authenticates like AlteraAprovacaoPagamento and then updates the financing approval. A
        /// sale type other than 'N', 'D' or 'F' returns after the 6-or-629 check without changing
        /// anything.
        /// </summary>
        public void AlteraFinanciamento(AlteraFinanciamentoRequest model)
        {
            var login = new Login();
            var encodedLogin = login.DescriptarLogin(new EfetuarLogin { login = model.LoginUsuario, senha = model.SenhaUsuario });
            var usuario = new GerUsuarioModulo().RetornaUsuarioLogin(encodedLogin.login);
            var fnc = new FuncoesGerais();
            var veiPropostaModel = new VeiPropostaModulo().GetVeiProposta(model.Empresa, model.Revenda, model.Proposta);
            if (usuario != null)
            {
                if (login.ValidaSenhaUsuario(encodedLogin.login, encodedLogin.senha, false))
                {
                    if (fnc.PermissaoFuncao(usuario.Value, 6) || fnc.PermissaoFuncao(usuario.Value, 629))
                    {
                        if (veiPropostaModel.TipoVenda == 'N')
                        {
                            if (!fnc.PermissaoFuncao(usuario.Value, 6))
                            {
                                throw new BeltaroException($"Usuário não possui permissão para Aprovação Financeira de Proposta do Tipo de Venda Normal. (Função: 6)", null, (int)HttpStatusCode.PreconditionFailed);
                            }
                            AtualizaFinanciamento(model, usuario.Value);
                        }
                        else if (veiPropostaModel.TipoVenda == 'D' || veiPropostaModel.TipoVenda == 'F')
                        {
                            if (!fnc.PermissaoFuncao(usuario.Value, 629))
                            {
                                throw new BeltaroException($"Usuário não possui permissão para Aprovação Financeira de Proposta do Tipo de Venda Direta. (Função: 629)", null, (int)HttpStatusCode.PreconditionFailed);
                            }
                            AtualizaFinanciamento(model, usuario.Value);
                        }
                        return;
                    }
                    throw new BeltaroException($"Usuário não possui permissão para esta função.\r\nFunção [{"6 ou 629"}].", null, (int)HttpStatusCode.PreconditionFailed);
                }
                throw new BeltaroException($"Usuário ou senha inválida.", null, (int)HttpStatusCode.PreconditionFailed);
            }
            throw new BeltaroException($"Usuário não encontrado. [{encodedLogin.login}].", null, (int)HttpStatusCode.PreconditionFailed);
        }

        /// <summary>
        /// Lists receivable titles of a proposal for selection. The string key joins all nine
        /// columns with ';' in column order, and SeparaPropostasRecebimentoVeiculos later splits
        /// it. The first query takes payments whose title is still 'EM' and not used by a movement
        /// whose status is not 'C'. The second takes advance payments and every 'EM' title of the
        /// same client and proposal, with the title's own value and keys. UNION removes repeated
        /// rows.
        /// </summary>
        public SelRegistro SelRegistroPropostasRecebimentoVeiculos(SelRegistroPropostaRecebimentoVeiculos pFiltro)
        {
            SelRegistro SelPagamentoPropostaRecebimentoVeiculos = new SelRegistro();
            SelPagamentoPropostaRecebimentoVeiculos.fChaveTipoString = true;
            SelPagamentoPropostaRecebimentoVeiculos.fCampoChave = "Descrição;Vecto;Valor;Emp;Rev;Título;Dup;Cliente;Tipo";
            SelPagamentoPropostaRecebimentoVeiculos.fSeparadorCampo = ";";
            SelPagamentoPropostaRecebimentoVeiculos.fSeparadorRegistro = ";";
            SelPagamentoPropostaRecebimentoVeiculos.fCampoDescricao = "Descrição";
            SelPagamentoPropostaRecebimentoVeiculos.fMultiplaEscolha = false;

            SelPagamentoPropostaRecebimentoVeiculos.fCommandText += $@" select VP.DES_PAGAMENTO, VP.DTA_VENCIMENTO, VP.VAL_PAGAMENTO, VP.EMPRESA,
                                            VP.REVENDA, VP.TITULO, VP.DUPLICATA, VP.CLIENTE, VP.TIPO
                                       from VEI_PAGAMENTO VP, FIN_TITULO FT
                                      where VP.EMPRESA  = {pFiltro.Empresa}
                                        and VP.REVENDA  = {pFiltro.Revenda}
                                        and VP.PROPOSTA = {pFiltro.Proposta}
                                        and VP.TITULO is not null
                                        and FT.EMPRESA   = VP.EMPRESA
                                        and FT.REVENDA   = VP.REVENDA
                                        and FT.TITULO    = VP.TITULO
                                        and FT.DUPLICATA = VP.DUPLICATA
                                        and FT.CLIENTE   = VP.CLIENTE
                                        and FT.TIPO      = VP.TIPO
                                        and FT.STATUS    = 'EM'
                                        and not exists
                                            (select MC.EMPRESA
                                               from FAT_MOVIMENTO_CAPA MC 
                                              where MC.USADO_CR_EMPRESA   = VP.EMPRESA
                                                and MC.USADO_CR_REVENDA   = VP.REVENDA
                                                and MC.USADO_CR_TITULO    = VP.TITULO
                                                and MC.USADO_CR_DUPLICATA = VP.DUPLICATA
                                                and MC.USADO_CR_CLIENTE   = VP.CLIENTE
                                                and MC.USADO_CR_TIPO      = VP.TIPO
                                                and MC.STATUS <> 'C')
                                     union
                                     select VP.DES_PAGAMENTO, VP.DTA_VENCIMENTO, FT.VAL_TITULO, FT.EMPRESA,
                                            FT.REVENDA, FT.TITULO, FT.DUPLICATA, FT.CLIENTE, FT.TIPO
                                       from VEI_PAGAMENTO VP, FIN_TITULO FT
                                      where VP.EMPRESA = {pFiltro.Empresa}
                                        and VP.REVENDA = {pFiltro.Revenda}
                                        and VP.PROPOSTA = {pFiltro.Proposta}
                                        and VP.TIPO = 'AD'
                                        and VP.CLIENTE = FT.CLIENTE
                                        and FT.EMPRESA = VP.EMPRESA
                                        and FT.REVENDA = VP.REVENDA
                                        and FT.PROPOSTA = VP.PROPOSTA
                                        and FT.STATUS = 'EM' ";

            SelPagamentoPropostaRecebimentoVeiculos.Colunas = new string[] { "Descrição", "Vecto", "Valor", "Emp", "Rev", "Título", "Dup", "Cliente", "Tipo" };
            SelPagamentoPropostaRecebimentoVeiculos.fIndice = 0;
            SelPagamentoPropostaRecebimentoVeiculos.fSelecionados = pFiltro.Selecionados;
            SelPagamentoPropostaRecebimentoVeiculos.execute();

            return SelPagamentoPropostaRecebimentoVeiculos;
        }

        /// <summary>
        /// Positions 4 to 9 line up with Emp, Rev, Título, Dup, Cliente and Tipo in the key built
        /// above, counting from one, and fill the used-title fields.
        /// </summary>
        public SeparaPropostasResult SeparaPropostasRecebimentoVeiculos(string campos)
        {
            var separaPropostasResult = new SeparaPropostasResult();
            separaPropostasResult.UsadoEmp = CNPUtils.SeparaCampos(campos, 4, ';');
            separaPropostasResult.UsadoRev = CNPUtils.SeparaCampos(campos, 5, ';');
            separaPropostasResult.UsadoTitulo = CNPUtils.SeparaCampos(campos, 6, ';');
            separaPropostasResult.UsadoDup = CNPUtils.SeparaCampos(campos, 7, ';');
            separaPropostasResult.UsadoCliente = CNPUtils.SeparaCampos(campos, 8, ';');
            separaPropostasResult.UsadoTipo = CNPUtils.SeparaCampos(campos, 9, ';');

            return separaPropostasResult;
        }

        /// <summary>
        /// Returns the advance-type ('AD') payments of every negotiation of the proposal, not of a
        /// single negotiation.
        /// </summary>
        public List<VeiPagamentoModel> ObterDadosPagamentoVendaDireta(int empresa, int revenda, int proposta, IDbTransaction transaction = null)
        {
            string sqlSelect = SQL_FROM_VEI_PAGAMENTO;
            sqlSelect += @" where VP.EMPRESA  = :empresa
                      and VP.REVENDA  = :revenda
                      and VP.PROPOSTA = :proposta
                      and VP.TIPO = 'AD'";
            return DbContext.ObterLista<VeiPagamentoModel>(sqlSelect, new { empresa, revenda, proposta }, transaction);
        }

        /// <summary>
        /// Reduced column set for the sale screen. The inner join leaves out payments whose
        /// condition is missing for the company.
        /// </summary>
        public List<TabelaFormaPagamentoPropostaModel> ListarPagamentosTelaVendaVeiculo(int empresa, int revenda, int proposta, int negociacao, IDbTransaction transaction = null)
        {
            string sqlSelect = @"select VP.EMPRESA          as Empresa,
                                   VP.REVENDA          as Revenda,
                                   VP.PROPOSTA         as Proposta,
                                   VP.NEGOCIACAO       as Negociacao,
                                   VP.NUMERO_PAGAMENTO as NumeroPagamento,
                                   VP.CONDICAO         as Condicao,
                                   VP.RECIBO           as Recibo,
                                   VP.IDENTIFICACAO    as Identificacao,
                                   VP.VAL_PAGAMENTO    as ValPagamento,
                                   VP.SITUACAO         as Situacao,
                                   VP.DTA_VENCIMENTO   as DtaVencimento,
                                   VP.DES_PAGAMENTO    as DesPagamento,
                                   FCP.TIPO_PAGTO      as TipoPagto,
                                   FCP.DES_CONDICAO    as DesCondicao
                              from VEI_PAGAMENTO VP
                             inner join FAT_CONDICAO_PAGAMENTO FCP ON (FCP.EMPRESA = VP.EMPRESA and
                                                                      FCP.CONDICAO = VP.CONDICAO)
                             where VP.EMPRESA = :empresa
                               and VP.REVENDA = :revenda
                               and VP.PROPOSTA = :proposta
                               and VP.NEGOCIACAO = :negociacao ";
            return DbContext.ObterLista<TabelaFormaPagamentoPropostaModel>(sqlSelect, new { empresa, revenda, proposta, negociacao }, transaction);
        }

        /// <summary>
        /// Returns the payments of every negotiation of the proposal. The transaction parameter has
        /// no default, so callers pass one or null explicitly.
        /// </summary>
        public List<VeiPagamentoModel> ObterPagamentosProposta(int empresa, int revenda, int proposta, IDbTransaction transaction)
        {
            string sqlSelect = @" select VP.EMPRESA as Empresa,
                                                                VP.REVENDA as Revenda,
                                                                VP.PROPOSTA as Proposta,
                                                                VP.NEGOCIACAO as Negociacao,
                                                                VP.NUMERO_PAGAMENTO as NumeroPagamento,
                                                                VP.USU_FINANCEIRO as UsuFinanceiro,
                                                                VP.DTA_APR_FINANCEIRO as DtaAprFinanceiro,
                                                                VP.CONDICAO as Condicao,
                                                                VP.RECIBO as Recibo,
                                                                VP.IDENTIFICACAO as Identificacao,
                                                                VP.VAL_PAGAMENTO as ValPagamento,
                                                                VP.SITUACAO as Situacao,
                                                                VP.DTA_VENCIMENTO as DtaVencimento,
                                                                VP.DES_PAGAMENTO as DesPagamento,
                                                                VP.TITULO as Titulo,
                                                                VP.DUPLICATA as Duplicata,
                                                                VP.CLIENTE as Cliente,
                                                                VP.TIPO as Tipo,
                                                                VP.REVENDA_TITULO as RevendaTitulo,
                                                                VP.IDENTIFICACAO_FORD as IdentificacaoFord,
                                                                VP.NRO_PAC as NroPac,
                                                                VP.EMPRESA_AVALIACAO as EmpresaAvaliacao,
                                                                VP.AVALIACAO as Avaliacao,
                                                                VP.USADO_CP_EMPRESA as UsadoCpEmpresa,
                                                                VP.USADO_CP_REVENDA as UsadoCpRevenda,
                                                                VP.USADO_CP_TITULO as UsadoCpTitulo,
                                                                VP.USADO_CP_DUPLICATA as UsadoCpDuplicata,
                                                                VP.USADO_CP_CLIENTE as UsadoCpCliente,
                                                                VP.USADO_CP_TIPO as UsadoCpTipo,
                                                                VP.VAL_TAXA_ADICIONAL as ValTaxaAdicional,
                                                                VP.VAL_BASE_PISCOFINS_ST as ValBasePiscofinsSt,
                                                                VP.VAL_PIS_ST as ValPisSt,
                                                                VP.VAL_COFINS_ST as ValCofinsSt,
                                                                VP.VAL_BASE_CSLL as ValBaseCsll,
                                                                VP.VAL_CSLL as ValCsll,
                                                                VP.FI_INTEGRADO as FiIntegrado,
                                                                VP.VAL_CUSTO_TAXA_CARTAO as ValCustoTaxaCartao,
                                                                VP.MODALIDADE_SEQ as ModalidadeSeq,
                                                                VP.DTA_VINCULO_AVALIACAO as DtaVinculoAvaliacao	
                                                           from VEI_PAGAMENTO VP 
                            WHERE VP.EMPRESA = :empresa
                              AND VP.REVENDA = :revenda
                              AND VP.PROPOSTA = :proposta";
            return DbContext.ObterLista<VeiPagamentoModel>(sqlSelect, new { empresa, revenda, proposta }, transaction);
        }

        /// <summary>
        /// Clears FI_INTEGRADO only where it is 'S', across all negotiations of the proposal; other
        /// values stay as they are.
        /// </summary>
        public void LimparFiIntegrado(int empresa, int revenda, int proposta, IDbTransaction transaction = null)
        {
            string sqlUpdate = @"UPDATE VEI_PAGAMENTO 
                                  SET FI_INTEGRADO = null 
                                WHERE EMPRESA = :empresa
                                  AND REVENDA = :revenda
                                  AND PROPOSTA = :proposta
                                  AND FI_INTEGRADO = 'S'";
            DbContext.Execute(sqlUpdate, new { empresa, revenda, proposta }, transaction);
        }

        /// <summary>
        /// The dealership's financing condition (VEI_PARAMETRO.CONDICAO_FINANCIAMENTO) with its
        /// description and payment type from FAT_CONDICAO_PAGAMENTO, dated today; only the date
        /// when the parameter has no condition.
        /// </summary>
        public ObterCondicaoFinanciamentoModel ObterCondicaoFinanciamento(int empresa, int revenda)
        {
            // A missing parameter row or a null condition leaves condicao null, so no query runs.
            int? condicao = new VeiParametroModulo(DbContext).ObterVeiParametro(empresa, revenda)?.CondicaoFinanciamento;

            var resultado = condicao.HasValue
                ? DbContext.Obter<ObterCondicaoFinanciamentoModel>(@"select C.CONDICAO Condicao,
                                                                            C.DES_CONDICAO DesCondicao,
                                                                            C.TIPO_PAGTO TipoPagto
                                                                       from FAT_CONDICAO_PAGAMENTO C
                                                                      where C.EMPRESA = :empresa
                                                                        and C.CONDICAO = :condicao", new { empresa, condicao })
                : null;

            // The ??= keeps the return value non-null even when the condition is not found, so
            // DataProcessamento can always be set.
            resultado ??= new ObterCondicaoFinanciamentoModel();
            resultado.DataProcessamento = DateTime.Now.Date;
            return resultado;
        }

        /// <summary>
        /// Returns one condition per payment of the negotiation, with repeats kept. A negotiation
        /// paying two installments with condition 4 yields 4 twice.
        /// </summary>
        public List<int> ObterCondicaoPagamentos(int empresa, int revenda, int proposta, int negociacao, IDbTransaction transaction = null)
        {
            string sqlSelect = @"select VP.CONDICAO
                                                   from VEI_PAGAMENTO VP
                                                  where VP.EMPRESA = :empresa
                                                    and VP.REVENDA = :revenda
                                                    and VP.PROPOSTA = :proposta
                                                    and VP.NEGOCIACAO = :negociacao ";

            return DbContext.ObterListaScalar<int>(sqlSelect, new { empresa, revenda, proposta, negociacao }, transaction);
        }

        /// <summary>
        /// Turns every rejected ('R') payment of the proposal into 'N', across all negotiations,
        /// and returns the number of rows changed. Other situations are untouched.
        /// </summary>
        public int AtualizarSituacaoPagamento(int empresa, int revenda, int proposta, IDbTransaction transaction = null)
        {
            string sqlUpdate = @"UPDATE VEI_PAGAMENTO
                                  SET SITUACAO = 'N'
                                WHERE EMPRESA = :empresa
                                  AND REVENDA = :revenda
                                  AND PROPOSTA = :proposta
                                  AND SITUACAO = 'R'";

            return DbContext.Execute(sqlUpdate, new { empresa, revenda, proposta }, transaction);
        }

        /// <summary>
        /// Reads the payments of the proposal's final negotiation, using 1 when NEGOCIACAO_FINAL is
        /// null, ordered by payment number. Status is 'F' when the condition type is 'B' and the
        /// title is above zero, and 'X' otherwise. For example, TITULO null gives coalesce 0, so
        /// 'X'.
        /// </summary>
        public List<RetornaCondicaoPagamentoConsultaPropostaModel> ObterListaCondicaoPagamentoProposta(int empresa, int revenda, int proposta, IDbTransaction transaction = null)
        {
            string sqlSelect = @"select PG.EMPRESA as Empresa,
                               PG.REVENDA as Revenda,
                               PG.PROPOSTA as Proposta,
                               PG.NEGOCIACAO as Negociacao,
                               PG.NUMERO_PAGAMENTO as NumeroPagamento,
                               PG.USU_FINANCEIRO as UsuFinanceiro,
                               PG.DTA_APR_FINANCEIRO as DtaAprFinanceiro,
                               PG.CONDICAO as Condicao,
                               PG.RECIBO as Recibo,
                               PG.IDENTIFICACAO as Identificacao,
                               PG.VAL_PAGAMENTO as ValPagamento,
                               PG.SITUACAO as Situacao,
                               PG.DTA_VENCIMENTO as DtaVencimento,
                               PG.DES_PAGAMENTO as DesPagamento,
                               PG.TITULO as Titulo,
                               PG.DUPLICATA as Duplicata,
                               PG.CLIENTE as Cliente,
                               PG.TIPO as Tipo,
                               PG.REVENDA_TITULO as RevendaTitulo,
                               PG.IDENTIFICACAO_FORD as IdentificacaoFord,
                               PG.NRO_PAC as NroPac,
                               PG.EMPRESA_AVALIACAO as EmpresaAvaliacao,
                               PG.AVALIACAO as Avaliacao,
                               PG.USADO_CP_EMPRESA as UsadoCpEmpresa,
                               PG.USADO_CP_REVENDA as UsadoCpRevenda,
                               PG.USADO_CP_TITULO as UsadoCpTitulo,
                               PG.USADO_CP_DUPLICATA as UsadoCpDuplicata,
                               PG.USADO_CP_CLIENTE as UsadoCpCliente,
                               PG.USADO_CP_TIPO as UsadoCpTipo,
                               PG.VAL_TAXA_ADICIONAL as ValTaxaAdicional,
                               PG.VAL_BASE_PISCOFINS_ST as ValBasePiscofinsSt,
                               PG.VAL_PIS_ST as ValPisSt,
                               PG.VAL_COFINS_ST as ValCofinsSt,
                               PG.VAL_BASE_CSLL as ValBaseCsll,
                               PG.VAL_CSLL as ValCsll,
                               PG.FI_INTEGRADO as FiIntegrado,
                               PG.VAL_CUSTO_TAXA_CARTAO as ValCustoTaxaCartao,
                               PG.MODALIDADE_SEQ as ModalidadeSeq,
                               PG.DTA_VINCULO_AVALIACAO as DtaVinculoAvaliacao, 
                               CP.DES_CONDICAO DesCondicao, 
                               CP.TIPO_PAGTO TipoPagto, 
                       case when CP.TIPO_PAGTO = 'B' and coalesce(PG.TITULO, 0) > 0 
                         then 'F' 
                         else 'X' 
                       end Status 
                  from VEI_PROPOSTA PP 
                 inner join VEI_PAGAMENTO PG 
                   on (PG.EMPRESA = PP.EMPRESA and 
                       PG.REVENDA = PP.REVENDA and 
                       PG.PROPOSTA = PP.PROPOSTA and 
                       PG.NEGOCIACAO = coalesce(PP.NEGOCIACAO_FINAL,1)) 
                 inner join FAT_CONDICAO_PAGAMENTO CP 
                   on (CP.EMPRESA = PG.EMPRESA and 
                       CP.CONDICAO = PG.CONDICAO) 
                 where PG.EMPRESA  =  :empresa
                   and PG.REVENDA  =  :revenda
                   and PG.PROPOSTA =  :proposta
                    order by PG.NUMERO_PAGAMENTO";

            return DbContext.ObterLista<RetornaCondicaoPagamentoConsultaPropostaModel>(sqlSelect, new { empresa, revenda, proposta }, transaction);
        }

        /// <summary>
        /// Binds every column, including DESCONTO_AGREGADO, from the registro property with the
        /// same name. It returns a success text when at least one row was written and throws a
        /// BeltaroException with code 412 when none was.
        /// </summary>
        public string CriaRegistroVeiPagamento(MelveLin.DTO.Requests.Veiculo.VeiPagamentoModel registro, IDbTransaction transaction = null)
        {
            var sqlInsert = @"INSERT INTO Vei_pagamento (
					EMPRESA,
					REVENDA,
					PROPOSTA,
					NEGOCIACAO,
					NUMERO_PAGAMENTO,
					USU_FINANCEIRO,
					DTA_APR_FINANCEIRO,
					CONDICAO,
					RECIBO,
					IDENTIFICACAO,
					VAL_PAGAMENTO,
					SITUACAO,
					DTA_VENCIMENTO,
					DES_PAGAMENTO,
					TITULO,
					DUPLICATA,
					CLIENTE,
					TIPO,
					REVENDA_TITULO,
					IDENTIFICACAO_FORD,
					NRO_PAC,
					EMPRESA_AVALIACAO,
					AVALIACAO,
					USADO_CP_EMPRESA,
					USADO_CP_REVENDA,
					USADO_CP_TITULO,
					USADO_CP_DUPLICATA,
					USADO_CP_CLIENTE,
					USADO_CP_TIPO,
					VAL_TAXA_ADICIONAL,
					VAL_BASE_PISCOFINS_ST,
					VAL_PIS_ST,
					VAL_COFINS_ST,
					VAL_BASE_CSLL,
					VAL_CSLL,
					FI_INTEGRADO,
					VAL_CUSTO_TAXA_CARTAO,
					MODALIDADE_SEQ,
					DTA_VINCULO_AVALIACAO,
					DESCONTO_AGREGADO)
					VALUES (
					:Empresa,
					:Revenda,
					:Proposta,
					:Negociacao,
					:NumeroPagamento,
					:UsuFinanceiro,
					:DtaAprFinanceiro,
					:Condicao,
					:Recibo,
					:Identificacao,
					:ValPagamento,
					:Situacao,
					:DtaVencimento,
					:DesPagamento,
					:Titulo,
					:Duplicata,
					:Cliente,
					:Tipo,
					:RevendaTitulo,
					:IdentificacaoFord,
					:NroPac,
					:EmpresaAvaliacao,
					:Avaliacao,
					:UsadoCpEmpresa,
					:UsadoCpRevenda,
					:UsadoCpTitulo,
					:UsadoCpDuplicata,
					:UsadoCpCliente,
					:UsadoCpTipo,
					:ValTaxaAdicional,
					:ValBasePiscofinsSt,
					:ValPisSt,
					:ValCofinsSt,
					:ValBaseCsll,
					:ValCsll,
					:FiIntegrado,
					:ValCustoTaxaCartao,
					:ModalidadeSeq,
					:DtaVinculoAvaliacao,
					:DescontoAgregado)";

            if (DbContext.Execute(sqlInsert, registro, transaction) > 0)
            {
                return "Registro gravado com sucesso";
            }
            throw new BeltaroException("Nenhum registro foi gravado", null, 412);
        }

        /// <summary>
        /// Builds a SET list only from the non-null fields among user, date and situation, so null
        /// fields keep their stored values. The row is found through the Original* key properties
        /// of the model.
        /// </summary>
        public void AtualizaStatusAprovacao(AtualizaStatusAprovacaoModel model)
        {


            StringBuilder sqlChangeColumns = new StringBuilder();
            if (model.UsuFinanceiro != null)
            {
                sqlChangeColumns.Append(" USU_FINANCEIRO = :UsuFinanceiro, ");
            }
            if (model.DtaAprFinanceiro != null)
            {
                sqlChangeColumns.Append(" DTA_APR_FINANCEIRO = :DtaAprFinanceiro, ");
            }
            if (model.Situacao != null)
            {
                sqlChangeColumns.Append(" SITUACAO = :Situacao, ");
            }
            if (sqlChangeColumns.Length > 0)
            {
                // Each fragment ends in ", ", so removing two characters drops the final
                // separator. For example, user and situation give "USU_FINANCEIRO =
                // :UsuFinanceiro,  SITUACAO = :Situacao".
                sqlChangeColumns.Length -= 2;
            }

            string sqlUpdate = $@" UPDATE VEI_PAGAMENTO SET 
                    {sqlChangeColumns}
                 WHERE
                    EMPRESA = :OriginalEmpresa
                    AND REVENDA = :OriginalRevenda
                    AND PROPOSTA = :OriginalProposta
                    AND NEGOCIACAO = :OriginalNegociacao
                    AND NUMERO_PAGAMENTO = :OriginalNumeroPagamento ";

            DbContext.Execute(sqlUpdate, model);
        }

        /// <summary>
        /// Reads the title number of one payment by its full key; a null TITULO comes back as null
        /// through long?.
        /// </summary>
        public long? RetornaTituloPagamento(int empresa, int revenda, int proposta, int negociacao, int numeroPagamento)
        {
            string sql = @"select TITULO 
                                      from VEI_PAGAMENTO 
                                   where EMPRESA = :empresa
                                     and REVENDA = :revenda
                                     and PROPOSTA = :proposta
                                     and NEGOCIACAO = :negociacao
                                     and NUMERO_PAGAMENTO = :numeroPagamento";
            return DbContext.ObterScalar<long?>(sql, new
            {
                empresa,
                revenda,
                proposta,
                negociacao,
                numeroPagamento
            });
        }

    }

}
