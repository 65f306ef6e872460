/*
 * Turns acquirer statement records into grid rows (CartoesCreditoModel) and adjusts the discount
 * and surcharge values on those rows. Three import paths each work the same way: a DTEF register
 * "04", the extract layouts "34", "35" and "36", and the credit/debit layouts "05", "08" and "12".
 * Each path reads the record's identifiers and amounts, may skip it when the establishment filter
 * rejects it, looks up matching titles through FinTituloModulo, and appends rows to the shared
 * ObterGrids list. A record with titles yields one row per title; a record without titles yields
 * one row marked Importa "N". The class members Sequencia and vQtdImporta are incremented as rows
 * are produced, so these methods depend on the order in which records are fed to them. The
 * recalculation helpers snapshot, spread, reset or prorate ValDesconto, ValAcrescimo and
 * ValDeducao on rows that are already in a grid.
 */
using MelveLin.DTO.Models.Financeiro;
using MelveLin.Financeiro.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using MelveLin.DTO.Models.Financeiro.ImportacaoPagamento;

namespace MelveLin.Application.Financeiro.Modulo
{
    public partial class ImportaCartaoCreditoModulo : BaseModulo
    {
        /// <summary>
        /// Acts only when sender is exactly "btnIniciaImportacao"; for any other sender the ref
        /// totals and rows are left untouched. For each row it takes a snapshot of the current
        /// discount and surcharge into the *Importacao fields. AtribuicaoValoresRecalcula later
        /// reads those snapshots back.
        /// </summary>
        private static void ValImportacaoRecalcular(ObterGridModel gridModel, string sender, ref decimal dLcVlrDesconto, ref decimal dLcVlrTotal)
        {
            if (sender.Equals("btnIniciaImportacao"))
            {
                foreach (var item in gridModel.CartoesCreditoModel)
                {
                   
                    // Only rows whose discount CNPUtils.CompareValue reports as above zero
                    // (tolerance argument 0.001) add to the totals. dLcVlrTotal therefore sums the
                    // credit of discounted rows only, not of every row.
                    if (CNPUtils.CompareValue(item.ValDesconto, 0, 0.001) > 0)
                    {
                        dLcVlrDesconto += item.ValDesconto;
                        dLcVlrTotal += item.ValCredito;
                    }
                    // The snapshot is taken for every row, whether or not it has a discount, so a
                    // later restore has a value for each row.
                    item.ValDescontoImportacao = item.ValDesconto;
                    item.ValAcrescimoImportacao = item.ValAcrescimo;
                }
            }
        }

        /// <summary>
        /// Runs only for senders other than "btnIniciaImportacao", the opposite condition to
        /// ValImportacaoRecalcular. It moves one share of the remaining ref totals onto this row,
        /// where the share is the remaining total divided by iLcQtdBaixas and passed through
        /// CNPUtils.RoundToCNP(…, -2). Because each share is taken from what is left, the
        /// iLcQtdBaixas the caller passes on each call decides how the total ends up spread.
        /// iLcQtdBaixas must be non-zero whenever a total is positive, since decimal division by
        /// zero throws.
        /// </summary>
        private static void ValoresRecalcular(string sender, int iLcQtdBaixas, ref decimal dLcVlrDesconto, ref decimal dLcVlrAcrescimo, CartoesCreditoModel item)
        {
            if (!sender.Equals("btnIniciaImportacao"))
            {
                if (CNPUtils.CompareValue(dLcVlrDesconto, 0, 0.001) > 0)
                {
                    // The discount share is added both to ValDesconto and to ValDeducao. A
                    // surcharge share goes only to ValAcrescimo.
                    item.ValDesconto += Convert.ToDecimal(CNPUtils.RoundToCNP(Convert.ToDouble(dLcVlrDesconto / iLcQtdBaixas), -2));
                    item.ValDeducao += Convert.ToDecimal(CNPUtils.RoundToCNP(Convert.ToDouble(dLcVlrDesconto / iLcQtdBaixas), -2));
                    // The subtraction comes after the two additions because every line recomputes
                    // the share from dLcVlrDesconto. Reducing the total first would make the row
                    // receive a smaller share than the one removed.
                    dLcVlrDesconto -= Convert.ToDecimal(CNPUtils.RoundToCNP(Convert.ToDouble(dLcVlrDesconto / iLcQtdBaixas), -2));
                }

                if (CNPUtils.CompareValue(dLcVlrAcrescimo, 0, 0.001) > 0)
                {
                    item.ValAcrescimo += Convert.ToDecimal(CNPUtils.RoundToCNP(Convert.ToDouble(dLcVlrAcrescimo / iLcQtdBaixas), -2));
                    dLcVlrAcrescimo -= Convert.ToDecimal(CNPUtils.RoundToCNP(Convert.ToDouble(dLcVlrAcrescimo / iLcQtdBaixas), -2));
                }
            }
        }

        /// <summary>
        /// Clears ValAcrescimo and ValDeducao. The discount is then either replaced with the
        /// ValoresDesc entry at position cont or zeroed, depending on ConsiderarAntecipacao (a null
        /// value counts as false). A row whose discount is already zero is never given a
        /// ValoresDesc value.
        /// </summary>
        private void ZeraDescontoRecalcular(InicialImportacaoRequest request, int cont, CartoesCreditoModel item)
        {
            if (item.ValAcrescimo != 0)
            {
                item.ValAcrescimo = 0;
            }
            if (item.ValDeducao != 0)
            {
                item.ValDeducao = 0;
            }
            if (item.ValDesconto != 0)
            {
                if (request.ConsiderarAntecipacao.GetValueOrDefault(false))
                {
                    // When cont is past the end of ValoresDesc, the row keeps its current discount
                    // instead of failing.
                    if (cont < ValoresDesc.Count)
                    {
                        item.ValDesconto = Convert.ToDecimal(ValoresDesc[cont]);
                    }
                }
                else
                {
                    item.ValDesconto = 0;
                }
            }
        }

