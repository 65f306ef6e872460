/*
 * Settles vehicle advance titles for one or more proposals and gathers the related expenses into a
 * single new payable title, plus lookups the title screens use. Settlement writes the payments and
 * status changes, releases the proposal accounts, creates the payable title and links each payment
 * to it, all in one database transaction. Accounting is posted only after the commit, so an
 * accounting failure cannot roll back. Instead it is undone by deleting the payments and title by
 * operation number and restoring each advance's status. The remaining methods return title lists
 * for an invoice and fixed option lists sorted by description.
 */
using MelveLin.DTO.Models.Financeiro;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.SisLog;
using MelveLin.DTO.Models.VeiculoCompartilhado;
using MelveLin.DTO.Requests.Financeiro;
using MelveLin.DTO.Results;
using MelveLin.DTO.Results.Financeiro;
using MelveLin.ExceptionManager;
using MelveLin.Financeiro.Responses;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.SisLog.Modulo;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Enums;
using MelveLin.Utils.FENLEMEXComponentes;
using MelveLin.Utils.Model;
using MelveLin.Veiculo.Modulo;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Text;

namespace MelveLin.Financeiro.Modulos
{
    public partial class FinTituloModulo : BaseModulo
    {
        /// <summary>
        /// Every payment, status change, account release and the new title share one operation
        /// number from GeraOperacao. The accounting calls and the cleanup after a failure both find
        /// the rows by that number.
        /// </summary>
        public void RealizaBaixaAdiantamentoFI(RealizaBaixaAdiantamentoFIRequest payload)
        {
            BuscaRefCruzadaResponse refResult = new BuscaRefCruzadaResponse();
            ContabilidadeModulo modulo = new ContabilidadeModulo();
            FinTituloPagamentoModulo finTituloPagamentoModulo = new FinTituloPagamentoModulo(DbContext);
            // The branch's accounting integration branch, when it has one, replaces the request
            // branch in every cross-reference lookup and payment below.
            GerRevendaModel gerRevenda = GerRevendaModulo.BuscaDadosRevenda(payload.Empresa, payload.Revenda);
            VeiRetornoContaModulo veiRetornoContaModulo = new VeiRetornoContaModulo(DbContext);
            List<AdiantamentosPropostasFIModel> gravados = new List<AdiantamentosPropostasFIModel>();

            List<FinTituloPagamentoModel> titulosPagamento = new List<FinTituloPagamentoModel>();
            FinTituloModel novoTitulo = new FinTituloModel();

            // Payment, accounting, issue and due dates all come from this one date, so they stay
            // equal even if the call runs past midnight.
            DateTime dt = DateTime.Now;
            DateTime dataHoje = dt.Date;
            int revendaIntegracao = gerRevenda.RevendaIntegracaoContabil ?? payload.Revenda;
            int operacao = GeraOperacao(payload.Empresa, payload.Usuario, payload.Revenda);

            int? caixa = null;
            int? banco = null;
            long titulo = -1;
            string tipoTitulo = null;
            StringBuilder historico = new StringBuilder();

            // The transaction covers everything up to the commit. Accounting posting happens after
            // it and is undone by hand.
            DbTransaction transaction = DbContext.BeginTrasaction();

            // Summed before the loop over all proposals. It becomes the value of the single
            // payable title, whatever amounts are written off on the advances.
            decimal? valDespesasAdiantamento = payload.DadosProposta.Sum(x => x.ValDespesasAdiantamento);


            try
            {
                foreach (DadosPropostaFIModel dp in payload.DadosProposta)
                {
                    // Each advance's share of the proposal's write-off is its value over this
                    // total.
                    double? vlTotalAdiantamentos = dp.Adiantamentos.Sum(x => x.ValorTitulo);

                    foreach (AdiantamentosPropostasFIModel itemGeraMovimento in dp.Adiantamentos)
                    {
                        // Example: advances of 300 and 100 give a total of 400, so the first has a
                        // share of 0.75. With ValBaixar 200, it receives a payment of 150 and the
                        // second receives 50.
                        decimal porcentagemARetornarAdiantamento = (decimal)(itemGeraMovimento.ValorTitulo / vlTotalAdiantamentos);
                        decimal? valorARetornarAdiantamento = porcentagemARetornarAdiantamento * dp.ValBaixar;
                        decimal valorDesconto = 0, valorAcrescimo = 0;

                        // Recomputed per advance because the same assignment is repeated later in
                        // the loop. Collection type "S" sends -1 as the cash register to the
                        // cross-reference lookup, and "C" sends -1 as the bank.
                        caixa = (payload.ParametrosBaixaAdiantamentos.TipoCobranca == "S") ? (int?)-1 : payload.ParametrosBaixaAdiantamentos.Caixa;
                        banco = (payload.ParametrosBaixaAdiantamentos.TipoCobranca == "C") ? (int?)-1 : payload.ParametrosBaixaAdiantamentos.Banco;

                        // The advance's payment divided by the proposal's advance total, then
                        // applied to ValRetornoAdiantamento. Continuing the example, 150 / 400 =
                        // 0.375. A return value of 40 gives 15, recorded as a discount. A return
                        // value of -40 gives -15, recorded as a surcharge of 15.
                        decimal? porcentagemResidual = valorARetornarAdiantamento / (decimal)vlTotalAdiantamentos;
                        decimal? diff = porcentagemResidual * dp.ValRetornoAdiantamento;
                        // A null result, from a null ValBaixar or return value, counts as zero.
                        // Zero lands in the else branch and gives a surcharge of 0.
                        decimal valorComDiff = (diff ?? 0);

                        if (valorComDiff > 0)
                        {
                            valorDesconto = valorComDiff;
                        }
                        else
                        {
                            valorAcrescimo = valorComDiff * -1;
                        }
                        // Status code "PP" is used when the proposal writes off less than its
                        // advance value, and "PT" otherwise. It is decided per proposal but
                        // assigned to each of its advances.
                        tipoTitulo = dp.ValBaixar < dp.ValAdiantamento ? "PP" : "PT";

                        // The lookup for the advance payment uses the advance's own company and
                        // origin with "AD"/"PG".
                        refResult = modulo.BuscaCruzada(itemGeraMovimento.Empresa, revendaIntegracao, caixa, banco, itemGeraMovimento.Origem, "AD", "PG", payload.ParametrosBaixaAdiantamentos.TipoCobranca, "", payload.Usuario);

                        // A cross-reference of -1 means the lookup failed. The lookup's own
                        // message is used when it has one, and throwing here rolls back the whole
                        // transaction.
                        if (refResult.refCruzada.Equals(-1))
                            throw new BeltaroException(!string.IsNullOrEmpty(refResult.vMensagemErro) ? refResult.vMensagemErro : "Erro ao buscar referência cruzada");

                        // Numbered inside the transaction, so payments inserted earlier in this
                        // call for the same title key are counted.
                        int nroPagamento = finTituloPagamentoModulo.BuscaProximoNumeroPagamento(new FinTituloChaveModel()
                        {
                            Empresa = itemGeraMovimento.Empresa,
                            Revenda = itemGeraMovimento.Revenda,
                            Titulo = itemGeraMovimento.Titulo,
                            Tipo = itemGeraMovimento.Tipo,
                            Cliente = itemGeraMovimento.CodigoCliente,
                            Duplicata = itemGeraMovimento.Duplicata
                        }, transaction);

                        FinTituloPagamentoModel pagamentoInserir = new FinTituloPagamentoModel()
                        {
                            Empresa = itemGeraMovimento.Empresa,
                            Revenda = itemGeraMovimento.Revenda,
                            Titulo = itemGeraMovimento.Titulo,
                            Duplicata = itemGeraMovimento.Duplicata,
                            Cliente = itemGeraMovimento.CodigoCliente,
                            Tipo = itemGeraMovimento.Tipo,
                            TipoCobranca = payload.ParametrosBaixaAdiantamentos.TipoCobranca,
                            Departamento = itemGeraMovimento.Departamento,
                            NroPagamento = nroPagamento,
                            DataPagamento = dataHoje,
                            DataContabil = dataHoje,
                            ValPagamento = valorARetornarAdiantamento.Value,
                            RevendaPagamento = payload.Revenda,
                            RefCruzada = refResult.refCruzada,
                            RevendaIntegracao = revendaIntegracao,
                            Usuario = payload.Usuario,
                            Grupo = payload.ParametrosBaixaAdiantamentos.Grupo,
                            Transacao = payload.ParametrosBaixaAdiantamentos.Transacao,
                            Caixa = payload.ParametrosBaixaAdiantamentos.Caixa,
                            Operacao = operacao,
                            ValDesconto = valorDesconto,
                            ValAcrescimo = valorAcrescimo,
                            Banco = payload.ParametrosBaixaAdiantamentos.Banco,
                            Nota = itemGeraMovimento.Nota
                        };

                        finTituloPagamentoModulo.InserePagamento(pagamentoInserir, transaction);

                        // Payments are kept so they can be linked to the new title once its number
                        // exists. Advances are kept so their status can be restored if accounting
                        // fails.
                        titulosPagamento.Add(pagamentoInserir);
                        gravados.Add(itemGeraMovimento);

                        AtualizaStatusTitulo(new FinTituloChaveModel()
                        {
                            Empresa = itemGeraMovimento.Empresa,
                            Revenda = itemGeraMovimento.Revenda,
                            Duplicata = itemGeraMovimento.Duplicata,
                            Cliente = itemGeraMovimento.CodigoCliente,
                            Tipo = itemGeraMovimento.Tipo,
                            Titulo = itemGeraMovimento.Titulo,
                        }, tipoTitulo, transaction);

                        // The first advance starts the sentence, and each later one appends its
                        // title, installment and invoice. The result, across all proposals,
                        // becomes the payable title's history.
                        historico = historico.Length == 0 ? historico.Append($"Título gerado no processo de despachante de veículos,  referente aos títulos: {itemGeraMovimento.Titulo}-{itemGeraMovimento.Duplicata}, NF: {itemGeraMovimento.Nota}") : historico.Append($", {itemGeraMovimento.Titulo}-{itemGeraMovimento.Duplicata}, NF: {itemGeraMovimento.Nota}");

                        caixa = (payload.ParametrosBaixaAdiantamentos.TipoCobranca == "S") ? (int?)-1 : payload.ParametrosBaixaAdiantamentos.Caixa;
                        banco = (payload.ParametrosBaixaAdiantamentos.TipoCobranca == "C") ? (int?)-1 : payload.ParametrosBaixaAdiantamentos.Banco;
                        // This lookup uses the payable-title parameters with "CP"/"LC". Its result
                        // is overwritten on each pass, and the value left by the last pass
                        // supplies RefCruzada and RevendaRefCruzada for the new title.
                        refResult = modulo.BuscaCruzada(payload.Empresa, revendaIntegracao, caixa, banco, payload.ParametrosGeraContaPagar.Origem, "CP", "LC", payload.ParametrosGeraContaPagar.TipoCobranca, "", payload.Usuario);

                        if (refResult.refCruzada.Equals(-1))
                            throw new BeltaroException(!string.IsNullOrEmpty(refResult.vMensagemErro) ? refResult.vMensagemErro : "Erro ao buscar referência cruzada");
                    }

                    // Each return account of the proposal is marked "B" and stamped with this
                    // call's operation and branch before being written off.
                    foreach (VeiRetornoContaModel item in dp.Contas)
                    {
                        item.Operacao = operacao;
                        item.RevendaOperacao = payload.Revenda;
                        item.Situacao = "B";

                        veiRetornoContaModulo.RealizaBaixaVeiRetornoConta(item, transaction);
                    }
                }
                // Only one payable title is created per call, for the supplier, after every
                // proposal has been processed.
                titulo = GeraProximoTitulo(payload.Empresa, payload.Revenda, payload.CodigoFornecedor, "CP", transaction);

                novoTitulo = new FinTituloModel()
                {
                    Revenda = payload.Revenda,
                    Empresa = payload.Empresa,
                    Cliente = payload.CodigoFornecedor,
                    Tipo = "CP",
                    Titulo = titulo,
                    Duplicata = "01",
                    TipoCobranca = payload.ParametrosGeraContaPagar.TipoCobranca,
                    Autorizacao = "S",
                    Banco = payload.ParametrosGeraContaPagar.Banco,
                    PagarReceber = "P",
                    DataContabil = dataHoje.Date,
                    DataVencimento = dataHoje.AddDays(payload.ParametrosGeraContaPagar.NumeroDias).Date,
                    DataEmissao = dataHoje.Date,
                    Historico = historico.ToString(),
                    Operacao = operacao,
                    Origem = payload.ParametrosGeraContaPagar.Origem,
                    Status = "EM",
                    Usuario = payload.Usuario,
                    ValorTitulo = valDespesasAdiantamento.GetValueOrDefault(1m),
                    Departamento = payload.ParametrosGeraContaPagar.Departamento,
                    RefCruzada = refResult.refCruzada,
                    RevendaRefCruzada = refResult.revendaIntegracao,
                };

                // Must be inserted before the history links below, which point to this title's
                // key.
                InsereNovoTitulo(novoTitulo, transaction);

                // Each advance payment records the new title as its counterpart, with payment
                // number 0 on the title side.
                foreach (FinTituloPagamentoModel item in titulosPagamento)
                    finTituloPagamentoModulo.AtualizaHistoricoPagamento(new FinTituloPagamentoHistoricoModel()
                    {
                        Empresa = item.Empresa,
                        Revenda = item.Revenda,
                        Titulo = item.Titulo,
                        Duplicata = item.Duplicata,
                        Cliente = item.Cliente,
                        Tipo = item.Tipo,
                        NroPagamento = item.NroPagamento,
                        EmpresaPgto = (int?)novoTitulo.Empresa,
                        RevendaPgto = (int?)novoTitulo.Revenda,
                        TituloPgto = (long?)novoTitulo.Titulo,
                        DuplicataPgto = novoTitulo.Duplicata,
                        ClientePgto = (int?)novoTitulo.Cliente,
                        TipoPgto = novoTitulo.Tipo,
                        NroPagamentoPgto = 0,
                    }, transaction);

                // The data is committed here, and the accounting below runs on committed rows.
                DbContext.CommitTransaction(transaction);
            }
            catch (Exception)
            {
                // Any failure before the commit discards every insert and status change from this
                // call, then the original exception is rethrown.
                DbContext.RollbackTransaction(transaction);
                throw;
            }

            try
            {
                // First posting uses type "P" for the payments made under this operation. Any
                // status other than 0 is a failure, reported with the returned message or a
                // default.
                ContabilidadeResponse respBaixa = modulo.LancaContabilidade(payload.Empresa, payload.Revenda, payload.Usuario, operacao, operacao, "P", "null", 0, string.Empty, 0, string.Empty);

                if (respBaixa.status != 0)
                {
                    throw new BeltaroException(!string.IsNullOrEmpty(respBaixa.mensagem) ? respBaixa.mensagem : "Erro ao realizar integração contabil");
                }

                // Second posting uses type "L" for the new title, passing its installment and its
                // number as text. It falls back to -1 when the title has no operation.
                ContabilidadeResponse respTitulo = modulo.LancaContabilidade(payload.Empresa, payload.Revenda, payload.Usuario, operacao, novoTitulo.Operacao ?? -1, "L", "null", 0, novoTitulo.Duplicata, 0, $"{novoTitulo.Titulo}");

                if (respTitulo.status != 0)
                {
                    throw new BeltaroException(!string.IsNullOrEmpty(respTitulo.mensagem) ? respTitulo.mensagem : "Erro ao realizar integração contabil");
                }
            }
            catch (Exception)
            {
                // The payments were inserted under this call's operation at the paying branch.
                finTituloPagamentoModulo.DesfazPagamentoTitulo(payload.Empresa, payload.Revenda, operacao);

                // The title created under this operation is removed after its payments.
                DesfazTitulo(payload.Empresa, payload.Revenda, operacao);
                try
                {
                    // Each advance is set back to the Status it arrived with. No transaction is
                    // passed, since the original one is already committed.
                    gravados.ForEach(Titulo => AtualizaStatusTitulo(new FinTituloChaveModel()
                    {
                        Empresa = Titulo.Empresa,
                        Revenda = Titulo.Revenda,
                        Tipo = Titulo.Tipo,
                        Titulo = Titulo.Titulo,
                        Cliente = Titulo.CodigoCliente,
                        Duplicata = Titulo.Duplicata
                    }, Titulo.Status, null));
                }
                catch (Exception ex)
                {
                    // A failure to restore statuses is only logged, so the rethrow below still
                    // reports the accounting error.
                    SisLogSingleton.GravarLogExcecaoAsync(new SisLogBaseModel()
                    {
                        Descricao = "Erro ao reverter status dos titulos adiantados.",
                        Processo = EnumListaProcessos.Financeiro,
                        Operacao = EnumOperacoesLog.InserirRegistro,
                    }, ex, null);
                }
                // Rethrows the accounting error after the cleanup, keeping its stack trace.
                throw;
            }
        }

