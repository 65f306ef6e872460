/*
 * Computes the base amount ("incidência") for one line of a vehicle formula and supplies the
 * index-based financial helpers it relies on. BuscaIncidencia loads or reuses the cached
 * FormulaLinha for the requested empresa, formula and linha. It maps the line's Incidencia code to
 * one source of value, such as instance fields, entry or exit invoice lookups, or the bonus,
 * return, subsidy, rebate, commission and deflation helpers. It then applies the auxiliary,
 * fixed-value, percentage and ISSQN adjustments in that order. BuscaRebate, BuscaSubsidios and
 * BuscaValorDeflacaoPagamento derive time-based amounts from index values, and BuscaIndice reads
 * one stored index value for an exact date, returning 0 when none exists. The methods read
 * instance state such as Veiculo, FormulaLinha, Parametro, BaseFinanceiro and the DPb/DPv values,
 * and each wraps any failure in a BeltaroException with its own message prefix.
 */
using System;
using System.Data;
using System.Linq;
using System.Collections.Generic;
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Models.Contabilidade;
using MelveLin.DTO.Interfaces.VeiculoCompartilhado;
using MelveLin.Utils;
using MelveLin.Utils.FENLEMEXComponentes;
using static MelveLin.Utils.CNPComponentes.StringExtensionMethods;
using static MelveLin.Utils.FENLEMEXComponentes.FENLEMEXUtils;

namespace MelveLin.Veiculo.Modulo
{
    public partial class VeiculoCompartilhadoModulo : BaseModulo, IVeiculoCompartilhadoModulo
    {

