/*
 * Rebuilds the stock quantity, stock value and unit cost of each part that had STATUS 'F' note
 * movements between dataInicio and dataFinal. It replays those movements in ORDEM_TRANSACAO order
 * on top of the ano/mes opening balance. For every replayed movement it recomputes the PIS and
 * COFINS bases and values, derives the movement's cost, and writes them back through
 * FatMovimentoItemModulo. After a part's movements, the closing quantity, value and optional
 * reserved quantities go to PecItemRevendaModulo, and the same closing figures become the
 * proximoAno/proximoMes opening balance through PecEstoqueInicialModulo. Opening balances,
 * movements and reservation totals are each loaded once, then searched per part, and at the end
 * the item totals of every note in the period are summed into the note headers.
 */
using Dapper;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral.Compartilhado;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Extensions;
using System;
using System.Collections.Generic;

namespace MelveLin.Pecas.Modulos
{
    public partial class ApuraQtdESaldosEstoqueModulo : BaseModulo
    {
        /// <summary>
        /// Replays one period for a company and branch. itemEstoque 0 means every part with
        /// movements; any other value narrows each query to that part. notaFiscal above 0 keeps
        /// only movements of that note number and lets a movement's own PctPis/PctCofins replace
        /// the part rates. transacoesDesconsiderar is a comma-separated list of transaction types
        /// left out of the replay. Both ref lists are only appended to, so entries already in them
        /// stay.
        /// </summary>
        public void AcertaPecas(int empresa, int revenda, int ano, int mes, int proximoAno, int proximoMes, long notaFiscal, int itemEstoque, DateTime dataInicio, DateTime dataFinal, double percPisNovos, double percCofinsNovos, bool estPecasSt, bool somaFretePfIcmret, bool recalculaQtd, string marca, string transacoesDesconsiderar, char ipiBasePis, bool lucroPresumido, ref List<AcertaPisCofinsModel> acertaPisCofins, ref List<AcertaPisCofinsItemModel> acertaPisCofinsItensLista)
        {
            // Becomes true once the replay block has run for any part. The note-header
            // recalculation at the end runs only when it is true, so a run in which no part
            // qualifies leaves the headers untouched.
            bool acertouPiscofinsItem = false;
            // Set by an outgoing Subtipo 'A' movement whose quantity empties the stock, and that
            // is the only way such a movement gets its item row rewritten by
            // AtualizaPisCofinsItem. It is reset at the start of every non-'E' movement, so one
            // exit's result does not carry to the next.
            bool valCustoElevado = false;

            PecItemRevendaModulo pecItemRevendaModulo = new PecItemRevendaModulo();
            // Called before the part list is read, with the same empresa, revenda, itemEstoque and
            // recalculaQtd, so whatever it does to the part records happens before any per-part
            // update further down.
            pecItemRevendaModulo.ZeraCadastro(empresa, revenda, itemEstoque, recalculaQtd);

            FatMovimentoCapaModulo fatMovimentoCapaModulo = new FatMovimentoCapaModulo();
            FatMovimentoItemModulo fatMovimentoItemModulo = new FatMovimentoItemModulo();
            PecItemRevendaModulo pecItemRevendaMod = new PecItemRevendaModulo();
            PecEstoqueInicialModulo pecEstoqueInicialMod = new PecEstoqueInicialModulo();

            #region Busca itens que tiveram mov no periodo
            // Lists each part of this branch with at least one item on a STATUS 'F' note whose
            // DTA_ENTRADA_SAIDA falls in the period, with the BASE_PIS/BASE_COFINS percentages and
            // import rates from PEC_ITEM_ESTOQUE. Parts without movements are not returned, so
            // this method writes no next-month opening balance for them.
            string vSql = @"select PIR.ITEM_ESTOQUE ItemEstoque,    
                                  PIE.BASE_PIS BasePis,        
                                  PIE.BASE_COFINS BaseCofins,      
                                  COALESCE(PIE.PCT_PIS_IMPORTA,0)     PctPisImporta, 
                                  COALESCE(PIE.PCT_COFINS_IMPORTA, 0) PctCofinsImporta 
                           from   PEC_ITEM_REVENDA PIR, 
                                  PEC_ITEM_ESTOQUE PIE 
                           where  PIR.EMPRESA =  :empresa
                           and    PIR.REVENDA =  :revenda
                           and    PIE.EMPRESA =  PIR.EMPRESA
                           and    PIE.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE 
                           and    PIR.ITEM_ESTOQUE in ( 
                                   select FMI.ITEM_ESTOQUE 
                                   from   FAT_MOVIMENTO_CAPA FMC, 
                                          FAT_MOVIMENTO_ITEM FMI 
                                   where  PIR.EMPRESA = FMI.EMPRESA 
                                   and    PIR.REVENDA = FMI.REVENDA 
                                   and    PIR.ITEM_ESTOQUE = FMI.ITEM_ESTOQUE 
                                   and    FMC.EMPRESA = FMI.EMPRESA 
                                   and    FMC.REVENDA = FMI.REVENDA 
                                   and    FMC.TIPO_TRANSACAO = FMI.TIPO_TRANSACAO 
                                   and    FMC.NUMERO_NOTA_FISCAL = FMI.NUMERO_NOTA_FISCAL 
                                   and    FMC.SERIE_NOTA_FISCAL = FMI.SERIE_NOTA_FISCAL 
                                   and    FMC.CONTADOR = FMI.CONTADOR
                                   and    FMC.DTA_ENTRADA_SAIDA BETWEEN :dataInicio AND :dataFinal
                                   and    FMC.STATUS = 'F') ";

            // Appended after the subquery's closing parenthesis, so it filters the outer PIR rows.
            // The itemEstoque parameter is passed in every case and is simply not referenced by
            // the SQL when the clause is absent.
            if (itemEstoque != 0)
            {
                vSql += " and PIR.ITEM_ESTOQUE = :itemEstoque ";
            }

            // Each returned row drives one pass of the loop below; the running totals and lookups
            // inside work per part, keyed on ItemEstoque.
            List<PecasMovimentadasModel> itensMovimentados = DbContext.ObterLista<PecasMovimentadasModel>(vSql, new { empresa, revenda, itemEstoque, dataInicio, dataFinal });

            // Running totals for the part being replayed: valEstoque is the stock value,
            // qtdContabil the stock quantity, and qtdManterCalculo the divisor for the average
            // unit cost, which restarts when an entry arrives while qtdContabil is negative. All
            // are reset at the start of every part.
            double valEstoque = 0;
            double qtdContabil = 0;
            double qtdManterCalculo = 0;
            double valPis = 0;
            double valCofins = 0;
            double valPisOutro = 0;
            double valCofinsOutro = 0;

            // Lookup caches filled on the first part that needs them and then searched for every
            // later part. With itemEstoque 0 each holds rows for the whole branch, so one query
            // per table serves the entire run.
            List<SaldoInicialPecaModel> listaEstoqueInicial = null;
            List<MovimentacaoItemRecalcularSaldoModel> listaMovimentoItem = null;
            List<PecaOrcadaModel> listaQuantPecasOrcadas = null;
            List<PecaAlocadaModel> listaUtilizacaoPeca = null;
            List<PecaNegociacaoModel> listaPecasNegociacao = null;
            #endregion

            foreach (var item in itensMovimentados)
            {
                // The part's BASE_PIS and BASE_COFINS, used further down as a percentage of the
                // computed base rather than as an amount: 100 keeps the full base, 50 halves it,
                // and 0 or null skips that tax for every movement of the part.
                var pisAliquotaMovimento = item.BasePis;
                var cofinsAliquotaMovimento = item.BaseCofins;

                #region Estoque Inicial
                if (listaEstoqueInicial == null)
                {
                    if (itemEstoque == 0)
                    {
                        vSql = @"select ITEM_ESTOQUE ItemEstoque, 
                                  VAL_ESTOQUE ValEstoque,
                                  QTD_CONTABIL  QtdContabil
                           from   PEC_ESTOQUEINICIAL  
                           where  EMPRESA = :empresa
                           and    REVENDA = :revenda
                           and    ANO = :ano
                           and    MES = :mes ";
                        listaEstoqueInicial = DbContext.ObterLista<SaldoInicialPecaModel>(vSql, new { empresa, revenda, ano, mes });
                    }
                    else
                    {
                        vSql = @"select ITEM_ESTOQUE ItemEstoque, 
                                  VAL_ESTOQUE ValEstoque,
                                  QTD_CONTABIL  QtdContabil
                           from   PEC_ESTOQUEINICIAL  
                           where  EMPRESA = :empresa
                           and    REVENDA = :revenda
                           and    ITEM_ESTOQUE = :itemEstoque
                           and    ANO = :ano
                           and    MES = :mes ";
                        listaEstoqueInicial = DbContext.ObterLista<SaldoInicialPecaModel>(vSql, new { empresa, revenda, itemEstoque, ano, mes });
                    }
                }

                // Find returns null when the part has no opening row for ano/mes, which sends the
                // next step into the branch that starts the part from zero quantity and value.
                var estoqueInicial = listaEstoqueInicial.Find(x => x.ItemEstoque == item.ItemEstoque);
                #endregion

                #region Recalcular Movimentações
                // && binds tighter than ||. A part without an opening balance starts from zero.
                // When one part is requested, the running totals are zeroed once
                // the movement list has already been loaded. Otherwise the totals start from the
                // opening value and quantity.
                if (estoqueInicial == null || itemEstoque != 0 && listaMovimentoItem != null && listaMovimentoItem.Count != 0)
                {
                    valEstoque = 0;
                    qtdContabil = 0;
                    qtdManterCalculo = 0;
                    valPis = 0;
                    valCofins = 0;
                }
                else
                {
                    valEstoque = (double)estoqueInicial.ValEstoque;
                    qtdContabil = estoqueInicial.QtdContabil;
                    qtdManterCalculo = qtdContabil;
                    // PIS and COFINS start at zero in both branches; valPisOutro and
                    // valCofinsOutro are not reset here because every movement reassigns them
                    // before they are read.
                    valPis = 0;
                    valCofins = 0;
                }

                // Loaded once for the whole run, like the other caches. A column added to one of
                // the two queries for use below must also be added to the other, or the cost steps
                // will read it as null and treat it as 0 in that mode.
                if (listaMovimentoItem == null)
                {
                    if (itemEstoque == 0)
                    {
                        // With SOMAR_II_TOTAL_NF 'S' the IMPOSTO_IMPORTACAO is folded into
                        // ValTotalNotaItem, so every later use of the item total includes it; the
                        // FCP components are summed into ValFcp with nulls as 0.
                        vSql = @"select FMI.QUANTIDADE Quantidade,      
                                  FMI.VAL_CUSTO_MEDIO ValCustoMedio, 
                                  FMI.VAL_PIS ValPis,         
                                  FMI.VAL_COFINS ValCofins,      
                                  FMI.BASE_PIS BasePis,        
                                  FMI.BASE_COFINS BaseCofins,     
                                  FMI.PCT_PIS PctPis,         
                                  FMI.PCT_COFINS PctCofins,      
                             (case when FMC.SOMAR_II_TOTAL_NF = 'S' then 
                                     FMI.VAL_TOTAL_NOTA_ITEM + 
                                       COALESCE(FMI.IMPOSTO_IMPORTACAO, 0) 
                                 else 
                                     FMI.VAL_TOTAL_NOTA_ITEM  
                              end) ValTotalNotaItem, 
                                  FMI.VAL_ICMS ValIcms,        
                                  FMI.VAL_ICMS_FRETE_SEGURO ValIcmsFreteSeguro, 
                                  FMI.VAL_IPI ValIpi,         
                                  FMI.VAL_FRETE ValFrete,       
                                  FMI.VAL_SEGURO ValSeguro,      
                                  FMI.VAL_ENCARGOS_FINANCEIROS ValEncargosFinanceiros, 
                                  FMI.VAL_FRETE_PF ValFretePf,    
                                  FMI.VAL_ICMS_FRETE_PF ValIcmsFretePf, 
                                  FMI.VAL_EMBALAGEM ValEmbalagem,    
                                  FMI.VAL_ICMS_RETIDO ValIcmsRetido,
                                  FMI.VAL_FCP_ST ValFcpSt,      
                                  COALESCE(FMI.VAL_ICMS_COMB_POBREZA,0)+ 
                                  COALESCE(FMI.VAL_FCP_EFETIVO,0)+COALESCE(FMI.VAL_FCP_OUTROS,0)+COALESCE(FMI.VAL_FCP_DIFERIDO,0) AS ValFcp, 
                                  FMI.EMPRESA Empresa,         
                                  FMI.REVENDA Revenda,         
                                  FMI.TIPO_TRANSACAO TipoTransacao,  
                                  FMI.NUMERO_NOTA_FISCAL NumeroNotaFiscal, 
                                  FMI.SERIE_NOTA_FISCAL SerieNotaFiscal,  
                                  FMI.CONTADOR Contador,           
                                  FMI.ITEM_ESTOQUE ItemEstoque,       
                                  FMI.VAL_SERVICO_COMANDER ValServicoComander, 
                                  FMI.VAL_MAJORACAO_COFINS ValMajoracaoCofins, 
                                  FMI.VAL_DESP_ADUANEIRA ValDespAduaneira, 
                                  FMI.VAL_ICMS_RETIDO_PF ValIcmsRetidoPf,
                                  FMI.VAL_DESCONTO ValDesconto,       
                                  FMI.ORDEM_TRANSACAO OrdemTransacao,    
                                  FMI.VAL_PIS_FPF ValPisFpf, 
                                  FMI.VAL_COFINS_FPF ValCofinsFpf, 
                                  FMI.ORDEM Ordem,                          
                                  FMI.VAL_CREDITO_ICMS_SIMPLES_NAC ValCreditoIcmsSimplesNac, 
                                  FMC.SOMA_ICMRET_CUSTO SomaIcmretCusto,  
                                  FMC.REGIME_ESPECIAL_ST RegimeEspecialSt, 
                                  FMC.SOMA_ICMS_NORMAL_CUSTO SomaIcmsNormalCusto, 
                                  FMC.DTA_ENTRADA_SAIDA DtaEntradaSaida,  
                                  FMC.SOMA_IPI_BASE_ICMS SomaIpiBaseIcms, 
                                  FMC.FATOPERACAO_ORIGINAL FatoperacaoOriginal, 
                                  FMC.NOTA_PRODUTO_IMPORTADO NotaProdutoImportado, 
                                  FMC.DEDUZ_ICMS_FPF_CUSTO_PECA DeduzIcmsFpfCustoPeca, 
                                  FMC.SOMAR_ICMSST_BASE_PISCOFINS SomaIcmsstBasePiscofins, 
                                  FMC.BASE_ICMS_RETIDO_BRUTO BaseIcmsRetidoBruto, 
                                  FMC.ENTRADA_INDUSTRIALIZACAO EntradaIndustrializacao, 
                                  TT.SOMAR_IPI_PIS_COFINS_DEV_SAI SomarIpiPisCofinsDevSai, 
                                  TT.TIPO Tipo,              
                                  TT.SUBTIPO_TRANSACAO SubtipoTransacao, 
                                  TT.CALCULA_PIS_COFINS CalculaPisCofins, 
                                  TT.ISENTO_PIS_COFINS_PECAS IsentoPisCofinsPecas, 
                                  TT.EXCLUIR_FCP_BASE_PIS_COFINS ExcluirFcpBasePisCofins, 
                                  TT.EXCLUIR_ICMS_BASE_PIS_COFINS ExcluirIcmsBasePisCofins, 
                                  FMI.VAL_SUFRAMA ValSuframa,        
                                  FMI.VALOR_ICMS_AUX_OUTROS ValorIcmsAuxOutros, 
                                  FMI.VALOR_ICMSRET_ARECOLHER ValorIcmsretArecolher, 
                                  FMI.VAL_ICMS_COMB_POBREZA ValIcmsCombPobreza, 
                                  FMC.SUBST_PISCOFINS_PECA SubstPiscofinsPeca, 
                                  FMC.SOMA_ICMS_ANTECIPADO_CUSTO SomaIcmsAntecipadoCusto, 
                                  FMI.VAL_ICMS_ANTECIPADO ValIcmsAntecipado,
                                  FMI.VAL_FCP_ST_ARECOLHER ValFcpStARecolher
                           from   FAT_MOVIMENTO_ITEM FMI, 
                                  FAT_MOVIMENTO_CAPA FMC, 
                                  FAT_TIPO_TRANSACAO TT     
                           where  FMC.EMPRESA = FMI.EMPRESA 
                           and    FMC.REVENDA = FMI.REVENDA 
                           and    FMC.TIPO_TRANSACAO = FMI.TIPO_TRANSACAO 
                           and    FMC.NUMERO_NOTA_FISCAL = FMI.NUMERO_NOTA_FISCAL 
                           and    FMC.SERIE_NOTA_FISCAL = FMI.SERIE_NOTA_FISCAL 
                           and    FMC.CONTADOR = FMI.CONTADOR 
                           and    FMI.TIPO_TRANSACAO = TT.TIPO_TRANSACAO
                           and    FMC.DTA_ENTRADA_SAIDA BETWEEN :dataInicio AND :dataFinal
                           and    FMC.STATUS = 'F'
                           and    FMC.EMPRESA = :empresa
                           and    FMC.REVENDA = :revenda ";
                        // The string is split on commas and passed as ListaTransacao, and Dapper
                        // expands the array into the NOT IN value list. The clause is only
                        // appended for a non-empty string, so the null parameter is not referenced
                        // otherwise.
                        if (!string.IsNullOrEmpty(transacoesDesconsiderar))
                        {
                            vSql += " and FMI.TIPO_TRANSACAO NOT IN :ListaTransacao ";
                        }
                        // Restricts to one note number but not to a series or transaction type, so
                        // all notes sharing that number in the period are replayed.
                        if (notaFiscal > 0)
                        {
                            vSql += " and FMC.NUMERO_NOTA_FISCAL = :notaFiscal ";
                        }
                        // Ordering by part, then ORDEM_TRANSACAO, fixes the replay sequence. The
                        // average cost an exit takes depends on every entry before it, so a
                        // different order changes the costs written back.
                        vSql += "  ORDER BY FMI.ITEM_ESTOQUE, FMI.ORDEM_TRANSACAO  ";
                        listaMovimentoItem = DbContext.ObterLista<MovimentacaoItemRecalcularSaldoModel>(vSql, new { empresa, revenda, itemEstoque, dataInicio, dataFinal, notaFiscal, ListaTransacao = transacoesDesconsiderar?.Split(",") });
                    }
                    else
                    {
                        // Same movement query narrowed to FMI.ITEM_ESTOQUE; only ORDEM_TRANSACAO
                        // is needed in the ORDER BY because all rows belong to one part.
                        vSql = @"select 
						                                FMI.QUANTIDADE Quantidade,      
                                        FMI.VAL_CUSTO_MEDIO ValCustoMedio, 
                                        FMI.VAL_PIS ValPis,         
                                        FMI.VAL_COFINS ValCofins,                
                                        FMI.PCT_PIS PctPis,         
                                        FMI.PCT_COFINS PctCofins,      
                                        FMI.VAL_ICMS ValIcms,        
                                        FMI.VAL_ICMS_FRETE_SEGURO ValIcmsFreteSeguro, 
                                        FMI.VAL_IPI ValIpi,         
                                        FMI.VAL_FRETE ValFrete,       
                                        FMI.VAL_SEGURO ValSeguro,      
                                        FMI.VAL_ENCARGOS_FINANCEIROS ValEncargosFinanceiros, 
                                        FMI.VAL_FRETE_PF ValFretePf,    
                                        FMI.VAL_ICMS_FRETE_PF ValIcmsFretePf, 
                                        FMI.VAL_EMBALAGEM ValEmbalagem,    
                                        FMI.VAL_ICMS_RETIDO ValIcmsRetido, 
                                        FMI.VAL_FCP_ST ValFcpSt,      
                                        COALESCE(FMI.VAL_ICMS_COMB_POBREZA,0)+ 
                                        COALESCE(FMI.VAL_FCP_EFETIVO,0)+COALESCE(FMI.VAL_FCP_OUTROS,0)+COALESCE(FMI.VAL_FCP_DIFERIDO,0) AS ValFcp, 
                                        FMI.VAL_FCP_EFETIVO ValFcpEfetivo, 
                                        FMI.EMPRESA Empresa,         
                                        FMI.REVENDA Revenda,         
                                        FMI.TIPO_TRANSACAO TipoTransacao,  
                                        FMI.NUMERO_NOTA_FISCAL NumeroNotaFiscal, 
                                        FMI.SERIE_NOTA_FISCAL SerieNotaFiscal,  
                                        FMI.CONTADOR Contador,           
                                        FMI.ITEM_ESTOQUE ItemEstoque,       
                                        (case when FMC.SOMAR_II_TOTAL_NF = 'S' then 
                                                FMI.VAL_TOTAL_NOTA_ITEM + 
                                                  COALESCE(FMI.IMPOSTO_IMPORTACAO, 0) 
                                            else
                                                FMI.VAL_TOTAL_NOTA_ITEM 
                                         end) ValTotalNotaItem, 
                                        FMI.VAL_SERVICO_COMANDER ValServicoComander, 
                                        FMI.VAL_MAJORACAO_COFINS ValMajoracaoCofins, 
                                        FMI.VAL_DESP_ADUANEIRA ValDespAduaneira, 
                                        FMI.VAL_ICMS_RETIDO_PF ValIcmsRetidoPf, 
                                        FMI.VAL_DESCONTO ValDesconto,       
                                        FMI.ORDEM_TRANSACAO OrdemTransacao,    
                                        FMI.VAL_PIS_FPF ValPisFpf, 
                                        FMI.VAL_COFINS_FPF ValCofinsFpf, 
                                        FMI.ORDEM Ordem,              
                                        FMI.BASE_PIS BasePis, 
                                        FMI.BASE_COFINS BaseCofins,        
                                        FMI.VAL_CREDITO_ICMS_SIMPLES_NAC ValCreditoIcmsSimplesNac, 
                                        FMC.SOMA_ICMRET_CUSTO SomaIcmretCusto,  
                                        FMC.REGIME_ESPECIAL_ST RegimeEspecialSt, 
                                        FMC.SOMA_ICMS_NORMAL_CUSTO SomaIcmsNormalCusto, 
                                        FMC.DTA_ENTRADA_SAIDA DtaEntradaSaida,  
                                        FMC.SOMA_IPI_BASE_ICMS SomaIpiBaseIcms, 
                                        FMC.FATOPERACAO_ORIGINAL FatoperacaoOriginal, 
                                        FMC.NOTA_PRODUTO_IMPORTADO NotaProdutoImportado, 
                                        FMC.DEDUZ_ICMS_FPF_CUSTO_PECA DeduzIcmsFpfCustoPeca, 
                                        FMC.SOMAR_ICMSST_BASE_PISCOFINS SomarIcmsstBasePiscofins, 
                                        FMC.BASE_ICMS_RETIDO_BRUTO BaseIcmsRetidoBruto, 
                                        FMC.ENTRADA_INDUSTRIALIZACAO EntradaIndustrializacao, 
                                        TT.SOMAR_IPI_PIS_COFINS_DEV_SAI SomarIpiPisCofinsDevSai, 
                                        TT.TIPO Tipo,              
                                        TT.SUBTIPO_TRANSACAO SubtipoTransacao, 
                                        TT.CALCULA_PIS_COFINS CalculaPisCofins, 
                                        TT.ISENTO_PIS_COFINS_PECAS IsentoPisCofinsPecas, 
                                        TT.EXCLUIR_FCP_BASE_PIS_COFINS ExcluirFcpBasePisCofins, 
                                        TT.EXCLUIR_ICMS_BASE_PIS_COFINS ExcluirIcmsBasePisCofins, 
                                        FMI.VAL_SUFRAMA ValSuframa,        
                                        FMI.VALOR_ICMS_AUX_OUTROS ValorIcmsAuxOutros, 
                                        FMI.VALOR_ICMSRET_ARECOLHER ValorIcmsretArecolher, 
                                        FMI.VAL_ICMS_COMB_POBREZA ValIcmsCombPobreza, 
                                        FMC.SUBST_PISCOFINS_PECA SubstPiscofinsPeca, 
                                        FMC.SOMA_ICMS_ANTECIPADO_CUSTO SomaIcmsAntecipadoCusto, 
                                        FMI.VAL_ICMS_ANTECIPADO ValIcmsAntecipado,
                                        FMI.VAL_FCP_ST_ARECOLHER ValFcpStARecolher
                                 from   FAT_MOVIMENTO_ITEM FMI, 
                                        FAT_MOVIMENTO_CAPA FMC, 
                                        FAT_TIPO_TRANSACAO TT     
                                 where  FMC.EMPRESA = FMI.EMPRESA 
                                 and    FMC.REVENDA = FMI.REVENDA 
                                 and    FMC.TIPO_TRANSACAO = FMI.TIPO_TRANSACAO 
                                 and    FMC.NUMERO_NOTA_FISCAL = FMI.NUMERO_NOTA_FISCAL 
                                 and    FMC.SERIE_NOTA_FISCAL = FMI.SERIE_NOTA_FISCAL 
                                 and    FMC.CONTADOR = FMI.CONTADOR 
                                 and    FMI.TIPO_TRANSACAO = TT.TIPO_TRANSACAO
                                 and    FMC.DTA_ENTRADA_SAIDA BETWEEN :dataInicio AND :dataFinal
                                 and    FMC.STATUS = 'F'
                                 and    FMC.EMPRESA = :empresa
                                 and    FMC.REVENDA =  :revenda
                                 and    FMI.ITEM_ESTOQUE = :itemEstoque ";
                        // Same optional transaction and note filters as the all-parts query.
                        if (!string.IsNullOrEmpty(transacoesDesconsiderar))
                        {
                            vSql += " and FMI.TIPO_TRANSACAO NOT IN :ListaTransacao ";
                        }
                        if (notaFiscal > 0)
                        {
                            vSql += " and FMC.NUMERO_NOTA_FISCAL = :notaFiscal ";
                        }
                        vSql += "  ORDER BY FMI.ORDEM_TRANSACAO  ";
                        listaMovimentoItem = DbContext.ObterLista<MovimentacaoItemRecalcularSaldoModel>(vSql, new { empresa, revenda, itemEstoque, dataInicio, dataFinal, notaFiscal, ListaTransacao = transacoesDesconsiderar?.Split(",") });
                    }
                }
                #endregion

                // FindAll keeps the list's order, so the part's movements are replayed in
                // ORDEM_TRANSACAO order.
                var movimetoItemFiltro = listaMovimentoItem.FindAll(x => x.ItemEstoque == item.ItemEstoque);
                movimetoItemFiltro = movimetoItemFiltro == null ? new List<MovimentacaoItemRecalcularSaldoModel>() : movimetoItemFiltro;
                double basePisGeral = 0;
                double baseCofinsGeral = 0;
                //Estoque - Movimentado
                if (itemEstoque == 0 && movimetoItemFiltro != null || itemEstoque != 0 && listaMovimentoItem.Count > 0)
                {
                    #region Calcula valores e saldo
                    acertouPiscofinsItem = true;
                    // Holds the current movement's cost. After a movement is written it becomes a
                    // per-unit figure, which the next exit can fall back on; it starts at 0 for
                    // each part.
                    double valAnteriorRecalculado = 0;
                    foreach (var itemLista in movimetoItemFiltro)
                    {
                        // Per-movement bases for the freight, insurance, packaging and
                        // financial-charge portion, plus the ICMS excluded from the PIS/COFINS
                        // base.
                        double valIcmsExcluido = 0;
                        double valFreteSeguroEncargos = 0;
                        double valFreteSeguroEncargosOutros = 0;

                        #region Verifica se faz o calculo do PIS
                        // PIS is recalculated only when the part's BASE_PIS percentage is
                        // positive, the transaction type has CALCULA_PIS_COFINS 'S', and
                        // ISENTO_PIS_COFINS_PECAS is not 'S'.
                        if (pisAliquotaMovimento.GetValueOrDefault(0) > 0 && itemLista.CalculaPisCofins == 'S' && itemLista.IsentoPisCofinsPecas != 'S')
                        {
                            // For Tipo 'E' movements on an imported-product note, the movement's
                            // stored BASE_PIS is taken as is, skipping the IPI, ICMS-ST and ICMS
                            // exclusion steps; the percentage scaling and discount below still
                            // apply.
                            if (itemLista.NotaProdutoImportado == 'S' && itemLista.Tipo == 'E')
                            {
                                basePisGeral = (double)itemLista.BasePis.GetValueOrDefault(0);
                            }
                            else
                            {
                                // IPI joins the base only when the ipiBasePis argument is 'S', the
                                // movement is Tipo 'E' and the note is not an industrialization
                                // entry. Example: item total 1000 and IPI 100 give a base of 1100,
                                // otherwise 1000.
                                if (ipiBasePis == 'S' && itemLista.Tipo == 'E' && itemLista.EntradaIndustrializacao != 'S')
                                {
                                    basePisGeral = CNPUtils.RoundToCNP((double)(itemLista.ValTotalNotaItem.GetValueOrDefault(0) + itemLista.ValIpi.GetValueOrDefault(0)), -2);
                                }
                                else
                                {
                                    basePisGeral = CNPUtils.RoundToCNP((double)itemLista.ValTotalNotaItem.GetValueOrDefault(0), -2);
                                }

                                if (itemLista.SomarIcmsstBasePiscofins == 'S')
                                {
                                    basePisGeral += (double)itemLista.ValIcmsRetido.GetValueOrDefault(0);
                                }

                                // Only PIS receives this IPI addition for Subtipo 'D' movements of
                                // Tipo 'S'. The COFINS block has no matching step, so the two
                                // bases can differ by the IPI amount.
                                if (itemLista.Tipo == 'S' && itemLista.SubtipoTransacao == 'D' && itemLista.SomarIpiPisCofinsDevSai == 'S')
                                {
                                    basePisGeral += (double)itemLista.ValIpi.GetValueOrDefault(0);
                                }

                                // The ICMS to exclude is VAL_ICMS when positive, otherwise
                                // VALOR_ICMS_AUX_OUTROS, plus the summed FCP when
                                // EXCLUIR_FCP_BASE_PIS_COFINS is also 'S'. Example: base 1100,
                                // ICMS 180 and FCP 20 with both flags give 1100 - 200 = 900; a
                                // result below zero is clamped to 0.
                                if (itemLista.ExcluirIcmsBasePisCofins == 'S')
                                {
                                    valIcmsExcluido = itemLista.ValIcms.GetValueOrDefault() > 0 ? (double)itemLista.ValIcms.GetValueOrDefault() : (double)itemLista.ValorIcmsAuxOutros.GetValueOrDefault(0);
                                    valIcmsExcluido = valIcmsExcluido + (itemLista.ExcluirFcpBasePisCofins == 'S' ? (double)itemLista.ValFcp.GetValueOrDefault() : 0);
                                    basePisGeral = Math.Max(0, basePisGeral - valIcmsExcluido);
                                }
                            }

                            // The part's BASE_PIS percentage scales the base. Example: base 900
                            // with BASE_PIS 100 stays 900; with 50 it becomes 450.
                            basePisGeral = CNPUtils.RoundToCNP(basePisGeral * (pisAliquotaMovimento.GetValueOrDefault(0) / 100), -2);

                            // The discount comes off after the percentage scaling, so a halved
                            // base still loses the whole discount. For marca "RENA" with
                            // BASE_ICMS_RETIDO_BRUTO 'S' the discount stays in the base. A
                            // discount at least as large as the base leaves it zero or negative,
                            // and then valPis is not recomputed below.
                            if (marca != "RENA" || itemLista.BaseIcmsRetidoBruto != 'S')
                            {
                                basePisGeral -= (double)itemLista.ValDesconto.GetValueOrDefault(0);
                            }
                        }
                        else
                        {
                            // When PIS does not apply, both the base and the value are cleared, so
                            // any write for this movement carries zero PIS.
                            basePisGeral = 0;
                            valPis = 0;
                        }

                        // Freight, insurance, packaging and financial charges form the separate
                        // "outros" PIS base, computed whether or not the main PIS applies. A
                        // negative sum is stored as 0.
                        valFreteSeguroEncargos = CNPUtils.RoundToCNP((double)(itemLista.ValFrete.GetValueOrDefault(0) + itemLista.ValSeguro.GetValueOrDefault(0) + itemLista.ValEmbalagem.GetValueOrDefault(0) + itemLista.ValEncargosFinanceiros.GetValueOrDefault(0)), -2);

                        if (valFreteSeguroEncargos > 0)
                        {
                            valFreteSeguroEncargos = CNPUtils.RoundToCNP(valFreteSeguroEncargos, -2);
                        }
                        else
                        {
                            valFreteSeguroEncargos = 0;
                        }
                        #endregion

                        #region Verifica se faz o calculo do COFINS
                        // COFINS mirrors the PIS steps with its own BASE_COFINS percentage, except
                        // that Subtipo 'D' exits get no IPI addition.
                        if (cofinsAliquotaMovimento.GetValueOrDefault(0) > 0 && itemLista.CalculaPisCofins == 'S' && itemLista.IsentoPisCofinsPecas != 'S')
                        {
                            if (itemLista.NotaProdutoImportado == 'S' && itemLista.Tipo == 'E')
                            {
                                baseCofinsGeral = (double)itemLista.BaseCofins.GetValueOrDefault(0);
                            }
                            else
                            {
                                if (ipiBasePis == 'S' && itemLista.Tipo == 'E' && itemLista.EntradaIndustrializacao != 'S')
                                {
                                    baseCofinsGeral = CNPUtils.RoundToCNP((double)(itemLista.ValTotalNotaItem.GetValueOrDefault(0) + itemLista.ValIpi.GetValueOrDefault(0)), -2);
                                }
                                else
                                {
                                    baseCofinsGeral = CNPUtils.RoundToCNP((double)itemLista.ValTotalNotaItem.GetValueOrDefault(0), -2);
                                }

                                if (itemLista.SomarIcmsstBasePiscofins == 'S')
                                {
                                    baseCofinsGeral += (double)itemLista.ValIcmsRetido.GetValueOrDefault(0);
                                }

                                // valIcmsExcluido is recomputed here from the same fields, so the
                                // COFINS exclusion does not depend on the PIS block having run.
                                if (itemLista.ExcluirIcmsBasePisCofins == 'S')
                                {
                                    valIcmsExcluido = itemLista.ValIcms.GetValueOrDefault() > 0 ? (double)itemLista.ValIcms.GetValueOrDefault() : (double)itemLista.ValorIcmsAuxOutros.GetValueOrDefault(0);
                                    valIcmsExcluido = valIcmsExcluido + (itemLista.ExcluirFcpBasePisCofins == 'S' ? (double)itemLista.ValFcp.GetValueOrDefault() : 0);
                                    baseCofinsGeral = Math.Max(0, baseCofinsGeral - valIcmsExcluido);
                                }
                            }

                            baseCofinsGeral = CNPUtils.RoundToCNP(baseCofinsGeral * (cofinsAliquotaMovimento.GetValueOrDefault(0) / 100), -2);

                            if (marca != "RENA" || itemLista.BaseIcmsRetidoBruto != 'S')
                            {
                                baseCofinsGeral -= (double)itemLista.ValDesconto.GetValueOrDefault(0);
                            }
                        }
                        else
                        {
                            baseCofinsGeral = 0;
                            valCofins = 0;
                        }

                        // Same sum as the PIS "outros" base, kept in its own variable because it
                        // is written to BASE_COFINS_OUTROS.
                        valFreteSeguroEncargosOutros = CNPUtils.RoundToCNP((double)(itemLista.ValFrete.GetValueOrDefault(0) + itemLista.ValSeguro.GetValueOrDefault(0) + itemLista.ValEmbalagem.GetValueOrDefault(0) + itemLista.ValEncargosFinanceiros.GetValueOrDefault(0)), -2);

                        if (valFreteSeguroEncargosOutros > 0)
                        {
                            valFreteSeguroEncargosOutros = CNPUtils.RoundToCNP(valFreteSeguroEncargosOutros, -2);
                        }
                        else
                        {
                            valFreteSeguroEncargosOutros = 0;
                        }
                        #endregion

                        #region Calculando e Acumulando as bases e os pis e cofins
                        // Precision passed as -decimais to RoundToCNP for the tax amounts,
                        // matching the -2 used for the bases.
                        int decimais = 2;
                        double pisAliquotaPeca = 0;
                        double cofinsAliquotaPeca = 0;

                        // The part's PCT_PIS_IMPORTA wins when positive; otherwise the
                        // percPisNovos argument applies. Example: PCT_PIS_IMPORTA 2.1 gives 2.1; 0
                        // or null with percPisNovos 1.65 gives 1.65.
                        if ((double)item.PctPisImporta.GetValueOrDefault(0) > 0)
                        {
                            pisAliquotaPeca = (double)item.PctPisImporta.GetValueOrDefault(0);
                        }
                        else
                        {
                            pisAliquotaPeca = percPisNovos;
                        }

                        // Only when a single note number is replayed does the movement's own
                        // PCT_PIS, if positive, replace the rate chosen above.
                        if (notaFiscal > 0)
                        {
                            if (itemLista.PctPis.GetValueOrDefault(0) > 0)
                            {
                                pisAliquotaPeca = itemLista.PctPis.GetValueOrDefault(0);
                            }
                        }

                        // Same precedence for COFINS: PCT_COFINS_IMPORTA when positive, otherwise
                        // percCofinsNovos, then the movement's PCT_COFINS when notaFiscal is set
                        // and it is positive.
                        if ((double)item.PctCofinsImporta.GetValueOrDefault(0) > 0)
                        {
                            cofinsAliquotaPeca = (double)item.PctCofinsImporta.GetValueOrDefault(0);
                        }
                        else
                        {
                            cofinsAliquotaPeca = percCofinsNovos;
                        }

                        if (notaFiscal > 0)
                        {
                            if (itemLista.PctCofins.GetValueOrDefault(0) > 0)
                            {
                                cofinsAliquotaPeca = itemLista.PctCofins.GetValueOrDefault(0);
                            }
                        }

                        // A base of zero or less leaves valPis and valCofins as they are: 0 after
                        // the clearing branches or the part reset, or else the value from an
                        // earlier movement of the same part. Example: base 1000 at 1.65% gives
                        // 16.50.
                        if (basePisGeral > 0)
                        {
                            valPis = CNPUtils.RoundToCNP(basePisGeral * (pisAliquotaPeca / 100), -decimais);
                        }
                        if (baseCofinsGeral > 0)
                        {
                            valCofins = CNPUtils.RoundToCNP(baseCofinsGeral * (cofinsAliquotaPeca / 100), -decimais);
                        }

                        // The "outros" PIS and COFINS use the same rates on the
                        // freight-and-charges base and are zeroed when that base is 0. Example:
                        // 200 at 7.6% gives 15.20 COFINS outros.
                        if (valFreteSeguroEncargos > 0)
                        {
                            valPisOutro = CNPUtils.RoundToCNP(valFreteSeguroEncargos * (pisAliquotaPeca / 100), -decimais);
                        }
                        else
                        {
                            valPisOutro = 0;
                        }

                        if (valFreteSeguroEncargosOutros > 0)
                        {
                            valCofinsOutro = CNPUtils.RoundToCNP(valFreteSeguroEncargosOutros * (cofinsAliquotaPeca / 100), -decimais);
                        }
                        else
                        {
                            valCofinsOutro = 0;
                        }

                        // Tipo 'E' movements add their cost and quantity to the running totals.
                        // Every other Tipo goes to the else branch and is priced as an exit at the
                        // running average.
                        if (itemLista.Tipo == 'E')
                        {
                            // The entry cost starts from the item total plus
                            // VAL_ICMS_COMB_POBREZA, and the steps below adjust it field by field.
                            valAnteriorRecalculado = (double)(itemLista.ValTotalNotaItem.GetValueOrDefault(0) + itemLista.ValIcmsCombPobreza.GetValueOrDefault(0));

                            // The bracket is subtracted as a whole, so its signs flip: discount,
                            // freight, insurance, charges, PF freight, packaging and SUFRAMA are
                            // removed, while PIS/COFINS FPF and ICMS on freight/insurance are
                            // added back. IPI is added for industrialization entries and removed
                            // otherwise. Example: total 1000, discount 50, IPI 100 and freight 20
                            // give 1000 - (50 - 100 + 20) = 1030 here and 1000 - (50 + 100 + 20) =
                            // 830 in the other branch.
                            if (itemLista.EntradaIndustrializacao == 'S')
                            {
                                valAnteriorRecalculado -= (double)(
                                    itemLista.ValDesconto.GetValueOrDefault(0) -
                                    itemLista.ValPisFpf.GetValueOrDefault(0) -
                                    itemLista.ValCofinsFpf.GetValueOrDefault(0) -
                                    itemLista.ValIcmsFreteSeguro.GetValueOrDefault(0) -
                                    itemLista.ValIpi.GetValueOrDefault(0) +
                                    itemLista.ValFrete.GetValueOrDefault(0) +
                                    itemLista.ValSeguro.GetValueOrDefault(0) +
                                    itemLista.ValEncargosFinanceiros.GetValueOrDefault(0) +
                                    itemLista.ValFretePf.GetValueOrDefault(0) +
                                    itemLista.ValEmbalagem.GetValueOrDefault(0) +
                                    itemLista.ValSuframa.GetValueOrDefault(0));
                            }
                            else
                            {
                                valAnteriorRecalculado -= (double)(
                                    itemLista.ValDesconto.GetValueOrDefault(0) -
                                    itemLista.ValPisFpf.GetValueOrDefault(0) -
                                    itemLista.ValCofinsFpf.GetValueOrDefault(0) -
                                    itemLista.ValIcmsFreteSeguro.GetValueOrDefault(0) +
                                    itemLista.ValIpi.GetValueOrDefault(0) +
                                    itemLista.ValFrete.GetValueOrDefault(0) +
                                    itemLista.ValSeguro.GetValueOrDefault(0) +
                                    itemLista.ValEncargosFinanceiros.GetValueOrDefault(0) +
                                    itemLista.ValFretePf.GetValueOrDefault(0) +
                                    itemLista.ValEmbalagem.GetValueOrDefault(0) +
                                    itemLista.ValSuframa.GetValueOrDefault(0));
                            }

                            // Any Simples Nacional ICMS credit on the item lowers the cost.
                            valAnteriorRecalculado -= (double)itemLista.ValCreditoIcmsSimplesNac.GetValueOrDefault(0);

                            // SOMA_ICMS_NORMAL_CUSTO decides how ICMS moves the cost. 'S' adds and
                            // 'D' subtracts VALOR_ICMS_AUX_OUTROS when positive, otherwise
                            // VAL_ICMS. 'I' adds and 'O' subtracts VAL_ICMS. 'T' adds and 'X'
                            // subtracts VALOR_ICMS_AUX_OUTROS. Any other value leaves the cost
                            // unchanged.
                            if (itemLista.SomaIcmsNormalCusto == 'S')
                            {
                                if (itemLista.ValorIcmsAuxOutros.GetValueOrDefault(0) > 0)
                                {
                                    valAnteriorRecalculado += (double)itemLista.ValorIcmsAuxOutros.GetValueOrDefault(0);
                                }
                                else
                                {
                                    valAnteriorRecalculado += (double)itemLista.ValIcms.GetValueOrDefault(0);
                                }
                            }
                            else if (itemLista.SomaIcmsNormalCusto == 'D')
                            {
                                if (itemLista.ValorIcmsAuxOutros.GetValueOrDefault(0) > 0)
                                {
                                    valAnteriorRecalculado -= (double)itemLista.ValorIcmsAuxOutros.GetValueOrDefault(0);
                                }
                                else
                                {
                                    valAnteriorRecalculado -= (double)itemLista.ValIcms.GetValueOrDefault(0);
                                }
                            }
                            else if (itemLista.SomaIcmsNormalCusto == 'I')
                            {
                                valAnteriorRecalculado += (double)itemLista.ValIcms.GetValueOrDefault(0);
                            }
                            else if (itemLista.SomaIcmsNormalCusto == 'O')
                            {
                                valAnteriorRecalculado -= (double)itemLista.ValIcms.GetValueOrDefault(0);
                            }
                            else if (itemLista.SomaIcmsNormalCusto == 'T')
                            {
                                valAnteriorRecalculado += (double)itemLista.ValorIcmsAuxOutros.GetValueOrDefault(0);
                            }
                            else if (itemLista.SomaIcmsNormalCusto == 'X')
                            {
                                valAnteriorRecalculado -= (double)itemLista.ValorIcmsAuxOutros.GetValueOrDefault(0);
                            }

                            // Unless lucroPresumido is set or the subtype is 'T', the PIS and
                            // COFINS just recalculated, "outros" included, come off the cost, so
                            // they must be computed before this point. Example: 16.50 + 3.30 +
                            // 76.00 + 15.20 removes 111.00.
                            if (!lucroPresumido && itemLista.SubtipoTransacao != 'T')
                            {
                                valAnteriorRecalculado -= (double)(valPis + valPisOutro + valCofins + valCofinsOutro);
                            }

                            // Retained ICMS, ICMS-ST to collect, FCP-ST and FCP-ST to collect are
                            // added when SOMA_ICMRET_CUSTO is 'S', except under REGIME_ESPECIAL_ST
                            // 'S'.
                            if (itemLista.SomaIcmretCusto == 'S' && itemLista.RegimeEspecialSt != 'S')
                            {
                                valAnteriorRecalculado += (double)(itemLista.ValIcmsRetido.GetValueOrDefault(0) + itemLista.ValorIcmsretArecolher.GetValueOrDefault(0) + itemLista.ValFcpSt.GetValueOrDefault(0)) + (double)itemLista.ValFcpStARecolher.GetValueOrDefault(0);
                            }

                            // ICMS antecipado is added only when the note's
                            // SOMA_ICMS_ANTECIPADO_CUSTO is 'S'.
                            if (itemLista.SomaIcmsAntecipadoCusto == 'S')
                            {
                                valAnteriorRecalculado += (double)itemLista.ValIcmsAntecipado.GetValueOrDefault(0);
                            }

                            // ICMS on PF freight is removed when DEDUZ_ICMS_FPF_CUSTO_PECA is 'S'.
                            // Otherwise it is also removed, unless somaFretePfIcmret and
                            // estPecasSt are both true, the only case where it stays in the cost.
                            if (itemLista.DeduzIcmsFpfCustoPeca == 'S')
                            {
                                if (itemLista.ValIcmsFretePf.GetValueOrDefault(0) > 0)
                                {
                                    valAnteriorRecalculado -= (double)itemLista.ValIcmsFretePf.GetValueOrDefault(0);
                                }
                            }
                            else
                            {
                                if (itemLista.ValIcmsFretePf.GetValueOrDefault(0) > 0)
                                {
                                    if (!somaFretePfIcmret || !estPecasSt)
                                    {
                                        valAnteriorRecalculado -= (double)itemLista.ValIcmsFretePf.GetValueOrDefault(0);
                                    }
                                }
                            }

                            // For Subtipo 'A' entries the computed cost is replaced by
                            // VAL_CUSTO_MEDIO when positive, else by the item total; when both are
                            // zero the computed value stands.
                            if (itemLista.SubtipoTransacao == 'A')
                            {
                                if (itemLista.ValTotalNotaItem.GetValueOrDefault(0) > 0 || itemLista.ValCustoMedio.GetValueOrDefault(0) > 0)
                                {
                                    if (itemLista.ValCustoMedio.GetValueOrDefault(0) > 0)
                                    {
                                        valAnteriorRecalculado = (double)itemLista.ValCustoMedio.GetValueOrDefault(0);
                                    }
                                    else
                                    {
                                        valAnteriorRecalculado = (double)itemLista.ValTotalNotaItem.GetValueOrDefault(0);
                                    }
                                }
                            }

                            // A Subtipo 'D' entry linked to an original operation takes the value
                            // BuscaCustoOriginal returns for that operation, part and quantity
                            // instead of the computed cost.
                            if (itemLista.SubtipoTransacao == 'D')
                            {
                                if (itemLista.FatoperacaoOriginal != null)
                                {
                                    valAnteriorRecalculado = BuscaCustoOriginal(empresa, revenda, itemLista.FatoperacaoOriginal, item.ItemEstoque, itemLista.Quantidade);
                                }
                            }

                            // Imported-product notes replace everything computed so far, including
                            // the 'A' and 'D' overrides. The new cost is the item total less the
                            // discount, plus customs, freight, insurance, charges, PF freight,
                            // packaging, VAL_SERVICO_COMANDER, VAL_MAJORACAO_COFINS, PF retained
                            // ICMS, SUFRAMA and FCP-ST.
                            if (itemLista.NotaProdutoImportado == 'S')
                            {
                                valAnteriorRecalculado = (double)itemLista.ValTotalNotaItem.GetValueOrDefault(0);
                                valAnteriorRecalculado = valAnteriorRecalculado - (double)itemLista.ValDesconto.GetValueOrDefault(0) + (double)itemLista.ValDespAduaneira.GetValueOrDefault(0) + (double)itemLista.ValFrete.GetValueOrDefault(0) + (double)itemLista.ValSeguro.GetValueOrDefault(0);
                                valAnteriorRecalculado = valAnteriorRecalculado + (double)itemLista.ValEncargosFinanceiros.GetValueOrDefault(0) + (double)itemLista.ValFretePf.GetValueOrDefault(0) + (double)itemLista.ValEmbalagem.GetValueOrDefault(0) + (double)itemLista.ValServicoComander.GetValueOrDefault(0);
                                valAnteriorRecalculado = valAnteriorRecalculado + (double)itemLista.ValMajoracaoCofins.GetValueOrDefault(0) + (double)itemLista.ValIcmsRetidoPf.GetValueOrDefault(0) + (double)itemLista.ValSuframa.GetValueOrDefault(0) + (double)itemLista.ValFcpSt.GetValueOrDefault(0);
                            }

                            // Retirar o valor de Pis da peça
                            if (itemLista.SubstPiscofinsPeca == 'S')
                            {
                                // These are the movement's stored VAL_PIS and VAL_COFINS as read
                                // from the table, not the values recalculated above, and the step
                                // also applies after the import override.
                                valAnteriorRecalculado -= (double)itemLista.ValPis.GetValueOrDefault(0);
                                valAnteriorRecalculado -= (double)itemLista.ValCofins.GetValueOrDefault(0);
                            }

                            // The entry's cost is added in full. If the stock was negative, the
                            // averaging quantity restarts at this entry's quantity instead of
                            // adding to the deficit. Example: qtdContabil -2 and an entry of 5
                            // give qtdManterCalculo 5 and qtdContabil 3.
                            valEstoque += valAnteriorRecalculado;
                            if (qtdContabil < 0)
                            {
                                qtdManterCalculo = itemLista.Quantidade;
                            }
                            else
                            {
                                qtdManterCalculo += itemLista.Quantidade;
                            }
                            qtdContabil += itemLista.Quantidade;
                        }
                        else
                        {
                            // Exit pricing. With no stock value or no quantity left, the unit cost
                            // comes from the previous movement's carried value or, when that is 0,
                            // from the item's own VAL_CUSTO_MEDIO divided by its quantity.
                            if (MelveLin.Utils.Extensions.DoubleExtensions.IsEqual(valEstoque, 0) ||
                                MelveLin.Utils.Extensions.DoubleExtensions.IsEqual(qtdContabil, 0))
                            {
                                if (MelveLin.Utils.Extensions.DoubleExtensions.IsEqual(valAnteriorRecalculado, 0))
                                {
                                    // Example: VAL_CUSTO_MEDIO 300 on a quantity of 3 gives a unit
                                    // cost of 100, multiplied back to 300 below.
                                    valAnteriorRecalculado = (double)itemLista.ValCustoMedio.GetValueOrDefault(0) / itemLista.Quantidade;
                                }
                                else
                                {
                                    // The carried per-unit value is kept as the unit cost and is
                                    // also copied into valEstoque.
                                    valEstoque = valAnteriorRecalculado;
                                }
                            }
                            else if (qtdManterCalculo > 0)
                            {
                                // Normal case: average unit cost rounded at -4. Example:
                                // valEstoque 1000 over qtdManterCalculo 8 gives 125, so an exit of
                                // 3 costs 375.
                                valAnteriorRecalculado = CNPUtils.RoundToCNP(valEstoque / qtdManterCalculo, -4);
                            }
                            else
                            {
                                // With a zero or negative averaging quantity, the whole stock
                                // value is used as the unit cost.
                                valAnteriorRecalculado = valEstoque;
                            }

                            // Unit cost times the exit quantity gives this movement's total cost.
                            valAnteriorRecalculado = CNPUtils.RoundToCNP(valAnteriorRecalculado * itemLista.Quantidade, -4);
                            valCustoElevado = false;
                            if (itemLista.SubtipoTransacao == 'A') // Ajuste de Estoque
                            {
                                // An outgoing adjustment with a positive total takes the entire
                                // remaining value when it leaves the stock within 0.01 of zero;
                                // otherwise it is priced at its own item total. Example:
                                // qtdContabil 3 and an adjustment of 3 take all of valEstoque and
                                // set valCustoElevado.
                                if (itemLista.ValTotalNotaItem.GetValueOrDefault(0) > 0)
                                {
                                    if (CNPUtils.CompareValue((decimal)(qtdContabil - itemLista.Quantidade), 0, 0.01) == 0)
                                    {
                                        valAnteriorRecalculado = valEstoque;
                                        valCustoElevado = true;
                                    }
                                    else
                                    {
                                        valAnteriorRecalculado = (double)itemLista.ValTotalNotaItem.GetValueOrDefault(0);
                                    }
                                }
                            }

                            valAnteriorRecalculado = CNPUtils.RoundToCNP(valAnteriorRecalculado, -2);
                            // The cost leaves the stock value only when it does not exceed it
                            // beyond the 0.01 tolerance. A dearer exit leaves valEstoque unchanged
                            // while the quantity still drops. Example: valEstoque 300 and a cost
                            // of 375 keep 300.
                            if (CNPUtils.CompareValue((decimal)valAnteriorRecalculado, (decimal)valEstoque, 0.01) <= 0)
                            {
                                valEstoque -= valAnteriorRecalculado;
                            }

                            // Both quantities fall by the exit quantity, so qtdContabil can go
                            // negative; the next entry then restarts qtdManterCalculo.
                            qtdContabil -= itemLista.Quantidade;
                            qtdManterCalculo -= itemLista.Quantidade;
                        }
                        #endregion

                        // The value is forced to 0 whenever less than one unit remains or the
                        // value is zero or negative. Example: qtdContabil 0.5 with valEstoque 40
                        // becomes quantity 0.5 with value 0.
                        if (MelveLin.Utils.Extensions.DoubleExtensions.IsEqual(qtdContabil, 0) || qtdContabil < 1 ||
                            MelveLin.Utils.Extensions.DoubleExtensions.IsEqual(valEstoque, 0) || valEstoque < 0)
                        {
                            valEstoque = 0;
                        }

                        // Outgoing Subtipo 'A' movements are written back only when they emptied
                        // the stock; every other movement is written.
                        bool atualizaCustoPeca = true;
                        if (itemLista.SubtipoTransacao == 'A' && itemLista.Tipo == 'S')
                        {
                            atualizaCustoPeca = valCustoElevado;
                        }

                        // Writes the recalculated PIS, COFINS, bases, "outros" values and the
                        // movement's total cost to the item identified by note key, Ordem and
                        // part. The "outros" bases are the freight-and-charges sums, not scaled by
                        // BASE_PIS/BASE_COFINS.
                        if (atualizaCustoPeca)
                        {
                            // Atualizando Pis e Cofins da peça.
                            fatMovimentoItemModulo.AtualizaPisCofinsItem(new AtualizaPisCofinsItemModel
                            {
                                Empresa = itemLista.Empresa,
                                Revenda = itemLista.Revenda,
                                TipoTransacao = itemLista.TipoTransacao,
                                NumeroNotaFiscal = itemLista.NumeroNotaFiscal,
                                SerieNotaFiscal = itemLista.SerieNotaFiscal,
                                Contador = itemLista.Contador,
                                Ordem = itemLista.Ordem,
                                ItemEstoque = itemLista.ItemEstoque,
                                ValPis = valPis,
                                ValCofins = valCofins,
                                BasePis = basePisGeral,
                                BaseCofins = baseCofinsGeral,
                                ValCustoMedio = valAnteriorRecalculado,
                                ValPisOutros = valPisOutro,
                                ValCofinsOutros = valCofinsOutro,
                                BasePisOutros = valFreteSeguroEncargos,
                                BaseCofinsOutros = valFreteSeguroEncargosOutros
                            });

                            // One 'I' entry per part, numbered by list size, carrying the note of
                            // the first movement written for that part.
                            if (acertaPisCofinsItensLista.Find(x => x.Item == itemLista.ItemEstoque && x.Tipo == 'I') == null)
                            {
                                acertaPisCofinsItensLista.Add(new AcertaPisCofinsItemModel
                                {
                                    Indice = acertaPisCofinsItensLista.Count + 1,
                                    NotaFiscal = itemLista.NumeroNotaFiscal,
                                    Item = itemLista.ItemEstoque ?? 0,
                                    Tipo = 'I'
                                });
                            }
                        }

                        // The total cost becomes a per-unit value for the next exit's fallback.
                        // Example: 375 for 3 units gives 125. A zero or negative cost or quantity
                        // leaves the total in place.
                        if (valAnteriorRecalculado > 0 && itemLista.Quantidade > 0)
                        {
                            valAnteriorRecalculado = CNPUtils.RoundToCNP(valAnteriorRecalculado / itemLista.Quantidade, -2);
                        }
                    }
                    #endregion
                }

                // Reserved quantities stored with the part; they stay 0 unless recalculaQtd is
                // set.
                double ordServico = 0;
                double ordTotal = 0;
                double ordemComprometida = 0;

                if (recalculaQtd)
                {
                    #region Recalcula o Estoque fora do SAIE ou Apuração
                    // Loaded once: OFI_PECA_SOLICITADA rows with SITUACAO 2 or 4 are summed per
                    // part.
                    if (listaQuantPecasOrcadas == null)
                    {
                        if (itemEstoque == 0)
                        {
                            vSql = @" select ITEM_ESTOQUE ItemEstoque, sum(QUANTIDADE) Quantidade 
                                    from   OFI_PECA_SOLICITADA 
                                   where  SITUACAO IN (2,4) 
                                   and    EMPRESA = :empresa
                                   and    REVENDA = :revenda
                                   group by ITEM_ESTOQUE";
                            listaQuantPecasOrcadas = DbContext.ObterLista<PecaOrcadaModel>(vSql, new { empresa, revenda });
                        }
                        else
                        {
                            vSql = @" select ITEM_ESTOQUE ItemEstoque, sum(QUANTIDADE) Quantidade 
                                    from   OFI_PECA_SOLICITADA 
                                   where  SITUACAO IN (2,4) 
                                   and    EMPRESA = :empresa
                                   and    REVENDA = :revenda
                                   and    ITEM_ESTOQUE = :itemEstoque
                                   group by ITEM_ESTOQUE";
                            listaQuantPecasOrcadas = DbContext.ObterLista<PecaOrcadaModel>(vSql, new { empresa, revenda, itemEstoque });
                        }
                    }

                    var qntPecasOrcadasModel = listaQuantPecasOrcadas.Find(x => x.ItemEstoque == item.ItemEstoque);
                    // A part without solicited rows gets ordTotal 0.
                    if (qntPecasOrcadasModel == null)
                    {
                        ordTotal = 0;
                    }
                    else
                    {
                        ordTotal = (double)qntPecasOrcadasModel.QtdAlocada.GetValueOrDefault(0);
                    }
                    #endregion

                    #region Recalcula a Alocação da Peça
                    // Loaded once: OFI_PECA_OS rows with SITUACAO 'R' and TIPO_LANCAMENTO 1 or 2
                    // are summed per part; a part without rows gets ordServico 0.
                    if (listaUtilizacaoPeca == null)
                    {
                        if (itemEstoque == 0)
                        {
                            vSql = @" select ITEM_ESTOQUE ItemEstoque, sum(QUANTIDADE) Quantidade 
                                   from   OFI_PECA_OS 
                                   where  SITUACAO = 'R'
                                   and    TIPO_LANCAMENTO in (1,2) 
                                   and    EMPRESA = :empresa
                                   and    REVENDA = :revenda
                                   group by ITEM_ESTOQUE";
                            listaUtilizacaoPeca = DbContext.ObterLista<PecaAlocadaModel>(vSql, new { empresa, revenda });
                        }
                        else
                        {
                            vSql = @" select ITEM_ESTOQUE ItemEstoque, sum(QUANTIDADE) Quantidade 
                                   from   OFI_PECA_OS 
                                   where  SITUACAO = 'R'
                                   and    TIPO_LANCAMENTO in (1,2) 
                                   and    EMPRESA = :empresa
                                   and    REVENDA = :revenda
                                   and    ITEM_ESTOQUE = :itemEstoque
                                   group by ITEM_ESTOQUE";
                            listaUtilizacaoPeca = DbContext.ObterLista<PecaAlocadaModel>(vSql, new { empresa, revenda, itemEstoque });
                        }
                    }

                    var utilizPecaModel = listaUtilizacaoPeca.Find(x => x.ItemEstoque == item.ItemEstoque);
                    if (utilizPecaModel == null)
                    {
                        ordServico = 0;
                    }
                    else
                    {
                        ordServico = (double)utilizPecaModel.Quantidade.GetValueOrDefault(0);
                    }
                    #endregion

                    #region Recalcula a Peça em Negociação
                    // Loaded once: QTDE_COMPROMETIDA of PEC_PECA_BALCAO rows with COMPROMETIDO 'S'
                    // is summed per part; a part without rows gets 0.
                    if (listaPecasNegociacao == null)
                    {
                        if (itemEstoque == 0)
                        {
                            vSql = @" select ITEM_ESTOQUE ItemEstoque, sum(QTDE_COMPROMETIDA) QtdeComprometida 
                                from   PEC_PECA_BALCAO  
                                where  COMPROMETIDO = 'S'
                                   and    EMPRESA = :empresa
                                   and    REVENDA = :revenda
                                   group by ITEM_ESTOQUE";
                            listaPecasNegociacao = DbContext.ObterLista<PecaNegociacaoModel>(vSql, new { empresa, revenda });
                        }
                        else
                        {
                            vSql = @" select ITEM_ESTOQUE ItemEstoque, sum(QTDE_COMPROMETIDA) QtdeComprometida 
                                from   PEC_PECA_BALCAO  
                                where  COMPROMETIDO = 'S'
                                   and    EMPRESA = :empresa
                                   and    REVENDA = :revenda
                                   and    ITEM_ESTOQUE = :itemEstoque
                                   group by ITEM_ESTOQUE";
                            listaPecasNegociacao = DbContext.ObterLista<PecaNegociacaoModel>(vSql, new { empresa, revenda, itemEstoque });
                        }
                    }

                    var pecaNegociacaoModel = listaPecasNegociacao.Find(x => x.ItemEstoque == item.ItemEstoque);
                    if (pecaNegociacaoModel == null)
                    {
                        ordemComprometida = 0;
                    }
                    else
                    {
                        ordemComprometida = (double)pecaNegociacaoModel.QtdeComprometida.GetValueOrDefault(0);
                    }
                    #endregion
                }
                else
                {
                    // Without recalculaQtd, all three are passed as 0 together with recalculaQtd
                    // false.
                    ordTotal = 0;
                    ordServico = 0;
                    ordemComprometida = 0;
                }

                #region Monitora o Saldo Negativo e Atualiza
                // Below 0.1 units the part closes with zero quantity and value, and the other two
                // tests fall within that one. Example: a closing quantity of 0.05 or -2 is stored
                // as 0 with value 0.
                if ((qtdContabil < 0.1) || (qtdContabil < 0) || MelveLin.Utils.Extensions.DoubleExtensions.IsEqual(qtdContabil, 0))
                {
                    qtdContabil = 0;
                    valEstoque = 0;
                }
                // Stores the closing quantity, value and reserved quantities on the part.
                pecItemRevendaMod.AtualizaEstoqueItemRevenda(empresa, revenda, item.ItemEstoque, recalculaQtd, qtdContabil, valEstoque, ordTotal, ordServico, ordemComprometida);
                #endregion

                #region Atualiza o Valor do custo da peça no Estoque Inicial para o proximo mês
                // The same closing figures are written as the opening balance for
                // proximoAno/proximoMes, which a later run for that month reads through the
                // ano/mes query at the top.
                pecEstoqueInicialMod.AtualizaPecasEstoqueInicial(empresa, revenda, item.ItemEstoque, proximoAno, proximoMes, qtdContabil, valEstoque);
                #endregion
            }

            #region Recalcula Valor dos Impostos na Nota Fiscal (FAT_MOVIMENTO_CAPA)
            // Runs once after all parts, only when some part was replayed.
            if (acertouPiscofinsItem)
            {
                // Sums the item PIS, COFINS, bases, "outros" values and costs per note for every
                // STATUS 'F' note in the period. It does not apply the itemEstoque, notaFiscal or
                // transaction filters used above, so every note of the branch in the period is
                // rewritten, including those whose items were not touched.
                vSql = @"select CAST(SUM(FMI.VAL_CUSTO_MEDIO) AS NUMERIC(17,2)) VAL_CUSTO_MEDIO, 
                                CAST(SUM(FMI.VAL_PIS) AS NUMERIC(17,4)) VAL_PIS,            
                                CAST(SUM(FMI.VAL_COFINS) AS NUMERIC(17,4)) VAL_COFINS,      
                                CAST(SUM(FMI.BASE_PIS) AS NUMERIC(17,2))   BASE_PIS, 
                                CAST(SUM(FMI.BASE_COFINS) AS NUMERIC(17,2)) BASE_COFINS, 

                                CAST(SUM(FMI.VAL_PIS_OUTROS) AS NUMERIC(17,4)) VAL_PIS_OUTROS,            
                                CAST(SUM(FMI.VAL_COFINS_OUTROS) AS NUMERIC(17,4)) VAL_COFINS_OUTROS,      
                                CAST(SUM(FMI.BASE_PIS_OUTROS) AS NUMERIC(17,2))   BASE_PIS_OUTROS, 
                                CAST(SUM(FMI.BASE_COFINS_OUTROS) AS NUMERIC(17,2)) BASE_COFINS_OUTROS, 

                                FMC.VAL_BASE_PIS,    
                                FMI.EMPRESA,         
                                FMI.REVENDA,         
                                FMI.TIPO_TRANSACAO,  
                                FMI.NUMERO_NOTA_FISCAL, 
                                FMI.SERIE_NOTA_FISCAL,  
                                FMI.CONTADOR            
                         from   FAT_MOVIMENTO_ITEM FMI, 
                                FAT_MOVIMENTO_CAPA FMC  
                         where  FMC.EMPRESA = FMI.EMPRESA 
                         and    FMC.REVENDA = FMI.REVENDA 
                         and    FMC.TIPO_TRANSACAO = FMI.TIPO_TRANSACAO 
                         and    FMC.NUMERO_NOTA_FISCAL = FMI.NUMERO_NOTA_FISCAL 
                         and    FMC.SERIE_NOTA_FISCAL = FMI.SERIE_NOTA_FISCAL 
                         and    FMC.CONTADOR = FMI.CONTADOR 
                         and    FMC.DTA_ENTRADA_SAIDA BETWEEN :dataInicio AND :dataFinal
                         and    FMC.STATUS = 'F'
                         and    FMC.EMPRESA = :empresa
                         and    FMC.REVENDA =  :revenda ";

                // FMC.VAL_BASE_PIS is grouped only because it is selected. The header holds one
                // value per note key, so it does not split the groups.
                vSql += @" GROUP BY FMI.NUMERO_NOTA_FISCAL, 
                                FMC.VAL_BASE_PIS,    
                                FMI.EMPRESA,         
                                FMI.REVENDA,         
                                FMI.TIPO_TRANSACAO,  
                                FMI.SERIE_NOTA_FISCAL,  
                                FMI.CONTADOR           ";

                List<NotaMovimentoItemModel> notasMovimentoItem = DbContext.ObterLista<NotaMovimentoItemModel>(vSql, new { empresa, revenda, dataInicio, dataFinal });

                for (int i = 0; i < notasMovimentoItem.Count; i++)
                {
                    // Each row feeds AtualizaValorNota with the summed values, so the header
                    // totals follow the rewritten items.
                    NotaMovimentoItemModel notaMovimentoItem = notasMovimentoItem[i] ?? new NotaMovimentoItemModel();
                    fatMovimentoCapaModulo.AtualizaValorNota(new AtualizaValorNota
                    {
                        Empresa = notaMovimentoItem.Empresa,
                        Revenda = notaMovimentoItem.Revenda,
                        TipoTransacao = notaMovimentoItem.TipoTransacao,
                        NumeroNotaFiscal = notaMovimentoItem.NumeroNotaFiscal,
                        SerieNotaFiscal = notaMovimentoItem.SerieNotaFiscal,
                        Contador = notaMovimentoItem.Contador,
                        ValPis = notaMovimentoItem.ValPis,
                        ValCofins = notaMovimentoItem.ValCofins,
                        ValBasePis = notaMovimentoItem.BasePis,
                        ValBaseCofins = notaMovimentoItem.BaseCofins,
                        TotCustoMedio = notaMovimentoItem.ValCustoMedio,
                        PisOutros = notaMovimentoItem.ValPisOutros,
                        CofinsOutros = notaMovimentoItem.ValCofinsOutros,
                        BasePisOutros = notaMovimentoItem.BasePisOutros,
                        BaseCofinsOutros = notaMovimentoItem.BaseCofinsOutros
                    });

                    notaMovimentoItem = notasMovimentoItem[i] ?? new NotaMovimentoItemModel();
                    // One progress entry per note header, numbered by list size.
                    acertaPisCofins.Add(new AcertaPisCofinsModel
                    {
                        Indice = acertaPisCofins.Count + 1,
                        Operacao = "Recalculando as capas das Notas de Peças.",
                        NotaFiscal = notaMovimentoItem.NumeroNotaFiscal
                    });
                }
            }
            #endregion
        }
    }
}