        /// <summary>
        /// Restores values from the snapshots taken by ValImportacaoRecalcular, but only on fields
        /// that are currently non-zero. A row whose ValAcrescimo is already zero stays zero even if
        /// its snapshot holds a value. ValDeducao is always cleared.
        /// </summary>
        private void AtribuicaoValoresRecalcula(InicialImportacaoRequest request, bool chbConsApenasDescInf, int cont, CartoesCreditoModel item)
        {
            if (item.ValAcrescimo != 0)
            {
                item.ValAcrescimo = item.ValAcrescimoImportacao;
            }
            if (item.ValDeducao != 0)
            {
                item.ValDeducao = 0;
            }
            if (item.ValDesconto != 0)
            {
                // chbConsApenasDescInf takes priority over ConsiderarAntecipacao: when it is set,
                // the discount becomes zero whatever ValoresDesc holds.
                if (chbConsApenasDescInf)
                {
                    item.ValDesconto = 0;
                }
                else
                {
                    if (request.ConsiderarAntecipacao.GetValueOrDefault(false))
                    {
                        // As in ZeraDescontoRecalcular, an out-of-range cont leaves the discount
                        // unchanged.
                        if (cont < ValoresDesc.Count)
                        {
                            item.ValDesconto = Convert.ToDecimal(ValoresDesc[cont]);
                        }
                    }
                    else
                    {
                        item.ValDesconto = item.ValDescontoImportacao;
                    }
                }
            }
        }

        /// <summary>
        /// Prorates each row's discount by its share of ValOperacao and mutates the rows in place;
        /// it returns the same gridModel instance. Example: ValOperacao 300, ValCredito 100,
        /// ValDesconto 12 gives ValOperacao 400 after the first loop, and the discount becomes 12 /
        /// 400 * 100 = 3 before rounding.
        /// </summary>
        private static ObterGridModel RecalculaDesconto(ObterGridModel gridModel)
        {
            foreach (var item in gridModel.CartoesCreditoModel)
            {
                // Each row's own credit is added to its own ValOperacao, not to a grid total.
                // Calling the method a second time adds the credit again and shrinks the discounts
                // further.
                item.ValOperacao += item.ValCredito;
            }

            foreach (var item in gridModel.CartoesCreditoModel)
            {
                // The guard skips rows where the division would be by zero and rows with no
                // credit; those rows keep their discount as it is.
                if (item.ValCredito > 0 && item.ValOperacao > 0)
                {
                    item.ValDesconto = Convert.ToDecimal(CNPUtils.RoundToCNP(Convert.ToDouble(item.ValDesconto / item.ValOperacao * item.ValCredito), -2));
                }
            }

            return gridModel;
        }