        /// <summary>
        /// Returns the incidence amount for data.Linha of data.Formula. The switch produces a raw
        /// value, then data.Aux, the fixed values, data.Percentual and ISSQN are applied in that
        /// order, so each later step overrides or scales what came before. When no formula line can
        /// be loaded the method returns 0.
        /// </summary>
        public decimal BuscaIncidencia(BuscaIncidenciaData data)
        {
            decimal valor = 0;
            try
            {
                // dataRef is Veiculo.DtaVenda and dataBase is Veiculo.DtaFatFabrica, each falling
                // back to data.DataProcessamento when null. Both feed the bonus and internal-sale
                // cases, the subsidy day span (dataRef minus dataBase), the deflation reference
                // date and the rebate start.
                DateTime dataRef = Veiculo.DtaVenda == null ? data.DataProcessamento : (DateTime)Veiculo.DtaVenda;
                DateTime dataBase = Veiculo.DtaFatFabrica == null ? data.DataProcessamento : (DateTime)Veiculo.DtaFatFabrica;

                // The cached FormulaLinha is reused only when empresa, formula and linha all match
                // the request; any mismatch drops it so that the read below loads the right line.
                if (this.FormulaLinha != null)
                {
                    if (this.FormulaLinha.Empresa != data.Empresa || this.FormulaLinha.Formula != data.Formula || this.FormulaLinha.LinhaFormula != data.Linha)
                    {
                        this.FormulaLinha = null;
                    }
                }

                if (this.FormulaLinha == null)
                {
                    // LerFormulaLinha is expected to set this.FormulaLinha; if it leaves it null,
                    // the switch and all adjustments are skipped and 0 is returned.
                    LerFormulaLinha(data.Empresa, data.Formula, data.Linha);
                }

                if (this.FormulaLinha != null)
                {
                    // Codes are compared as whole strings, so "BP" and "IFP" are separate from "B"
                    // and "I". A code with no matching case leaves valor at 0 before the
                    // adjustments below are applied.
                    switch (this.FormulaLinha.Incidencia)
                    {
                        case "V":
                            // The sale value already held on the instance is used as is.
                            valor = this.DPbValorVenda;
                            break;
                        case "A":
                            valor = this.BuscaValorNotaEntrada(data.Empresa, data.Revenda, 'A');
                            break;
                        case "C":
                            valor = this.BuscaValorNotaEntrada(data.Empresa, data.Revenda, 'C');
                            // When Tipo is "$", the entry-invoice values for codes '(', ')' and
                            // '[' are added on top of the 'C' value. One lookup is added for each
                            // type 'B' line of the same formula whose INCIDENCIA is one of those
                            // codes.
                            if (data.Tipo == "$")
                            {
                                //Busca as notas a entrada sem ser veiculo referente as incidencias
                                string q = $@" select INCIDENCIA 
                                            from VEI_FORMULA_LINHA
                                           where EMPRESA = {data.Empresa}
                                             and FORMULA = '{data.Formula?.Replace("'", "''")}'
                                             and (INCIDENCIA = '(' or INCIDENCIA = ')' or INCIDENCIA = '[')
                                             and TIPO = 'B'";
                                // The formula text has single quotes doubled before it is placed
                                // in the query literal.
                                DataSet s = Conexao.GetInstance().GetData(q);
                                if (s.Tables[0].Rows.Count > 0)
                                {
                                    foreach (DataRow row in s.Tables[0].Rows)
                                    {
                                        // The INCIDENCIA text is converted with ToChar into the
                                        // char code that BuscaValorNotaEntrada expects.
                                        valor += this.BuscaValorNotaEntrada(data.Empresa, data.Revenda, row["INCIDENCIA"].ToString().ToChar());
                                    }
                                }
                            }
                            break;
                        case "B":
                            // Code "B" and code "6" both take BaseFinanceiro unchanged.
                            valor = this.BaseFinanceiro;
                            break;
                        case "P":
                            // A null PlanoCapitalizacao counts as 0.
                            valor = this.Veiculo.PlanoCapitalizacao ?? 0;
                            break;
                        case "BP":
                            // The bonus spreadsheet lookup uses the CodBonus from the formula line
                            // and the processing date.
                            valor = this.BuscaVeiBonusPlanilha(data.Empresa, data.Veiculo, this.FormulaLinha.CodBonus, data.DataProcessamento);
                            break;
                        case "U":
                            // A null EdicaoModelo becomes '\0' and a null Portas becomes 0 before
                            // the bonus lookup, which also receives dataBase, dataRef and the
                            // line's GrupoBonus.
                            valor = this.BuscaValorBonus(data.Veiculo, Veiculo.Chassi, Veiculo.Modelo, Veiculo.EdicaoModelo ?? '\0', Veiculo.Pacote, dataBase, dataRef,
                                          data.Empresa, Veiculo.AnoFabricacao, Veiculo.AnoModelo, Veiculo.Portas ?? 0, this.FormulaLinha.GrupoBonus);
                            break;
                        case "O":
                            // 'H' is the fixed code passed to BuscaValorDespesas; data.Tipo is
                            // forwarded unchanged.
                            valor = this.BuscaValorDespesas(data.Empresa, data.Revenda, data.Veiculo, 'H', data.DataProcessamento, data.Tipo);
                            break;
                        case "R":
                            valor = this.BuscaRetorno(data.Empresa, data.Revenda, data.Veiculo);
                            break;
                        case "L":
                            //Pesquisa no movimento de crédito quando tem a NF para pegar o desconto do lote
                            valor = this.DPbValorVenda - this.BuscaValorNotaEntrada(data.Empresa, data.Revenda, 'C');
                            // The sale value minus the entry-invoice value is clamped at zero. For
                            // example, venda 50000 with entrada 48000 gives 2000, while entrada
                            // 52000 would give -2000 and becomes 0.
                            if (valor < 0)
                            {
                                valor = 0;
                            }
                            break;
                        case "S":
                            valor = this.BuscaValorNotaEntrada(data.Empresa, data.Revenda, 'S');
                            break;
                        case "T":
                            // Adds the original public price, sale freight, insurance and the
                            // optionals total from SomaOpcionais, which receives the
                            // Parametro.ImprimeValorOpcionaisRel flag and the chassis.
                            valor = this.DPvPrecoPublicoOri + this.DPvFreteVenda + this.DPvValorSeguro + this.SomaOpcionais(this.Parametro.ImprimeValorOpcionaisRel, this.Veiculo.Chassi);
                            break;
                        case "9":
                            valor = this.BuscaValorNotaEntrada(data.Empresa, data.Revenda, '9');
                            break;
                        case "I":
                            // An exit-invoice result of -1 or less means nothing was found there,
                            // so the amount is computed from PIS/COFINS percentages instead.
                            decimal valorNFSaida = this.BuscaValorNotaSaida("I");
                            if (valorNFSaida > -1)//Valor encontrado na busca na NFE de saída
                            {
                                valor = valorNFSaida;
                            }
                            else if ((this.Veiculo.PctPisImporta ?? 0) > 0)
                            {
                                // PisCofins becomes the import PIS percent plus the import COFINS
                                // percent, with a null COFINS counted as 0. The value stays set on
                                // the instance after this call returns.
                                this.PisCofins = (decimal)this.Veiculo.PctPisImporta! + (this.Veiculo.PctCofinsImporta ?? 0);
                                if ((this.Veiculo.PctBasePis ?? 0) > 0)
                                {
                                    // With PctBasePis set, the sale value is reduced by that
                                    // percent before it is taxed. For example, venda 100000,
                                    // PctBasePis 20 and PisCofins 1.65 + 7.6 = 9.25 give (100000 -
                                    // 20000) * 9.25 / 100 = 7400.
                                    valor = (this.DPbValorVenda - (this.DPbValorVenda * ((decimal)this.Veiculo.PctBasePis! / 100))) * this.PisCofins / 100;
                                }
                                else
                                {
                                    // Without a base reduction, a used vehicle ('U') is taxed at
                                    // PisCofinsUsados and any other vehicle at PisCofins.
                                    if (this.Veiculo.NovoUsado == 'U')
                                    {
                                        // With Parametro.BPisCofinsVusadoDiferente set to 'S',
                                        // only the margin over the entry invoice is taxed, and a
                                        // margin of zero or less yields 0. Otherwise the full sale
                                        // value is taxed.
                                        if (this.Parametro.BPisCofinsVusadoDiferente == 'S')
                                        {
                                            //Busca valor da entrada pelo modelo
                                            decimal valorEntrada = this.BuscaValorNotaEntrada(data.Empresa, data.Revenda, 'C');
                                            if ((this.DPbValorVenda - valorEntrada) > 0)
                                            {
                                                valor = (this.DPbValorVenda - valorEntrada) * this.PisCofinsUsados / 100;
                                            }
                                            else
                                            {
                                                valor = 0;
                                            }
                                        }
                                        else
                                        {
                                            valor = this.DPbValorVenda * this.PisCofinsUsados / 100;
                                        }
                                    }
                                    else
                                    {
                                        valor = this.DPbValorVenda * this.PisCofins / 100;
                                    }
                                }
                            }
                            else
                            {
                                // With no import PIS percent, the same used/new choice is made.
                                // New vehicles use whatever PisCofins already holds on the
                                // instance, since this branch does not set it.
                                if (this.Veiculo.NovoUsado == 'U')
                                {
                                    if (this.Parametro.BPisCofinsVusadoDiferente == 'S')
                                    {
                                        //Busca valor da entrada pelo modelo
                                        decimal valorEntrada = this.BuscaValorNotaEntrada(data.Empresa, data.Revenda, 'C');
                                        if ((this.DPbValorVenda - valorEntrada) > 0)
                                        {
                                            valor = (this.DPbValorVenda - valorEntrada) * this.PisCofinsUsados / 100;
                                        }
                                        else
                                        {
                                            valor = 0;
                                        }
                                    }
                                    else
                                    {
                                        valor = this.DPbValorVenda * this.PisCofinsUsados / 100;
                                    }
                                }
                                else
                                {
                                    valor = this.DPbValorVenda * this.PisCofins / 100;
                                }
                            }
                            break;
                        case "F":
                            // Codes 'F', '3' and '\\' also pass DataProcessamento to the
                            // entry-invoice lookup; the other entry-invoice codes do not.
                            valor = this.BuscaValorNotaEntrada(data.Empresa, data.Revenda, 'F', data.DataProcessamento);
                            break;
                        case "E":
                            valor = this.DPvFreteVenda;
                            break;
                        case "M":
                            valor = this.Veiculo.ValorRevisao ?? 0;
                            break;
                        case "1":
                            valor = this.BuscaValorNotaEntrada(data.Empresa, data.Revenda, '1');
                            break;
                        case "2":
                            valor = this.BuscaValorNotaEntrada(data.Empresa, data.Revenda, '2');
                            break;
                        case "3":
                            valor = this.BuscaValorNotaEntrada(data.Empresa, data.Revenda, '3', data.DataProcessamento);
                            break;
                        case "4":
                            valor = this.Veiculo.Custo ?? 0;
                            break;
                        case "5":
                            // A null TipoRetorno is passed as a space.
                            valor = this.BuscaRetornoLinha(data.Empresa, data.Revenda, data.Veiculo, FormulaLinha.TipoRetorno ?? ' ');
                            break;
                        case "6":
                            valor = this.BaseFinanceiro;
                            break;
                        case "7":
                            // The internal-sale lookup gets the line's TransVendaInterna,
                            // dataBase, dataRef and data.TipoDataOs.
                            valor = this.BuscaVendaInterna(data.Empresa, Veiculo.Chassi, FormulaLinha.TransVendaInterna, dataBase, dataRef, data.TipoDataOs);
                            break;
                        case "N":
                            // Codes "N", "Z" and "$" pass their own code straight to the
                            // exit-invoice lookup.
                            valor = this.BuscaValorNotaSaida("N");
                            break;
                        case "D":
                            // The exit-invoice code is "D" followed by SomaIcmsPartilha, or by a
                            // space when that is null, so 'S' yields "DS" and null yields "D ".
                            valor = this.BuscaValorNotaSaida("D" + (FormulaLinha.SomaIcmsPartilha ?? ' '));
                            break;
                        case "Z":
                            valor = this.BuscaValorNotaSaida("Z");
                            break;
                        case "Y":
                            valor = this.PrecoAVista;
                            break;
                        case "W":
                            valor = this.BuscaValorNotaEntrada(data.Empresa, data.Revenda, 'W');
                            break;
                        case "&":
                            valor = this.BuscaValorNotaEntrada(data.Empresa, data.Revenda, '&');
                            break;
                        case "J":
                            // Days in stock are the whole days from dataBase to dataRef, and a
                            // null Indice is passed as 0.
                            valor = this.BuscaSubsidios(data.Empresa, (dataRef - dataBase).Days, data.Linha, FormulaLinha.Indice ?? 0, data.Formula, data.Veiculo, this.Veiculo.Subsidio, data.DataProcessamento);
                            break;
                        case "H":
                            valor = this.Veiculo.ValHoldBack ?? 0;
                            break;
                        case "G":
                            valor = this.Veiculo.ValContribuicao ?? 0;
                            break;
                        case "Q":
                            valor = this.Veiculo.ValFloorPlan ?? 0;
                            break;
                        case "X"://Busca a comissão do vendedor
                            valor = this.BuscaComissaoVendedor(data.Empresa, data.Revenda, data.Veiculo);
                            break;
                        case "-"://Busca o valor da Deflação do pagamento
                            // IPvNegociacao is passed in, but BuscaValorDeflacaoPagamento replaces
                            // it with its own lookup before using it.
                            valor = this.BuscaValorDeflacaoPagamento(data.Empresa, data.Revenda, this.IPvProposta, this.IPvNegociacao, FormulaLinha.Indice ?? 0, dataRef);
                            break;
                        case "0":
                            valor = this.Veiculo.ValBonus ?? 0;
                            break;
                        case "?":
                            valor = this.BuscaValorNotaEntrada(data.Empresa, data.Revenda, '?');
                            break;
                        case "!":
                            valor = this.BuscaValorNotaEntrada(data.Empresa, data.Revenda, '!');
                            break;
                        case @"\":
                            valor = this.BuscaValorNotaEntrada(data.Empresa, data.Revenda, '\\', data.DataProcessamento);
                            break;
                        case "$":
                            valor = this.BuscaValorNotaSaida("$");
                            break;
                        case "8":
                            // For code 8, the rebate end date starts as the processing date. It
                            // changes only when a movement header is found and its title query
                            // returns a row.
                            FatMovimento consignacao = LerMovimentoCapa();
                            DateTime dataBaseRebate = data.DataProcessamento;
                            if (consignacao != null)
                            {
                                // Reads the title of the entry empresa/revenda for the movement's
                                // operation (-1 when Operacao is null). The query also returns the
                                // latest payment date among the title's non-reversed 'BN' payment
                                // transactions.
                                string sql = @$"select STATUS,
                                                DTA_ULTIMA_ALTERACAO,
                                                (select max(dta_pagamento)
                                                   from fin_titulo_pagamento
                                                  where fin_titulo.empresa   = empresa
                                                    and fin_titulo.revenda   = revenda
                                                    and fin_titulo.titulo    = titulo
                                                    and fin_titulo.duplicata = duplicata
                                                    and fin_titulo.cliente   = cliente
                                                    and TIPO_TRANSACAO       = 'BN'
                                                    and LCTO_ESTORNO IS NULL
                                                    and fin_titulo.tipo      = tipo) DTA_PAGTO
                                         from fin_titulo
                                         where empresa  =  {Veiculo.EmpresaNFEntrada ?? 0}
                                         and   revenda  =  {Veiculo.RevendaNFEntrada ?? 0}
                                         and   operacao =  {consignacao.Operacao ?? -1}";

                                DataSet ds = Conexao.GetInstance().GetData(sql);
                                if (ds.Tables[0].Rows.Count > 0)
                                {
                                    // Only the first returned row is used. STATUS "PT" ends the
                                    // rebate at the latest payment date, or at
                                    // DTA_ULTIMA_ALTERACAO when no payment date exists; any other
                                    // status keeps the processing date.
                                    if (ds.Tables[0].Rows[0]["STATUS"].ToString() == "PT")
                                    {
                                        if (string.IsNullOrEmpty(ds.Tables[0].Rows[0]["DTA_PAGTO"].ToString()))
                                        {
                                            dataBaseRebate = ds.Tables[0].Rows[0]["DTA_ULTIMA_ALTERACAO"].ToString().ToDateTime();
                                        }
                                        else
                                        {
                                            dataBaseRebate = ds.Tables[0].Rows[0]["DTA_PAGTO"].ToString().ToDateTime();
                                        }
                                    }
                                    else
                                    {
                                        dataBaseRebate = data.DataProcessamento;
                                    }
                                }
                            }
                            // The rebate runs from dataBase to the chosen end date, with a null
                            // Indice and a null Dia passed as 0.
                            valor = this.BuscaRebate(data.Empresa, FormulaLinha.Indice ?? 0, FormulaLinha.Dia ?? 0, dataBase, dataBaseRebate);
                            break;
                        case "(":
                            valor = this.BuscaValorNotaEntrada(data.Empresa, data.Revenda, '(');
                            break;
                        case ")":
                            valor = this.BuscaValorNotaEntrada(data.Empresa, data.Revenda, ')');
                            break;
                        case "[":
                            valor = this.BuscaValorNotaEntrada(data.Empresa, data.Revenda, '[');
                            break;
                        case "IFP":
                            // "IFP" is looked up under the entry-invoice code 'k'.
                            valor = this.BuscaValorNotaEntrada(data.Empresa, data.Revenda, 'k');
                            break;
                    }

                    //Se vai processar incidencia sobre auxiliar
                    if (data.Aux)
                    {
                        // data.Aux discards whatever the switch computed and uses DPbValorAuxiliar
                        // instead, although the fixed values below can still override it.
                        valor = this.DPbValorAuxiliar;
                    }
                    // A positive ValorFixo on the formula line overrides everything above.
                    // Otherwise DPvValorFixo replaces the value, unless it is -999999999 or 0, in
                    // which case the computed value is kept.
                    if ((this.FormulaLinha.ValorFixo ?? 0) > 0)
                    {
                        valor = (decimal)this.FormulaLinha.ValorFixo;
                    }
                    else if (DPvValorFixo == -999999999 || DPvValorFixo == 0)
                    {
                        //Nao faz nada caso nao exista um valor
                    }
                    else
                    {
                        valor = DPvValorFixo;
                    }

                    // Any non-negative Percentual scales the value, so 0 yields 0 and 100 leaves
                    // it unchanged, while a negative Percentual skips scaling. For example, 2000
                    // at 50 gives 1000.
                    if (data.Percentual >= 0)
                    {
                        valor = valor * data.Percentual / 100;
                    }

                    if (this.FormulaLinha.CalculaIssqn == 'S')
                    {
                        // The ISSQN rate comes from the GER_REVENDA row for this empresa and
                        // revenda. When CalculaIssqn is 'S', the tax amount replaces the base, so
                        // 1000 at a rate of 5 returns 50.
                        string sql = $@"select PCT_ISSQN
                                   from GER_REVENDA GR
                                  where GR.EMPRESA  = {data.Empresa}
                                    and GR.REVENDA = {data.Revenda}";
                        DataSet ds = Conexao.GetInstance().GetData(sql);
                        if (ds.Tables[0].Rows.Count > 0 && !string.IsNullOrEmpty(ds.Tables[0].Rows[0]["PCT_ISSQN"].ToString()))
                        {
                            // The ISSQN rate is used with its fractional part, so 2.5 stays
                            // 2.5. The result is rounded to 2 decimals through double. When the
                            // revenda row or rate is missing, the value is left untaxed.
                            decimal issqn = ds.Tables[0].Rows[0]["PCT_ISSQN"].ToString().ToDecimal();
                            valor = Convert.ToDecimal(FENLEMEXUtils.RoundToFENLEMEX(Convert.ToDouble(valor) * Convert.ToDouble(issqn) / 100d, -2));
                        }
                    }
                }

                return valor;
            }
            catch (Exception ex)
            {
                // Any failure, including one from the lookups above, is rethrown as
                // BeltaroException with a fixed prefix followed by the original message.
                throw new MelveLin.ExceptionManager.BeltaroException("Falha ao buscar valor incidência. " + ex.Message);
            }
        }

