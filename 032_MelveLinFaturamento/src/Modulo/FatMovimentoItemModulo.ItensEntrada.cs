/*
 * Reads and updates the item lines of one inbound invoice in FAT_MOVIMENTO_ITEM. Every query
 * selects lines by EMPRESA, REVENDA, NUMERO_NOTA_FISCAL, SERIE_NOTA_FISCAL, TIPO_TRANSACAO and
 * CONTADOR, and ORDEM picks a single line within that set. ItensEntradaSimplificado loads the
 * lines joined to their stock items, and ConsultaPecaEquivalente turns that result into one
 * equivalent-part row per line. AtualizaPecaEquivalente then writes back the part chosen for such
 * a row. The remaining methods compare NCM with the stock item's fiscal position, read or set the
 * WMS receiving notice number, compute the next ORDEM, and store tax and margin values on a line.
 */
using MelveLin.DTO.Interfaces.Pecas;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Infra.Modulos;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace MelveLin.Faturamento.Modulo
{
    public partial class FatMovimentoItemModulo: BaseModulo
    {
        /// <summary>
        /// Retorna os itens da entrada de acordo com os filtros
        /// </summary>
        public List<ItemEntradaSimplificadoModel> ItensEntradaSimplificado(int empresa, int revenda, long numeroNotaFiscal, string serieNotaFiscal, string tipoTransacao, int contador)
        {
            // Column aliases match the model's property names so each row maps onto
            // ItemEntradaSimplificadoModel. Both joins are inner joins, so a line whose
            // ITEM_ESTOQUE has no PEC_ITEM_RELACAO row, or whose related stock item is missing, is
            // left out. CodigoLivrofiscal comes from a correlated subquery on the line's
            // CODFISCAL_OPERACAO. CodtributacaoAux uses the line's own CODTRIBUTACAO_ITEM and
            // falls back to the stock item's CODIGO_TRIBUTACAO_E only when the line value is null.
            const string query = @"select 
                            FMI.EMPRESA Empresa,
                            FMI.REVENDA Revenda,
                            FMI.NUMERO_NOTA_FISCAL NumeroNotaFiscal,
                            FMI.SERIE_NOTA_FISCAL SerieNotaFiscal,
                            FMI.TIPO_TRANSACAO TipoTransacao,
                            FMI.CONTADOR Contador,
                            IE.ITEM_ESTOQUE ItemEstoque,
                            IE.ITEM_EDICAO ItemEdicao, 
                            IE.DES_ITEM_ESTOQUE DesItemEstoque, 
                            IE.ITEM_ESTOQUE_PUB ItemEstoquePub,
                            FMI.CALCULADO Calculado, 
                            FMI.QUANTIDADE Quantidade, 
                            FMI.VAL_TOTAL_NOTA_ITEM ValTotalNotaItem,    
                            FMI.PEDIDO Pedido,
                            FMI.VAL_FRETE ValFrete,
                            FMI.VAL_CREDITO_ICMS_SIMPLES_NAC ValCreditoIcmsSimplesNac,
                            FMI.NRO_OS NroOs,
                            FMI.ORDEM Ordem,
                            FMI.CST_NF_ENTRADA CstNfEntrada,
                            FMI.ORIGEM_CST_NF_ENTRADA OrigemCstNfEntrada,
							FMI.NFE_NUMERO_ADICAO NfeNumeroAdicao,
                            (select CFO.CODIGO_LIVROFISCAL                                                      
                                                  from FAT_CODFISCAL_OPERACAO CFO                                                     
                                                 where CFO.EMPRESA = FMI.EMPRESA                                                      
                                                   and CFO.REVENDA = FMI.REVENDA                                                      
                                                   and CFO.CODFISCAL_OPERACAO = FMI.CODFISCAL_OPERACAO) CodigoLivrofiscal,

                            coalesce(FMI.CODTRIBUTACAO_ITEM, IE.CODIGO_TRIBUTACAO_E) CodtributacaoAux,
                            IE.POSICAO_FISCAL PosicaoFiscal
                            from FAT_MOVIMENTO_ITEM FMI
                            inner join PEC_ITEM_RELACAO TBR on (TBR.EMPRESA      = FMI.EMPRESA                     
                                                                               and TBR.ITEM_PUBLICO = FMI.ITEM_ESTOQUE)               
                                              inner join PEC_ITEM_ESTOQUE IE  on (IE.EMPRESA       = TBR.EMPRESA                     
                                                                               and IE.ITEM_ESTOQUE  = TBR.ITEM_ESTOQUE) 
			                    where FMI.EMPRESA            = :empresa                                     
                                   and FMI.REVENDA            = :revenda
                                  and FMI.NUMERO_NOTA_FISCAL = :numeroNotaFiscal
                                   and FMI.SERIE_NOTA_FISCAL  = :serieNotaFiscal
                                   and FMI.TIPO_TRANSACAO     = :tipoTransacao
                                   and FMI.CONTADOR           = :contador
                                 order by FMI.ORDEM, IE.ITEM_EDICAO   ";

            // The anonymous object's property names match the :placeholders in the query. Renaming
            // a method parameter changes the bound name and breaks the query.
            return DbContext.ObterLista<ItemEntradaSimplificadoModel>(query, new
            {
                empresa,
                revenda,
                numeroNotaFiscal,
                serieNotaFiscal,
                tipoTransacao,
                contador
            });
        }

        /// <summary>
        /// Consulta peça equivalente da nota fiscal informada
        /// </summary>
        public List<PecaEquivalenteModel> ConsultaPecaEquivalente(FatMovimentoCapaBaseModel pFiltro)
        {
            // Starts empty. If the invoice has no joinable lines, an empty list is returned rather
            // than null.
            var pecasEquivalentes = new List<PecaEquivalenteModel>();
            
            // Reuses ItensEntradaSimplificado with the filter's key fields, so this method sees
            // exactly the rows and the order that query produces.
            foreach (ItemEntradaSimplificadoModel item in ItensEntradaSimplificado(pFiltro.Empresa, pFiltro.Revenda, pFiltro.NumeroNotaFiscal, pFiltro.SerieNotaFiscal, pFiltro.TipoTransacao, pFiltro.Contador))
            {
                // The query joins through PEC_ITEM_RELACAO and can return the same line once per
                // related stock item, so lines are kept unique by order. The first
                // row met wins, which follows the query order of ORDEM then ITEM_EDICAO.
                if(!pecasEquivalentes.Any(x => x.Ordem == item.Ordem))
                {
                    // ItemEstoque is taken from IE.ITEM_ESTOQUE, the related stock item, not from
                    // the line's own FMI.ITEM_ESTOQUE. The receiving-transfer fields start at 0
                    // and empty strings; AtualizaPecaEquivalente later reads
                    // ItemEstoqueRecebTransf as the new part code.
                    pecasEquivalentes.Add(new PecaEquivalenteModel
                    {
                        Empresa = item.Empresa,
                        Revenda = item.Revenda,
                        NumeroNotaFiscal = item.NumeroNotaFiscal,
                        SerieNotaFiscal = item.SerieNotaFiscal,
                        TipoTransacao = item.TipoTransacao,
                        Contador = item.Contador,
                        ItemEstoque = item.ItemEstoque,
                        Ordem = item.Ordem,
                        ItemEstoquePub = item.ItemEstoquePub,
                        DesItemEstoque = item.DesItemEstoque,
                        ItemEstoqueRecebTransf = 0,
                        ItemEstoquePubRt = "",
                        DesItemEstoqueRt = ""
                    });
                }
            }

            // The list holds at most one entry per ORDEM value found on the invoice.
            return pecasEquivalentes;
        }

        /// <summary>
        /// Altera o codigo da pecas com base na peça selecionada na tela
        /// </summary>
        /// <param name="request">Peça da Peça Pai e Peça de Origem</param>
        public void AtualizaPecaEquivalente(PecaEquivalenteModel request)
        {
            // Both SET values come from the request, and the WHERE matches on the old
            // ITEM_ESTOQUE. For example, with ItemEstoque 100 and ItemEstoqueRecebTransf 250, the
            // line with item 100 at the given ORDEM gets ITEM_ESTOQUE 250 and
            // ITEM_ESTOQUE_RECEB_TRANSF 100. Running the same request again matches nothing,
            // because the line no longer holds 100.
            const string query = @" update FAT_MOVIMENTO_ITEM 
                set ITEM_ESTOQUE = :ItemEstoqueRecebTransf
                 , ITEM_ESTOQUE_RECEB_TRANSF = :ItemEstoque
                where EMPRESA = :Empresa
                  and REVENDA = :Revenda
                  and NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
                  and SERIE_NOTA_FISCAL = :SerieNotaFiscal
                  and TIPO_TRANSACAO = :TipoTransacao
                  and CONTADOR = :Contador
                  and ITEM_ESTOQUE = :ItemEstoque
                  and ORDEM = :Ordem ";

            // Parameters are bound from the request's property names. When no line matches the
            // key, ORDEM and ITEM_ESTOQUE, no row changes and no error is raised here.
            DbContext.Execute(query, request);
        }

        /// <summary>
        /// Consulta se possui a mesma ncm nos registros da PEC_ITEM_ESTOQUE(PECAS) e FAT_MOVIMENTO_ITEM(FATURAMENTO)
        /// </summary>
        public ValidaNcmItensResult ValidaNCMItens(IPecParametroModulo pecParametroModulo, int empresa, int revenda, long numeroNotaFiscal, string serieNotaFiscal, string tipoTransacao, int contador)
        {
            // Set as soon as any line diverges. It therefore mirrors whether Itens ends up
            // non-empty.
            bool exibirAviso = false;
            var validaNcmItensResult = new ValidaNcmItensResult();
            validaNcmItensResult.Itens = new System.Collections.Generic.List<ItensLogNcm>();

            // Reads the parameter row for this EMPRESA and REVENDA. The NCM check runs only when
            // the flag is 'S'.
            var parametro = pecParametroModulo.ObterRegistroPecParametro(empresa, revenda).ValidaNcmImportaXml;

            // Any value other than 'S' skips the query entirely and reports success with an empty
            // Itens list.
            if (parametro != 'S')
            {
                validaNcmItensResult.Result = true;
                return validaNcmItensResult;
            }

            // A LEFT JOIN keeps lines that have no stock item. For such lines PosicaoFiscal comes
            // back null.
            const string query = @"SELECT FMI.NCM Ncm,                            
                         FMI.ITEM_ESTOQUE ItemEstoque,                   
                         PIE.ITEM_ESTOQUE_PUB ItemEstoquePub,               
                         PIE.DES_ITEM_ESTOQUE DesItemEstoque,               
                         PIE.POSICAO_FISCAL PosicaoFiscal
                    FROM FAT_MOVIMENTO_ITEM FMI              
                    LEFT JOIN PEC_ITEM_ESTOQUE PIE           
                      ON PIE.EMPRESA = FMI.EMPRESA           
                     AND PIE.ITEM_ESTOQUE = FMI.ITEM_ESTOQUE 
                     WHERE FMI.EMPRESA = :empresa              
                     AND FMI.REVENDA = :revenda               
                     AND FMI.NUMERO_NOTA_FISCAL = :numeroNotaFiscal     
                     AND FMI.SERIE_NOTA_FISCAL = :serieNotaFiscal  
                     AND FMI.TIPO_TRANSACAO = :tipoTransacao          
                     AND FMI.CONTADOR = :contador ";

            foreach (var item in DbContext.ObterLista<ConsultaValidaNCMItensModel>(query, new
            {
                empresa,
                revenda,
                numeroNotaFiscal,
                serieNotaFiscal,
                tipoTransacao,
                contador
            }))
            {
                // Values are compared exactly as stored, with no trimming or reformatting. A line
                // with an NCM but no stock item counts as divergent, since its PosicaoFiscal is
                // null. If both values are null, the line passes.
                if (item.Ncm != item.PosicaoFiscal)
                {
                    exibirAviso = true;
                    validaNcmItensResult.Itens.Add(new ItensLogNcm
                    {
                        ItemEstoquePub = item.ItemEstoquePub,
                        DesItemEstoque = item.DesItemEstoque,
                        Ocorrencia = $"Divergência entre a NCM importada do arquivo XML ({item.Ncm}) e a NCM cadastrada ({item.PosicaoFiscal}) "
                    });
                }
            }

            // Result is false as soon as one line diverges. An invoice with no lines, or with all
            // lines matching, gives true.
            if (exibirAviso)
            {
                validaNcmItensResult.Result = false;
            }
            else
            {
                validaNcmItensResult.Result = true;
            }

            return validaNcmItensResult;
        }

        /// <summary>
        /// Retorna lista de números de aviso de recebimento de uma determinada nota fiscal 
        /// </summary>
        public List<string> RetornaNroAvisoRecebimentoWms(int empresa, int revenda, long numeroNotaFiscal, string serieNotaFiscal, string tipoTransacao, int contador)
        {
            // Returns one value per line, with no DISTINCT, so repeated or null notice numbers
            // each appear once per line. No ORDER BY is given, so the sequence is unspecified.
            const string query = @" Select NRO_AVISO_RECEBIMENTO_WMS from FAT_MOVIMENTO_ITEM
                   WHERE EMPRESA = :empresa              
                     AND REVENDA = :revenda               
                     AND NUMERO_NOTA_FISCAL = :numeroNotaFiscal     
                     AND SERIE_NOTA_FISCAL = :serieNotaFiscal  
                     AND TIPO_TRANSACAO = :tipoTransacao          
                     AND CONTADOR = :contador";

            // ObterListaScalar reads the single selected column into a list of strings.
            return DbContext.ObterListaScalar<string>(query, new
            {
                empresa,
                revenda,
                numeroNotaFiscal,
                serieNotaFiscal,
                tipoTransacao,
                contador
            });
        }

        /// <summary>
        /// Retorna a próxima ordem para uma determinada NF
        /// </summary>
        public int RetornaBrirazoOrdem(int empresa, int revenda, long numeroNotaFiscal, string serieNotaFiscal, string tipoTransacao, int contador)
        {
            // The next ORDEM is the highest existing ORDEM plus one, or 1 when the invoice has no
            // lines. For example, lines with ORDEM 1, 2 and 5 give 6; gaps are not reused.
            const string query = @" select COALESCE(MAX(ORDEM), 0) + 1 as Total from FAT_MOVIMENTO_ITEM
                   WHERE EMPRESA = :empresa              
                     AND REVENDA = :revenda               
                     AND NUMERO_NOTA_FISCAL = :numeroNotaFiscal     
                     AND SERIE_NOTA_FISCAL = :serieNotaFiscal  
                     AND TIPO_TRANSACAO = :tipoTransacao          
                     AND CONTADOR = :contador";

            // The trailing comma in the anonymous object is allowed in C# and does not add a
            // parameter.
            return DbContext.ExecuteScalar<int>(query, new
            {
                empresa,
                revenda,
                numeroNotaFiscal,
                serieNotaFiscal,
                tipoTransacao,
                contador,
            });
        }

        /// <summary>
        /// Sets the WMS receiving notice number on the single line chosen by the invoice key and
        /// ORDEM.
        /// </summary>
        public void AlteraNroAvisoRecebimento(int empresa, int revenda, long numeroNotaFiscal, string serieNotaFiscal, string tipoTransacao, int contador, int ordem, string nroAvisoRecebimento)
        {
            // The filter uses ORDEM but not ITEM_ESTOQUE, so whatever item sits at that position
            // is updated.
            const string query = @" Update FAT_MOVIMENTO_ITEM set NRO_AVISO_RECEBIMENTO_WMS = :nroAvisoRecebimento
                   WHERE EMPRESA = :empresa              
                     AND REVENDA = :revenda               
                     AND NUMERO_NOTA_FISCAL = :numeroNotaFiscal     
                     AND SERIE_NOTA_FISCAL = :serieNotaFiscal  
                     AND TIPO_TRANSACAO = :tipoTransacao          
                     AND CONTADOR = :contador
                     AND ORDEM = :ordem ";

            DbContext.Execute(query, new
            {
                empresa,
                revenda,
                numeroNotaFiscal,
                serieNotaFiscal,
                tipoTransacao,
                contador,
                ordem,
                nroAvisoRecebimento
            });
        }

        /// <summary>
        /// Stores the fiscal operation code, the tax code and the margin percentage on one line.
        /// The optional transaction lets the caller group this write with others.
        /// </summary>
        public void AtualizaMargemLucroItem(int empresa, int revenda, long numeroNotaFiscal, string serieNotaFiscal, string tipoTransacao, int contador, int ordem, int itemEstoque, 
                                            int codFiscalOperacao, int codTributacaoItem, decimal PctMargemLucroItem, IDbTransaction transaction = null)
        {
            // Unlike AlteraNroAvisoRecebimento, this update also requires ITEM_ESTOQUE to match.
            // If the line's item was replaced, for example by AtualizaPecaEquivalente, the caller
            // must pass the current item code or nothing is updated.
            const string query = @" Update FAT_MOVIMENTO_ITEM set CODFISCAL_OPERACAO = :codFiscalOperacao,
                                                       CODTRIBUTACAO_ITEM = :codTributacaoItem,
                                                       PCT_MARGEM_LUCRO_ITEM = :PctMargemLucroItem
                   WHERE EMPRESA = :empresa              
                     AND REVENDA = :revenda               
                     AND NUMERO_NOTA_FISCAL = :numeroNotaFiscal     
                     AND SERIE_NOTA_FISCAL = :serieNotaFiscal  
                     AND TIPO_TRANSACAO = :tipoTransacao          
                     AND CONTADOR = :contador
                     AND ORDEM = :ordem
                     and ITEM_ESTOQUE = :itemEstoque ";

            // The transaction argument is passed straight through and is null when the caller
            // omits it.
            DbContext.Execute(query, new
            {
                empresa,
                revenda,
                numeroNotaFiscal,
                serieNotaFiscal,
                tipoTransacao,
                contador,
                ordem,
                itemEstoque,
                codFiscalOperacao,
                codTributacaoItem,
                PctMargemLucroItem
            }, transaction);
        }
    }
}