        /// <summary>
        /// Builds grid rows from one DTEF record. Only pRegistro "04" fills the identifiers and
        /// amounts. For any other value every identifier stays empty, the check below fails, and
        /// nothing is added. A matched record is looked up first among titles with status EM; if
        /// none are found, it is looked up among paid titles so the unmatched row can explain why.
        /// </summary>
        private void ImportaDTEF(string pRegistro, InicialImportacaoRequest request, LayoutEqualsModel reg04, string sPvEstabelecimento, int operacao, bool considerarValorBruto)
        {
            string sLcBanco = "";
            string sLcNomeBanco = "";
            string sLcNSULoja = "";
            string sLcNSURede = "";
            string sLcPayment_ID = string.Empty;
            string sLcNumeroAutorizacaoCartao = "";
            string sLcTransaction_ID = "";
            string sLcParcela;
            string sLcStatusTitulo;
            decimal dLcValCredito;
            dLcValCredito = 0;
            decimal dLcValLiquido;
            dLcValLiquido = 0;
            decimal dLcValDesconto;
            dLcValDesconto = 0;
            decimal dLcValDescAnt;
            dLcValDescAnt = 0;
            // These defaults to the current time survive only when the record has no payment or
            // sale date.
            DateTime dlcData_credito = DateTime.Now;
            DateTime dlcData_venda = DateTime.Now;

            if (pRegistro == "04")
            {
                sLcNumeroAutorizacaoCartao = reg04.CodigoAutorizacao;

                // A network NSU longer than 20 characters is stored as the payment ID instead,
                // leaving sLcNSURede empty.
                ObterValDTEF(reg04, considerarValorBruto, ref sLcPayment_ID, ref sLcNSURede, out sLcNSULoja, out dLcValCredito);

                dLcValLiquido = reg04.ValorLiquidoRede;

                // The discount is always gross minus net, even when considerarValorBruto makes the
                // credit the net value.
                dLcValDesconto = reg04.ValorBrutoRede - reg04.ValorLiquidoRede;

                ObterDatasDTEF(reg04, ref dLcValDescAnt, ref dlcData_credito, ref dlcData_venda);
            }

            // A store NSU counts only if it is non-empty, not "0", and not made only of zeros. For
            // example, "000" becomes "" in RetiraZeros and gives false.
            bool boLcNSULoja = !string.IsNullOrEmpty(sLcNSULoja) && sLcNSULoja != "0" && RetiraZeros(sLcNSULoja.Trim()) != "";
            // May move an over-long store or network NSU into sLcTransaction_ID and clear it. It
            // returns the network flag and updates the store flag through ref.
            var boLcNSURede = ObterBolNsuDTEF(ref sLcTransaction_ID, ref sLcNSURede, ref sLcNSULoja, ref boLcNSULoja);

            // The record is processed only if at least one of the authorization code, store NSU,
            // network NSU or transaction ID is non-empty.
            if (!(string.IsNullOrEmpty(sLcNumeroAutorizacaoCartao) && string.IsNullOrEmpty(sLcNSULoja) && string.IsNullOrEmpty(sLcNSURede) && string.IsNullOrEmpty(sLcTransaction_ID)))
            {
                sLcParcela = ObterParcelaDTEF(reg04);

                var parametrosDtef = new ParametrosDtef
                {
                    BoLcNSULoja = boLcNSULoja,
                    BoLcNSURede = boLcNSURede,
                    SLcTransactionID = sLcTransaction_ID,
                    SLcPaymentID = sLcPayment_ID,
                    SLcNSULoja = sLcNSULoja,
                    SLcNSURede = sLcNSURede,
                    SLcNumeroAutorizacaoCartao = sLcNumeroAutorizacaoCartao,

                };

                var sql = FinTituloModulo.MontaSqlObterTitulosDTEF(request, parametrosDtef);
                // The pending query is copied from the base query before the EM filter is
                // appended, so the two queries differ only in the status list.
                var sql_Pendente = sql + " and T.STATUS in ('PT', 'PP')";

                sql += " and T.STATUS in ('EM')";
                // This lookup receives the NSUs with leading zeros removed, while the fallback
                // lookup for paid titles receives them as they are.
                var obterTitulos = FinTituloModulo.ObterTitulosDTEF(sql, sLcNumeroAutorizacaoCartao, RetiraZeros(sLcNSULoja), RetiraZeros(sLcNSURede), sLcTransaction_ID, sLcPayment_ID, sLcParcela);

                if (obterTitulos.Count > 0)
                {
                    // When it finds titles matching both NSUs, ValidaPossuiNsuDtef removes all
                    // other titles from obterTitulos in place. The Count checked below is
                    // therefore taken after that pruning.
                    bool possuiNsuIgual = ValidaPossuiNsuDtef(sLcNSURede, sLcNSULoja, boLcNSULoja, boLcNSURede, obterTitulos);

                    foreach (var item in obterTitulos)
                    {
                        ObterNomeBancoDtef(out sLcBanco, out sLcNomeBanco, item);

                        vQtdImporta++;

                        // With several titles, each row gets zero amounts from
                        // ObterCartoesCreditoDtef, so the record's value is not repeated on every
                        // title. A single title receives the full credit, discount and net
                        // amounts.
                        if (obterTitulos.Count > 1)
                        {
                            Sequencia++;
                            var grid = new CartoesCreditoModel
                            {
                                Sequencia = Sequencia,
                                Documento = sLcNSULoja,
                                NsuRede = sLcNSURede,
                                NumeroAutorizacaoCartao = sLcNumeroAutorizacaoCartao,
                                Parcela = sLcParcela
                            };

                            // This helper sets Operacao from the class member Operacao, whereas
                            // the single-title row below uses the operacao argument.
                            ObterCartoesCreditoDtef(sPvEstabelecimento, sLcBanco, sLcNomeBanco, dlcData_credito, dlcData_venda, item, grid);

                            ObterGrids.Add(grid);
                        }
                        else
                        {
                            Sequencia++;
                            var grid = new CartoesCreditoModel
                            {
                                Sequencia = Sequencia,
                                Documento = sLcNSULoja,
                                NsuRede = sLcNSURede,
                                NumeroAutorizacaoCartao = sLcNumeroAutorizacaoCartao,
                                Parcela = sLcParcela,
                                Data = dlcData_credito,
                                ValCredito = dLcValCredito,
                                ValDesconto = dLcValDesconto,
                                ValDescAnt = dLcValDescAnt,
                                ValDeducao = 0,
                                ValAcrescimo = 0,
                                ValLiquido = dLcValLiquido,
                                Empresa = item.Empresa,
                                Revenda = item.Revenda,
                                Titulo = item.Titulo,
                                Duplicata = item.Duplicata,
                                Cliente = item.Cliente,
                                Nome = item.Nome,
                                ValTitulo = item.ValTitulo,
                                Origem = item.Origem,
                                Departamento = item.Departamento,
                                Importa = "S",
                                Deleta = "S",
                                Busca = "S",
                                Estabelecimento = sPvEstabelecimento,
                                DtaVenda = dlcData_venda,
                                Operacao = operacao,
                                Banco = sLcBanco,
                                NomeBanco = sLcNomeBanco,
                                ResumoVenda = string.Empty,
                                ValDescontoImportacao = 0,
                                ValAcrescimoImportacao = 0,
                                Pix = string.Empty,
                                PaymentId = string.Empty,
                                TransctionId = item.TransactionId
                            };

                            ObterGrids.Add(grid);
                        }
                    }
                }
                else
                {
                    // No open title matched, so paid titles (status PT or PP) are fetched only to
                    // build the Resultado message.
                    sLcStatusTitulo = string.Empty;
                    obterTitulos = FinTituloModulo.ObterTitulosDTEF(sql_Pendente, sLcNumeroAutorizacaoCartao, sLcNSULoja, sLcNSURede, sLcTransaction_ID, sLcPayment_ID, sLcParcela);
                    sLcStatusTitulo = ObterStatusTituloDtef(sLcStatusTitulo, obterTitulos);

                    vQtdImporta++;

                    Sequencia++;
                    // The unmatched row is marked Importa "N" and Deleta "N". Banco and NomeBanco
                    // are still the empty strings set at the start, because they are assigned only
                    // inside the matched loop.
                    var grid = new CartoesCreditoModel
                    {
                        Sequencia = Sequencia,
                        Documento = sLcNSULoja,
                        NsuRede = sLcNSURede,
                        NumeroAutorizacaoCartao = sLcNumeroAutorizacaoCartao,
                        Parcela = sLcParcela,
                        Data = dlcData_credito,
                        ValCredito = dLcValCredito,
                        ValDesconto = dLcValDesconto,
                        ValDeducao = 0,
                        ValAcrescimo = 0,
                        ValLiquido = dLcValLiquido,
                        Importa = "N",
                        Deleta = "N",
                        Busca = "S",
                        Resultado = sLcStatusTitulo,
                        Estabelecimento = sPvEstabelecimento,
                        DtaVenda = dlcData_venda,
                        Operacao = operacao,
                        Banco = sLcBanco,
                        NomeBanco = sLcNomeBanco,
                        ResumoVenda = string.Empty,
                        ValDescontoImportacao = 0,
                        ValAcrescimoImportacao = 0,
                        Pix = string.Empty,
                        PaymentId = string.Empty,
                        TransctionId = sLcTransaction_ID
                    };

                    ObterGrids.Add(grid);
                }
            }
        }

