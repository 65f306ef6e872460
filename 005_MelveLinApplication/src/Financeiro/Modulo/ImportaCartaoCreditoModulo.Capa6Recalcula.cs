/*
 * Builds card-credit grid rows from Cielo statement records and recalculates the totals of an
 * existing grid. ImportaCVCieloReg2Capa6 drops an advance record that fails the payment-type or
 * brand filter. Otherwise it looks up matching titles by branches, bank, parcel and NSU, and
 * derives the fee discount and net. It can then fold in the advance charge, and it appends rows to
 * ObterGrids while advancing the shared Sequencia counter. Recalcula spreads an entered discount
 * and surcharge over the rows marked for import, absorbs payment gaps within a tolerance, sets the
 * grid totals and rebuilds the summary. The Reg2Capa1 helpers are static calculators over a title
 * and a detail record, and ValidaHeaderCielo checks a header's extract option and layout version.
 */
using MelveLin.DTO.Models.Financeiro;
using MelveLin.DTO.Models.Geral;
using MelveLin.Financeiro.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using System;
using System.Collections.Generic;
using System.Linq;
using MelveLin.DTO.Models.Financeiro.ImportacaoPagamento;

namespace MelveLin.Application.Financeiro.Modulo
{
    public partial class ImportaCartaoCreditoModulo : BaseModulo
    {
        /// <summary>
        /// Only acts in credit-only mode; a null SomenteCredito counts as off. The gap is credit
        /// minus title. It replaces the surcharge when a discount already exists, and otherwise its
        /// negation is added to the discount. Example: credit 95, title 100 gives a gap of -5, and
        /// with no discount the discount becomes 5.
        /// </summary>
        private static void ObterValoresReg2Capa1(InicialImportacaoRequest request, ref decimal dLcValDesconto, ref decimal dLcValAcrescimo, decimal dLcValCredito, ref decimal val_diferenca_NSU, ObterTituloModel item)
        {
            if (request.SomenteCredito == true)
            {
                val_diferenca_NSU = dLcValCredito - item.ValTitulo;
                if (dLcValDesconto > 0)
                {
                    dLcValAcrescimo = val_diferenca_NSU;
                }
                else
                {
                    dLcValDesconto += val_diferenca_NSU * (-1);
                }
            }
        }

        /// <summary>
        /// Splits the credit between the NSU value and a leftover credit using the gap from
        /// ObterValoresReg2Capa1. Example: credit 105, title 100 and gap 5 give NSU 100 and
        /// leftover credit 5. With a gap of zero or less, the whole credit becomes the NSU value
        /// and the credit is set to 0.
        /// </summary>
        private static decimal ObterValNsuReg2Capa1(ref decimal dLcValCredito, decimal val_diferenca_NSU, ObterTituloModel item)
        {
            decimal dLcValNSU;

            if (val_diferenca_NSU > 0)
            {
                dLcValNSU = item.ValTitulo;
                dLcValCredito = val_diferenca_NSU;
            }
            else
            {
                dLcValNSU = dLcValCredito;
                dLcValCredito = 0;
            }

            return dLcValNSU;
        }