        /// <summary>
        /// Lists the titles tied to one incoming invoice. The invoice is found by company, branch,
        /// number, series, transaction type and counter, with the parameters bound by name from the
        /// request. The first branch returns titles created by the invoice's operation, with the
        /// title value. The second returns only advance ("AD") titles paid by payments under that
        /// operation, with the payment value. UNION drops identical rows.
        /// </summary>
        public List<FinTituloSimples> ListarFinanceiroVeiculo(ConsultaTitulosSimplesRequest request)
        {
            string sql = @"SELECT FTI.EMPRESA Empresa,
                                       FTI.REVENDA Revenda, 
                                       FTI.TITULO Titulo, 
                                       FTI.DUPLICATA Duplicata, 
                                       FTI.TIPO Tipo, 
                                       FTI.DTA_EMISSAO DtaEmissao, 
                                       FTI.DTA_VENCIMENTO DtaVencimento,
                                       FTI.CLIENTE, 
                                       (SELECT MAX(FTP.DTA_PAGAMENTO) 
                                          FROM FIN_TITULO_PAGAMENTO FTP 
                                         WHERE FTI.EMPRESA = FTP.EMPRESA 
                                           AND FTI.REVENDA = FTP.REVENDA 
                                           AND FTI.TITULO = FTP.TITULO 
                                           AND FTI.DUPLICATA = FTP.DUPLICATA 
                                           AND FTI.TIPO = FTP.TIPO 
                                           AND FTP.TIPO_TRANSACAO = 'BN'  
                                           AND FTP.LCTO_ESTORNO IS NULL  
                                           AND FTI.CLIENTE = FTP.CLIENTE) DtaPagamento, 
                                       FTI.STATUS Status, 
                                       FTI.VAL_TITULO Valor
                                  FROM FAT_MOVIMENTO_CAPA FMC, 
                                       FIN_TITULO FTI 
                                 WHERE FTI.EMPRESA = FMC.EMPRESA 
                                   AND FTI.REVENDA = FMC.REVENDA 
                                   AND FTI.OPERACAO = FMC.OPERACAO 
                                   AND FMC.EMPRESA = :EmpresaNFeEntrada
                                   AND FMC.REVENDA = :RevendaNFeEntrada
                                   AND FMC.NUMERO_NOTA_FISCAL = :NumeroNFeEntrada
                                   AND FMC.SERIE_NOTA_FISCAL = :SerieNFeEntrada
                                   AND FMC.TIPO_TRANSACAO = :TipoTransacaoNFeEntrada
                                   AND FMC.CONTADOR = :Contador
                                 UNION                                          
                                SELECT FTI.EMPRESA,                            
                                       FTI.REVENDA,                            
                                       FTI.TITULO,                             
                                       FTI.DUPLICATA,                          
                                       FTI.TIPO,                               
                                       FTI.DTA_EMISSAO,                        
                                       FTI.DTA_VENCIMENTO,                     
                                       FTI.CLIENTE,                            
                                       (SELECT MAX(FTP.DTA_PAGAMENTO)          
                                          FROM FIN_TITULO_PAGAMENTO FTP        
                                         WHERE FTI.EMPRESA = FTP.EMPRESA       
                                           AND FTI.REVENDA = FTP.REVENDA       
                                           AND FTI.TITULO = FTP.TITULO         
                                           AND FTI.DUPLICATA = FTP.DUPLICATA   
                                           AND FTI.TIPO = FTP.TIPO             
                                           AND FTP.TIPO_TRANSACAO = 'BN'     
                                           AND FTP.LCTO_ESTORNO IS NULL        
                                           AND FTI.CLIENTE = FTP.CLIENTE) DTA_PAGAMENTO, 
                                       FTI.STATUS,                        
                                       FTP.VAL_PAGAMENTO                  
                                  FROM FAT_MOVIMENTO_CAPA FMC, 
                                       FIN_TITULO FTI, 
                                       FIN_TITULO_PAGAMENTO FTP 
                                 WHERE FMC.EMPRESA = FTP.EMPRESA               
                                   AND FMC.REVENDA = FTP.REVENDA               
                                   AND FMC.OPERACAO = FTP.OPERACAO             
                                   AND FTP.EMPRESA = FTI.EMPRESA               
                                   AND FTP.REVENDA = FTI.REVENDA               
                                   AND FTP.TITULO = FTI.TITULO                 
                                   AND FTP.DUPLICATA = FTI.DUPLICATA           
                                   AND FTP.CLIENTE = FTI.CLIENTE               
                                   AND FTP.TIPO = FTI.TIPO                     
                                   AND FMC.EMPRESA = :EmpresaNFeEntrada
                                   AND FMC.REVENDA = :RevendaNFeEntrada
                                   AND FMC.NUMERO_NOTA_FISCAL = :NumeroNFeEntrada
                                   AND FMC.SERIE_NOTA_FISCAL = :SerieNFeEntrada
                                   AND FMC.TIPO_TRANSACAO = :TipoTransacaoNFeEntrada
                                   AND FMC.CONTADOR = :Contador
                                   AND FTI.TIPO = 'AD'                       
                              ORDER BY TIPO, TITULO, DUPLICATA ";
            // Both branches are sorted together by type, title and installment.
            return DbContext.ObterLista<FinTituloSimples>(sql, request);
        }

