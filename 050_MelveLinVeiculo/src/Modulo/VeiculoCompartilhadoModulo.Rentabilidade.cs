/*
 * Works out a vehicle's sale price, costs and profit percentages by walking the active lines of
 * its costing formula. Each line yields a historic amount and a present amount corrected between
 * two dates, and its sign fields add or subtract those amounts from the cost, gross-profit and
 * margin totals. CalculaValorCfeLucroDesejado repeats the walk and reprices the vehicle after each
 * pass until the chosen percentage meets the target. CalculaRentabilidade makes one walk and
 * returns present profit, present cost or present percentage. Both use CalculaValorPresente for
 * date correction, and the instance members Veiculo, FormulaLinhas, DPbValorVenda and
 * CustoVeiculoValoresLucro carry state between calls.
 */
using MelveLin.DTO.Interfaces.VeiculoCompartilhado;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.Geral.Modulo;
using MelveLin.Infra.Modulos;
using MelveLin.Seguranca.Modulo;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Linq;

namespace MelveLin.Veiculo.Modulo
{
    public partial class VeiculoCompartilhadoModulo : BaseModulo, IVeiculoCompartilhadoModulo
    {
        #region CalculoCustoLucro


        /// <summary>
        /// Goal-seeks the sale price that gives the desired profit percentage PPercentual. The
        /// price starts from the vehicle and optional package values, and all active formula lines
        /// are costed at that price. The percentage picked by PRentabilidade ('L' profit, 'B' gross
        /// profit, 'M' margin) and PValorizacao ('H' historic, 'P' present) is compared with the
        /// target, and the price is scaled by the gap. This repeats for at most 16 passes. It reads
        /// this.Veiculo and FormulaLinhas, leaves the final totals in CustoVeiculoValoresLucro and
        /// returns the price rounded to whole units.
        /// </summary>
        public decimal CalculaValorCfeLucroDesejado(int PEmpresa, int PRevenda, string PVeiculo, string PRentabilidade, string PValorizacao, decimal PPercentual, DateTime PDataProcessamento, bool PUsaPrecoEdicao, bool PUsaPrecoPacote, List<FormulaLinhaCompartilhado> FormulaAlterada = null, bool pPassouCds = false, bool simulacao = false)
        {
            try
            {
                int Linha, p, r, s, t, v, Tabela;
                decimal ValorCustoCalculado = 0;
                string incidencia, Veiculo;
                char tipoFormula, referencia;
                DateTime DataRef, DataAux2, DataAux3;
                decimal valorHistorico, valorPresente, ult_porc, percentual;
                List<FormulaLinhaCompartilhado> listaAlterada = new List<FormulaLinhaCompartilhado>();
                bool temLinhaVariavel, considerarDeflacao;
                decimal _DPbValorVenda;
                Char sinal_lucro_bruto, sinal_margem_contrib, sinal_custo;

                ValorCustoCalculado = 0;
                _DPbValorVenda = 0;
                // Recreated on every call and filled with one entry per formula line per pass, so
                // after a three-pass search over five lines it holds fifteen entries.
                ListaLogTeste = new List<LogTeste>();

                // Seeded with -1 so the first pass runs whenever the target differs from -1;
                // afterwards it holds the percentage reached by the previous pass.
                ult_porc = -1;
                p = PEmpresa;
                r = PRevenda;
                Veiculo = PVeiculo;
                string formula = this.Veiculo.FormulaCusteio;
                BaseFinanceiro = this.CalculaBaseFinanceiro(p, r, Veiculo, formula, PDataProcessamento);
                // In a simulation the starting price is whatever DPbValorVenda already holds on
                // the instance, so the caller sets it before calling.
                if (!simulacao)
                {
                    // Otherwise the starting price is public price plus sale freight plus
                    // insurance plus the optional items, with missing freight or insurance counted
                    // as zero.
                    DPbValorVenda = (this.Veiculo.PrecoPublico + this.Veiculo.FreteVenda.GetValueOrDefault() + this.Veiculo.ValSeguro.GetValueOrDefault()) + SomaOpcionais(Parametro.ImprimeValorOpcionaisRel, this.Veiculo.Chassi);
                }

                //BLOCO PARA ATUALIZAR O PRECO AUTOMATICAMENTE
                if (PUsaPrecoPacote)
                {
                    // The package value is added whether or not this is a simulation, so a
                    // simulated starting price still gets the package on top.
                    DPbValorVenda += this.BuscaValorPacote(PEmpresa, this.Veiculo.Pacote, 0, null);
                }
                // A zero price falls back to the purchase value; if that is zero too, the
                // percentage block below is skipped on every pass and the search cannot move the
                // price.
                if (DPbValorVenda == 0.0M)
                {
                    DPbValorVenda = this.Veiculo.ValCompra;
                }
                // Only active lines ('A') of type 'N' or 'E' for this company and the vehicle's
                // formula take part. Their list order matters because 'K' lines use the cost
                // accumulated by earlier lines in the same pass.
                List<FormulaLinhaCompartilhado> rs = FormulaLinhas.Where(f => f.Empresa == PEmpresa && f.Formula == this.Veiculo.FormulaCusteio && f.Status == 'A' && (f.Tipo == 'N' || f.Tipo == 'E')).ToList();
                if (rs != null)
                {

                    s = 0;
                    t = 0;
                    v = 0;
                    // Stops when CNPUtils.CompareValue reports the reached percentage equal to the
                    // target at 0.001, or after 16 passes. Setting s to 17 inside the loop forces
                    // an exit after the current pass.
                    while (CNPUtils.CompareValue(ult_porc, PPercentual, 0.001) != 0 && s < 16)
                    {
                        s++;
                        // A fresh totals object per pass makes each pass a full recomputation at
                        // the current price rather than an increment on the previous pass.
                        CustoVeiculoValoresLucro = new CustoVeiculoValoresLucroModel();
                        foreach (FormulaLinhaCompartilhado r1 in rs)
                        {
                            Linha = r1.LinhaFormula;
                            incidencia = r1.Incidencia;
                            tipoFormula = r1.Tipo;
                            considerarDeflacao = r1.ConsiderarDeflacao == 'S';
                            // Every percentage argument is the target itself, so any banded line
                            // picks its band by the desired percentage. A line with no fixed
                            // percentage and no matching band comes back as the -999999999
                            // sentinel.
                            this.BuscaPercentualVariavel(PEmpresa, Linha, formula, PPercentual, PPercentual, PPercentual, PPercentual, PPercentual, PPercentual, out temLinhaVariavel, out percentual);

                            if (FormulaAlterada != null)
                            {
                                listaAlterada = FormulaAlterada.Where(f => f.Formula == formula && f.LinhaFormula == Linha).ToList();
                                // A caller-supplied percentage replaces the line's only when the
                                // line has no bands and pPassouCds is set. A null replacement
                                // becomes the sentinel, which leaves the base amount unscaled.
                                if (listaAlterada != null && !temLinhaVariavel && pPassouCds)
                                {
                                    if (listaAlterada.Count > 0)
                                    {
                                        percentual = listaAlterada[0].Percentual == null ? -999999999 : (decimal)listaAlterada[0].Percentual;
                                    }
                                }
                            }

                            referencia = r1.Referencia;
                            //calcula valorHistorico//
                            if (incidencia == "K")
                            {
                                // For 'K' the base is what is left of the price after the cost
                                // gathered so far in this pass. For example, a price of 100000
                                // with 80000 already costed gives a base of 20000.
                                valorHistorico = DPbValorVenda - CustoVeiculoValoresLucro.CustoHistorico;
                                valorPresente = DPbValorVenda - CustoVeiculoValoresLucro.CustoPresente;
                                // The sentinel means "use the base as it is". Otherwise the base
                                // is taken as a percentage and rounded to cents; for example,
                                // 20000 at 3 gives 600.00.
                                if (percentual != -999999999)
                                {
                                    valorHistorico = Math.Round((valorHistorico * percentual) / 100, 2);
                                    valorPresente = Math.Round((valorPresente * percentual) / 100, 2);
                                }
                            }
                            else if (incidencia == "8")
                            {
                                // For '8' only a present amount exists, taken from
                                // BuscaIncidencia; the historic side stays zero.
                                valorHistorico = 0;
                                valorPresente = BuscaIncidencia(Veiculo, formula, p, r, Linha, percentual, PDataProcessamento, false, "");
                                if (percentual != -999999999)
                                {
                                    valorHistorico = Math.Round((valorHistorico * percentual) / 100, 2);
                                    valorPresente = Math.Round((valorPresente * percentual) / 100, 2);
                                }
                            }
                            else
                            {
                                if (incidencia == "C")
                                {
                                    // Incidence 'C' asks BuscaIncidencia with "$"; every other
                                    // incidence in this branch passes an empty string.
                                    valorHistorico = BuscaIncidencia(Veiculo, formula, p, r, Linha, percentual, PDataProcessamento, false, "$");
                                }
                                else
                                {
                                    valorHistorico = BuscaIncidencia(Veiculo, formula, p, r, Linha, percentual, PDataProcessamento, false, "");
                                }
                                // The correction end date is the sale date, or the processing date
                                // when the vehicle has no sale date.
                                var DataRef2 = this.Veiculo.DtaVenda.GetValueOrDefault(PDataProcessamento);
                                // Incidence 'B' ends correction at the vehicle's correction end
                                // date, when one is set, for 'N' lines and for 'E' lines whose
                                // reference is not 'B'.
                                if ((((incidencia == "B") && (tipoFormula == 'N')) || ((incidencia == "B") && (tipoFormula == 'E') && referencia != 'B')))
                                {
                                    if (this.Veiculo.DtaFimCorrecao.HasValue)
                                    {
                                        DataRef2 = this.Veiculo.DtaFimCorrecao.Value;
                                    }
                                }
                                // Reference 'R' starts correction at the vehicle's correction
                                // start date, or at the factory invoice date when none is set.
                                // Other references ask BuscaReferencia for the start date.
                                if (referencia == 'R')
                                {
                                    if (!this.Veiculo.DtaInicioCorrecao.HasValue)
                                    {
                                        DataRef = this.Veiculo.DtaFatFabrica.Value;
                                    }
                                    else
                                    {
                                        DataRef = this.Veiculo.DtaInicioCorrecao.Value;
                                    }
                                }
                                else
                                {
                                    DataRef = this.BuscaReferencia(Veiculo, formula, p, Linha, PDataProcessamento);
                                }
                                // When correction would start on or after its end date and the
                                // line does not consider deflation, the present amount equals the
                                // historic one. Lines that consider deflation are corrected even
                                // then.
                                if ((DataRef >= DataRef2) && (!considerarDeflacao))
                                {
                                    valorPresente = valorHistorico;
                                }
                                else if (referencia == 'R')
                                {
                                    if (!this.Veiculo.DtaInicioCorrecao.HasValue)
                                    {
                                        DataRef = this.Veiculo.DtaFatFabrica.Value;
                                    }
                                    else 
                                    {
                                        DataRef = this.Veiculo.DtaInicioCorrecao.Value;
                                    }

                                    // The repurchase date splits the period in two. A missing
                                    // repurchase date, or one after the end date, collapses it to
                                    // the end date, so only one leg is computed.
                                    DataAux2 = this.Veiculo.DtaRecompra.GetValueOrDefault(DataRef2);
                                    if (DataAux2 > DataRef2)
                                    {
                                        DataAux2 = DataRef2;
                                    }
                                    // The first leg uses UB when it is non-zero and otherwise the
                                    // line's index.
                                    if (UB == 0)
                                    {
                                        Tabela = r1.Indice.GetValueOrDefault();
                                    }
                                    else
                                    {
                                        Tabela = UB;
                                    }
                                    // Without a split, the first leg runs to the end date plus the
                                    // line's extra sale days. With a split, it stops at the
                                    // repurchase date.
                                    if (DataRef2 > DataAux2)
                                    {
                                        DataAux3 = DataAux2;
                                    }
                                    else
                                    {
                                        DataAux3 = DataAux2.AddDays((double)r1.DiasAdicionaisVenda.GetValueOrDefault());
                                    }
                                    // Corrects the historic amount from the start date to the end
                                    // of the first leg.
                                    valorPresente = this.CalculaValorPresente(PEmpresa, PRevenda, Tabela, incidencia, Veiculo, valorHistorico, DataRef, DataAux3);
                                    // With a split, the second leg continues from the repurchase
                                    // date to the end date plus extra days. It corrects the first
                                    // leg's result using UF, or the line's index when UF is zero.
                                    if (DataRef2 > DataAux2)
                                    {
                                        if (UF == 0)
                                        {
                                            Tabela = r1.Indice.GetValueOrDefault();
                                        }
                                        else
                                        {
                                            Tabela = UF;
                                        }
                                        DataRef2 = DataRef2.AddDays((double)r1.DiasAdicionaisVenda.GetValueOrDefault());
                                        valorPresente = this.CalculaValorPresente(PEmpresa, PRevenda, Tabela, incidencia, Veiculo, valorPresente, DataAux2, DataRef2);
                                    }
                                }
                                else
                                {
                                    // Non-'R' lines get one correction from the BuscaReferencia
                                    // start date to the end date plus the line's extra sale days.
                                    DataRef2 = DataRef2.AddDays((double)r1.DiasAdicionaisVenda.GetValueOrDefault());
                                    valorPresente = this.CalculaValorPresente(PEmpresa, PRevenda, r1.Indice.GetValueOrDefault(), incidencia, Veiculo, valorHistorico, this.BuscaReferencia(Veiculo, formula, p, Linha, PDataProcessamento), DataRef2);
                                }

                                // On 'E' lines only the present side survives. For 'J' it is the
                                // historic amount itself; otherwise it is just the correction
                                // gained. For example, historic 10000 corrected to 10350 leaves
                                // present 350 and historic 0.
                                if (tipoFormula == 'E')
                                {
                                    if (incidencia == "J")
                                    {
                                        valorPresente = valorHistorico;
                                        valorHistorico = 0;
                                    }
                                    else
                                    {
                                        valorPresente = valorPresente - valorHistorico;
                                        valorHistorico = 0;
                                    }
                                }
                            }

                            // The altered list is read again for the sign fields. When no
                            // FormulaAlterada is given, listaAlterada stays the empty list created
                            // at the top, so the line's own signs are used.
                            if (FormulaAlterada != null)
                            {
                                listaAlterada = FormulaAlterada.Where(f => f.Formula == formula && f.LinhaFormula == Linha).ToList();
                                if (listaAlterada == null)
                                {
                                    listaAlterada = new List<FormulaLinhaCompartilhado>();
                                }
                            }
                            // The caller's sign fields override the line's only when pPassouCds is
                            // set and an altered entry exists for this line.
                            if (pPassouCds && listaAlterada.Count > 0)
                            {
                                sinal_lucro_bruto = listaAlterada[0].LucroBruto;
                                sinal_margem_contrib = listaAlterada[0].MargemContribuicao;
                                sinal_custo = listaAlterada[0].CustoTotal;
                            }
                            else
                            {
                                sinal_lucro_bruto = r1.LucroBruto;
                                sinal_margem_contrib = r1.MargemContribuicao;
                                sinal_custo = r1.CustoTotal;
                            }

                            // Tipo is overwritten by each switch below that matches, so the entry
                            // ends up labelled with the last category the line fed.
                            LogTeste itemlog = new LogTeste() { ValorHistorico = valorHistorico, ValorPresente = valorPresente, Passagem = s, Linha = r1.LinhaFormula };

                            // During the pass these gross-profit totals collect deductions from
                            // the price; they become profit amounts after the line loop. v records
                            // that at least one line fed gross profit.
                            switch (sinal_lucro_bruto)
                            {
                                case '+':
                                    CustoVeiculoValoresLucro.LucroBrutoH = CustoVeiculoValoresLucro.LucroBrutoH + valorHistorico;
                                    CustoVeiculoValoresLucro.LucroBrutoP = CustoVeiculoValoresLucro.LucroBrutoP + valorPresente;
                                    itemlog.Tipo = "Lucro Bruto";
                                    v = 1;
                                    break;

                                case '-':
                                    CustoVeiculoValoresLucro.LucroBrutoH = CustoVeiculoValoresLucro.LucroBrutoH - valorHistorico;
                                    CustoVeiculoValoresLucro.LucroBrutoP = CustoVeiculoValoresLucro.LucroBrutoP - valorPresente;
                                    itemlog.Tipo = "Lucro Bruto";
                                    v = 1;
                                    break;
                            }

                            // Margin totals work the same way as the gross-profit ones, and t
                            // records that at least one line fed the margin.
                            switch (sinal_margem_contrib)
                            {
                                case '+':
                                    CustoVeiculoValoresLucro.MargemH = CustoVeiculoValoresLucro.MargemH + valorHistorico;
                                    CustoVeiculoValoresLucro.MargemP = CustoVeiculoValoresLucro.MargemP + valorPresente;
                                    itemlog.Tipo = "Lucro Gerencial";
                                    t = 1;
                                    break;

                                case '-':
                                    CustoVeiculoValoresLucro.MargemH = CustoVeiculoValoresLucro.MargemH - valorHistorico;
                                    CustoVeiculoValoresLucro.MargemP = CustoVeiculoValoresLucro.MargemP - valorPresente;
                                    itemlog.Tipo = "Lucro Gerencial";
                                    t = 1;
                                    break;
                            }
                            
                            // The cost totals are what the 'K' base and the plain profit
                            // percentage are measured against.
                            switch (sinal_custo)
                            {
                                case '+':
                                    CustoVeiculoValoresLucro.CustoHistorico = CustoVeiculoValoresLucro.CustoHistorico + valorHistorico;
                                    CustoVeiculoValoresLucro.CustoPresente = CustoVeiculoValoresLucro.CustoPresente + valorPresente;
                                    itemlog.Tipo = "Lucro (%)CT";
                                    break;

                                case '-':
                                    CustoVeiculoValoresLucro.CustoHistorico = CustoVeiculoValoresLucro.CustoHistorico - valorHistorico;
                                    CustoVeiculoValoresLucro.CustoPresente = CustoVeiculoValoresLucro.CustoPresente - valorPresente;
                                    itemlog.Tipo = "Lucro (%)";
                                    break;
                            }

                            ListaLogTeste.Add(itemlog);
                        }

                        try
                        {
                            // Turns totals into profits and percentages of the price. For example,
                            // a price of 100000 with cost 85000 gives profit 15000 and 15.00
                            // percent.
                            if (DPbValorVenda > 0)
                            {
                                CustoVeiculoValoresLucro.LucroHistorico = DPbValorVenda - CustoVeiculoValoresLucro.CustoHistorico;
                                CustoVeiculoValoresLucro.PercHistorico = (CustoVeiculoValoresLucro.LucroHistorico / DPbValorVenda) * 100M;
                                CustoVeiculoValoresLucro.PercHistorico = Math.Round(CustoVeiculoValoresLucro.PercHistorico, 2);
                                CustoVeiculoValoresLucro.LucroPresente = DPbValorVenda - CustoVeiculoValoresLucro.CustoPresente;
                                CustoVeiculoValoresLucro.PercPresente = (CustoVeiculoValoresLucro.LucroPresente / DPbValorVenda) * 100M;
                                CustoVeiculoValoresLucro.PercPresente = Math.Round(CustoVeiculoValoresLucro.PercPresente, 2);

                                // LucroBrutoH and the three fields after it change meaning here,
                                // from accumulated deductions to price minus deductions.
                                CustoVeiculoValoresLucro.LucroBrutoH = DPbValorVenda - CustoVeiculoValoresLucro.LucroBrutoH;
                                CustoVeiculoValoresLucro.PercLucroBrutoH = (CustoVeiculoValoresLucro.LucroBrutoH / DPbValorVenda) * 100M;
                                CustoVeiculoValoresLucro.PercLucroBrutoH = Math.Round(CustoVeiculoValoresLucro.PercLucroBrutoH, 2);
                                CustoVeiculoValoresLucro.LucroBrutoP = DPbValorVenda - CustoVeiculoValoresLucro.LucroBrutoP;
                                CustoVeiculoValoresLucro.PercLucroBrutoP = (CustoVeiculoValoresLucro.LucroBrutoP / DPbValorVenda) * 100M;
                                CustoVeiculoValoresLucro.PercLucroBrutoP = Math.Round(CustoVeiculoValoresLucro.PercLucroBrutoP, 2);

                                CustoVeiculoValoresLucro.MargemH = DPbValorVenda - CustoVeiculoValoresLucro.MargemH;
                                CustoVeiculoValoresLucro.PercMargemH = (CustoVeiculoValoresLucro.MargemH / DPbValorVenda) * 100M;
                                CustoVeiculoValoresLucro.PercMargemH = Math.Round(CustoVeiculoValoresLucro.PercMargemH, 2);
                                CustoVeiculoValoresLucro.MargemP = DPbValorVenda - CustoVeiculoValoresLucro.MargemP;
                                CustoVeiculoValoresLucro.PercMargemP = (CustoVeiculoValoresLucro.MargemP / DPbValorVenda) * 100M;
                                CustoVeiculoValoresLucro.PercMargemP = Math.Round(CustoVeiculoValoresLucro.PercMargemP, 2);
                            }
                        }
                        catch (Exception ex)
                        {
                            //"Divisao por zero" ---- => Mesmo comportamento do delphi, apenas ignora
                        }

                        // Chooses which reached percentage drives the search. A letter outside the
                        // listed ones leaves ult_porc unchanged, and an empty string throws; the
                        // outer catch then wraps that error.
                        switch (PRentabilidade[0])
                        {
                            case 'L':
                                switch (PValorizacao[0])
                                {
                                    case 'H':
                                        ult_porc = CustoVeiculoValoresLucro.PercHistorico;
                                        break;

                                    case 'P':
                                        ult_porc = CustoVeiculoValoresLucro.PercPresente;
                                        break;
                                }
                                break;

                            case 'B':
                                switch (PValorizacao[0])
                                {
                                    case 'H':
                                        ult_porc = CustoVeiculoValoresLucro.PercLucroBrutoH;
                                        break;

                                    case 'P':
                                        ult_porc = CustoVeiculoValoresLucro.PercLucroBrutoP;
                                        break;
                                }
                                break;

                            case 'M':
                                switch (PValorizacao[0])
                                {
                                    case 'H':
                                        ult_porc = CustoVeiculoValoresLucro.PercMargemH;
                                        break;

                                    case 'P':
                                        ult_porc = CustoVeiculoValoresLucro.PercMargemP;
                                        break;
                                }
                                break;
                        }

                        // For 'B' with no gross-profit line, or 'M' with no margin line, the
                        // percentage cannot react to the price. s becomes 17 so the loop stops
                        // after this pass. The flags are never reset, so once a line sets them
                        // they stay set.
                        if (PRentabilidade[0] == 'B')
                        {
                            if (v == 0)
                            {
                                s = 17;
                            }
                        }
                        if (PRentabilidade[0] == 'M')
                        {
                            if (t == 0)
                            {
                                s = 17;
                            }
                        }


                        if (CNPUtils.CompareValue(ult_porc, PPercentual, 0.001) != 0)
                        {
                            // Scales the price by the gap in points. For example, a price of
                            // 100000 reaching 15 against a target of 20 becomes 105000, and the
                            // next pass recomputes at that price.
                            DPbValorVenda = DPbValorVenda + ((DPbValorVenda * (PPercentual - ult_porc)) / 100M);
                            // A price driven to zero sets both percentages to zero so the loop
                            // condition sees a match and stops.
                            if (DPbValorVenda == 0)
                            {
                                ult_porc = 0;
                                PPercentual = 0;
                            }
                        }
                    }

                    if (s >= 100)
                    {
                        if (CNPUtils.CompareValue(ult_porc, PPercentual, 0.01) != 0)
                        {
                            throw new Exception("[Erro 2301] Não foi possível calcular um valor de venda para alcançar o lucro desejado. Verifique a configuração da fórmula de custeio.");
                        }
                    }
                    // The returned price is rounded to whole units with Math.Round's default
                    // to-even rule, so 105263.5 becomes 105264. The DPbValorVenda member keeps its
                    // unrounded value.
                    _DPbValorVenda = Math.Round(DPbValorVenda, 0);

                    // Only the cost, plain-profit and plain-percentage fields are rounded to cents
                    // here; the gross-profit and margin amounts keep full precision.
                    CustoVeiculoValoresLucro.CustoHistorico = Math.Round(CustoVeiculoValoresLucro.CustoHistorico, 2);
                    CustoVeiculoValoresLucro.LucroHistorico = Math.Round(CustoVeiculoValoresLucro.LucroHistorico, 2);
                    CustoVeiculoValoresLucro.PercHistorico = Math.Round(CustoVeiculoValoresLucro.PercHistorico, 2);
                    CustoVeiculoValoresLucro.CustoPresente = Math.Round(CustoVeiculoValoresLucro.CustoPresente, 2);
                    CustoVeiculoValoresLucro.LucroPresente = Math.Round(CustoVeiculoValoresLucro.LucroPresente, 2);
                    CustoVeiculoValoresLucro.PercPresente = Math.Round(CustoVeiculoValoresLucro.PercPresente, 2);
                }
                return _DPbValorVenda;
            }
            catch (Exception ex)
            {
                // Any failure, including the parameter-string indexing above, reaches the caller
                // as a BeltaroException carrying only the original message text.
                throw new MelveLin.ExceptionManager.BeltaroException("Falha ao calcular o valor CFE lucro desejado. " + ex.Message);
            }
        }