        /// <summary>
        /// Fills a row for one of several titles matched by a single DTEF record. All amounts are
        /// set to zero, and only the title's identity, bank and the record's dates are kept.
        /// </summary>
        private void ObterCartoesCreditoDtef(string sPvEstabelecimento, string sLcBanco, string sLcNomeBanco, DateTime dlcData_credito, DateTime dlcData_venda, ObterTitulosDtef item, CartoesCreditoModel grid)
        {
            grid.Data = dlcData_credito;
            grid.ValCredito = 0;
            grid.ValDesconto = 0;
            grid.ValDescAnt = 0;
            grid.ValDeducao = 0;
            grid.ValAcrescimo = 0;
            grid.ValLiquido = 0;
            grid.Empresa = item.Empresa;
            grid.Revenda = item.Revenda;
            grid.Titulo = item.Titulo;
            grid.Duplicata = item.Duplicata;
            grid.Cliente = item.Cliente;
            grid.Nome = item.Nome;
            grid.ValTitulo = item.ValTitulo;
            grid.Origem = item.Origem;
            grid.Departamento = item.Departamento;
            grid.Importa = "S";
            grid.Deleta = "S";
            grid.Busca = "S";
            grid.Estabelecimento = sPvEstabelecimento;
            grid.DtaVenda = dlcData_venda;
            grid.Operacao = Operacao;
            grid.Banco = sLcBanco;
            grid.NomeBanco = sLcNomeBanco;
            grid.ResumoVenda = string.Empty;
            grid.ValDescontoImportacao = 0;
            grid.ValAcrescimoImportacao = 0;
            grid.Pix = string.Empty;
            grid.PaymentId = string.Empty;
            grid.TransctionId = item.TransactionId;
        }

        /// <summary>
        /// Looks only at the first title returned. For status "PT" or "PP" it builds a message
        /// naming the reseller, title, duplicate and client. Otherwise, or when the list is empty,
        /// it returns the incoming value unchanged.
        /// </summary>
        private static string ObterStatusTituloDtef(string sLcStatusTitulo, List<ObterTitulosDtef> obterTitulos)
        {
            if (obterTitulos.Count > 0)
            {
                var item = obterTitulos[0];

                if (item.Status == "PT") //Pago Totalmente
                {
                    sLcStatusTitulo = $"Pago Totalmente. Rev.: {item.Revenda} - Título: {item.Titulo}/{item.Duplicata} - Cliente: {item.Cliente}";
                }
                else if (item.Status == "PP") //Pago Parcialmente
                {
                    sLcStatusTitulo = $"Pago Parcialmente. Rev.: {item.Revenda} - Título: {item.Titulo}/{item.Duplicata} - Cliente: {item.Cliente}";
                }
            }

            return sLcStatusTitulo;
        }

        /// <summary>
        /// A bank code of zero or less is reported as an empty string, and a missing bank
        /// description as an empty string.
        /// </summary>
        private static void ObterNomeBancoDtef(out string sLcBanco, out string sLcNomeBanco, ObterTitulosDtef item)
        {
            if (item.Banco > 0)
            {
                sLcBanco = item.Banco.ToString();
            }
            else
            {
                sLcBanco = string.Empty;
            }

            if (!string.IsNullOrEmpty(item.DesBanco))
            {
                sLcNomeBanco = item.DesBanco;
            }
            else
            {
                sLcNomeBanco = string.Empty;
            }
        }

        /// <summary>
        /// Acts only when both the store and network NSU flags are true. If any title matches both
        /// NSUs exactly, the list is reduced to those exact matches. If none matches, the list is
        /// left as it was and false is returned.
        /// </summary>
        private static bool ValidaPossuiNsuDtef(string sLcNSURede, string sLcNSULoja, bool boLcNSULoja, bool boLcNSURede, List<ObterTitulosDtef> obterTitulos)
        {
            bool boPossuiNSUIgual = false;

            if (boLcNSULoja && boLcNSURede)
            {
                foreach (var item in obterTitulos)
                {
                    boPossuiNSUIgual = ValidaNsuLojaRede(sLcNSURede, sLcNSULoja, boPossuiNSUIgual, item);
                }

                if (boPossuiNSUIgual)
                {
                    obterTitulos.RemoveAll(item => !(sLcNSULoja == item.Nsu && sLcNSURede == item.NsuRede));
                }
            }

            return boPossuiNSUIgual;
        }

