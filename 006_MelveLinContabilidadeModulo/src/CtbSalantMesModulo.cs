/*
 * Keeps month-level summarized account balances in step with new or reversed postings.
 * AtualizaSaldoSumarizado first signs the amount by natureza, then calls VerificaMesSumarizado,
 * and changes anything only when the empresa/revenda month already has rows in CTB_SALANT_MES.
 * Type "L" adjusts the per-account row in CTB_SALANT_MES directly. Any other type builds a
 * division filter and hands the work to CtbSalantDivisaoMesModulo. Failures never throw to the
 * caller; they only turn the boolean result false.
 */
using MelveLin.Infra.Modulos;
using MelveLin.Geral;
using System;
using System.Data;
using System.Dynamic;

namespace MelveLin.Contabilidade.Modulo
{
    public class CtbSalantMesModulo : BaseModulo
    {

        #region MÔDULOS


        #endregion
        #region PROPRIEDADES

        #endregion

        #region MÉTODOS

        /// <summary>
        /// Returns true both when the month is not summarized and nothing is written, and when
        /// every write succeeded; it returns false only when a write threw. operacao "I" inserts or
        /// adds, and any other operacao subtracts.
        /// </summary>
        public bool AtualizaSaldoSumarizado(string tipo, string operacao, string tipoItem, string modalidade, string conta, string natureza,
                                              int empresa, int revenda, int anoMes, int? custo, int? fonte, int? categoria, int? secaoOfi, int? revendaDivisao, decimal valor, IDbTransaction? transaction = null)
        {
            // A new CtbSalantDivisaoMesModulo is created on each call and receives every
            // division-level count, insert and update below.
            FuncoesGerais fg = new FuncoesGerais(); CtbSalantDivisaoMesModulo _ctbSalantDivisaoMesModulo = new CtbSalantDivisaoMesModulo();
            decimal vl = 0; string wRevendaDivisao = ""; string wCustoDivisao = ""; string wFonteDivisao = ""; string wCatDivisao = "";
            string wSecaoDivisao = ""; string wTipoItemDivisao = ""; string wModalidadeDivisao = "";
            int intEmpresa = empresa; int intRevenda = revenda;
            bool retorno = true;

            // Credits ("C") are negated and anything else is used as given, so a credit of 150.00
            // becomes -150.00 before it reaches any write.
            if (natureza == "C")
            {
                vl = (valor * -1);
            }
            else
            {
                vl = valor;
            }


            // Months with no summary rows are skipped entirely, leaving retorno true.
            if (VerificaMesSumarizado(anoMes, intEmpresa, intRevenda))
            {
                // Type "L" works on the plain per-account row keyed by empresa, revenda, conta and
                // anoMes, with no division columns.
                if (tipo == "L")
                {
                    if (operacao == "I")
                    {
                        // This existence check runs in the caller's transaction, so it sees rows
                        // inserted earlier in that transaction.
                        if (DbContext.ObterScalar<int>(@"select count(EMPRESA) Conta
                                                                          from CTB_SALANT_MES
                                                                         where EMPRESA = :codigoEmpresa
                                                                           and REVENDA = :codigoRevenda
                                                                           and CONTA = :conta
                                                                           and ANO_MES = :anoMes",
                                                                            parameters: new { codigoEmpresa = intEmpresa, codigoRevenda = intRevenda, Conta = conta, anoMes }, transaction: transaction) < 1)
                        {
                            // The amount is sent as text built with "#########0.00", with any
                            // comma turned into a dot, so it carries two decimals and no grouping
                            // whatever the current culture: -1234.5 becomes "-1234.50". Any
                            // exception here is swallowed and reported only by returning false.
                            try
                            {
                                DbContext.Execute(@"INSERT INTO CTB_SALANT_MES
                                                                 (EMPRESA, REVENDA, CONTA, ANO_MES, SALDO)
                                                          values (:codigoEmpresa, :codigoRevenda, :conta, :anoMes, :saldo)",
                                                  parameters: new { codigoEmpresa = intEmpresa, codigoRevenda = intRevenda, conta = conta,
                                                               anoMes = anoMes, saldo = String.Format("{0:#########0.00}", vl).Replace(",", ".") }, transaction, true);
                            }
                            catch
                            {
                                retorno = false;
                            }
                        }
                        else
                        {
                            try
                            {
                                // An existing row accumulates the signed amount, so an inclusion
                                // that finds the row adds to it instead of inserting a second one.
                                DbContext.Execute(@"UPDATE CTB_SALANT_MES set SALDO = SALDO + :saldo
                                                      where EMPRESA = :codigoEmpresa
                                                        and REVENDA = :codigoRevenda
                                                        and CONTA = :conta
                                                        and ANO_MES = :anoMes",
                                                  parameters: new { saldo = String.Format("{0:#########0.00}", vl).Replace(",", "."), codigoEmpresa = intEmpresa, 
                                                               codigoRevenda = intRevenda, conta = conta, anoMes = anoMes }, transaction, true);
                            }
                            catch
                            {
                                retorno = false;
                            }
                        }
                    }
                    else
                    {
                        // Any other operacao subtracts the same signed amount, so a posting
                        // reversed with the same natureza and value undoes its earlier inclusion:
                        // a credit added as -150.00 is later removed by subtracting -150.00.
                        try
                        {
                            DbContext.Execute(@"UPDATE CTB_SALANT_MES set SALDO = SALDO - :saldo
                                                      where EMPRESA = :codigoEmpresa
                                                        and REVENDA = :codigoRevenda
                                                        and CONTA = :conta
                                                        and ANO_MES = :anoMes",
                                            parameters: new { saldo = String.Format("{0:#########0.00}", vl).Replace(",", "."),
                                                         codigoEmpresa = intEmpresa, codigoRevenda = intRevenda, conta = conta, anoMes = anoMes }, transaction, true);
                        }
                        catch
                        {
                            retorno = false;
                        }
                    }
                }
                else
                {
                    #region seta as divisões
                    // Each division dimension appends either an "= :param" test or an "is null"
                    // test to one filter string, so a null dimension matches only rows where that
                    // column is null. Example: revendaDivisao 3 with every other dimension absent
                    // gives " and revenda_divisao = :revendaDivisao  and centro_custo is null  and
                    // fonte is null ..." through modalidade_operacao.
                    if (revendaDivisao != null)
                    {
                        wRevendaDivisao = " and revenda_divisao = :revendaDivisao ";
                    }
                    else
                    {
                        wRevendaDivisao = " and revenda_divisao is null";
                    }

                    if (custo != null)
                    {
                        // For custo, fonte, categoria, secao and tipo item, the w...Divisao
                        // strings hold the value as text, or the word "null" when absent, for the
                        // insert path; the filter string holds parameter markers instead.
                        wCustoDivisao = custo.ToString();
                        wRevendaDivisao += " and centro_custo = :custo";
                    }
                    else
                    {
                        wCustoDivisao = "null";
                        wRevendaDivisao += " and centro_custo is null ";
                    }

                    if (fonte != null)
                    {
                        wFonteDivisao = fonte.ToString();
                        wRevendaDivisao += " and fonte = :fonte ";
                    }
                    else
                    {
                        wFonteDivisao = "null";
                        wRevendaDivisao += " and fonte is null";
                    }

                    if (categoria != null)
                    {
                        wCatDivisao = categoria.ToString();
                        wRevendaDivisao += " and categoria = :categoria ";
                    }
                    else
                    {
                        wCatDivisao = "null";
                        wRevendaDivisao += " and categoria is null";
                    }

                    if (secaoOfi != null)
                    {
                        wSecaoDivisao = secaoOfi.ToString();
                        wRevendaDivisao += " and secao_oficina = :secaoOfi";
                    }
                    else
                    {
                        wSecaoDivisao = "null";
                        wRevendaDivisao += " and secao_oficina is null";
                    }

                    if (!string.IsNullOrEmpty(tipoItem))
                    {
                        // Single quotes are stripped from tipoItem, and the stripped value is what
                        // every later call receives.
                        tipoItem = tipoItem.Replace("'", "");
                        wTipoItemDivisao = tipoItem;
                        wRevendaDivisao += " and tipo_item = :tipoItem";
                    }
                    else
                    {
                        wTipoItemDivisao = "null";
                        wRevendaDivisao += " and tipo_item is null";
                    }

                    if (!string.IsNullOrEmpty(modalidade))
                    {
                        wModalidadeDivisao = modalidade;
                        wRevendaDivisao += " and modalidade_operacao = :modalidade";
                    }
                    else
                    {
                        modalidade = "null";
                        wRevendaDivisao += " and modalidade_operacao is null";
                    }

                    #endregion
                    // The same filter string goes to the count, the update and the subtraction, so
                    // all three apply the same set of dimension tests.
                    if (operacao == "I")
                    {
                       int count = _ctbSalantDivisaoMesModulo.ObtemQuantidadeConta(intEmpresa, intRevenda, conta, anoMes, revendaDivisao, custo, fonte, categoria,
                                  secaoOfi, tipoItem, modalidade, wRevendaDivisao);

                        // When no matching division row exists, a new one is inserted from the
                        // text values; otherwise the signed amount goes to AlteraSalantDivisaoMes
                        // with the raw values and the filter.
                        if (count < 1)
                        {
                            try
                            {
                                _ctbSalantDivisaoMesModulo.InsereSalantDivisaoMes(intEmpresa, intRevenda, conta, anoMes, revendaDivisao, wTipoItemDivisao, wCatDivisao
                                                        , wCustoDivisao, wModalidadeDivisao, wSecaoDivisao, wFonteDivisao, vl, transaction);
                            }
                            catch
                            {
                                retorno = false;
                            }

                        }
                        else
                        {
                            try
                            {
                                _ctbSalantDivisaoMesModulo.AlteraSalantDivisaoMes(intEmpresa, intRevenda, conta, anoMes, revendaDivisao,
                                                                            tipoItem, categoria, custo, modalidade, secaoOfi, fonte, vl, wRevendaDivisao, transaction);
                            }
                            catch
                            {
                                retorno = false;
                            }
                        }
                    }
                    else
                    {
                        try
                        {
                            // Any operacao other than "I" goes to AlteraSaldoSalantDivisaoMes with
                            // the same arguments as the update path.
                            _ctbSalantDivisaoMesModulo.AlteraSaldoSalantDivisaoMes(intEmpresa, intRevenda, conta, anoMes, revendaDivisao,
                                                                  tipoItem, categoria, custo, modalidade, secaoOfi, fonte, vl, wRevendaDivisao, transaction);
                        }
                        catch
                        {
                            retorno = false;
                        }
                    }
                }
            }
            return retorno;
        }

        /// <summary>
        /// True when CTB_SALANT_MES has at least one row for the empresa, revenda and anoMes, in
        /// any account; the count runs with no transaction.
        /// </summary>
        public bool VerificaMesSumarizado(int anoMes, int empresa, int revenda)
        {
            bool retorno = true; // Se o retorno for true, o mês está sumarizado

            if (DbContext.ObterScalar<int>(@"select count(EMPRESA) SOMA
                                                   from CTB_SALANT_MES
                                                  where EMPRESA = :empresa
                                                    and REVENDA = :revenda
                                                    and ANO_MES = :anoMes",
                                        parameters: new { empresa, revenda, anoMes }, transaction: null) <= 0)
            {
                retorno = false;
            }
            return retorno;

        }

        #endregion        
    }
}