        /// <summary>
        /// Unpacks the request object into the positional overload without changing any value.
        /// </summary>
        public decimal CalculaValorPresente(CalculaValorPresenteData data)
        {
            return this.CalculaValorPresente(data.Empresa, data.Revenda, data.Indice, data.Incidencia, data.Veiculo, data.Valor, data.Data1, data.Data2);
        }

        /// <summary>
        /// Moves pfValor from pfData1 to pfData2 using index table pfIndice. Incidence 'O' instead
        /// returns the vehicle's expense total as of pfData2, ignoring the value, the index and the
        /// start date.
        /// </summary>
        public decimal CalculaValorPresente(int pfEmpresa, int pfRevenda, int pfIndice, string pfIncidencia, string pfVeiculo, decimal pfValor, DateTime pfData1, DateTime pfData2)
        {
            try
            {
                decimal fResult;

                fResult = 0;

                // For every other incidence the amount is passed to BuscaValorPresente as a double
                // and the result is converted back to decimal.
                if (pfIncidencia == "O")
                    fResult = this.BuscaValorDespesas(pfEmpresa, pfRevenda, pfVeiculo, 'P', pfData2, "");
                else
                    fResult = Convert.ToDecimal(this.BuscaValorPresente(pfEmpresa, pfIndice, Convert.ToDouble(pfValor), pfData1, pfData2, pfIncidencia.ToString(), pfVeiculo));

                return fResult;
            }
            catch (Exception e)
            {
                throw new MelveLin.ExceptionManager.BeltaroException("Falha ao calcular valor presente. " + e.Message);
            }
        }