        /// <summary>
        /// Returns true on a match and otherwise passes the incoming flag through. The loop in
        /// ValidaPossuiNsuDtef therefore stays true once any title has matched.
        /// </summary>
        private static bool ValidaNsuLojaRede(string sLcNSURede, string sLcNSULoja, bool boPossuiNSUIgual, ObterTitulosDtef item)
        {
            if (sLcNSULoja == item.Nsu && sLcNSURede == item.NsuRede)
            {
                boPossuiNSUIgual = true;
            }

            return boPossuiNSUIgual;
        }

        /// <summary>
        /// Turns the installment number into two digits: 0 becomes "01", 3 becomes "03", and 12
        /// stays "12".
        /// </summary>
        private static string ObterParcelaDTEF(LayoutEqualsModel reg04)
        {
            string parcela;

            if (reg04.NumeroParcela == 0)
            {
                parcela = "01";
            }
            else
            {
                parcela = reg04.NumeroParcela.ToString().PadLeft(2, '0');
            }
            return parcela;
        }

        /// <summary>
        /// Decides which NSU identifies the record. A store NSU longer than 30 characters becomes
        /// the transaction ID if none is set yet. The network flag requires the store flag to be
        /// false, so at most one of the two flags is true on return. A network NSU longer than 30
        /// characters after trimming is then moved to the transaction ID in the same way.
        /// </summary>
        private static bool ObterBolNsuDTEF(ref string sLcTransaction_ID, ref string sLcNSURede, ref string sLcNSULoja, ref bool boLcNSULoja)
        {
            // The store NSU is measured before trimming here, while the network NSU below is
            // measured after trimming.
            if (boLcNSULoja && sLcNSULoja.Length > 30 && string.IsNullOrEmpty(sLcTransaction_ID))
            {
                sLcTransaction_ID = sLcNSULoja.Trim();
                sLcNSULoja = string.Empty;
                boLcNSULoja = false;
            }

            var boLcNSURede = !string.IsNullOrEmpty(sLcNSURede) && sLcNSURede != "0" && (RetiraZeros(sLcNSURede.Trim()) != "" && !boLcNSULoja);

            if (boLcNSURede && sLcNSURede.Trim().Length > 30 && string.IsNullOrEmpty(sLcTransaction_ID))
            {
                sLcTransaction_ID = sLcNSURede.Trim();
                sLcNSURede = string.Empty;
                boLcNSURede = false;
            }

            return boLcNSURede;
        }

        /// <summary>
        /// The anticipation discount is the net value times the rate percentage. For example, net
        /// 200 at rate 2.5 gives 200 * 0.025 = 5. With no positive rate it keeps the caller's
        /// value.
        /// </summary>
        private static void ObterDatasDTEF(LayoutEqualsModel reg04, ref decimal dLcValDescAnt, ref DateTime dlcData_credito, ref DateTime dlcData_venda)
        {
            if (reg04.ValorTaxaJuros > 0)
            {
                dLcValDescAnt = reg04.ValorLiquidoRede * (reg04.ValorTaxaJuros / 100);
            }

            if (!string.IsNullOrEmpty(reg04.DataPagamentoRede))
            {
                // The first four characters are read as the year, the next two as the month and
                // the next two as the day, with the time set to 01:01:01 UTC. A shorter string or
                // non-digit characters make the parsing calls throw.
                dlcData_credito = new DateTime(Convert.ToInt32(reg04.DataPagamentoRede.Substring(0, 4)),
                                               Convert.ToInt32(reg04.DataPagamentoRede.Substring(4, 2)),
                                               Convert.ToInt32(reg04.DataPagamentoRede.Substring(6, 2)), 1, 1, 1, DateTimeKind.Utc);
            }

            if (!string.IsNullOrEmpty(reg04.DataVenda))
            {
                dlcData_venda = new DateTime(Convert.ToInt32(reg04.DataVenda.Substring(0, 4)),
                                                  Convert.ToInt32(reg04.DataVenda.Substring(4, 2)),
                                                  Convert.ToInt32(reg04.DataVenda.Substring(6, 2)), 1, 1, 1, DateTimeKind.Utc);
            }
        }

        /// <summary>
        /// Fills the identifiers and the credit amount from the register. The credit is the gross
        /// value when considerarValorBruto is true and the net value otherwise.
        /// </summary>
        private static void ObterValDTEF(LayoutEqualsModel reg04, bool considerarValorBruto, ref string sLcPayment_ID, ref string sLcNSURede, out string sLcNSULoja, out decimal dLcValCredito)
        {
            // Only one of sLcPayment_ID and sLcNSURede is assigned; the other keeps the value the
            // caller passed in.
            if (reg04.NSURede.Length > 20)
            {
                sLcPayment_ID = reg04.NSURede;
            }
            else
            {
                sLcNSURede = reg04.NSURede;
            }
            sLcNSULoja = reg04.NSULoja;

            if (considerarValorBruto)
            {
                dLcValCredito = reg04.ValorBrutoRede;
            }
            else
            {
                dLcValCredito = reg04.ValorLiquidoRede;
            }
        }

        /// <summary>
        /// Removes leading zeros only: "00123" becomes "123", "000" becomes "" and "120" is
        /// unchanged. Each zero found replaces the result with the text after it, and the loop
        /// stops at the first non-zero character.
        /// </summary>
        private static string RetiraZeros(string sPfCampo)
        {
            var sLcAux = sPfCampo;

            for (int i = 0; i < sPfCampo.Length; i++)
            {
                if (sPfCampo[i] == '0')
                {
                    sLcAux = sPfCampo.Substring(i + 1, sPfCampo.Length - (i + 1));
                }
                else
                {
                    break;
                }
            }

            return sLcAux;
        }