        /// <summary>
        /// Computes the rebate as the difference between two present values of BaseFinanceiro from
        /// BuscaValorPresente. Both start at pfDataFat with the same index; one ends at pfDataFat
        /// plus pfDias and the other at pfDataRef. For example, 10500 minus 10200 gives 300, and if
        /// the second value is larger the result is clamped to 0.
        /// </summary>
        public decimal BuscaRebate(int pfEmpresa, int pfIndice, int pfDias, DateTime pfDataFat, DateTime pfDataRef)
        {
            try
            {
                decimal valorRebate = Convert.ToDecimal(this.BuscaValorPresente(pfEmpresa, pfIndice, Convert.ToDouble(this.BaseFinanceiro),
                                            pfDataFat, pfDataFat.AddDays(pfDias), "", ""))
                                    - Convert.ToDecimal(this.BuscaValorPresente(pfEmpresa, pfIndice, Convert.ToDouble(this.BaseFinanceiro),
                                            pfDataFat, pfDataRef, "", ""));

                if (valorRebate < 0)
                {
                    valorRebate = 0;
                }

                return valorRebate;
            }
            catch (Exception ex)
            {
                throw new MelveLin.ExceptionManager.BeltaroException("Falha ao buscar rebate." + ex.Message);
            }
        }

        //Função fixa para buscar valor (do Financeiro) com deflação do Pagamento no VEI0310
        public decimal BuscaValorDeflacaoPagamento(int vEmpresa, int vRevenda, int vProposta, int vNegociacao, int vIndice, DateTime vDataRef)
        {
            try
            {
                decimal valor = 0;

                // The vNegociacao argument is overwritten by BuscaNegociacao for the proposal. A
                // result of 0 or less skips the query and returns the stored RPbDeflacaoPagamento.
                vNegociacao = this.BuscaNegociacao(vEmpresa, vRevenda, vProposta);
                if (vNegociacao > 0)
                {
                    decimal valorIndice;

                    // The first query takes payments whose condition type is neither 'F' nor 'D'.
                    // The second expands each 'F' payment into one row per FAT_CONDICAO_DIAS
                    // entry, shifting the due date by that entry's days minus the condition's
                    // smallest days and taking PERAMORTIZA percent of the amount. Both keep only
                    // payments due after vDataRef on conditions marked CONSIDERA_DEFLACAO 'S'.
                    string sql = $@" select VPGTO.DTA_VENCIMENTO,
                                            VPGTO.VAL_PAGAMENTO
                                       from VEI_PAGAMENTO VPGTO,
                                            FAT_CONDICAO_PAGAMENTO FCP
                                      where VPGTO.EMPRESA = {vEmpresa}
                                        and VPGTO.REVENDA = {vRevenda}
                                        and VPGTO.PROPOSTA = {vProposta}
                                        and VPGTO.NEGOCIACAO = {vNegociacao}
                                        and VPGTO.EMPRESA = FCP.EMPRESA
                                        and VPGTO.CONDICAO = FCP.CONDICAO
                                        and FCP.TIPO_PAGTO not in ('F','D')
                                        and VPGTO.DTA_VENCIMENTO > {FENLEMEXUtils.DataPSql(vDataRef, Conexao.GetInstance().BancoDeDados)}
                                        and FCP.CONSIDERA_DEFLACAO = 'S'
                                     union
                                     select VPGTO.DTA_VENCIMENTO +
                                            FCD.QUANTIDADE_DIAS -
                                            (select min(A.QUANTIDADE_DIAS)
                                               from FAT_CONDICAO_DIAS A
                                              where A.EMPRESA = FCD.EMPRESA
                                                and A.CONDICAO = FCD.CONDICAO) DTA_VENCIMENTO,
                                            VPGTO.VAL_PAGAMENTO * (FCD.PERAMORTIZA / 100)
                                       from FAT_CONDICAO_DIAS FCD,
                                            VEI_PAGAMENTO VPGTO,
                                            FAT_CONDICAO_PAGAMENTO FCP
                                      where VPGTO.EMPRESA = {vEmpresa}
                                        and VPGTO.REVENDA = {vRevenda}
                                        and VPGTO.PROPOSTA = {vProposta}
                                        and VPGTO.NEGOCIACAO = {vNegociacao}
                                        and VPGTO.EMPRESA = FCP.EMPRESA
                                        and VPGTO.CONDICAO = FCP.CONDICAO
                                        and FCP.EMPRESA = FCD.EMPRESA
                                        and FCP.CONDICAO = FCD.CONDICAO
                                        and FCP.TIPO_PAGTO = 'F'
                                        and VPGTO.DTA_VENCIMENTO > {FENLEMEXUtils.DataPSql(vDataRef, Conexao.GetInstance().BancoDeDados)}
                                        and FCP.CONSIDERA_DEFLACAO = 'S'
                                     order by DTA_VENCIMENTO ";
                    DataSet ds = Conexao.GetInstance().GetData(sql);

                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        foreach (DataRow row in ds.Tables[0].Rows)
                        {
                            // Rows with an empty due date or amount add nothing.
                            if (!string.IsNullOrEmpty(row["DTA_VENCIMENTO"].ToString()) && !string.IsNullOrEmpty(row["VAL_PAGAMENTO"].ToString()))
                            {
                                valorIndice = this.BuscaIndice(vEmpresa, vIndice, row["DTA_VENCIMENTO"].ToString().ToDateTime());//Busca o valor do indice para os pagamentos que estão a frente da dataRef
                                decimal valorPagto = row["VAL_PAGAMENTO"].ToString().ToDecimal();
                                // Each payment adds its amount minus that amount moved from the
                                // due-date index to the vDataRef index. For example, 1000 with
                                // index 1.25 and reference index 1.20 adds 1000 - 800 * 1.20 = 40.
                                // Rows whose due-date index CompareValue reports as equal to 0
                                // (given 0.001) are skipped, which keeps the division defined.
                                if (FENLEMEXUtils.CompareValue(valorIndice, 0, 0.001) != 0)
                                {
                                    // Buscar o valor presente(deflação) dos pagamentos pela função matemática  
                                    // Se valor eh 1000 no vencto 08/12(futuro) e indice eh 0,96 no dia de hoje o valorPresente = 960			
                                    valor = valor + (valorPagto - ((valorPagto / valorIndice) * this.BuscaIndice(vEmpresa, vIndice, vDataRef)));
                                }
                            }
                        }
                    }
                }
                else
                {
                    // No negotiation was found for the proposal, so the previously stored
                    // deflation value is returned unchanged.
                    valor = this.RPbDeflacaoPagamento;
                }

                return valor;
            }
            catch (Exception ex)
            {
                throw new MelveLin.ExceptionManager.BeltaroException("Falha ao buscar deflação pagamento." + ex.Message);
            }
        }