        /// <summary>
        /// Makes one walk over the vehicle's formula lines and returns one figure chosen by
        /// tipoRetorno. It uses each line's stored percentage, with no banded lookup and no
        /// goal-seeking. It also applies only the CustoTotal sign, and it loads the parameters, the
        /// vehicle and FormulaLinhas itself before the walk.
        /// </summary>
        public decimal CalculaRentabilidade(int empresa, int revenda, string veiculo, string tipoRetorno, DateTime? dataProcessamento = null, IDbTransaction dbTransaction = null)
        {
            int
                L = 0,
                E = empresa,
                R = revenda,
                Tabela = 0;
            string
                I = string.Empty,
                T = string.Empty,
                D = string.Empty,
                V = veiculo,
                F = tipoRetorno;
            decimal
                ValorHistorico,
                ValorPresente,
                Rentabilidade,
                Lucro,
                CustoHistorico = 0,
                CustoPresente = 0;
            DateTime
                DataRef, DataAux1, DataAux2, DataAux3;
            decimal? PF_Result = 0;
            bool bLcDeflacao = false;
            ValorPresente = 0;

            // These loads, and the FormulaLinhas assignment below, replace shared instance state
            // that CalculaValorCfeLucroDesejado reads, so a later call to that method sees this
            // vehicle's formula.
            this.LerParametro(empresa, revenda);
            this.LerVeiculo(empresa, veiculo, true);

            var formula = this.Veiculo?.FormulaCusteio;

            // Loaded inside the caller's transaction when one is given.
            FormulaLinhas = new VeiFormulaLinhaModulo().ObterFormulaLinha(empresa, formula, dbTransaction);

            // The lambda updates the captured cost totals, so the lines are processed strictly in
            // list order and each 'K' line sees the cost of the lines before it.
            FormulaLinhas.ForEach(x =>
            {
                // Same -999999999 sentinel as the goal-seeking method: a line without a percentage
                // uses its base amount unscaled.
                int sw = -999999999;
                if (x.Status == 'A' && (x.Tipo == 'N' || x.Tipo == 'E'))
                {
                    L = x.LinhaFormula;
                    I = x.Incidencia;
                    T = x.Tipo.ToString();
                    bLcDeflacao = x.ConsiderarDeflacao == 'S';
                    // A null percentage becomes the sentinel, and the base amount is then used
                    // unscaled.
                    PF_Result = x.Percentual == null ? sw : x.Percentual;
                    D = x.Referencia.ToString();

                    //'Verificar qual o valor da taxa terá como base
                    //'Inicio
                    if (I == "K")
                    {
                        // Unlike the goal-seeking method, the present base here comes from
                        // ValorVendaPresente, with null counted as zero, rather than from the
                        // historic price.
                        ValorHistorico = this.DPbValorVenda - CustoHistorico;
                        ValorPresente = (this.ValorVendaPresente ?? 0) - CustoPresente;
                        if (PF_Result != sw)
                        {
                            ValorHistorico = decimal.Round((ValorHistorico * (PF_Result ?? 0)) / 100, 2);
                            ValorPresente = decimal.Round((ValorPresente * (PF_Result ?? 0)) / 100, 2);
                        }
                    }
                    else if (I == "8")
                    {
                        ValorHistorico = 0;
                        // The vehicle's costing formula code is passed, as in the other method.
                        ValorPresente = this.BuscaIncidencia(V, formula, E, R, L, PF_Result ?? 0, dataProcessamento ?? DateTime.Now, false, "");
                        if (PF_Result != sw)
                        {
                            ValorHistorico = decimal.Round((ValorHistorico * (PF_Result ?? 0)) / 100, 2);
                            ValorPresente = decimal.Round((ValorPresente * (PF_Result ?? 0)) / 100, 2);
                        }
                    }
                    else
                    {
                        if (I == "C")
                        {
                            ValorHistorico = this.BuscaIncidencia(V, formula, E, R, L, PF_Result ?? 0, dataProcessamento ?? DateTime.Now, false, "$");
                        }
                        else
                        {
                            ValorHistorico = this.BuscaIncidencia(V, formula, E, R, L, PF_Result ?? 0, dataProcessamento ?? DateTime.Now, false, "");
                        }

                        // The correction end date is the sale date, or the processing date when
                        // the vehicle has no sale date; 'B' lines may move it to the correction
                        // end date just below.
                        if (this.Veiculo.DtaVenda != null)
                        {
                            DataRef = (DateTime)this.Veiculo.DtaVenda;
                        }
                        else
                        {
                            DataRef = dataProcessamento ?? DateTime.Now;
                        }
                        if ((((I == "B") && (T == "N")) || ((I == "B") && (T == "E") && D != "B")))
                        {
                            if (this.Veiculo.DtaFimCorrecao != null)
                            {
                                DataRef = (DateTime)this.Veiculo.DtaFimCorrecao;
                            }
                        }
                        if (D == "R")
                        {
                            if (this.Veiculo.DtaInicioCorrecao != null)
                            {
                                DataAux1 = (DateTime)this.Veiculo.DtaInicioCorrecao;
                            }
                            else
                            {
                                // With no correction start date, the factory invoice date is cast
                                // from a nullable, so a vehicle missing both dates throws here.
                                DataAux1 = (DateTime)this.Veiculo.DtaFatFabrica;
                            }
                        }
                        else
                        {
                            DataAux1 = this.BuscaReferencia(V, formula, E, L, dataProcessamento ?? DateTime.Now);
                        }

                        // Same cut-off as the goal-seeking method: no correction when the start is
                        // not before the end and deflation is not considered.
                        if ((DataAux1 >= DataRef) && (!bLcDeflacao))
                        {
                            ValorPresente = ValorHistorico;
                        }
                        else
                        {
                            if (D == "R")
                            {
                                if (this.Veiculo.DtaRecompra == null)
                                {
                                    DataAux2 = DataRef;
                                }
                                else
                                {
                                    DataAux2 = (DateTime)this.Veiculo.DtaRecompra;
                                }

                                if (DataAux2 > DataRef)
                                    DataAux2 = DataRef;

                                if (UB == 0)
                                {
                                    Tabela = x.Indice ?? 0;
                                }
                                else
                                {
                                    Tabela = UB;
                                }

                                if (DataRef > DataAux2)
                                {
                                    DataAux3 = DataAux2;
                                }
                                else
                                {
                                    // Here .Date drops the time of day before the extra sale days
                                    // are added.
                                    DataAux3 = DataAux2.Date.AddDays((double)(x.DiasAdicionaisVenda ?? 0));
                                }

                                ValorPresente = this.CalculaValorPresente(empresa, revenda, Tabela, I, V, ValorHistorico, DataAux1, DataAux3);
                                if (DataRef > DataAux2)
                                {
                                    if (UF == 0)
                                    {
                                        Tabela = x.Indice ?? 0;
                                    }
                                    else
                                    {
                                        Tabela = UF;
                                    }
                                    DataRef = DataRef.Date.AddDays((double)(x.DiasAdicionaisVenda ?? 0));
                                    ValorPresente = this.CalculaValorPresente(empresa, revenda, Tabela, I, V, ValorPresente, DataAux2, DataRef);
                                }
                            }
                            else
                            {
                                DataRef = DataRef.Date.AddDays((double)(x.DiasAdicionaisVenda ?? 0));
                                ValorPresente = this.CalculaValorPresente(empresa, revenda, x.Indice ?? 0, I, V, ValorHistorico, DataAux1, DataRef);
                            }
                        }

                        // 'E' lines keep only a present value: the historic amount for 'J',
                        // otherwise the correction gained.
                        if (T == "E")
                        {
                            if (I == "J")
                            {
                                ValorPresente = ValorHistorico;
                                ValorHistorico = 0;
                            }
                            else
                            {
                                ValorPresente = ValorPresente - ValorHistorico;
                                ValorHistorico = 0;
                            }
                        }
                    }

                    // Only the cost-total sign is used here, so the gross-profit and margin signs
                    // of each line play no part in this method.
                    switch (x.CustoTotal)
                    {
                        case '+':
                            CustoHistorico = CustoHistorico + ValorHistorico;
                            CustoPresente = CustoPresente + ValorPresente;
                            break;

                        case '-':
                            CustoHistorico = CustoHistorico - ValorHistorico;
                            CustoPresente = CustoPresente - ValorPresente;
                            break;
                    }
                }
            });

            Lucro = this.DPbValorVenda - CustoHistorico;
            if (this.DPbValorVenda > 0)
            {
                Rentabilidade = (Lucro / this.DPbValorVenda) * 100;
            }
            // Present profit is the present sale value minus present cost, with a missing present
            // sale value counted as zero.
            var lucroPresente = (this.ValorVendaPresente ?? 0) - CustoPresente;
            decimal taxalucroPresente;
            // A present sale value that is null or not positive makes the present percentage zero
            // instead of dividing.
            if (this.ValorVendaPresente > 0)
            {
                taxalucroPresente = (lucroPresente / (this.ValorVendaPresente ?? 0)) * 100;
            }
            else
            {
                taxalucroPresente = 0;
                taxalucroPresente = Math.Round(taxalucroPresente, 2);
            }
            decimal? Result = 0M;
            // "L" returns present profit, "C" present cost and "P" the present percentage; any
            // other code returns 0.
            switch (tipoRetorno)
            {
                case "L":
                    Result = lucroPresente;
                    break;
                case "C":
                    Result = CustoPresente;
                    break;
                case "P":
                    Result = taxalucroPresente;
                    break;
                default:
                    break;
            }
            return Result ?? 0;
        }