        /// <summary>
        /// Builds grid rows from one extract record of layout 34, 35 or 36, reading only the layout
        /// object that matches the layout code. Matched titles each get a row. Layout 35 rows are
        /// marked Importa "P" and may be turned into cancellation rows. An unmatched record gets a
        /// single Importa "N" row.
        /// </summary>
        private void ImportaExtratoFinanceiroRedecard(
            InicialImportacaoRequest request,
            string layout,
            string estabelecimento,
            LayoutRedecard34Model layout34 = null,
            LayoutRedecard35Model layout35 = null,
            LayoutRedecard36Model layout36 = null)
        {
            string sLcNSU = string.Empty;
            string sLcRV = string.Empty;
            string sLcImporta;
            string sLcParcela = string.Empty;
            string sLcNro_Motivo_Ajuste = string.Empty;
            string sLcCancelamentos = string.Empty;
            decimal dLcValCredito, dLcValDesconto, dLcValTaxaAdm, dLcValLiquido;
            DateTime dLcData_credito, dLcData_emissao;
            DateTime dlcData_venda = DateTime.Now;
            decimal dEstabelecimento;
            dEstabelecimento = 0;
            string sLcBanco = string.Empty;
            string sLcNomeBanco = string.Empty;

            sLcImporta = "S";
            // ObterExtratoFinanceiro Redecard

            dEstabelecimento = ObterEstabelecimento(layout, layout34, layout35, layout36);

            if (layout == "34" || layout == "35" || layout == "36")
            {
                // estabelecimento is converted to decimal before the comparison, so it must be
                // numeric whenever the filter is enabled.
                if (request.FiltrarCodEstabelecimento.GetValueOrDefault(false) && Convert.ToDecimal(estabelecimento) != dEstabelecimento)
                {
                    return;
                }
            }

            dLcValCredito = 0;
            dLcValDesconto = 0;
            dLcData_credito = dlcData_venda;
            dLcData_emissao = dlcData_venda;

            if (layout == "34")
            {
                dLcValCredito = layout34.ValorLancamento;
                dLcValDesconto = layout34.ValorTaxaDesconto;
                dLcData_credito = layout34.DataLancamento;
                dLcData_emissao = layout34.DataMovimento;

                sLcRV = layout34.NroRv.ToString();
                // Only the first two characters of the layout 34 installment field are used.
                sLcParcela = layout34.Parcela.Substring(0, 2);
            }
            else if (layout == "35")
            {
                sLcNSU = layout35.NroNsu.ToString();
                dLcValCredito = layout35.ValorAjuste;
                dLcData_credito = layout35.DataCredito;
                dLcData_emissao = layout35.DataRv;

                // Layout 35 records are adjustments: the row is marked "P" and only the NSU lookup
                // key is set.
                sLcImporta = "P";

                sLcRV = layout35.NumeroRv.ToString();
                sLcNro_Motivo_Ajuste = layout35.NroMotivoAjuste.ToString();
                // The codes are wrapped in commas so the Contains check below matches whole codes
                // only. For example, ",8," is found, but code 1 does not match inside ",18,".
                sLcCancelamentos = ",8,9,10,16,18,21,30,32,";
            }
            else if (layout == "36")
            {
                dLcValCredito = layout36.ValorCredito;
                dLcValDesconto = layout36.ValorTaxaDesconto;
                dLcData_credito = layout36.DataLancamento;
                dLcData_emissao = layout36.DataRv;

                sLcRV = layout36.NroRv.ToString();
                sLcParcela = layout36.Parcela;
            }
            // A one-character installment is padded, for example "3" to "03". The lookup below
            // still receives it through RetiraZeros, which turns "03" back into "3".
            if (sLcParcela.Length < 2)
            {
                sLcParcela = sLcParcela.PadLeft(2, '0');
            }
             var obterTitulos = FinTituloModulo.ObterTitulosRedecard(request.Filiais, layout, sLcNSU, RetiraZeros(sLcParcela), sLcRV, request.Banco);

            // Sequencia advances once per record before branching and again for each row when
            // several titles match. Example: starting at 5, one title gives row 6, while two
            // titles give rows 7 and 8.
            Sequencia++;
            if (obterTitulos.Count > 0)
            {
                foreach (var item in obterTitulos)
                {
                    vQtdImporta++;

                    ObterNomeBancoRedcard(out sLcBanco, out sLcNomeBanco, item);

                    // The title's value replaces the record's amount, so the layout amount is kept
                    // only on the unmatched row.
                    dLcValCredito = item.ValTitulo;
                    // With ConsiderarTaxa, the discount and net value are recomputed from the
                    // title's rates. Without it, the layout discount is kept, which stays zero for
                    // layout 35.
                    dLcValDesconto = ObterValDescRedcard(request, dLcValDesconto, out dLcValTaxaAdm, out dLcValLiquido, item);
                    var model = new ParametrosCartoesCreditoRedecardModel
                    {
                        Estabelecimento = estabelecimento,
                        NSU = sLcNSU,
                        RV = sLcRV,
                        Importa = sLcImporta,
                        ValCredito = dLcValCredito,
                        ValDesconto = dLcValDesconto,
                        ValLiquido = dLcValLiquido,
                        DataCredito = dLcData_credito,
                        DataEmissao = dLcData_emissao,
                        Banco = sLcBanco,
                        NomeBanco = sLcNomeBanco
                    };

                    CartoesCreditoModel grid;
                    // Both branches build the row the same way; they differ only in the extra
                    // Sequencia increment.
                    if (obterTitulos.Count > 1)
                    {
                        Sequencia++;
                        grid = ObterCartoesCreditoRedcardModel(model, item);
                    }
                    else
                    {
                        grid = ObterCartoesCreditoRedcardModel(model, item);
                    }

                    ObterResultRedcard(layout, sLcRV, sLcNro_Motivo_Ajuste, sLcCancelamentos, item, grid);

                    ObterGrids.Add(grid);
                }
            }
            else
            {
                vQtdImporta++;

                // The unmatched row carries the layout amounts with ValLiquido 0, and the RV in
                // ResumoVenda.
                var grid = new CartoesCreditoModel
                {
                    Sequencia = Sequencia,
                    Documento = sLcNSU,
                    NsuRede = string.Empty,
                    NumeroAutorizacaoCartao = string.Empty,
                    Data = dLcData_credito,
                    ValCredito = dLcValCredito,
                    ValDesconto = dLcValDesconto,
                    ValDescAnt = 0,
                    ValDeducao = 0,
                    ValAcrescimo = 0,
                    ValLiquido = 0,
                    Importa = "N",
                    Deleta = "N",
                    Busca = "S",
                    Estabelecimento = estabelecimento,
                    DtaVenda = dLcData_emissao,
                    Operacao = Operacao,
                    Banco = sLcBanco,
                    NomeBanco = sLcNomeBanco,
                    ResumoVenda = sLcRV
                };

                ObterGrids.Add(grid);
            }
        }