        /// <summary>
        /// Offers the title-status filter options as a page. Codes 6 to 9 are removed from the enum
        /// options.
        /// </summary>
        public SQLPaginacaoResultado<SelRegistroListaFixaModel> ObterStatusPaginado(SQLPaginacaoRequest<SelRegistroListaFixaFilterRequestModel, SQLPaginacaoDadosAdicionaisVazio> request)
        {
            int[] remover = { 6, 7, 8, 9 };

            List<SelRegistroListaFixaModel> itens = EnumExtension.ObterOpcoesSelectDeEnum<FiltroTituloSituacao>()
                .ConvertAll(x => new SelRegistroListaFixaModel { codigo = x.Valor, descricao = x.Descricao })
                .Where(sit => !remover.Contains(sit.codigo))
                .ToList();

            // Overrides any ordering the caller sent, so pages always follow ascending
            // description.
            request.Ordenar = new SQLPaginacaoRequestOrdenar { Coluna = "descricao", Ordem = "ASC" };
            // Paging runs over the in-memory list, so the filter criteria in the request are
            // applied by PaginarLista.
            return ListaPaginacao.PaginarLista(itens, request);
        }

        /// <summary>
        /// Returns every bank-control filter option, sorted by description with string.CompareTo.
        /// </summary>
        public List<SelRegistroListaFixaModel> ObterControleBancario()
        {
            List<SelRegistroListaFixaModel> itens = EnumExtension.ObterOpcoesSelectDeEnum<FiltroTituloControleBancario>()
                .ConvertAll(x => new SelRegistroListaFixaModel { codigo = x.Valor, descricao = x.Descricao });

            itens.Sort((a, b) => a.descricao.CompareTo(b.descricao));
            return itens;
        }

