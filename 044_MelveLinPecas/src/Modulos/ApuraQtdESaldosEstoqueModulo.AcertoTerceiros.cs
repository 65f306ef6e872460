/*
 * Recalculates each item's stock held by third parties month by month from billed invoices and
 * workshop orders, checks and starts a PIS/COFINS adjustment run and logs its settings, and lists
 * stock movements for one day or one month. AcertaEstoqueTerceiros walks from a start month to an
 * end month. For each item it reads that month's opening third-party quantity, adjusts it with
 * invoice lines and workshop quantities, and writes the result to the item and to the next month's
 * opening record. It also returns a trail of log entries. IncrementaAnoMes moves that month cursor
 * forward, GerarAcertaPisCofins checks its preconditions before calling AcertaPisCofins and then
 * GravaSisLogAcertaPisCofins, and GeraEstoqueDiarioAnalitico is a separate read-only query.
 */
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.SisLog;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Infra.Utils;
using MelveLin.Oficina.Modulo;
using MelveLin.SisLog.Modulo;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;

namespace MelveLin.Pecas.Modulos
{
    public partial class ApuraQtdESaldosEstoqueModulo : BaseModulo
    {
        /// <summary>
        /// Returns log entries in processing order, four per item per month: opening quantity,
        /// quantity after invoices, quantity after workshop, and final quantity. An itemEstoque of
        /// 0 is sent to RetornaListaItemEstoque as null instead of as an item filter.
        /// </summary>
        public List<LogAcertaEstoqueTerceirosModel> AcertaEstoqueTerceiros(int empresa, int revenda, DateTime anoMes, int itemEstoque)
        {
            var listLogAcertaEstoqueTerceiros = new List<LogAcertaEstoqueTerceirosModel>();
            var pecParametroModulo = new PecParametroModulo();
            var pecItemRevendaModulo = new PecItemRevendaModulo();
            var pecEstoqueInicialModulo = new PecEstoqueInicialModulo();
            var ofApuraQtdESaldosEstoqueModulo = new OfiPecaOSModulo();

            // The parameter record sets both the last month processed and the optional transaction
            // filter added to the invoice query below.
            var parametroRegistro = pecParametroModulo.ObterRegistroPecParametro(empresa, revenda);
            anoMes.DecodeDate(out int anoInicio, out int mesInicio, out _);

            int anoFim, mesFim;
            // With AcertaEstoqueMesAtual 'S' the loop runs up to the current month; otherwise only
            // the month of anoMes is processed. If anoMes lies after the current month and the
            // flag is 'S', the loop body never runs and an empty list is returned.
            if (parametroRegistro.AcertaEstoqueMesAtual == 'S')
                DateTime.Now.DecodeDate(out anoFim, out mesFim, out _);
            else
                anoMes.DecodeDate(out anoFim, out mesFim, out _);

            int contadorMes = 0;
            // Both sides are day 1 of their month, so the day in anoMes or now does not matter.
            // Example: start month 11 and end month 1 of the next year give three passes.
            while (new DateTimeBeltaro(1, mesInicio, anoInicio).ToDateTime() <= new DateTimeBeltaro(1, mesFim, anoFim).ToDateTime())
            {
                const int dia = 1;
                var lDataInicio = new DateTimeBeltaro(dia, mesInicio, anoInicio).ToDateTime();
                // The query compares only the dates of lDataInicio and lDataFim, so the month runs
                // from its first to its last day as given by UltimoDia.
                var lDataFim = lDataInicio.UltimoDia();
                // The result for this month becomes the opening quantity of the following month.
                // The next pass reads that value in QtdTerceirosEstoqueInicial, so months must be
                // processed in ascending order.
                var proximoMesAno = lDataInicio.AddMonths(1);
                var proximoMes = proximoMesAno.Month;
                var proximoAno = proximoMesAno.Year;

                foreach (var numeroItemEstoque in pecItemRevendaModulo.RetornaListaItemEstoque(empresa, revenda, itemEstoque == 0 ? null : itemEstoque))
                {
                    // The running quantity starts from the opening third-party quantity recorded
                    // for this item and month.
                    var qtdTerceiraAuxiliar = pecEstoqueInicialModulo.QtdTerceirosEstoqueInicial(empresa, revenda, anoInicio, mesInicio, numeroItemEstoque);
                    listLogAcertaEstoqueTerceiros.Add(new LogAcertaEstoqueTerceirosModel
                    {
                        ItemEstoque = numeroItemEstoque,
                        Observacao = $" Qtde. Inicial de Terceiros = {qtdTerceiraAuxiliar} - Mês : {mesInicio}/{anoInicio}"
                    });

                    // Reads this item's invoice lines for the month with their transaction type
                    // data. Of the selected columns, the loop below uses only Tipo,
                    // SubtipoTransacao and Quantidade.
                    const string query = @" select FMI.QUANTIDADE Quantidade,      
                              FMI.VAL_CUSTO_MEDIO ValCustoMedio, 
                              TT.TIPO Tipo,              
                              GDP.IDENTIFICACAO Identificacao,     
                              TT.ATUALIZA_DEMANDA AtualizaDemanda, 
                              FMC.FATOPERACAO_ORIGINAL FatoperacaoOriginal, 
                              (SELECT MAX(STT.SUBTIPO_TRANSACAO)  
                                     FROM FAT_MOVIMENTO_CAPA SMC, FAT_TIPO_TRANSACAO STT  
                                    WHERE SMC.TIPO_TRANSACAO = STT.TIPO_TRANSACAO  
                                      AND SMC.EMPRESA = FMC.EMPRESA  
                                      AND SMC.REVENDA = FMC.REVENDA  
                                      AND SMC.FATOPERACAO = FMC.FATOPERACAO_ORIGINAL 
                                      AND STT.SUBTIPO_TRANSACAO = ('S')) SubtipoOriginal, 
                              TT.SUBTIPO_TRANSACAO SubtipoTransacao, 
                              TT.EXCLUIR_FCP_BASE_PIS_COFINS ExcluirFcpBasePisCofins, 
                              TT.EXCLUIR_ICMS_BASE_PIS_COFINS ExcluirIcmsBasePisCofins
                       from   FAT_MOVIMENTO_ITEM FMI, 
                              FAT_MOVIMENTO_CAPA FMC, 
                              FAT_TIPO_TRANSACAO TT,     
                              GER_DEPARTAMENTO GDP 
                       where  FMC.EMPRESA = FMI.EMPRESA 
                       and    FMC.REVENDA = FMI.REVENDA 
                       and    FMC.TIPO_TRANSACAO = FMI.TIPO_TRANSACAO 
                       and    FMC.NUMERO_NOTA_FISCAL = FMI.NUMERO_NOTA_FISCAL 
                       and    FMC.SERIE_NOTA_FISCAL = FMI.SERIE_NOTA_FISCAL 
                       and    FMC.CONTADOR = FMI.CONTADOR 
                       and    FMI.TIPO_TRANSACAO = TT.TIPO_TRANSACAO 
                       and    GDP.EMPRESA = FMC.EMPRESA 
                       and    GDP.REVENDA = FMC.REVENDA 
                       and    GDP.DEPARTAMENTO = FMC.DEPARTAMENTO ";
                    var queryComAdicionais = query;
                    // The extra condition is added only when the parameter string is non-empty. In
                    // that case the comma-separated codes are bound as a list and the rows are
                    // limited to those transaction types.
                    if (!string.IsNullOrEmpty(parametroRegistro.TransacoesNaoMovimenta))
                    {
                        queryComAdicionais += "  and FMI.TIPO_TRANSACAO IN :ListaTransacoesNaoMovimenta ";
                    }

                    // Only invoices with status 'F' and subtype 'D' or 'S', dated within the
                    // month, for this company, branch and item are read, in ORDEM_TRANSACAO order.
                    queryComAdicionais += @" and    FMC.DTA_ENTRADA_SAIDA BETWEEN :dataInicio AND :dataFim
                       and    TT.SUBTIPO_TRANSACAO IN ('D','S')
                       and    FMI.ITEM_ESTOQUE = :item
                       and    FMC.STATUS = 'F'
                       and    FMC.EMPRESA = :empresa
                       and    FMC.REVENDA = :revenda
                       order by FMI.ORDEM_TRANSACAO ";
                    foreach (var movimentoSaldoItemModel in DbContext.ObterLista<MovimentoSaldoItemModel>(queryComAdicionais,
                        new
                        {
                            empresa,
                            revenda,
                            item = numeroItemEstoque,
                            dataInicio = lDataInicio.Date,
                            dataFim = lDataFim.Date,
                            ListaTransacoesNaoMovimenta = parametroRegistro.TransacoesNaoMovimenta?.Split(",")
                        }))
                    {
                        // For subtype 'S', a Tipo of 'E' lowers the quantity and a Tipo of 'S'
                        // raises it. Subtype 'D' rows and other types leave it unchanged. Example:
                        // opening 5, then an E/S row of 3 gives 2, then an S/S row of 4 gives 6.
                        if (movimentoSaldoItemModel.Tipo == 'E'
                            && movimentoSaldoItemModel.SubtipoTransacao == 'S')
                        {
                            qtdTerceiraAuxiliar -= movimentoSaldoItemModel.Quantidade;
                        }
                        else if (movimentoSaldoItemModel.Tipo == 'S'
                            && movimentoSaldoItemModel.SubtipoTransacao == 'S')
                        {
                            qtdTerceiraAuxiliar += movimentoSaldoItemModel.Quantidade;
                        }
                    }

                    // Any result below 0.01, including negatives, is reset to 0 before workshop
                    // quantities are added. For example, -2 becomes 0. There is no such reset
                    // after the workshop addition.
                    if (qtdTerceiraAuxiliar < 0.01)
                    {
                        qtdTerceiraAuxiliar = 0;
                    }
                    listLogAcertaEstoqueTerceiros.Add(new LogAcertaEstoqueTerceirosModel
                    {
                        ItemEstoque = numeroItemEstoque,
                        Observacao = $" Quantidade Resultante das NF´S lidas = {qtdTerceiraAuxiliar}"
                    });

                    // Adds the workshop order quantity for the same item and month; a null total
                    // counts as 0.
                    qtdTerceiraAuxiliar += ofApuraQtdESaldosEstoqueModulo.RetornaTotalQuantidadePecaOs(empresa, revenda, numeroItemEstoque, lDataInicio.Date, lDataFim.Date).GetValueOrDefault(0);
                    listLogAcertaEstoqueTerceiros.Add(new LogAcertaEstoqueTerceirosModel
                    {
                        ItemEstoque = numeroItemEstoque,
                        Observacao = $" Quantidade da Oficina Lido = {qtdTerceiraAuxiliar}"
                    });
                    // The final entry carries the same value as the workshop entry, because
                    // nothing changes the quantity between them.
                    listLogAcertaEstoqueTerceiros.Add(new LogAcertaEstoqueTerceirosModel
                    {
                        ItemEstoque = numeroItemEstoque,
                        Observacao = $" Quantidade Final que foi atualizada = {qtdTerceiraAuxiliar}"
                    });

                    // The item's current third-party quantity is overwritten on every monthly
                    // pass, so after the loop it holds the last month's result.
                    pecItemRevendaModulo.AlteraQtdTerceirosPecItemRevenda(empresa, revenda, numeroItemEstoque, qtdTerceiraAuxiliar);

                    // Stores the result as the opening quantity of the following month, using the
                    // year and month derived before the item loop.
                    pecEstoqueInicialModulo.AlteraQtdTerceirosPecEstoqueinicial(empresa, revenda, numeroItemEstoque, proximoAno, proximoMes, qtdTerceiraAuxiliar);
                }

                // The ref arguments move the loop's start month forward. Without this call the
                // while condition would never become false.
                IncrementaAnoMes(ref anoInicio, ref mesInicio, ref contadorMes);
            }

            return listLogAcertaEstoqueTerceiros;
        }