        #endregion

        #region Funções extras
        /// <summary>
        /// Gives the percentage for one formula line. It starts from the line's fixed percentage,
        /// if one is stored and parses, and then lets any band of vei_formula_linha_per whose
        /// limits contain the chosen reference percentage replace it. pfEhVariavel reports whether
        /// bands exist, and a band holding only a fixed amount writes that amount to DPvValorFixo
        /// instead.
        /// </summary>
        public void BuscaPercentualVariavel(int pfEmpresa, int pfLinhaFormula, string pfFormula, decimal pfPercHistorico, decimal pfPercPresente, decimal pfPercMargemP, decimal pfPercMargemH, decimal pfPercLucroBrutoP, decimal pfPercLucroBrutoH, out bool pfEhVariavel, out decimal Result)
        {
            try
            {
                decimal Aux;
                Aux = 0;
                // Both results start at the -999999999 sentinel, so a line with no stored
                // percentage and no matching band reports "no percentage". Every call also resets
                // DPvValorFixo.
                Result = -999999999;
                DPvValorFixo = -999999999;
                pfEhVariavel = true;

                string sql = @"select PERCENTUAL
                                  from vei_formula_linha
                                 where empresa = :empresa
                                   and formula = :formula
                                   and linha_formula = :linhaFormula
                                   and PERCENTUAL is not null";
                // The fixed percentage is read as text and parsed with the invariant culture and
                // NumberStyles.Any, so "2.5" gives 2.5. Text that does not parse leaves the
                // sentinel.
                object percentual = this.DbContext.ExecuteScalar<string>(sql,
                    new
                    {
                        empresa = pfEmpresa,
                        formula = pfFormula,
                        linhaFormula = pfLinhaFormula
                    });

                if (percentual != null)
                {
                    decimal _result;
                    if (decimal.TryParse(percentual.ToString(), style: NumberStyles.Any, provider: CultureInfo.InvariantCulture, out _result))
                    {
                        Result = _result;
                    }
                    else
                    {
                        Result = -999999999;
                    }
                }

                // Single quotes in the formula code are doubled because the band query below is
                // built by string interpolation rather than parameters.
                string formulaSegura = pfFormula?.Replace("'", "''");
                sql = $@"select BASE_REFERENCIA,
                                HISTORICO_PRESENTE,
                                LIMITE_INICIAL,
                                LIMITE_FINAL,
                                PERCENTUAL_FORMULA,
                                VAL_FORMULA
                           from vei_formula_linha_per
                          where empresa = {pfEmpresa}
                            and formula = '{formulaSegura}'
                            and linha_formula = {pfLinhaFormula}
                            order by limite_inicial";
                var rs = Conexao.GetInstance().GetData(sql, null);

                // No band rows marks the line as not variable, which lets
                // CalculaValorCfeLucroDesejado apply a caller-supplied percentage to it.
                if (rs.Tables[0].Rows.Count > 0)
                {
                    foreach (System.Data.DataRow row in rs.Tables[0].Rows)
                    {
                        // The first character of BASE_REFERENCIA picks profit, gross profit or
                        // margin, and HISTORICO_PRESENTE "H" picks the historic side, any other
                        // value the present side. An unmatched letter keeps Aux from the previous
                        // row, and an empty value throws, which is then wrapped.
                        switch (row["BASE_REFERENCIA"].ToString()[0])
                        {
                            case 'L':
                                if (row["HISTORICO_PRESENTE"].ToString() == "H")
                                {
                                    Aux = pfPercHistorico;
                                }
                                else
                                {
                                    Aux = pfPercPresente;
                                }
                                break;

                            case 'B':
                                if (row["HISTORICO_PRESENTE"].ToString() == "H")
                                {
                                    Aux = pfPercLucroBrutoH;
                                }
                                else
                                {
                                    Aux = pfPercLucroBrutoP;
                                }
                                break;

                            case 'M':
                                if (row["HISTORICO_PRESENTE"].ToString() == "H")
                                {
                                    Aux = pfPercMargemH;
                                }
                                else
                                {
                                    Aux = pfPercMargemP;
                                }
                                break;
                        }
                        // Both limits are inclusive. Rows come in ascending LIMITE_INICIAL order
                        // and every matching row overwrites the result, so with bands 0–10 at 2
                        // and 10–20 at 3, a value of 10 ends at 3.
                        if (Aux >= StringExtensionMethods.ToDecimal((row["LIMITE_INICIAL"].ToString())) && Aux <= StringExtensionMethods.ToDecimal(row["LIMITE_FINAL"].ToString()))
                        {
                            // A band's percentage takes precedence. Only when it is empty does the
                            // band's fixed amount go to DPvValorFixo, and in that case Result
                            // keeps its earlier value.
                            if (!String.IsNullOrEmpty(row["PERCENTUAL_FORMULA"].ToString()))
                            {
                                Result = StringExtensionMethods.ToDecimal(row["PERCENTUAL_FORMULA"].ToString());
                            }
                            else if (!String.IsNullOrEmpty(row["VAL_FORMULA"].ToString()))
                            {
                                DPvValorFixo = StringExtensionMethods.ToDecimal(row["VAL_FORMULA"].ToString());
                            }
                        }
                    }
                }
                else
                {
                    pfEhVariavel = false;
                }
            }
            catch (Exception ex)
            {
                throw new MelveLin.ExceptionManager.BeltaroException("Falha ao buscar percentual variável. " + ex.Message);
            }
        }

        #endregion
    }
}