        /// <summary>
        /// Offers the eight fixed title type codes with their descriptions, sorted by description
        /// rather than by code.
        /// </summary>
        public List<SelRegistroListaFixaStringCodigoModel> ObterTiposDeTitulo()
        {
            List<SelRegistroListaFixaStringCodigoModel> itens = new List<SelRegistroListaFixaStringCodigoModel>(){
            new SelRegistroListaFixaStringCodigoModel{ codigo = "CP",descricao = "Contas a Pagar" },
            new SelRegistroListaFixaStringCodigoModel{ codigo = "CR",descricao = "Contas a Receber" },
            new SelRegistroListaFixaStringCodigoModel{ codigo = "AD",descricao = "Adiantamento" },
            new SelRegistroListaFixaStringCodigoModel{ codigo = "BC",descricao = "Banco" },
            new SelRegistroListaFixaStringCodigoModel{ codigo = "CF",descricao = "Conta Corrente Fábrica" },
            new SelRegistroListaFixaStringCodigoModel{ codigo = "CH",descricao = "Cheque-pré Datado" },
            new SelRegistroListaFixaStringCodigoModel{ codigo = "CT",descricao = "Cartão de Crédito" },
            new SelRegistroListaFixaStringCodigoModel{ codigo = "CX",descricao = "Caixa" },
            };


            return itens.OrderBy(item => item.descricao).ToList();
        }

    }
}