        /// <summary>
        /// Copies the record values and the title's identity into a new row numbered with the
        /// current Sequencia. Importa comes from the model ("S", or "P" for layout 35), while
        /// Deleta and Busca are always "S".
        /// </summary>
        private CartoesCreditoModel ObterCartoesCreditoRedcardModel(ParametrosCartoesCreditoRedecardModel model, ObterTitulosRedecard item)
        {
            return new CartoesCreditoModel
            {
                Sequencia = Sequencia,
                Documento = model.NSU,
                NsuRede = string.Empty,
                NumeroAutorizacaoCartao = string.Empty,
                Data = model.DataCredito,
                ValCredito = model.ValCredito,
                ValDesconto = model.ValDesconto,
                ValDescAnt = 0,
                ValDeducao = 0,
                ValAcrescimo = 0,
                ValLiquido = model.ValLiquido,
                Empresa = item.Empresa,
                Revenda = item.Revenda,
                Titulo = item.Titulo,
                Duplicata = item.Duplicata,
                Cliente = item.Cliente,
                Nome = item.Nome,
                ValTitulo = item.ValTitulo,
                Origem = item.Origem,
                Departamento = item.Departamento,
                Importa = model.Importa,
                Deleta = "S",
                Busca = "S",
                Estabelecimento = model.Estabelecimento,
                DtaVenda = model.DataEmissao,
                Operacao = Operacao,
                Banco = model.Banco,
                NomeBanco = model.NomeBanco,
                ResumoVenda = model.RV,
            };
        }

        private void ObterResultRedcard(string layout, string sLcRV, string sLcNro_Motivo_Ajuste, string sLcCancelamentos, ObterTitulosRedecard item, CartoesCreditoModel grid)
        {
            // The && order means UpdateResumoVenda is only called for layout 35 records whose
            // adjustment code is in the cancellation list. The row is re-marked only when that
            // call returns true.
            if (layout == "35" && sLcCancelamentos.Contains("," + sLcNro_Motivo_Ajuste + ",")
                && FinTituloModulo.UpdateResumoVenda(item.Empresa, item.Revenda, sLcRV, item.Duplicata, item.Cliente, item.Titulo, null))
            {
                grid.Importa = "P";
                grid.Deleta = "N";
                grid.Busca = "N";
                grid.Resultado = "Cancelamento de Vendas REDE";
            }
        }

        /// <summary>
        /// With ConsiderarTaxa set, the rate is TaxaCobranca / 100, or TaxaAdministradora / 100
        /// when TaxaCobranca is zero. For example, ValTitulo 200 with TaxaCobranca 0 and
        /// TaxaAdministradora 3 gives discount 6 and net 194. Otherwise the net value is ValTitulo
        /// and the incoming discount is returned.
        /// </summary>
        private static decimal ObterValDescRedcard(InicialImportacaoRequest request, decimal dLcValDesconto, out decimal dLcValTaxaAdm, out decimal dLcValLiquido, ObterTitulosRedecard item)
        {
            if (request.ConsiderarTaxa.GetValueOrDefault(false))
            {
                if (item.TaxaCobranca == 0)
                {
                    dLcValTaxaAdm = item.TaxaAdministradora / 100;
                }
                else
                {
                    dLcValTaxaAdm = item.TaxaCobranca / 100;
                }
                dLcValDesconto = item.ValTitulo * dLcValTaxaAdm;
                dLcValLiquido = item.ValTitulo - dLcValDesconto;
            }
            else
            {
                dLcValLiquido = item.ValTitulo;
            }
            // The out rate is reset to 0 before returning, so callers see 0 whichever branch ran.
            dLcValTaxaAdm = 0;

            return dLcValDesconto;
        }

        private static decimal ObterEstabelecimento(string layout, LayoutRedecard34Model layout34, LayoutRedecard35Model layout35, LayoutRedecard36Model layout36)
        {
            decimal dEstabelecimento;
            if (layout == "34")
            {
               dEstabelecimento = layout34.NroPv;
            }
            else if (layout == "35")
            {
                dEstabelecimento = layout35.NroPv;
            }
            else if (layout == "36")
            {
                dEstabelecimento = layout36.NroPv;
            }
            else
            {
                dEstabelecimento = -1;
            }
            return dEstabelecimento;
        }