        //Busca a comissão do vendedor pela proposta
        public decimal BuscaComissaoVendedor(int pfEmpresa, int pfRevenda, string pfVeiculo)
        {
            try
            {
                // BuscaProposta locates the vehicle's proposal and overwrites pfRevenda through
                // its out parameter, so the query below can use a different revenda than the one
                // passed in.
                this.BuscaProposta(pfEmpresa, pfRevenda, pfVeiculo, out pfRevenda, out int pfProposta);
                decimal percentualComissao = 0;

                string sql = $@"SELECT V.COMISSAO
                                  FROM VEI_PROPOSTA P, FAT_VENDEDOR V
                                 WHERE P.EMPRESA  = {pfEmpresa}
                                   AND P.REVENDA  = {pfRevenda}
                                   AND P.PROPOSTA = {pfProposta}
                                   AND P.EMPRESA  = V.EMPRESA
                                   AND P.REVENDA  = V.REVENDA
                                   AND P.VENDEDOR = V.VENDEDOR";
                DataSet ds = Conexao.GetInstance().GetData(sql);


                if (ds.Tables[0].Rows.Count > 0)
                {
                    percentualComissao = ds.Tables[0].Rows[0]["COMISSAO"].ToString().ToDecimal();
                }
                // With no matching proposal/vendor row, the percentage stays 0 and 0 is returned.
                // Otherwise, BaseComissaoVendedor 80000 at COMISSAO 1.5 gives 1200.
                return this.BaseComissaoVendedor * percentualComissao / 100;
            }
            catch (Exception ex)
            {
                throw new MelveLin.ExceptionManager.BeltaroException("Falha ao buscar comissão do Vendedor." + ex.Message);
            }
        }