        /// <summary>
        /// Adds one month to day 1 of the given month, so month 12 rolls over to month 1 of ano +
        /// 1. Each call also adds one to contadorMes.
        /// </summary>
        public void IncrementaAnoMes(ref int ano, ref int mes, ref int contadorMes)
        {
            DateTime dataAnoMes = new DateTimeBeltaro(1, mes, ano).ToDateTime();
            dataAnoMes = dataAnoMes.AddMonths(1);
            ano = dataAnoMes.Year;
            mes = dataAnoMes.Month;
            contadorMes += 1;
        }

        /// <summary>
        /// Validates the request in a fixed order, and any failure throws BeltaroException before
        /// any adjustment runs. It then calls AcertaPisCofins for all invoices or for the chosen
        /// item or invoice, and writes the audit log.
        /// </summary>
        public List<LogAcertaEstoqueModel> GerarAcertaPisCofins(ExecutarApuraQtdESaldosEstoqueRequest request)
        {
            List<LogAcertaEstoqueModel> retorno = new List<LogAcertaEstoqueModel>();
            var pecParametroModulo = new PecParametroModulo();
            FuncoesGerais verificaAcessoFuncao = new FuncoesGerais();
            FatNumeracaoLivrosModulo fatNumeracaoLivrosModulo = new FatNumeracaoLivrosModulo();
            GerRevendaModulo gerRevendaModulo = new GerRevendaModulo();
            var pecItemRevendaModulo = new PecItemRevendaModulo();
            PecItemEstoqueModulo pecItemEstoqueModulo = new PecItemEstoqueModulo();

            var dataFechamentoEstoqueSaldoMes = pecParametroModulo.ObterDataEncerramento(request.Empresa, request.Revenda);

            // A null closing date becomes the default DateTime of year 1, month 1. That value
            // always fails the check below.
            dataFechamentoEstoqueSaldoMes.GetValueOrDefault().DecodeDate(out int anoFechamento, out int mesFechamento, out _);
            DateTime.Now.DecodeDate(out int anoAtual, out int mesAtual, out _);

            // The stock closing month must be the current month or later; comparing day 1 of each
            // month ignores the day.
            if (new DateTimeBeltaro(1, mesFechamento, anoFechamento).ToDateTime() <
                new DateTimeBeltaro(1, mesAtual, anoAtual).ToDateTime())
            {
                throw new BeltaroException($@"Para executar este procedimento é necessário realizar a Classificação por Frequência e Valor para o mês atual. \r\n
               Menu: 'Peças > Gerenciamento de Estoque > Planejamento > Classificação por Frequencia e Valor (82510)'.");
            }

            // Unless all invoices are selected, at least an item code or an invoice number is
            // required.
            if (request.CkbExecutarTodasNotas != 'S' &&
                string.IsNullOrEmpty(request.CodigoItemPisCofins) &&
                !request.NotaFiscal.HasValue)
            {
                throw new BeltaroException("Código do item não informado ou nota número da nota fiscal não informado.");
            }
            var codigoItemEstoque = 0;
            // An item code is resolved to its internal stock number, and a null or 0 result means
            // the item does not exist. When only an invoice number is given, codigoItemEstoque
            // stays 0.
            if (request.CkbExecutarTodasNotas != 'S' && !string.IsNullOrEmpty(request.CodigoItemPisCofins))
            {
                var itemEstoque = pecItemEstoqueModulo.RetornaItemEstoque(request.Empresa, request.CodigoItemPisCofins, null);
                if (!itemEstoque.HasValue || itemEstoque == 0)
                    throw new BeltaroException("Item informado não existe!");

                codigoItemEstoque = itemEstoque.GetValueOrDefault();
            }

            // The ledger check applies only when accounting integration is requested and
            // PermissaoFuncao denies function 121 to the user.
            if (request.CkbIntegracaoContabil == 'S' &&
                !verificaAcessoFuncao.PermissaoFuncao(request.Usuario, 121))
            {
                DateTime data = request.AnoMes.Date.PrimeiroDia();
                // Uses the branch returned by RevendaIntegracaoContabil, or the request's branch
                // when that is null. The run is refused if the first day of the requested month is
                // on or before the date DataDiario returns for type "D".
                if (data <= fatNumeracaoLivrosModulo.DataDiario(request.Empresa, gerRevendaModulo.RevendaIntegracaoContabil(request.Empresa, request.Revenda) ?? request.Revenda, "D"))
                    throw new BeltaroException($@"[Erro 2199] Livro Diário definitivo da contabilidade já emitido.");
            }

            // Running over all invoices passes 0 as both the invoice and the item. Otherwise the
            // request values are passed, and a missing invoice number becomes 0.
            if (request.CkbExecutarTodasNotas == 'S')
            {
                AcertaPisCofins(request.Empresa, request.Revenda, request.Usuario, 0,
                          request.AnoMes, 0,
                          request.CkbRecalculaCustoMedio == 'S',
                          request.CkbRecalculaNotasServico == 'S',
                          request.CkbRecalculaQtdes == 'S',
                          request.CkbVeiculos == 'S',
                          request.CkbRecalculaNotasDescLivre == 'S',
                          request.CkbIntegracaoContabil == 'S');
            }
            else
            {
                AcertaPisCofins(request.Empresa,
                          request.Revenda,
                          request.Usuario,
                          request.NotaFiscal.GetValueOrDefault(),
                          request.AnoMes,
                          codigoItemEstoque,
                          request.CkbRecalculaCustoMedio == 'S',
                          request.CkbRecalculaNotasServico == 'S',
                          request.CkbRecalculaQtdes == 'S',
                          request.CkbVeiculos == 'S',
                          request.CkbRecalculaNotasDescLivre == 'S',
                          request.CkbIntegracaoContabil == 'S');
            }

            // The log is written only after AcertaPisCofins returns without throwing.
            GravaSisLogAcertaPisCofins(request);

            return retorno;
        }

        /// <summary>
        /// Builds one description that records the start month and options 1 to 9 from the request.
        /// Checkbox options print "Marcado" only for 'S' and "Desmarcado" for any other value. The
        /// record is sent through SisLogSingleton under the AtualizarSaldos process with
        /// Communication severity.
        /// </summary>
        public void GravaSisLogAcertaPisCofins(ExecutarApuraQtdESaldosEstoqueRequest request)
        {
            /* Operacao */
            int operacao = 1;
            string descricao = $"Usuário executou o processo [6 - Atualizar Saldos (582)] com a seguinte parametrização. ";
            // The start month is written as MM/yyyy, and the day of AnoMes is dropped.
            descricao = $"{descricao}A partir de: {request.AnoMes.ToString("MM/yyyy")}; ";
            descricao = $"{descricao}{"1 - "}{(request.CkbExecutarTodasNotas == 'S' ? "Marcado; " : "Desmarcado; ")}";
            // The item code and invoice number are inserted as they are, so a null value prints as
            // an empty text.
            descricao = $"{descricao}2 - {request.CodigoItemPisCofins}; ";
            descricao = $"{descricao}3 - {request.NotaFiscal}; ";
            descricao = $"{descricao}{"4 - "}{(request.CkbIntegracaoContabil == 'S' ? "Marcado; " : "Desmarcado; ")}";
            descricao = $"{descricao}{"5 - "}{(request.CkbRecalculaNotasServico == 'S' ? "Marcado; " : "Desmarcado; ")}";
            descricao = $"{descricao}{"6 - "}{(request.CkbRecalculaNotasDescLivre == 'S' ? "Marcado; " : "Desmarcado; ")}";
            descricao = $"{descricao}{"7 - "}{(request.CkbRecalculaCustoMedio == 'S' ? "Marcado; " : "Desmarcado; ")}";
            descricao = $"{descricao}{"8 - "}{(request.CkbVeiculos == 'S' ? "Marcado; " : "Desmarcado; ")}";
            descricao = $"{descricao}{"9 - "}{(request.CkbRecalculaQtdes == 'S' ? "Marcado; " : "Desmarcado; ")}";

            SisLogSingleton.GravarLogAsync
            (
                new SisLogBaseModel
                {
                    Empresa = request.Empresa,
                    Revenda = request.Revenda,
                    Usuario = request.Usuario,
                    Descricao = descricao,
                    Operacao = operacao,
                    Processo = EnumListaProcessos.AtualizarSaldos
                },
                EnumListaSeveridades.Communication
            );
        }

        /// <summary>
        /// Returns finalized invoice lines with item details for the company and branch. When umDia
        /// is true it covers only the request's day within the month of AnoMes; when false it
        /// covers that whole month. It can also exclude a list of transaction types.
        /// </summary>
        public List<GeraEstoqueDiarioAnaliticoResult> GeraEstoqueDiarioAnalitico(GeraEstoqueDiarioAnaliticoRequest request, bool umDia = true)
        {
            var query = @"SELECT   FMI.EMPRESA Empresa,                        
                          FMI.ITEM_ESTOQUE ItemEstoque,                   
                          FMI.NUMERO_NOTA_FISCAL NumeroNotaFiscal,        
                          PIE.CATEGORIA Categoria,                      
                          PIE.GRUPO Grupo,                          
                          FMI.SERIE_NOTA_FISCAL SerieNotaFiscal,        
                          FMC.DTA_ENTRADA_SAIDA DtaEntradaSaida,              
                          FMI.VAL_CUSTO_MEDIO ValCustoMedio,                
                          FTT.TIPO_TRANSACAO TipoTransacao,                
                          FTT.TIPO Tipo,                          
                          PIE.ITEM_ESTOQUE_PUB ItemEstoquePub,              
                          PIE.DES_ITEM_ESTOQUE DesItemEstoque,               
                          PIE.CODIGO_INVERTIDO CodigoInvertido               
                 FROM     FAT_MOVIMENTO_CAPA              FMC,
                          FAT_MOVIMENTO_ITEM              FMI,
                          PEC_ITEM_ESTOQUE                PIE,
                          FAT_TIPO_TRANSACAO              FTT 
                 WHERE    FMC.EMPRESA                    = FMI.EMPRESA            
                 AND      FMC.REVENDA                    = FMI.REVENDA           
                 AND      FMC.NUMERO_NOTA_FISCAL         = FMI.NUMERO_NOTA_FISCAL 
                 AND      FMC.SERIE_NOTA_FISCAL          = FMI.SERIE_NOTA_FISCAL  
                 AND      FMC.TIPO_TRANSACAO             = FMI.TIPO_TRANSACAO     
                 AND      FMC.CONTADOR                   = FMI.CONTADOR           
                 AND      FMC.TIPO_TRANSACAO             = FTT.TIPO_TRANSACAO     
                 AND      FMI.EMPRESA                    = PIE.EMPRESA            
                 AND      FMI.ITEM_ESTOQUE               = PIE.ITEM_ESTOQUE       
                 AND      FMC.STATUS = 'F'
                 AND      FMC.EMPRESA = :empresa
                 AND      FMC.REVENDA = :revenda ";

            // dataFim defaults to now because it is always bound, but the SQL refers to it only in
            // month mode.
            DateTime dataInicio, dataFim = DateTime.Now;
            request.AnoMes.DecodeDate(out var ano, out var mes, out _);

            if (umDia)
            {
                // The date is built from request.Dia and the month and year of AnoMes. Both bounds
                // use :dataInicio, so only that one date matches.
                dataInicio = new DateTimeBeltaro(request.Dia, mes, ano).ToDateTime();
                query += @"  AND FMC.DTA_ENTRADA_SAIDA between :dataInicio AND :dataInicio ";
            }
            else
            {
                const int dia = 1;
                // Month mode runs from day 1 to the last day given by UltimoDia.
                dataInicio = new DateTimeBeltaro(dia, mes, ano).ToDateTime();
                dataFim = dataInicio.UltimoDia();
                query += @"  AND FMC.DTA_ENTRADA_SAIDA between :dataInicio AND :dataFim ";
            }

            // When TipoTransacao is non-empty, its comma-separated codes are bound as a list, and
            // lines with those transaction types are excluded.
            if (!string.IsNullOrEmpty(request.TipoTransacao))
            {
                query += @" and FMI.TIPO_TRANSACAO NOT IN :ListaTransacao ";
            }

            return DbContext.ObterLista<GeraEstoqueDiarioAnaliticoResult>(query,
                        new
                        {
                            empresa = request.Empresa,
                            revenda = request.Revenda,
                            dataInicio,
                            dataFim,
                            listaTransacao = request.TipoTransacao?.Split(",")
                        });
        }
    }
}
