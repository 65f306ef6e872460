/*
 * Supports a parts conference grid, where the item rows of finished invoices are checked against
 * what was counted, along with small single-row lookups on PEC_ITEM_ESTOQUE.
 * ConsultaItensEmConferencia lists invoices, or the item rows of one delivery box, with a count of
 * rows flagged for conference. ObtemRegistroItensEmConferencia loads the rows of one invoice with
 * their packaging quantity and conferred state. The grid then changes those rows in memory:
 * AdicionarQuantidade, DiminuirQuantidade and AtualizarQuantidadeCodigoItem all reach
 * AtualizaQuantidade, which enforces the conference flag and a non-negative counted quantity,
 * while ConfereItem and ConfereTodos mark rows as fully counted. A scanned code is matched first
 * against the public item code and then, through GetItemEstoque, against unit barcodes, box
 * barcodes and a brand-specific format carrying letters, an item code, a colour and a quantity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelveLin.DTO;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Interfaces.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Faturamento.Modulo;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Utils;
using MelveLin.Utils.Extensions;
using System.Text.RegularExpressions;

namespace MelveLin.Pecas.Modulos
{
    public partial class PecItemEstoqueModulo : BaseModulo, IPecItemEstoqueModulo
    {
        /// <summary>
        /// Builds a LEFT JOIN that adds FMI_AGG.QTD, the number of item rows with CONFERENCIA = 'S'
        /// per invoice key (company, dealer, number, series, transaction type, counter). The ON
        /// clause refers to MVC, so the fragment must come right after FAT_MOVIMENTO_CAPA MVC in
        /// the FROM list. With filtraCaixaEntrega the count covers only rows of the box bound to
        /// :NrCaixa, so the caller must supply that parameter; invoices with no matching rows get a
        /// null QTD rather than zero.
        /// </summary>
        private string RetornaQuantidadeItensConferenciaQuery(bool filtraCaixaEntrega)
        {
            return @"LEFT JOIN (
        	        SELECT FMI2.EMPRESA,
        		        FMI2.REVENDA,
        		        FMI2.NUMERO_NOTA_FISCAL,
        		        FMI2.SERIE_NOTA_FISCAL,
        		        FMI2.TIPO_TRANSACAO,
        		        FMI2.CONTADOR,
        		        COUNT(FMI2.ITEM_ESTOQUE) QTD
        	        FROM FAT_MOVIMENTO_ITEM FMI2 
        	        WHERE 
        		        FMI2.CONFERENCIA = 'S'
                        " + (filtraCaixaEntrega ? "AND FMI2.CAIXA_ENTREGA = :NrCaixa" : "") + @"
        	        GROUP BY FMI2.EMPRESA,
        		        FMI2.REVENDA,
        		        FMI2.NUMERO_NOTA_FISCAL,
        		        FMI2.SERIE_NOTA_FISCAL,
        		        FMI2.TIPO_TRANSACAO,
        		        FMI2.CONTADOR
                ) FMI_AGG ON (
        	        FMI_AGG.EMPRESA = MVC.EMPRESA
        	        AND FMI_AGG.REVENDA = MVC.REVENDA
        	        AND FMI_AGG.NUMERO_NOTA_FISCAL = MVC.NUMERO_NOTA_FISCAL 
        	        AND FMI_AGG.SERIE_NOTA_FISCAL = MVC.SERIE_NOTA_FISCAL
        	        AND FMI_AGG.TIPO_TRANSACAO = MVC.TIPO_TRANSACAO 
        	        AND FMI_AGG.CONTADOR = MVC.CONTADOR 
                )";
        }

        /// <summary>
        /// Works in one of two modes chosen by filtro.NrCaixa: without a box it returns one row per
        /// invoice, with a box one row per item row of that box joined to its stock item. In both
        /// modes condSql from MontaCondItensEmConferencia is appended after the last where
        /// condition and before the order by, so it must be a fragment that continues the where
        /// clause. The filter object is also the parameter source for :Empresa, :Revenda and
        /// :NrCaixa.
        /// </summary>
        public RetornoConsultaLiberaItens ConsultaItensEmConferencia(ConsultaLiberacaoItensEmConferenciaModel filtro)
        {
            string query;
            var condSql = MontaCondItensEmConferencia(filtro);

            var retorno = new RetornoConsultaLiberaItens();

            //montar select
            if (!filtro.NrCaixa.HasValue && condSql == "")
            {
                // Raised before any SQL runs when there is neither a box nor any other filter
                // condition, which would otherwise list every qualifying invoice of the company
                // and dealer.
                throw new BeltaroException("Nenhuma opção do filtro foi preenchida. Utilize os campos da tela para filtrar os registros desejados.");
            }

            if (!filtro.NrCaixa.HasValue)
            {
                retorno.CodigoItemCaption = "Peças da Nota Fiscal";

                // Keeps invoices with STATUS 'F' whose transaction type has TIPO 'E' and that have
                // at least one item row or at least one free-description row of tipo 'I'.
                // ITEM_ESTOQUE_PUB carries no item code in this mode; item columns are filled only
                // in the box mode.
                query = @"select MVC.EMPRESA as Empresa, 
                        MVC.REVENDA as Revenda,
                        MVC.NUMERO_NOTA_FISCAL as NotaFiscal, 
                        MVC.SERIE_NOTA_FISCAL as Serie, 
                        MVC.CONTADOR as Contador, 
                        MVC.TIPO_TRANSACAO as TipoTransacao, MVC.DTA_DOCUMENTO as DataDocumento, 
                        MVC.DTA_ENTRADA_SAIDA as DataEntradaSaida, MVC.CANCELAR as Cancelar, 
                        MVC.TOT_MERCADORIA as ValorMercadorias, MVC.TOT_NOTA_FISCAL as ValorTotal, 
                        cast ('' as varchar(20)) ITEM_ESTOQUE_PUB,
                        FMI_AGG.QTD AS QuantidadeItensEmConferencia
                    from FAT_MOVIMENTO_CAPA MVC 
                        " + RetornaQuantidadeItensConferenciaQuery(false) + @"
                        LEFT JOIN FAT_CLIENTE FCL  
                    on MVC.CLIENTE = FCL.CLIENTE, 
                        FAT_TIPO_TRANSACAO TTR 
                    where MVC.TIPO_TRANSACAO = TTR.TIPO_TRANSACAO 
                        and MVC.STATUS = 'F' 
                        and TTR.TIPO = 'E' 
                        and MVC.EMPRESA = :Empresa 
                        and MVC.REVENDA = :Revenda 
                        and (
                                ( 
                                     (select count(item_estoque)                       
                                       from fat_movimento_item                            
                                      where empresa = mvc.empresa                        
                                        and revenda = mvc.revenda                       
                                        and numero_nota_fiscal = mvc.numero_nota_fiscal  
                                        and serie_nota_fiscal = mvc.serie_nota_fiscal     
                                        and tipo_transacao = mvc.tipo_transacao          
                                        and contador = mvc.contador) > 0 )                
                                        or                                              
                                       ( (select count (EMPRESA)                         
                                       from fat_movimento_desc_livre                     
                                       where empresa = mvc.empresa                      
                                        and revenda = mvc.revenda                        
                                        and numero_nota_fiscal = mvc.numero_nota_fiscal  
                                        and serie_nota_fiscal = mvc.serie_nota_fiscal     
                                        and tipo_transacao = mvc.tipo_transacao          
                                        and contador = mvc.contador                      
                                        and tipo = 'I') > 0                             
                                       )                                                  
                ) ";

                // A null SomenteNotasComItensALiberar counts as false. When set, only invoices
                // with at least one row still flagged CONFERENCIA = 'S' remain.
                if (filtro.SomenteNotasComItensALiberar ?? false)
                {
                    query += @" and (select count(item_estoque) 
                                                 from fat_movimento_item 
                                                where empresa = mvc.empresa 
                                                  and revenda = mvc.revenda 
                                                  and numero_nota_fiscal = mvc.numero_nota_fiscal 
                                                  and serie_nota_fiscal = mvc.serie_nota_fiscal 
                                                  and tipo_transacao = mvc.tipo_transacao 
                                                  and contador = mvc.contador 
                                                  and conferencia = 'S') > 0 ";
                }
            }
            else
            {
                retorno.CodigoItemCaption = "Peças da Caixa";

                // The FROM list mixes comma joins with LEFT JOINs: FMI_AGG and FAT_CLIENTE attach
                // to MVC, and the other joins are made in the where clause. The invoice must have
                // at least one row in the box, only rows of that box are returned, each joined to
                // its stock item of the same company, and QTD counts only that box.
                query = $@" select
	                    MVC.EMPRESA as Empresa,
	                    MVC.REVENDA as Revenda,
	                    MVC.NUMERO_NOTA_FISCAL as NotaFiscal,
	                    MVC.SERIE_NOTA_FISCAL as Serie,
	                    MVC.CONTADOR as Contador,
	                    MVC.TIPO_TRANSACAO as TipoTransacao,
	                    MVC.DTA_DOCUMENTO as DataDocumento,
	                    MVC.DTA_ENTRADA_SAIDA as DataEntradaSaida,
	                    MVC.CANCELAR as Cancelar,
	                    MVC.TOT_MERCADORIA as ValorMercadorias,
	                    MVC.TOT_NOTA_FISCAL as ValorTotal,
	                    FMI.* ,
	                    E.ITEM_ESTOQUE_PUB as CodigoItem,
	                    E.ITEM_EDICAO ,
	                    E.DES_ITEM_ESTOQUE,
	                    E.ITEM_ESTOQUE_PUB,
	                    E.ITEM_ESTOQUE ITEM_ESTOQUE_SUB,
	                    FMI.ID_EVENTO_HYU,
	                    DOCUMENT_ID_HYU,
                        E.COD_BARRA,
                        E.COD_BARRA_CAIXA,
                        FMI_AGG.QTD AS QuantidadeItensEmConferencia
                    from
	                    FAT_MOVIMENTO_ITEM FMI,
	                    PEC_ITEM_ESTOQUE E ,
	                    FAT_MOVIMENTO_CAPA MVC
                    {RetornaQuantidadeItensConferenciaQuery(true)}
                    LEFT JOIN FAT_CLIENTE FCL on
	                    (MVC.CLIENTE = FCL.CLIENTE) ,
	                    FAT_TIPO_TRANSACAO TTR
                    where
	                    MVC.TIPO_TRANSACAO = TTR.TIPO_TRANSACAO
	                    and MVC.STATUS = 'F'
	                    and TTR.TIPO = 'E'
	                    and MVC.EMPRESA = :Empresa
	                    and MVC.REVENDA = :Revenda
	                    and (
	                    select
		                    count(item_estoque)
	                    from
		                    fat_movimento_item
	                    where
		                    empresa = mvc.empresa
		                    and revenda = mvc.revenda
		                    and numero_nota_fiscal = mvc.numero_nota_fiscal
		                    and serie_nota_fiscal = mvc.serie_nota_fiscal
		                    and tipo_transacao = mvc.tipo_transacao
		                    and contador = mvc.contador
		                    and caixa_entrega = :NrCaixa ) > 0
	                    and FMI.CAIXA_ENTREGA = :NrCaixa
	                    and MVC.EMPRESA = FMI.EMPRESA
	                    and MVC.REVENDA = FMI.REVENDA
	                    and MVC.CONTADOR = FMI.CONTADOR
	                    and MVC.NUMERO_NOTA_FISCAL = FMI.NUMERO_NOTA_FISCAL
	                    and MVC.SERIE_NOTA_FISCAL = FMI.SERIE_NOTA_FISCAL
	                    and FMI.EMPRESA = E.EMPRESA
	                    and FMI.ITEM_ESTOQUE = E.ITEM_ESTOQUE ";

                // This subquery is also correlated on fmi.ordem, so it filters each returned row:
                // a row stays only when it is itself flagged for conference in this box, not
                // merely when its invoice has such a row.
                if (filtro.SomenteNotasComItensALiberar ?? false)
                {
                    query += @" and(select count(item_estoque) 
                                                 from fat_movimento_item 
                                                where empresa = mvc.empresa 
                                                  and revenda = mvc.revenda 
                                                  and numero_nota_fiscal = mvc.numero_nota_fiscal 
                                                  and serie_nota_fiscal = mvc.serie_nota_fiscal 
                                                  and tipo_transacao = mvc.tipo_transacao 
                                                  and caixa_entrega = :NrCaixa
                                                  and fmi.ordem = ordem 
                                                  and contador = mvc.contador 
                                                  and conferencia = 'S') > 0 ";
                }
            }

            // The order by keeps rows of the same invoice together; within one invoice the
            // box-mode rows have no set order.
            query = query + condSql + " order by MVC.EMPRESA, MVC.REVENDA, MVC.NUMERO_NOTA_FISCAL";

            retorno.Resultado = this.DbContext.ObterLista<ConsultaLiberacaoItensEmConferenciaResult>(query, filtro);

            // Only the box mode changes column visibility: invoice-wide totals are hidden because
            // each row is an item row, and the public item code column is shown. In the invoice
            // mode the flags keep the defaults of RetornoConsultaLiberaItens.
            if (filtro.NrCaixa != null)
            {
                retorno.ColunaTotalMercadoriaVisible = false;
                retorno.ColunaTotalNotaVisible = false;
                retorno.ColunaItemEstoquePubVisible = true;
            }

            // Read from the company and dealer parameters on every query; this method only passes
            // the flag on to the result.
            retorno.TrocaPontoVirgulaPorBarra = new PecParametroModulo().ObterParametro(filtro.Empresa, filtro.Revenda, "TROCA_PONTOVIRGULA_BARRA");

            return retorno;
        }

        /// <summary>
        /// Loads every row of one invoice, identified by the six key fields of the model, for the
        /// conference grid, then fills each row's packaging quantity and conferred state in memory.
        /// </summary>
        public List<ObtemRegistroItensEmConferenciaResult> ObtemRegistroItensEmConferencia(ObtemRegsitroItensEmConferenciaModel model)
        {
            string sql;

            // Rows come through PEC_ITEM_RELACAO: the movement's item code is matched as
            // ITEM_PUBLICO and each related stock item yields its own row, so one movement row can
            // appear several times, ordered by ORDEM and then by edition. With model.Caixa true
            // the total adds IPI, a null IPI counting as zero; a null Caixa counts as false.
            sql = $@" SELECT 
                FMI.EMPRESA Empresa,
                FMI.REVENDA Revenda,
                FMI.CONTADOR Contador,
                FMI.ORDEM Ordem,
                FMI.VAL_TOTAL_REAL_ITEM ValorMercadorias,
                {(model.Caixa.GetValueOrDefault(false) ? "FMI.VAL_TOTAL_NOTA_ITEM + COALESCE(FMI.VAL_IPI, 0) ValorTotal," : "FMI.VAL_TOTAL_NOTA_ITEM ValorTotal,")}
                FMI.SERIE_NOTA_FISCAL Serie,
                FMI.NUMERO_NOTA_FISCAL NotaFiscal,
                IE.ITEM_ESTOQUE_PUB CodigoItem,
                IE.ITEM_EDICAO EdicaoItem,
                FMI.QTD_CONFERIDA QtdConferida,
                FMI.TIPO_TRANSACAO TipoTransacao,
                FMI.CAIXA_ENTREGA Caixa,
                FMI.CONFERENCIA Conferencia,
                FMI.ID_EVENTO_HYU IdEventoHyu,
                FMI.DOCUMENT_ID_HYU DocumentIdHyu,
                FMI.PEDIDO Pedido,
                FMI.QUANTIDADE Quantidade,
                IE.DES_ITEM_ESTOQUE DescricaoItem,
                IE.ITEM_ESTOQUE ItemEstoque,
                IE.ITEM_ESTOQUE_PUB ItemEstoquePub,
                IE.COD_BARRA CodBarra,
                IE.COD_BARRA_CAIXA CodBarraCaixa
            FROM
                PEC_ITEM_RELACAO TBR,
                FAT_MOVIMENTO_ITEM FMI,
                PEC_ITEM_ESTOQUE IE
            WHERE
                FMI.EMPRESA = :Empresa
                AND FMI.REVENDA = :Revenda
                AND FMI.NUMERO_NOTA_FISCAL = :NotaFiscal
                AND FMI.SERIE_NOTA_FISCAL = :Serie
                AND FMI.TIPO_TRANSACAO = :TipoTransacao
                AND FMI.CONTADOR = :Contador
                AND FMI.ITEM_ESTOQUE = TBR.ITEM_PUBLICO
                AND FMI.EMPRESA = TBR.EMPRESA
                AND TBR.ITEM_ESTOQUE = IE.ITEM_ESTOQUE
                AND TBR.EMPRESA = IE.EMPRESA
            ORDER BY
                FMI.ORDEM,
                IE.ITEM_EDICAO";

            var result = this.DbContext.ObterLista<ObtemRegistroItensEmConferenciaResult>(sql, model);

            // Each row triggers one more query for its packaging quantity, so an invoice with n
            // rows costs n + 1 round trips.
            foreach (var item in result)
            {
                sql = $@"
                        SELECT QTD_EMBALAGEM 
                    FROM PEC_ITEM_ESTOQUE 
                        WHERE ITEM_ESTOQUE = :ItemEstoque 
                         AND EMPRESA = :Empresa";

                item.QtdEmbalagem = (double)this.DbContext.ObterScalar<int>(sql, new { item.ItemEstoque, item.Empresa });

                // A packaging quantity of zero becomes 1, so box-barcode and packaging-based
                // counts in GetItemEstoque, which use this value, add at least one unit.
                item.QtdEmbalagem = item.QtdEmbalagem.Equals(0) ? 1 : item.QtdEmbalagem;

                // Exact equality is used here, while AtualizaQuantidade allows 0.01. A row with
                // any difference is forced to Conferencia 'S' whatever its stored flag, so
                // AtualizaQuantidade and ItemSemQuantidade accept it; a fully counted row keeps
                // its stored flag.
                if (item.Quantidade.Equals(item.QtdConferida))
                {
                    item.Conferido = "S";
                }
                else
                {
                    item.Conferido = "N";
                    item.Conferencia = "S";
                }

                // ItensEmConferencia starts as the row's full expected quantity.
                item.ItensEmConferencia = item.Quantidade;
            }

            return result;
        }

        /// <summary>
        /// Only a positive amount is applied; zero or a negative value returns the item untouched
        /// instead of failing. A positive amount can still throw from AtualizaQuantidade.
        /// </summary>
        public ObtemRegistroItensEmConferenciaResult AdicionarQuantidade(ObtemRegistroItensEmConferenciaResult item, int novaQuantidade)
        {
            if (novaQuantidade > 0)
            {
                AtualizaQuantidade(ref item, novaQuantidade);
            }

            return item;
        }

        /// <summary>
        /// The positive amount is negated before AtualizaQuantidade, so removing more than was
        /// counted throws [Erro 2290]. Example: QtdConferida 3 and novaQuantidade 5 give -2 and
        /// fail.
        /// </summary>
        public ObtemRegistroItensEmConferenciaResult DiminuirQuantidade(ObtemRegistroItensEmConferenciaResult item, int novaQuantidade)
        {
            if (novaQuantidade > 0)
            {
                AtualizaQuantidade(ref item, novaQuantidade * -1);
            }

            return item;
        }

        /// <summary>
        /// Marks the row as fully counted by copying the expected quantity and clears any
        /// SemQuantidade mark; unlike AtualizaQuantidade it does not check the Conferencia flag.
        /// </summary>
        public ObtemRegistroItensEmConferenciaResult ConfereItem(ObtemRegistroItensEmConferenciaResult item)
        {
            item.QtdConferida = item.Quantidade;
            item.Conferido = "S";
            item.SemQuantidade = "N";

            return item;
        }

        /// <summary>
        /// Applies ConfereItem to each item in order and returns a new list of the results; an
        /// empty input gives an empty list.
        /// </summary>
        public List<ObtemRegistroItensEmConferenciaResult> ConfereTodos(List<ObtemRegistroItensEmConferenciaResult> itens)
        {
            var itensAux = new List<ObtemRegistroItensEmConferenciaResult>();
            foreach (var item in itens)
            {
                itensAux.Add(ConfereItem(item));
            }

            return itensAux;
        }

        /// <summary>
        /// Only an explicit 'N' blocks the mark; any other Conferencia value, null included, is
        /// accepted.
        /// </summary>
        public ObtemRegistroItensEmConferenciaResult ItemSemQuantidade(ObtemRegistroItensEmConferenciaResult item)
        {
            if (item.Conferencia == "N")
            {
                throw new BeltaroException(string.Format("[Erro 2294] Item [{0}] não está em conferência.", item.ItemEstoquePub));
            }

            item.SemQuantidade = "S";

            return item;
        }

        /// <summary>
        /// Every quantity change passes through here: the row must not be flagged Conferencia 'N',
        /// and the counted quantity must stay at zero or above. Both checks come before any
        /// assignment, so on failure the item is left as it was.
        /// </summary>
        public void AtualizaQuantidade(ref ObtemRegistroItensEmConferenciaResult item, double quantidade)
        {
            if (item.Conferencia == "N")
            {
                throw new BeltaroException(string.Format("[Erro 2294] Item [{0}] não está em conferência.", item.ItemEstoquePub));
            }

            double qtdNova = item.QtdConferida + quantidade;

            if (qtdNova < 0) throw new BeltaroException("[Erro 2290] Quantidade informada inválida.");

            item.QtdConferida = qtdNova;
            // A difference of up to 0.01 still counts as conferred. Example: Quantidade 10 and
            // QtdConferida 8 plus 3 give 11, a difference of 1, so Conferido 'N'; plus 2 gives 10
            // and 'S'. Any successful change also clears SemQuantidade.
            item.Conferido = (Math.Abs(item.QtdConferida - item.Quantidade) > 0.01) ? "N" : "S";
            item.SemQuantidade = "N";
        }

        /// <summary>
        /// Applies one scanned or typed code to the rows in model.Itens and returns that same list.
        /// codBarrasItem is derived from the raw input before cleaning, while the public-code match
        /// uses the cleaned input. Each update empties codBarrasItem, so a value still present at
        /// the end means nothing matched.
        /// </summary>
        public List<ObtemRegistroItensEmConferenciaResult> AtualizarQuantidadeCodigoItem(VerificaConferenciaItensGridModel model)
        {
            var useZerosEsquerda = new PecParametroModulo().ObterParametro(model.Empresa, model.Revenda, "ZEROS_ESQUERDA");
            var useHifenBarras = new PecParametroModulo().ObterParametro(model.Empresa, model.Revenda, "HIFEN_CODIGO_BARRAS");

            var codBarrasItem = SubstringCodBarras(model.CodEntrada);

            // Only one leading zero is removed: '0012' becomes '012'.
            if (useZerosEsquerda && model.CodEntrada.StartsWith('0'))
            {
                model.CodEntrada = model.CodEntrada.Substring(1, model.CodEntrada.Length - 1);
            }

            if (useHifenBarras)
            {
                // Example: '12-34 56' becomes '123456'.
                model.CodEntrada = model.CodEntrada.Replace("-", "").Replace(" ", "");
            }

            var itens = model.Itens;

            // Find returns the first row with this public code, and that row is the one updated
            // below when no row has a difference. The loop still updates every matching row that is in
            // conference and has a difference.
            var item = itens.Find(x => x.ItemEstoquePub == model.CodEntrada);

            var temItemComDiferenca = false;

            if (item != null)
            {
                // Passed by reference to every update. For 'E' and 'I' it is recomputed per row,
                // but for any other OpcaoItemEmbalagem this value, the first match's expected
                // quantity, is what gets added to every updated row.
                double dLcQuantidade = item.Quantidade;

                for (int i = 0; i < itens.Count; i++)
                {
                    // A row is updated only when its code matches, it differs from its expected
                    // quantity by more than 0.01 and it is flagged for conference.
                    if (itens[i].ItemEstoquePub == model.CodEntrada && Math.Abs(itens[i].Quantidade - itens[i].QtdConferida) > 0.01 && itens[i].Conferencia == "S")
                    {
                        temItemComDiferenca = true;
                        itens[i] = AtualizaQuantidadesItensOuEmbalagem(model, itens[i], ref dLcQuantidade, ref codBarrasItem);
                    }
                }

                // When every matching row is already complete or unflagged, the first match is
                // updated anyway, so AtualizaQuantidade throws [Erro 2294] for a row flagged 'N'
                // and otherwise counts beyond the expected quantity.
                if (!temItemComDiferenca)
                {
                    item = AtualizaQuantidadesItensOuEmbalagem(model, item, ref dLcQuantidade, ref codBarrasItem);
                }
            }
            else
            {
                // With no public code match, each row is tried by barcode and the first match is
                // updated. A match clears codBarrasItem, so the not-found exception is suppressed.
                for (int i = 0; i < itens.Count; i++)
                {
                    var itemBarra = itens[i];
                    // GetItemEstoque compares the code against this one row, so the loop stops at
                    // the first row whose codes match.
                    var itemEstoque = GetItemEstoque(codBarrasItem, itemBarra, model.OpcaoItemEmbalagem, model.Empresa, model.Revenda);

                    if (itemEstoque != null && !string.IsNullOrEmpty(itemEstoque.CodItem))
                    {
                        codBarrasItem = "";
                        // The amount comes from GetItemEstoque: 1 for the unit barcode, the
                        // packaging quantity for the box barcode, or the quantity parsed from the
                        // brand-specific format.
                        AtualizaQuantidade(ref itemBarra, itemEstoque.Quantidade);
                        itens[i] = itemBarra;
                        break;
                    }
                }
            }

            // After the public-code branch codBarrasItem is always empty by now. If
            // SubstringCodBarras already gave an empty value, no match leads to no error and the
            // list comes back unchanged.
            if (!string.IsNullOrEmpty(codBarrasItem))
            {
                throw new BeltaroException("Item/Código de Barras não encontrado.");
            }

            return itens;
        }

        /// <summary>
        /// Tests one grid row (dataSet) against a scanned code; a non-empty CodItem in the result
        /// means a match, with Quantidade as the amount to add. For the 'RENNOTIA' brand a long
        /// code is parsed into optional leading letters, item code, optional colour and optional
        /// trailing quantity; if that does not give this row's public code, the code is compared as
        /// a plain unit or box barcode. A blank code returns a default result with no match.
        /// </summary>
        public ResultGetItemEstoque GetItemEstoque(string codBarra, ObtemRegistroItensEmConferenciaResult dataSet, string opcaoItemEmbalagem, int empresa, int revenda)
        {
            var result = new ResultGetItemEstoque();

            if (string.IsNullOrWhiteSpace(codBarra)) return result;

            string codBarraResultado = codBarra;

            // The brand-specific format applies only to the "RENNOTIA" brand and to inputs longer than
            // ten characters once trimmed. Shorter inputs go straight to the plain barcode
            // comparison.
            if (moduloGerRevenda.ObterMarca(empresa, revenda) == "RENNOTIA" && codBarra.Trim().Length > 10)
            {
                result.ComLetra = true;

                // One to three capital letters at the very start are kept in Letra and removed.
                // Example: 'XY123456 BR00000002' gives Letra 'XY' and leaves '123456 BR00000002'.
                var letrasDMS = RegexExtensions.Match(codBarraResultado, @"^[A-Z]{1,3}", RegexOptions.None, null);
                result.Letra = letrasDMS.Value.Trim();

                codBarraResultado = RegexExtensions.Replace(codBarraResultado, @"^[A-Z]{1,3}", string.Empty, RegexOptions.None, null);
                // The last eight characters, if all digits or commas, form a quantity: in the
                // example '00000002' parses to 2 and is removed, leaving '123456 BR'. A parsed
                // zero falls back to the packaging quantity when OpcaoItemEmbalagem is 'E',
                // otherwise to 1.
                var codQtdAMais = RegexExtensions.Match(codBarraResultado, @"[\d,]{8}$", RegexOptions.None, null);
                var qtdEmbalagem = opcaoItemEmbalagem == "E" ? dataSet.QtdEmbalagem : 1;

                if (double.TryParse(codQtdAMais.Value, out double qtdConvertidaInt))
                {
                    result.Quantidade = qtdConvertidaInt > 0
                        ? qtdConvertidaInt
                        : qtdEmbalagem;

                    codBarraResultado = RegexExtensions.Replace(codBarraResultado, @"[\d,]{8}$", string.Empty, RegexOptions.None, null);
                }
                else
                {
                    // With no eight-character trailing quantity the match is empty and fails to
                    // parse, so the same fallback applies and the code is left as it is.
                    result.Quantidade = qtdEmbalagem;
                }

                // Tokens split on spaces: the first is the item code, the second the colour, and
                // any further tokens are ignored. In the example CodItem is '123456' and CodCor
                // 'BR'.
                var codigoCor = Regex.Matches(codBarraResultado, @"[^ ]+", RegexOptions.None, TimeSpan.FromMilliseconds(500));

                if (codigoCor.Count > 0)
                {
                    result.CodItem = codigoCor[0].Value;

                    if (codigoCor.Count > 1)
                    {
                        result.CodCor = codigoCor[1].Value;
                    }
                }

                // A match returns with ComLetra still true. Otherwise ComLetra ends false, item
                // and colour are cleared, and the input is compared as a plain barcode below; the
                // parsed Quantidade stays in the result, but the caller in this class acts only
                // when CodItem is set.
                if (dataSet.ItemEstoquePub == result.CodItem) return result;

                result.ComLetra = false;

                if (dataSet.ItemEstoquePub == result.CodItem) return result;

                result.CodItem = string.Empty;
                result.CodCor = string.Empty;
            }

            // Unit and box barcodes are compared with the trimmed input as scanned, letters
            // included. The unit barcode is tested first, and when neither matches CodItem stays
            // empty.
            if (string.IsNullOrWhiteSpace(result.CodItem))
            {
                if (dataSet.CodBarra == codBarra.Trim())
                {
                    result.CodItem = dataSet.ItemEstoquePub;
                    result.Quantidade = 1;
                    return result;
                }

                if (dataSet.CodBarraCaixa == codBarra.Trim())
                {
                    result.CodItem = dataSet.ItemEstoquePub;
                    result.Quantidade = dataSet.QtdEmbalagem;
                    return result;
                }
            }

            return result;
        }

        /// <summary>
        /// Chooses the amount to add: for 'E' the packaging quantity read from PEC_ITEM_ESTOQUE, or
        /// 1 when the read gives no value, a stored zero being used as zero; for 'I' the row's full
        /// expected quantity; otherwise the caller's current dLcQuantidade. Example with 'I':
        /// Quantidade 5 and QtdConferida 2 give 7, so Conferido stays 'N'. The amount is written
        /// back through dLcQuantidade, and codBarrasItem is emptied before AtualizaQuantidade, so
        /// the caller's not-found check is skipped.
        /// </summary>
        private ObtemRegistroItensEmConferenciaResult AtualizaQuantidadesItensOuEmbalagem(VerificaConferenciaItensGridModel model, ObtemRegistroItensEmConferenciaResult item, ref double dLcQuantidade, ref string codBarrasItem)
        {
            if (model.OpcaoItemEmbalagem == "E")
            {
                const string sqlQtdEmbalagem = @"SELECT QTD_EMBALAGEM
                                       FROM PEC_ITEM_ESTOQUE
                                       WHERE EMPRESA = :Empresa
                                         AND ITEM_ESTOQUE = :ItemEstoque";

                var result = this.DbContext.ObterScalar<int?>(sqlQtdEmbalagem, new { model.Empresa, item.ItemEstoque });

                if (result != null)
                    dLcQuantidade = result.Value;
                else
                    dLcQuantidade = 1;
            }
            else if (model.OpcaoItemEmbalagem == "I")
            {
                dLcQuantidade = item.Quantidade;
            }

            codBarrasItem = "";

            AtualizaQuantidade(ref item, dLcQuantidade);

            return item;
        }

        /// <summary>
        /// Turns a scanned code into a quantity for one stock item, returning qtdResult unchanged
        /// when nothing matches. For 'RENNOTIA', when the trimmed input contains the public code,
        /// counting goes to ContabilizaQtdCodBarras only if ComparaCodItemCodBarraSemLetra matches
        /// the unit or box barcode. All other cases compare the trimmed input exactly: unit barcode
        /// gives 1, box barcode the packaging quantity truncated (2.9 becomes 2), and an item with
        /// neither barcode set throws.
        /// </summary>
        private double QuantidadeItemEstoque(PecItemEstoqueCompletoModel itemAtual, int empresa, int revenda, double qtdResult, string codEntrada, string opcaoItemEmbalagem)
        {
            if (moduloGerRevenda.ObterMarca(empresa, revenda) == "RENNOTIA" && codEntrada.Trim().Contains(itemAtual.ItemEstoquePub))
            {
                if (ComparaCodItemCodBarraSemLetra(codEntrada, itemAtual.CodBarra) || ComparaCodItemCodBarraSemLetra(codEntrada, itemAtual.CodBarraCaixa))
                {
                    qtdResult = this.pecItemEstoqueFuncoes.ContabilizaQtdCodBarras(itemAtual, qtdResult, codEntrada, opcaoItemEmbalagem);
                }
            }
            else
            {
                if (itemAtual.CodBarra == null && itemAtual.CodBarraCaixa == null)
                {
                    throw new BeltaroException("Item/Código de Barras não encontrado!");
                }
                else if (string.Equals(itemAtual.CodBarra, codEntrada.Trim()))
                {
                    qtdResult = 1;
                }
                else if (string.Equals(itemAtual.CodBarraCaixa, codEntrada.Trim()))
                {
                    qtdResult = (int)itemAtual.QtdEmbalagem;
                }
            }

            return qtdResult;
        }

        /// <summary>
        /// The public code is fetched only for the message, yet it is queried even when nothing is
        /// thrown. A null Conferencia counts as 'N', and such a row is refused only when its
        /// counted quantity already equals the expected one, so a row with a difference passes.
        /// </summary>
        public void ValidaPermAtualizarQuantidade(ItemConferenciaModel itemAtual)
        {
            var itemPub = this.ObterItemEstoquePub(itemAtual.Empresa, itemAtual.ItemEstoque, null);

            if (itemAtual.Conferencia.GetValueOrDefault('N') == 'N')
            {
                if (itemAtual.Quantidade.Equals(itemAtual.QtdConferida))
                {
                    throw new BeltaroException(string.Format("[Erro 2294] Item [{0}] não está em conferência.", itemPub));
                }
            }
        }

        /// <summary>
        /// Loads the movement row by its full key including ORDEM and checks it with
        /// ValidaPermAtualizarQuantidade, after a null item code and a null counted quantity become
        /// 0. It never returns false: it returns true or throws.
        /// </summary>
        public bool PermissaoAtualizarQuantidade(VerificaConferenciaItemModel model)
        {
            var moduloFatMovimentoItem = new FatMovimentoItemModulo();

            var fatMovItem = moduloFatMovimentoItem.ObterFatMovimentoItem(model.Empresa, model.Revenda, (long)model.NotaFiscal, model.Serie, model.TipoTransacao, model.Contador, model.Ordem);

            var itemAtual = new ItemConferenciaModel
            {
                Conferencia = fatMovItem.Conferencia,
                Empresa = fatMovItem.Empresa,
                ItemEstoque = fatMovItem.ItemEstoque ?? 0,
                Quantidade = fatMovItem.Quantidade,
                QtdConferida = (double)(fatMovItem.QtdConferida ?? 0),
            };

            ValidaPermAtualizarQuantidade(itemAtual);

            return true;

        }

        /// <summary>
        /// Only zero is rejected, so negative codes still reach the query. No existence check is
        /// made, so a missing item is not an error here.
        /// </summary>
        public string ObtemUtilizacaoPeca(int empresa, int itemEstoque)
        {
            if (empresa == 0 || itemEstoque == 0)
            {
                throw new BeltaroException("Digite uma empresa ou código da peça válido.");
            }

            const string sql = @"select UTILIZACAO_ITEM from PEC_ITEM_ESTOQUE where EMPRESA = :empresa and ITEM_ESTOQUE = :itemEstoque";

            string sUtilizacaoItem = this.DbContext.ObterScalar<string>(sql, new { empresa, itemEstoque });

            return sUtilizacaoItem;
        }

        /// <summary>
        /// The optional transaction lets the read take part in a transaction the caller already
        /// holds.
        /// </summary>
        public string ObterDescricaoItem(int empresa, int itemEstoque, System.Data.Common.DbTransaction dbTransaction = null)
        {
            const string sql = @"select DES_ITEM_ESTOQUE from PEC_ITEM_ESTOQUE
                            where EMPRESA = :empresa
                              and ITEM_ESTOQUE = :itemEstoque";

            string sDesItemEstoque = this.DbContext.ObterScalar<string>(sql, new { empresa, itemEstoque }, dbTransaction);

            return sDesItemEstoque;
        }

        /// <summary>
        /// Public code (ITEM_ESTOQUE_PUB) of the internal item code; null when the item does not exist.
        /// </summary>
        public string ObterItemEstoquePub(int empresa, int itemEstoque, System.Data.Common.DbTransaction transaction = null)
        {
            const string sql = @"select ITEM_ESTOQUE_PUB from PEC_ITEM_ESTOQUE
                            where EMPRESA = :empresa
                              and ITEM_ESTOQUE = :itemEstoque";

            return this.DbContext.ObterScalar<string>(sql, new { empresa, itemEstoque }, transaction);
        }

        /// <summary>
        /// Identification of the item for the selection lists (public code, description, economic
        /// lot and supplier); null when the item does not exist.
        /// </summary>
        public PecItemEstoqueDadosReferenciaNaSelecaoModel ObtemDadosIdentificacaoDoItem(int empresa, int itemEstoque, System.Data.IDbTransaction transaction = null)
        {
            const string sql = @"select ITEM_ESTOQUE_PUB ItemEstoquePublico,
                                        DES_ITEM_ESTOQUE DescricaoItemEstoque,
                                        LOTE_ECONOMICO LoteEconomico,
                                        FORNECEDOR Fornecedor
                                   from PEC_ITEM_ESTOQUE
                                  where EMPRESA = :empresa
                                    and ITEM_ESTOQUE = :itemEstoque";

            return this.DbContext.Obter<PecItemEstoqueDadosReferenciaNaSelecaoModel>(sql, new { empresa, itemEstoque }, transaction);
        }

        /// <summary>
        /// Surcharge/discount flag of the item (ACRESCIMO_DESCONTO) with the user and the valuation
        /// of the sale, which tell what the user may do with the item's price.
        /// </summary>
        public static Model.PecItemEstoqueAcrescimo VerificaAcrescimoDescontoPermitido(int empresa, int itemEstoque, int usuario, string valorizacao)
        {
            // Creates a new module instance on each call and passes no transaction.
            return new PecItemEstoqueModulo().ObterAcrescimoDescontoPermitido(empresa, itemEstoque, usuario, valorizacao);
        }

        public Model.PecItemEstoqueAcrescimo ObterAcrescimoDescontoPermitido(int empresa, int itemEstoque, int usuario, string valorizacao, System.Data.IDbTransaction transaction = null)
        {
            const string sql = @"select ACRESCIMO_DESCONTO from PEC_ITEM_ESTOQUE
                                  where EMPRESA = :empresa
                                    and ITEM_ESTOQUE = :itemEstoque";

            // Usuario and Valorizacao are copied from the arguments unchanged; only
            // AcrescimoDesconto comes from the database, so an object is returned even when the
            // item does not exist.
            return new Model.PecItemEstoqueAcrescimo
            {
                AcrescimoDesconto = this.DbContext.ObterScalar<string>(sql, new { empresa, itemEstoque }, transaction),
                Usuario = usuario,
                Valorizacao = valorizacao
            };
        }

        /// <summary>
        /// Sale multiple of the item's unit of measure. With zeroComoUm a multiple stored as zero
        /// counts as 1; an item whose unit has no row gives 0.001, so any three-decimal quantity
        /// passes.
        /// </summary>
        public static double VerificaMultiploVenda(int empresa, int itemEstoque, bool zeroComoUm)
        {
            const string sql = @"select PUN.MULTIPLO_VENDA
                                   from PEC_ITEM_ESTOQUE PIE
                                  inner join PEC_UNIDADE_MEDIDA PUN on (PIE.UNIDADE_MEDIDA = PUN.UNIDADE_MEDIDA)
                                  where PIE.EMPRESA = :empresa
                                    and PIE.ITEM_ESTOQUE = :itemEstoque";

            // A list is read rather than a single scalar, so a missing row, which gives 0.001, can
            // be told apart from a row with a null multiple; only the first row is used.
            var multiplo = new PecItemEstoqueModulo().DbContext.ObterListaScalar<double?>(sql, new { empresa, itemEstoque });
            if (multiplo.Count == 0)
                return 0.001;

            // A null multiple counts as zero. Example: 0 with zeroComoUm gives 1 and without it 0;
            // 0.5 is returned as is either way.
            var valor = multiplo[0] ?? 0;
            return zeroComoUm && Math.Abs(valor) < double.Epsilon ? 1 : valor;
        }

        /// <summary>
        /// Discount group (GRUPO_DESCONTO) of the item; null when it has none.
        /// </summary>
        public string ObterGrupoDescontoItem(int empresa, int itemEstoque, System.Data.IDbTransaction transaction = null)
        {
            const string sql = @"select GRUPO_DESCONTO from PEC_ITEM_ESTOQUE
                                  where EMPRESA = :empresa
                                    and ITEM_ESTOQUE = :itemEstoque";

            return this.DbContext.ObterScalar<string>(sql, new { empresa, itemEstoque }, transaction);
        }

        /// <summary>
        /// Internal code (ITEM_ESTOQUE) of the public code; null when no item has that public code.
        /// </summary>
        public int? RetornaItemEstoque(int empresa, string itemEstoque, System.Data.IDbTransaction transaction = null)
        {
            const string sql = @"select ITEM_ESTOQUE from PEC_ITEM_ESTOQUE
                            where EMPRESA = :empresa
                              and ITEM_ESTOQUE_PUB = :itemEstoque";

            return this.DbContext.ObterScalar<int?>(sql, new { empresa, itemEstoque }, transaction);
        }
    }
}