        /// <summary>
        /// Turns a bank code of zero or less into an empty string, and a null or empty bank name
        /// into an empty string, so callers never receive null.
        /// </summary>
        private static void ObterNomeBancoReg2Capa1(out string slcBanco, out string sLcNomeBanco, ObterTituloModel item)
        {
            if (item.Banco > 0)
            {
                slcBanco = item.Banco.ToString();
            }
            else
            {
                slcBanco = string.Empty;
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
        /// The cursor values are carried by ref across calls over a list of titles. A title is only
        /// scored when both its client and its operation differ from the previous scored title. If
        /// only one of them differs, the title is skipped and 0 is returned.
        /// </summary>
        private static decimal ObterDifReg2Capa1(RegCieloDetalheComprovanteModel reg2, ref int contop, ref int Cliant, ref int opant, ref decimal dif_ant, ref int opideal, ObterTituloModel item)
        {
            decimal dif;
            dif = 0;
            if (item.Cliente != Cliant && item.Operacao != opant)
            {
                contop += 1;
                Cliant = item.Cliente;
                opant = item.Operacao;
                // The absolute gap between the parcel value and the title. The operation with the
                // smallest gap seen so far is kept in opideal. A gap equal to dif_ant does not
                // replace it, so the first of equal gaps wins.
                dif = reg2.ValPar - item.ValTitulo;

                if (dif < 0)
                {
                    dif *= (-1);
                }
                if (dif < dif_ant)
                {
                    opideal = item.Operacao;
                    dif_ant = dif;
                }
            }
            return dif;
        }

        /// <summary>
        /// Outside credit-only mode (SomenteCredito false or null), the discount is the parcel
        /// value times the commission rate percentage, rounded by RoundToCNP at -2. In credit-only
        /// mode the incoming discount is returned unchanged.
        /// </summary>
        private static decimal ObterValDescReg2Capa1(RegCieloDetalheResumoModel reg1, RegCieloDetalheComprovanteModel reg2, InicialImportacaoRequest request, decimal dLcValDesconto)
        {
            if (request.SomenteCredito != true)
            {
                dLcValDesconto = (decimal)CNPUtils.RoundToCNP(Convert.ToDouble(reg2.ValPar * reg1.TaxaComis / 100), -2);
            }
            return dLcValDesconto;
        }

        /// <summary>
        /// Builds the grid rows for one detail record against its advance record. ValoresDesc is
        /// cleared first because AtribuiValoresRecalcular appends to it and never clears it.
        /// </summary>
        private void ImportaCVCieloReg2Capa6(RegCieloDetalheResumoModel reg1, RegCieloDetalheComprovanteModel reg2, RegCieloAntecipacaoModel reg6, InicialImportacaoRequest request, string estabelecimento)
        {
            decimal dLcValDesconto;
            decimal dLcValCredito;
            decimal dLcValLiquido;
            decimal dLcValTaxaAdm;
            string slcParcela;
            List<ObterTitulosCieloReg2Capa6Model> obterTitulos;

            dLcValTaxaAdm = 0;
            ValoresDesc.Clear();

            // A true result means the record is filtered out by payment type, so nothing is added
            // to the grid.
            if (TipoPagReg2Capa6(reg6, request)) return;
            // The advance record's brand codes map to request brand codes as 1→1, 2→2, 3→3, 6→4,
            // 9→5, 7→6, 72→7 and 23→8. The record is skipped only when a brand filter is set and a
            // mapped code disagrees with it. Brand codes outside this map always pass.
            if ((request.Bandeira > 0 && ((reg6.Bandeira == 1 && request.Bandeira != 1) ||
                (reg6.Bandeira == 2 && request.Bandeira != 2) || (reg6.Bandeira == 3 && request.Bandeira != 3) ||
                (reg6.Bandeira == 6 && request.Bandeira != 4) || (reg6.Bandeira == 9 && request.Bandeira != 5) ||
                (reg6.Bandeira == 7 && request.Bandeira != 6) || (reg6.Bandeira == 72 && request.Bandeira != 7) ||
                (reg6.Bandeira == 23 && request.Bandeira != 8)))) return;

            dLcValDesconto = 0;

            // The two-digit parcel text is part of the title lookup key, together with the
            // branches, the bank and the NSU.
            slcParcela = ObterParcelaReg2Capa6(reg2);
            obterTitulos = new FinTituloModulo().ObterTitulosCieloReg2Capa6(request.Filiais, request.Banco, slcParcela, reg2.Nsu);
            dLcValCredito = reg2.ValPar;
            // The fee discount is written back through dLcValDesconto, which starts at 0, and
            // stays 0 when fees are not considered.
            dLcValLiquido = ObterValLiqReg2Capa6(reg1, reg2, request, ref dLcValDesconto, ref dLcValTaxaAdm, obterTitulos);

            // Must follow ObterValLiqReg2Capa6, since it adds the advance charge onto the fee
            // discount and then subtracts the advance charge from the net.
            ConsiderarAntecipacaoReg2Capa6(reg6, request, ref dLcValDesconto, ref dLcValLiquido);

            // Advanced before any row is built. A single-title row or a no-title row takes this
            // number, while rows for several titles each advance it again.
            Sequencia += 1;
            CartoesCreditoReg2Capa6(reg2, reg6, estabelecimento, dLcValDesconto, dLcValCredito, dLcValLiquido, obterTitulos);
        }

        /// <summary>
        /// Returns true to skip. Payment type 1 drops advance records whose NumRo is 5, and type 2
        /// keeps only those. Zero or any other type skips nothing.
        /// </summary>
        private bool TipoPagReg2Capa6(RegCieloAntecipacaoModel reg6, InicialImportacaoRequest request)
        {
            if (request.TipoPagamento > 0
                && ((reg6.NumRo == 5 && request.TipoPagamento == 1)
                || (reg6.NumRo != 5 && request.TipoPagamento == 2)))
            {
                return true;
            }
            return false;
        }

        private void CartoesCreditoReg2Capa6(RegCieloDetalheComprovanteModel reg2, RegCieloAntecipacaoModel reg6, string estabelecimento,
            decimal dLcValDesconto, decimal dLcValCredito, decimal dLcValLiquido, List<ObterTitulosCieloReg2Capa6Model> obterTitulos)
        {
            string sLcBanco = "";
            string sLcNomeBanco = "";

            // With several matching titles, each gets its own row with zeroed amounts and an
            // advanced sequence, leaving the amounts to Recalcula. A single title gets the
            // computed credit, discount and net.
            if (obterTitulos.Count > 0)
            {
                foreach (var item in obterTitulos)
                {
                    ObterNomeBancoReg2Capa6(out sLcBanco, out sLcNomeBanco, item);
                    if (obterTitulos.Count > 1)
                    {
                        Sequencia += 1;
                        var obter = new CartoesCreditoModel
                        {
                            Sequencia = Sequencia,
                            Documento = reg2.Nsu,
                            NsuRede = "",
                            NumeroAutorizacaoCartao = "",
                            Data = reg6.DtaVecto,
                            ValCredito = 0,
                            ValDesconto = 0,
                            ValDescAnt = 0,
                            ValDeducao = 0,
                            ValAcrescimo = 0,
                            ValLiquido = 0
                        };
                        ObterCartoesCreditoReg2Capa6Model(reg2, reg6, sLcBanco, sLcNomeBanco, item, obter);
                        this.ObterGrids.Add(obter);
                    }
                    else
                    {
                        var obter = new CartoesCreditoModel
                        {
                            Sequencia = Sequencia,
                            Documento = reg2.Nsu,
                            NsuRede = "",
                            NumeroAutorizacaoCartao = "",
                            Data = reg6.DtaVecto,
                            ValCredito = dLcValCredito,
                            ValDesconto = dLcValDesconto,
                            ValDescAnt = 0,
                            ValDeducao = 0,
                            ValAcrescimo = 0,
                            ValLiquido = dLcValLiquido
                        };
                        ObterCartoesCreditoReg2Capa6Model(reg2, reg6, sLcBanco, sLcNomeBanco, item, obter);
                        this.ObterGrids.Add(obter);
                    }
                }
            }
            else
            {
                // When no title matches, a single row is still added so the NSU shows up, but it
                // is not marked for import or deletion. Its bank fields stay as the empty strings
                // they were initialised with.
                var obter = new CartoesCreditoModel
                {
                    Sequencia = Sequencia,
                    Documento = reg2.Nsu,
                    NsuRede = string.Empty,
                    NumeroAutorizacaoCartao = string.Empty,
                    Data = reg6.DtaVecto,
                    ValCredito = dLcValCredito,
                    ValDesconto = dLcValDesconto,
                    ValDescAnt = 0,
                    ValDeducao = 0,
                    ValAcrescimo = 0,
                    ValLiquido = dLcValLiquido,
                    Importa = "N",
                    Deleta = "N",
                    Busca = "S",
                    Estabelecimento = estabelecimento,
                    DtaVenda = reg6.DtaVecto,
                    Operacao = this.Operacao,
                    Banco = sLcBanco,
                    NomeBanco = sLcNomeBanco
                };
                this.ObterGrids.Add(obter);
            }
        }

        /// <summary>
        /// Copies the title's identity and value onto the row and flags it for import, deletion and
        /// search. The establishment comes from the detail record here, not from the
        /// estabelecimento argument that the no-title row uses.
        /// </summary>
        private void ObterCartoesCreditoReg2Capa6Model(RegCieloDetalheComprovanteModel reg2, RegCieloAntecipacaoModel reg6, string sLcBanco, string sLcNomeBanco, ObterTitulosCieloReg2Capa6Model item, CartoesCreditoModel obter)
        {
            obter.Empresa = item.Empresa;
            obter.Revenda = item.Revenda;
            obter.Titulo = item.Titulo;
            obter.Duplicata = item.Duplicata;
            obter.Cliente = item.Cliente;
            obter.Nome = item.Nome;
            obter.ValTitulo = item.ValTitulo;
            obter.Origem = item.Origem;
            obter.Departamento = item.Departamento;
            obter.Importa = "S";
            obter.Deleta = "S";
            obter.Busca = "S";
            obter.Estabelecimento = reg2.Estab.ToString();
            obter.DtaVenda = reg6.DtaVecto;
            obter.Operacao = this.Operacao;
            obter.Banco = sLcBanco;
            obter.NomeBanco = sLcNomeBanco;
        }

        private static void ConsiderarAntecipacaoReg2Capa6(RegCieloAntecipacaoModel reg6, InicialImportacaoRequest request, ref decimal dLcValDesconto, ref decimal dLcValLiquido)
        {
            // A null ConsiderarAntecipacao counts as off. The advance charge is the advance
            // record's gross minus its net, rounded by RoundToCNP at -2.
            if (request.ConsiderarAntecipacao == true)
            {
                var dLcValAntecipacao = Convert.ToDecimal(CNPUtils.RoundToCNP(Convert.ToDouble(reg6.ValBrutoAnt - reg6.ValLiquidoAnt), -2));
                dLcValDesconto += dLcValAntecipacao;
                // The advance charge is taken off the net, which already excludes the fee. Example:
                // par 100.00, fee 2.00, advance gross 100.00 and net 98.50 gives discount 3.50 and
                // net 96.50.
                dLcValLiquido -= dLcValAntecipacao;
            }
        }

        /// <summary>
        /// Parcel 0 becomes "01", and other values are zero-padded to at least two characters, so 3
        /// gives "03" and 12 gives "12". A value of 100 or more keeps all its digits.
        /// </summary>
        private static string ObterParcelaReg2Capa6(RegCieloDetalheComprovanteModel reg2)
        {
            string slcParcela;
            if (reg2.Parcela == 0)
            {
                slcParcela = "01";
            }
            else
            {
                slcParcela = reg2.Parcela.ToString().PadLeft(2, '0');
            }

            return slcParcela;
        }

        private static void ObterNomeBancoReg2Capa6(out string sLcBanco, out string sLcNomeBanco, ObterTitulosCieloReg2Capa6Model item)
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
        /// With taxes considered, the rate is the commission percentage divided by 100. When that
        /// commission is zero, the first matching title's administrator rate is used instead. With
        /// neither, the rate keeps its incoming value, which the caller sets to 0. Example: parcel
        /// 200 and commission 2.5 give a rate of 0.025, a discount of 5 and a net of 195.
        /// </summary>
        private static decimal ObterValLiqReg2Capa6(RegCieloDetalheResumoModel reg1, RegCieloDetalheComprovanteModel reg2, InicialImportacaoRequest request, ref decimal dLcValDesconto, ref decimal dLcValTaxaAdm, List<ObterTitulosCieloReg2Capa6Model> obterTitulos)
        {
            decimal dLcValLiquido;
            if (request.ConsiderarTaxa == true)
            {
                if (reg1.TaxaComis == 0)
                {
                    if (obterTitulos.Count > 0)
                    {
                        var obter = obterTitulos.FirstOrDefault();
                        if (obter != null)
                        {
                            dLcValTaxaAdm = obter.TaxaAdministradora / 100;
                        }
                    }
                }
                else
                {
                    dLcValTaxaAdm = reg1.TaxaComis / 100;
                }
                dLcValDesconto = Convert.ToDecimal((CNPUtils.RoundToCNP(Convert.ToDouble(reg2.ValPar * dLcValTaxaAdm), -2)));
                dLcValLiquido = reg2.ValPar - dLcValDesconto;
            }
            else
            {
                // Without taxes the net is the full parcel value and the discount is left
                // untouched.
                dLcValLiquido = reg2.ValPar;
            }

            return dLcValLiquido;
        }

        /// <summary>
        /// Returns an empty string when the header passes. Otherwise it returns a message about a
        /// wrong extract type, an unsupported layout version ("001", "013" and "014" are accepted)
        /// or a failed check.
        /// </summary>
        private static string ValidaHeaderCielo(int opcExt, string verLayout, int? tipoArquivo)
        {
            try
            {
                if (opcExt != TipoArquivo(tipoArquivo))
                {
                    return $"Arquivo não é do tipo {NomeTipoArquivo(tipoArquivo)} - Opção de extrato {TipoArquivo(tipoArquivo).ToString().PadLeft(2, '0')}.";
                }
                if (verLayout != "001" && verLayout != "013" && verLayout != "014")
                {
                    return "Versão do layout do arquivo não confere com a versão validada pelo programa.";
                }
                return string.Empty;
            }
            catch (Exception)
            {
                return "Arquivo não está no novo Layout Cielo";
            }
        }

        /// <summary>
        /// Maps the requested file type to the extract option expected in the header: 0→3, 1→4, and
        /// any other value, including null, →6. NomeTipoArquivo has to stay in step with this
        /// mapping so the message names the same option.
        /// </summary>
        private static int TipoArquivo(int? tipoArquivo)
        {
            var tipoArq = (tipoArquivo) switch
            {
                0 => 3,
                1 => 4,
                _ => 6,
            };
            return tipoArq;
        }

        private static string NomeTipoArquivo(int? tipoArquivo)
        {
            var nomeTipoArq = tipoArquivo switch
            {
                0 => "03-Vendas com Plano Parcelado",
                1 => "04-Pagamento com CV",
                _ => "06-Antecipação de Recebíveis",
            };
            return nomeTipoArq;
        }

        /// <summary>
        /// The steps run in a fixed order. First the per-row values are set or reset, then the
        /// import totals are taken. Only after that are discount and surcharge distributed row by
        /// row, the grid totals set, the row nets recomputed, and the summary rebuilt from the
        /// final rows.
        /// </summary>
        public ObterGridModel Recalcula(ObterGridModel gridModel, InicialImportacaoRequest request, bool chbConsApenasDescInf = false, decimal edtValDesconto = 0, decimal edtValAcrescimo = 0, bool bLcZerar = false, string sender = null)
        {
            int iLcQuantidade = 0;
            decimal dLcValDesconto = 0;
            decimal dLcValCredito = 0;
            decimal dLcVlrDiferenca = 0;
            decimal dLcValAcrescimo;
            decimal dLcvalLiquido;
            decimal dLcValorTotalCreditado;
            decimal dLcDescAntecipado = 0;
            decimal dLcValDescontado = 0;

            AtribuiValoresRecalcular(gridModel, request, chbConsApenasDescInf, bLcZerar, sender);

            ValImportacaoRecalcular(gridModel, sender, ref dLcValDesconto, ref dLcValCredito);

            iLcQuantidade = 0;
            dLcvalLiquido = 0;
            dLcValorTotalCreditado = 0;
            // The entered discount and surcharge replace whatever ValImportacaoRecalcular wrote
            // into the discount, and they are the amounts handed down to each imported row.
            dLcValDesconto = edtValDesconto;
            dLcValAcrescimo = edtValAcrescimo;

            // Counts rows that are marked for import and tied to a title, so the second loop can
            // pass the number of rows still to process. With 3 rows it passes 3, then 2, then 1.
            foreach (var rows in gridModel.CartoesCreditoModel)
            {
                if (rows.Importa == "S" && rows.Titulo != 0)
                {
                    iLcQuantidade++;
                }
            }

            foreach (var rows in gridModel.CartoesCreditoModel)
            {
                if (rows.Importa == "S" && rows.Titulo != 0)
                {
                    ValoresRecalcular(sender, iLcQuantidade, ref dLcValDesconto, ref dLcValAcrescimo, rows);

                    // When DifPagamentoDesconto is on, this assigns the current row's
                    // title-minus-credit gap to the running difference instead of adding to it.
                    // ValDifValLiq then works from that row's value.
                    CalculaDifPagamentoCielo(request, ref dLcValDesconto, ref dLcValAcrescimo, ref dLcVlrDiferenca, rows);

                    ValDifValLiq(request, ref dLcVlrDiferenca, ref dLcvalLiquido, rows);

                    dLcDescAntecipado += rows.ValDescAnt;
                    dLcValDescontado += rows.ValDesconto;
                    // The gross total sums title values of the imported rows only.
                    // ValorTotalCreditado below sums credit over every row, imported or not.
                    dLcValorTotalCreditado += rows.ValTitulo;

                    iLcQuantidade--;
                }
            }

            gridModel.Diferenca = dLcVlrDiferenca;
            gridModel.ValorBruto = dLcValorTotalCreditado;
            gridModel.ValorLiquido = dLcvalLiquido;
            // The credit shown for the grid is the running net accumulated by ValDifValLiq, not
            // the sum of row credits.
            gridModel.ValorCredito = dLcvalLiquido;
            gridModel.ValorTotalCreditado = gridModel.CartoesCreditoModel.Sum(x => x.ValCredito);

            CalculaValLiquido(gridModel, request);

            // The summary is rebuilt from scratch over all rows, including the ones not marked for
            // import, after CalculaValLiquido has updated each row's net.
            gridModel.ResumoModel = null;
            var ResumoModelLst = new List<LstResumoModel>();
            foreach (var rows in gridModel.CartoesCreditoModel)
            {
                var Resumo = new LstResumoModel
                {
                    Sequencia = rows.Sequencia,
                    Revenda = rows.Revenda,
                    ResumoVenda = rows.ResumoVenda,
                    Estabelecimento = rows.Estabelecimento,
                    Titulo = rows.Titulo,
                    Parcela = rows.Duplicata,
                    ValorCredito = rows.ValCredito,
                    ValorTitulo = rows.ValTitulo,
                    ValorAcrescimo = rows.ValAcrescimo,
                    ValorDesconto = rows.ValDesconto,
                    ValorLiquido = rows.ValLiquido,
                    Banco = rows.Banco,
                    NomeBanco = rows.NomeBanco,
                };

                ResumoModelLst.Add(Resumo);
            }

            #region Resumo Venda
            var ResumoRow = new ResumoModel
            {
                ResumoModels = ResumoModelLst,
                ValorCreditoTotal = ResumoModelLst.Sum(x => x.ValorCredito),
                ValorTituloTotal = ResumoModelLst.Sum(x => x.ValorTitulo),
                ValorAcrescimoTotal = ResumoModelLst.Sum(x => x.ValorAcrescimo),
                ValorDescontoTotal = ResumoModelLst.Sum(x => x.ValorDesconto),
                ValorLiquidoTotal = ResumoModelLst.Sum(x => x.ValorLiquido),
            };
            gridModel.ResumoModel = ResumoRow;
            #endregion

            return gridModel;
        }

        /// <summary>
        /// Only acts when the call comes from the recalculate button. Discounts greater than zero
        /// are appended to ValoresDesc as text, but only when advances are considered, and the list
        /// is not cleared here. Each row is then either reassigned or has its discount zeroed,
        /// depending on bLcZerar, and receives its position.
        /// </summary>
        private void AtribuiValoresRecalcular(ObterGridModel gridModel, InicialImportacaoRequest request, bool chbConsApenasDescInf, bool bLcZerar, string sender)
        {
            int indexRow = 0;

            if (sender == "btnRecalcula")
            {
                ValoresDesc.AddRange(gridModel.CartoesCreditoModel
                    .Where(grid => grid.ValDesconto > 0 && request.ConsiderarAntecipacao == true)
                    .Select(grid => grid.ValDesconto.ToString()));

                if (!bLcZerar)
                {
                    foreach (var rows in gridModel.CartoesCreditoModel)
                    {
                        AtribuicaoValoresRecalcula(request, chbConsApenasDescInf, indexRow, rows);

                        indexRow++;
                    }
                }
                else
                {
                    foreach (var rows in gridModel.CartoesCreditoModel)
                    {
                        ZeraDescontoRecalcular(request, indexRow, rows);

                        indexRow++;
                    }
                }
            }
        }

        /// <summary>
        /// Only layout 0 rows are rewritten. In normal mode the net is credit plus surcharge minus
        /// discount, so credit 100, surcharge 1 and discount 3 give 98. In credit-only mode the net
        /// is the credit itself, and other layouts keep their net as it was.
        /// </summary>
        private static void CalculaValLiquido(ObterGridModel gridModel, InicialImportacaoRequest request)
        {
            foreach (var rows in gridModel.CartoesCreditoModel)
            {
                if (request.SomenteCredito != true)
                {
                    if (request.Layout == 0)
                    {
                        rows.ValLiquido = rows.ValCredito + rows.ValAcrescimo - rows.ValDesconto;
                    }
                }
                else
                {
                    if (request.Layout == 0)
                    {
                        rows.ValLiquido = rows.ValCredito;
                    }
                }
            }
        }

        private static void ValDifValLiq(InicialImportacaoRequest request, ref decimal dlcVlrDiferenca, ref decimal dlcVlrLiquido, CartoesCreditoModel item)
        {
            if (request.SomenteCredito.GetValueOrDefault())
            {
                // In credit-only mode the running difference subtracts credit minus the title's net
                // after surcharge, deduction, discount and advance discount; otherwise only credit
                // minus title plus surcharge less deduction.
                dlcVlrDiferenca -= (item.ValCredito - (item.ValTitulo + item.ValAcrescimo - item.ValDeducao - item.ValDesconto - item.ValDescAnt));
                dlcVlrLiquido += item.ValCredito;
            }
            else
            {
                dlcVlrDiferenca -= item.ValCredito - (item.ValTitulo + item.ValAcrescimo - item.ValDeducao);
                // Example outside credit-only mode: credit 98, title 100 and no surcharge or
                // deduction add 2 to the difference. The net then grows by 100 minus the row's
                // discounts.
                dlcVlrLiquido += (item.ValTitulo + item.ValAcrescimo - item.ValDesconto - item.ValDescAnt);
            }
        }

        /// <summary>
        /// Runs only when DifPagamentoDesconto is true, where null counts as false. CieloDif first
        /// books a gap within the tolerance onto the row. The gap is then recomputed from title and
        /// credit, which CieloDif does not change, and only a gap beyond the tolerance is booked as
        /// a surcharge or discount.
        /// </summary>
        private static void CalculaDifPagamentoCielo(InicialImportacaoRequest request, ref decimal dLcVlrDesconto, ref decimal dLcVlrAcrescimo, ref decimal dlcVlrDiferenca, CartoesCreditoModel item)
        {
            if (request.DifPagamentoDesconto.GetValueOrDefault(false))
            {
                CieloDif(request, item);

                dlcVlrDiferenca = item.ValTitulo - item.ValCredito;
                if (dlcVlrDiferenca != 0)
                {
                    CalculaValDiferenca(request, ref dLcVlrDesconto, ref dLcVlrAcrescimo, ref dlcVlrDiferenca, item);
                }
            }
        }

        /// <summary>
        /// The tolerance is ValDifPagamentoDesconto. Example with tolerance 0.50: title 100 and
        /// credit 98 give a gap of 2, so the row's surcharge is set to 2 and the difference becomes
        /// 0. Title 100 and credit 101 give a gap of -1, so 1 is added to the running discount,
        /// which then becomes the row's discount. A gap within the tolerance leaves the difference
        /// unchanged.
        /// </summary>
        private static void CalculaValDiferenca(InicialImportacaoRequest request, ref decimal dLcVlrDesconto, ref decimal dLcVlrAcrescimo, ref decimal dlcVlrDiferenca, CartoesCreditoModel item)
        {
            if (dlcVlrDiferenca > 0)
            {
                if (dlcVlrDiferenca - request.ValDifPagamentoDesconto > 0)
                {
                    dLcVlrAcrescimo = dlcVlrDiferenca;
                    item.ValAcrescimo = dLcVlrAcrescimo;
                    dlcVlrDiferenca = 0;
                }
            }
            else
            {
                if (dlcVlrDiferenca + request.ValDifPagamentoDesconto < 0)
                {
                    dLcVlrDesconto += dlcVlrDiferenca < 0 ? dlcVlrDiferenca * (-1) : dlcVlrDiferenca;
                    // The row receives the running discount total, which includes the entered
                    // discount and any earlier rows' additions, not just this row's gap.
                    item.ValDesconto = dLcVlrDesconto;
                    dlcVlrDiferenca = 0;
                }
            }
        }

        /// <summary>
        /// Only for layout 0. A gap within the tolerance is added to the row's existing amounts: a
        /// positive gap goes to the discount and a negative one to the surcharge. Example with
        /// tolerance 0.50: title 100 and credit 99.70 add 0.30 to the discount, while a gap of 0.80
        /// leaves the row untouched.
        /// </summary>
        private static void CieloDif(InicialImportacaoRequest request, CartoesCreditoModel item)
        {
            if (request.Layout == 0)
            {
                var diferenca = item.ValTitulo - item.ValCredito;
                if (diferenca > 0)
                {
                    if (diferenca <= request.ValDifPagamentoDesconto)
                    {
                        item.ValDesconto += diferenca;
                    }
                }
                else if (diferenca < 0)
                {
                    if (diferenca * -1 <= request.ValDifPagamentoDesconto)
                    {
                        item.ValAcrescimo += diferenca * -1;
                    }
                }
            }
        }
    }
}