        /// <summary>
        /// Builds grid rows from one credit or debit record of layout 05, 08 or 12. The titles are
        /// looked up by NSU, branch list and bank. The establishment filter applies only to layouts
        /// 08 and 12.
        /// </summary>
        private void ImportaDebitoRedecard(
            InicialImportacaoRequest request,
            string layout,
            string estabelecimento,
            LayoutRedecardCredito credito = null,
            LayoutRedecardCredito12 credito12 = null,
            LayoutRedecardDebito debito = null)
         {
            string sLcNSU = string.Empty;
            decimal dLcValCredito, dLcValDesconto;
            DateTime dLcData_credito;
            DateTime dlcData_venda = DateTime.Now;
            decimal dEstabelecimento;

            //ObterExtratoFinanceiro Redecard 
            dEstabelecimento = ObterEstabCredRedcard(layout, credito, credito12);

            if (layout == "08" || layout == "12")
            {
                if (request.FiltrarCodEstabelecimento.GetValueOrDefault(false) && Convert.ToDecimal(estabelecimento) != dEstabelecimento)
                    return;
            }

            dLcValCredito = 0;
            dLcValDesconto = 0;
            dLcData_credito = dlcData_venda;

            // For layout 05 only debito is read, and for 08 and 12 only their own objects, so the
            // caller must pass the object that matches the layout.
            if (layout == "05")
            {
                sLcNSU = debito.NumeroCV.ToString();
                // The net value of the record is used as the row's credit.
                dLcValCredito = debito.ValorLiquido;
                dLcValDesconto = debito.ValorDesconto;
                dLcData_credito = debito.DataCredito;
            }
            else if (layout == "08")
            {
                sLcNSU = credito.NumeroNsu.ToString();
                dLcValCredito = credito.ValorLiquido;
                dLcValDesconto = credito.ValorDesconto;
                dLcData_credito = credito.DataNsu;
            }
            else if (layout == "12")
            {
                sLcNSU = credito12.NroNsu.ToString();
                dLcValCredito = credito12.ValorLiquido;
                dLcValDesconto = credito12.ValorDesconto;
                dLcData_credito = credito12.DataNsu;
            }
            var obterTitulos = FinTituloModulo.ObterTitulosRedecardDebito(request.Filiais, sLcNSU, request.Banco);

            // Uses the same numbering pattern as ImportaExtratoFinanceiroRedecard: one increment
            // per record, plus one per row when several titles match.
            Sequencia++;
            if (obterTitulos.Count > 0)
            {
                foreach (var item in obterTitulos)
                {
                    vQtdImporta++;

                    CartoesCreditoModel grid;

                    // The title count is passed only when there are several titles, and
                    // AddTitulosEncontradosRedecard zeroes the amounts when it is above 1. A
                    // single title therefore receives the full credit and discount, while each
                    // title in a group receives zero.
                    if (obterTitulos.Count > 1)
                    {
                        Sequencia++;

                        grid = AddTitulosEncontradosRedecard(estabelecimento, sLcNSU, dLcValCredito, dLcValDesconto, dLcData_credito, item, obterTitulos.Count);
                        ObterGrids.Add(grid);
                    }
                    else
                    {
                        grid = AddTitulosEncontradosRedecard(estabelecimento, sLcNSU, dLcValCredito, dLcValDesconto, dLcData_credito, item, 0);
                        ObterGrids.Add(grid);
                    }
                }
            }
            else
            {
                vQtdImporta++;
                // The unmatched row uses the credit date as the sale date and leaves the bank
                // fields empty.
                var item = new CartoesCreditoModel
                {
                    Sequencia = Sequencia,
                    Documento = sLcNSU,
                    NsuRede = string.Empty,
                    NumeroAutorizacaoCartao = string.Empty,
                    Data = dLcData_credito,
                    ValCredito = dLcValCredito,
                    ValDesconto = dLcValDesconto,
                    ValDescAnt = 0,
                    ValDeducao = 0,
                    ValAcrescimo = 0,
                    ValLiquido = 0,
                    Importa = "N",
                    Deleta = "N",
                    Busca = "S",
                    Estabelecimento = estabelecimento,
                    DtaVenda = dLcData_credito,
                    Operacao = Operacao,
                    Banco = "",
                    NomeBanco = ""
                };

                ObterGrids.Add(item);
            }
        }

        /// <summary>
        /// Builds a row for one matched title, with the bank taken from the title. Credit and
        /// discount become zero when cont is above 1. ValLiquido is always zero here.
        /// </summary>
        private CartoesCreditoModel AddTitulosEncontradosRedecard(string estabelecimento, string sLcNSU, decimal dLcValCredito, decimal dLcValDesconto, DateTime dlcData_credito, ObterTitulosRedecard item, int cont)
        {
            ObterNomeBancoRedcard(out string sLcBanco, out string sLcNomeBanco, item);
            return new CartoesCreditoModel
            {
                Sequencia = Sequencia,
                Documento = sLcNSU,
                NsuRede = string.Empty,
                NumeroAutorizacaoCartao = string.Empty,
                Data = dlcData_credito,
                ValCredito = cont > 1 ? 0 : dLcValCredito,
                ValDesconto = cont > 1 ? 0 : dLcValDesconto,
                ValDescAnt = 0,
                ValDeducao = 0,
                ValAcrescimo = 0,
                ValLiquido = 0,
                Empresa = item.Empresa,
                Revenda = item.Revenda,
                Titulo = item.Titulo,
                Duplicata = item.Duplicata,
                Cliente = item.Cliente,
                Nome = item.Nome,
                ValTitulo = item.ValTitulo,
                Origem = item.Origem,
                Departamento = item.Departamento,
                Importa = "S",
                Deleta = "S",
                Busca = "S",
                Estabelecimento = estabelecimento,
                DtaVenda = dlcData_credito,
                Operacao = Operacao,
                Banco = sLcBanco,
                NomeBanco = sLcNomeBanco,
            };
        }
    }
}