        //Busca o valor dos subsidios do cálculo técnico do veículo
        public decimal BuscaSubsidios(int pfEmpresa, int pfDiasEstoque, int pfLinha, int pfIndice, string pfFormula, string pfVeiculo, string pfSubsidio, DateTime pfDataProcessamento)
        {
            try
            {
                decimal valor = 0;

                // A null list from ObterSubsidioPeriodo returns 0 without any index lookups.
                List<SubsidioPeriodoModel> subsidios = this.ObterSubsidioPeriodo(pfEmpresa, pfSubsidio);
                if (subsidios != null)
                {
                    // Period days are counted from the date BuscaReferencia returns for this
                    // vehicle, formula and line.
                    DateTime dataInicioSubsidio = this.BuscaReferencia(pfVeiculo, pfFormula, pfEmpresa, pfLinha, pfDataProcessamento);

                    decimal indiceComFatura = this.BuscaIndice(pfEmpresa, pfIndice, dataInicioSubsidio);
                    decimal financiavel;
                    // financiavel is BaseFinanceiro divided by the index on the start date. A
                    // missing index (0) makes it 0, so no period contributes anything.
                    if (indiceComFatura == 0)
                    {
                        financiavel = 0;
                    }
                    else
                    {
                        financiavel = this.BaseFinanceiro / indiceComFatura;
                    }
                    foreach (var subsidio in subsidios)
                    {
                        // Periods starting after the days in stock are skipped. For the rest, the
                        // end is clipped to whichever is smaller, Final or pfDiasEstoque.
                        if (pfDiasEstoque >= subsidio.Inicio)
                        {
                            int inicio = subsidio.Inicio;
                            int fim;
                            decimal indiceInicio;
                            decimal indiceFinal;
                            decimal subsidioLinha;

                            if (pfDiasEstoque > subsidio.Final) //logo fim recebe o Final 
                            {
                                fim = subsidio.Final;
                            }
                            else //logo fim = diasEstoque
                            {
                                fim = pfDiasEstoque;
                            }

                            // The start index is read on day inicio - 1 and the end index on day
                            // fim, both counted from dataInicioSubsidio, so a 1–30 period spans 30
                            // days of index change.
                            indiceInicio = this.BuscaIndice(pfEmpresa, pfIndice, dataInicioSubsidio.AddDays(inicio - 1));
                            indiceFinal = this.BuscaIndice(pfEmpresa, pfIndice, dataInicioSubsidio.AddDays(fim));

                            if (financiavel != 0 && indiceInicio != 0 && indiceFinal != 0)
                            {
                                // For example, BaseFinanceiro 100000 with start index 1.0 gives
                                // financiavel 100000. For a 1–30 period at 50% with 45 days in
                                // stock, fim is 30; indices 1.00 and 1.02 give subsidioLinha 2000,
                                // and 2000 * 50 / 100 / 1.02 adds 980.39.
                                subsidioLinha = (financiavel * indiceFinal) - (financiavel * indiceInicio);
                                valor += Math.Round((subsidioLinha * subsidio.PerSubsidio / 100) / indiceFinal, 2);

                            }
                        }
                    }

                    // The sum of the rounded period amounts, each divided by its end index, is
                    // multiplied by the index on pfDataProcessamento and rounded. For example,
                    // 980.39 at 1.03 gives 1009.80, and a missing index on that date makes the
                    // result 0.
                    valor = Math.Round(valor * this.BuscaIndice(pfEmpresa, pfIndice, pfDataProcessamento), 2);
                }

                return valor;
            }
            catch (Exception ex)
            {
                throw new MelveLin.ExceptionManager.BeltaroException("Falha ao buscar subsídios. " + ex.Message);
            }
        }

        //****************************************************************************
        //Busca o valor do indice
        //Param: (pfEmpresa) Empresa
        //Param: (pfIndice) Indice da tabela FIN_VALOR_INDICE
        //Param: (pfDataRef) Data de referência
        //****************************************************************************
        public decimal BuscaIndice(int pfEmpresa, int pfIndice, DateTime pfDataRef)
        {
            try
            {
                decimal indice = 0;

                string sql = $@"select VAL_INDICE
                                  from FIN_VALOR_INDICE
                                 where EMPRESA    = {pfEmpresa}
                                   and INDICE     = {pfIndice}
                                   and DTA_INDICE = {FENLEMEXUtils.DataPSql(pfDataRef, Conexao.GetInstance().BancoDeDados)}";
                DataSet ds = Conexao.GetInstance().GetData(sql);

                if (ds.Tables[0].Rows.Count > 0)
                {
                    indice = ds.Tables[0].Rows[0]["VAL_INDICE"].ToString().ToDecimal();
                }

                return indice;
            }
            catch (Exception ex)
            {
                throw new MelveLin.ExceptionManager.BeltaroException("Falha ao buscar valor do índice tabela FIN_VALOR_INDICE." + ex.Message);
            }
        }
    }
}
