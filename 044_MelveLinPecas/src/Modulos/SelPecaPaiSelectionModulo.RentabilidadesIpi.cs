/*
 * Works out a part's profitability for a given sale price and settles how IPI and invoice presence
 * data apply, all through direct database lookups. CalculaRentabilidades layers a default formula,
 * department and class rows, and state rows over PIS/COFINS rates and the unit stock cost, and
 * hands cost, deductions and margin back through ref parameters. RetornaIndPresEConsFinal fills a
 * presence indicator and a final-consumer flag from the first source that has a row. The IPI
 * helpers each read one flag or value, and TransacaoIncluiIpi chains them in a fixed order.
 */
using MelveLin.DTO.Interfaces.Pecas;
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.Financeiro;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.Faturamento.Modulos;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Extensions;
using MimeKit;
using Newtonsoft.Json.Serialization;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Runtime.ConstrainedExecution;
using System.Security.Policy;

namespace MelveLin.Pecas.Modulos
{
    public partial class SelPecaPaiSelectionModulo : BaseModulo, ISelPecaPaiSelectionModulo
    {
        /// <summary>
        /// Returns 2 when the tax percentage left after removing PIS and COFINS is zero, and 1
        /// otherwise. precoC and valorD are always overwritten. renta is written only when venda is
        /// positive, so a zero or negative price leaves the caller's value unchanged.
        /// </summary>
        public int CalculaRentabilidades(int codItem,
                                          int? codDepto,
                                          double venda,
                                          string ufCliente,
                                          ref double renta,
                                          ref double precoC,
                                          ref double valorD,
                                          int empresa,
                                          int revenda,
                                          IDbTransaction dbTransaction = null)
        {

            double impostos = 0;
            double despesas = 0;
            double margem = 0;
            double impostosPadrao = 0;
            double despesasPadrao = 0;
            double margemPadrao = 0;
            double pis = 0;
            double cofins = 0;
            double lucro = 0;
            string ClassABC = "";
            string ClassXYZ = "";
            // Starting at 0.01 means an item with no PEC_ITEM_REVENDA row is costed at one cent
            // rather than zero.
            double custoUnitario = 0.01;
            double qtdContabil = 0;
            int retornoPreco = 0;
            string grupoDesconto = "";

            FuncoesGerais funcoesGer = new FuncoesGerais();

            //Verifica formula padrao

            string query = @" SELECT FORMULA_PADRAO FormulaPadrao,
                                            PCT_IMPOSTOS PctImpostos,
                                            PCT_DESPESAS PctDespesas,
                                            MARGEM_CONTRIB MargemContrib
                                      FROM PEC_PRECO_MINIMO
                                     where EMPRESA = :empresa
                                       and REVENDA = :revenda";

            // Every PEC_PRECO_MINIMO row for the company and branch is loaded, but only a row with
            // FormulaPadrao 'S' feeds the fallback percentages. If no row is flagged, the
            // fallbacks stay 0.
            List<SelPecaPaiPrecoMinimoFormula> formulasPrecoMinimo = DbContext.ObterLista<SelPecaPaiPrecoMinimoFormula>(query, new { empresa, revenda }, dbTransaction);

            if (formulasPrecoMinimo.Count > 0)
            {
                foreach (var formula in formulasPrecoMinimo)
                {
                    if (formula.FormulaPadrao == 'S')
                    {
                        impostosPadrao = Math.Round(formula.PctImpostos, 2);
                        despesasPadrao = Math.Round(formula.PctDespesas, 2);
                        margemPadrao = Math.Round(formula.MargemContrib, 2);
                        // Stopping here keeps the first flagged row when several are flagged.
                        break;
                    }
                }
            }

            //Obtendo Aliquotas PIS e COFINS

            query = @" SELECT PCT_PIS PctPis,
                                           PCT_COFINS PctCofins
                                      FROM GER_REVENDA
                                    WHERE EMPRESA = :empresa
                                      and REVENDA = :revenda";

            // aliquotasRevenda is read without a null check, so a company and branch with no
            // GER_REVENDA row makes this method throw.
            SelPecaPaiGerRevenda aliquotasRevenda = DbContext.Obter<SelPecaPaiGerRevenda>(query, new { empresa, revenda }, dbTransaction);

            // PIS and COFINS start from the branch rates, rounded to two decimals. The item row
            // below can replace them.
            pis = Math.Round(aliquotasRevenda.PctPis, 2);
            cofins = Math.Round(aliquotasRevenda.PctCofins, 2);

            query = @" SELECT PIE.GRUPO_DESCONTO GrupoDesconto,
                                            PIE.BASE_PIS BasePis,
                                            PIE.BASE_COFINS BaseCofins,
                                            PCT_PIS_IMPORTA PctPisImporta,
                                            PCT_COFINS_IMPORTA PctCofinsImporta
                                       FROM PEC_ITEM_ESTOQUE PIE
                                      INNER JOIN PEC_ITEM_RELACAO PIR ON (PIE.EMPRESA = PIR.EMPRESA AND PIE.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE) 
                                      WHERE ((PIR.EMPRESA = :empresa)
                                        and  (PIR.ITEM_PUBLICO = :codItem))";
            // The item's stock row is found through PEC_ITEM_RELACAO by its public code. If there
            // is no row, the branch rates stand and grupoDesconto stays empty, and an empty
            // grupoDesconto later skips the department lookup.
            SelPecaPaiItemEstoqueDesconto itenEstDesc = DbContext.Obter<SelPecaPaiItemEstoqueDesconto>(query, new { empresa, codItem }, dbTransaction);

            if (itenEstDesc != null)
            {
                // A null department compares as false here, so null or non-positive codDepto
                // leaves grupoDesconto empty.
                if (codDepto > 0)
                {
                    grupoDesconto = itenEstDesc.GrupoDesconto;
                }
                // A PIS base above 0.001 zeroes PIS. Otherwise a positive import rate replaces the
                // branch rate, without rounding. Example: BasePis 0 and PctPisImporta 2.1 give pis
                // 2.1. With neither, the branch rate stays.
                if (itenEstDesc.BasePis > 0.001)
                {
                    pis = 0;
                }
                else if (itenEstDesc.PctPisImporta > 0)
                {
                    pis = itenEstDesc.PctPisImporta;
                }

                // COFINS follows the same rule as PIS, and each is decided on its own.
                if (itenEstDesc.BaseCofins > 0.001)
                {
                    cofins = 0;
                }
                else if (itenEstDesc.PctCofinsImporta > 0)
                {
                    cofins = itenEstDesc.PctCofinsImporta;
                }
            }



            //Obtendo dados sobre o item

            query = @" SELECT PRE.CLASS_ABC ClassAbc,
                                            PRE.CLASS_XYZ ClassXyz,
                                            PRE.QTD_CONTABIL QtdContabil,
                                            PRE.VAL_ESTOQUE ValEstoque
                                       FROM PEC_ITEM_REVENDA PRE
                                      INNER JOIN PEC_ITEM_RELACAO PIR ON (PRE.EMPRESA = PIR.EMPRESA AND PRE.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE) 
                                      WHERE PIR.EMPRESA = :empresa
                                        and PIR.ITEM_PUBLICO = :codItem
                                        and PRE.REVENDA = :revenda";
            // The branch-level item row supplies the ABC and XYZ classes used for the percentage
            // lookup, plus the stock quantity and value that give the unit cost.
            SelPecaPaiItemRevenda itenRev = DbContext.Obter<SelPecaPaiItemRevenda>(query, new { empresa, codItem, revenda }, dbTransaction);


            if (itenRev != null)
            {
                ClassABC = itenRev.ClassAbc.ToString();
                ClassXYZ = itenRev.ClassXyz.ToString();
                // qtdContabil divides the stock value below and is tested later to see whether stock is zero.
                qtdContabil = itenRev.QtdContabil;
                // Unit cost is stock value divided by quantity, with a floor of 0.01. Quantities
                // under 0.001 skip the division. Example: ValEstoque 250 and QtdContabil 4 give
                // 62.5. ValEstoque 0.02 and QtdContabil 4 give 0.005, which is raised to 0.01.
                if (qtdContabil < 0.001)
                {
                    custoUnitario = 0.01;
                }
                else
                {
                    custoUnitario = itenRev.ValEstoque / qtdContabil;
                }
                if (custoUnitario < 0.01)
                {
                    custoUnitario = 0.01;
                }
            }

            //Obtendo Despesas Impostos Margem de Contribuição 

            query = @"";

            // preMin is replaced by the query result below, which can be null, so later reads go
            // through null-conditional access.
            SelPecaPaiPrecoMinimoExtend preMin = new SelPecaPaiPrecoMinimoExtend();

            // impostos, despesas and margem stay 0 unless the item has a branch row with both
            // classes, a positive department and a discount group. So an item without these gets
            // no percentages at all, not even the default formula. The default formula applies
            // only when the department lookup itself finds no row.
            if (ClassABC != "" && ClassXYZ != "")
            {
                if ((codDepto > 0) && !string.IsNullOrEmpty(grupoDesconto))
                {
                    query = @" SELECT PCT_IMPOSTOS PctImpostos,
                                                PCT_DESPESAS PctDespesas,
                                                MARGEM_CONTRIB MargemContrib,
                                                TIPO_CUSTO TipoCusto,
                                                coalesce(CONSI_REPOSQTDZERO, 'N') ConsiReposQtdZero
                                           from PEC_PRECO_MINIMO
                                          where EMPRESA = :empresa
                                            and REVENDA = :revenda
                                            and DEPARTAMENTO = :codDepto
                                            and GRUPO_DESCONTO = :grDesc
                                            and CLASS_ABC = :abc
                                            and CLASS_XYZ = :xyz";

                    // A match needs all six keys: company, branch, department, discount group, ABC
                    // class and XYZ class.
                    preMin = DbContext.Obter<SelPecaPaiPrecoMinimoExtend>(query, new { empresa, revenda, codDepto, grDesc = grupoDesconto, abc = ClassABC, xyz = ClassXYZ }, dbTransaction);

                    if (preMin != null)
                    {
                        impostos = preMin.PctImpostos;
                        despesas = preMin.PctDespesas;
                        margem = preMin.MargemContrib;
                    }
                    else
                    {
                        impostos = impostosPadrao;
                        despesas = despesasPadrao;
                        margem = margemPadrao;
                    }

                    // A cost type of 'R' replaces the stock-derived unit cost with FuncoesGerais'
                    // replacement cost, and the 0.01 floor above is not reapplied to that value.
                    if (preMin?.TipoCusto == 'R')
                    {
                        custoUnitario = funcoesGer.CalculaCustoReposicao(empresa, revenda, codItem, dbTransaction);
                    }

                    //Descobre se precisa recalcular margem para itens 
                    //com quantidade zerada em estoque
                    if (qtdContabil < 0.001)
                    {
                        // The flag is compared with 'S'. The SQL coalesce gives 'N' when
                        // the column is null.
                        if (preMin?.ConsiReposQtdZero == 'S')
                        {
                            // When the row sets this flag, a zero-stock item also uses replacement
                            // cost even if TipoCusto is not 'R'. Replacement cost is therefore
                            // used if either condition holds.
                            custoUnitario = funcoesGer.CalculaCustoReposicao(empresa, revenda, codItem, dbTransaction);
                        }
                    }

                    // When the client's state has a matching PEC_PRCMINIMO_UF row, that row
                    // overrides all three percentages, whether they came from the department row
                    // or from the default formula. With no match, they stay as they are.
                    if (!String.IsNullOrEmpty(ufCliente))
                    {

                        query = @" SELECT PCT_IMPOSTOS PctImpostos,
                                                PCT_DESPESAS PctDespesas,
                                                MARGEM_CONTRIB MargemContrib
                                           from PEC_PRCMINIMO_UF
                                          where EMPRESA = :empresa
                                            and REVENDA = :revenda
                                            and DEPARTAMENTO = :codDepto
                                            and GRUPO_DESCONTO = :grDesc
                                            and CLASS_ABC = :abc
                                            and CLASS_XYZ = :xyz
                                            and UF = :ufCliente";

                        // This lookup uses the same five keys as the department lookup plus UF.
                        SelPecaPaiPrecoMinimo preMinUF = DbContext.Obter<SelPecaPaiPrecoMinimo>(query, new { empresa, revenda, codDepto, grDesc = grupoDesconto, abc = ClassABC, xyz = ClassXYZ, ufCliente }, dbTransaction);

                        if (preMinUF != null)
                        {
                            impostos = preMinUF.PctImpostos;
                            despesas = preMinUF.PctDespesas;
                            margem = preMinUF.MargemContrib;
                        }

                    }
                }

            }


            // PIS and COFINS are taken out of the tax percentage, with a floor of 0. Example:
            // impostos 18, pis 1.65 and cofins 7.6 give 8.75, while impostos 5 with the same rates
            // gives 0.
            impostos = impostos - (pis + cofins);
            if (impostos < 0)
            {
                impostos = 0;
            }

            // valorD adds the three percentages applied to the sale price, but only the expense
            // and margin parts are rounded to three decimals. Example: venda 200, impostos 8.75,
            // despesas 10 and margem 15 give 17.5 + 20 + 30 = 67.5.
            valorD = impostos * venda / 100;
            valorD = valorD + Math.Round((despesas * venda) / 100, 3);
            valorD = valorD + Math.Round((margem * venda) / 100, 3);

            //Preco Custo
            precoC = CNPUtils.RoundToCNP(custoUnitario, -2);

            var rentabilidade = new Rentabilidade();
            // The extra-cost percentage is looked up for the current year and month. Without a
            // department no extra cost is applied.
            var custoAdicional = codDepto.HasValue ? rentabilidade.CalculaCustoRentabilidades(codItem, codDepto.Value, DateTime.Now.ToString("yyyyMM"), empresa, revenda) : 0;

            // The extra cost is a percentage added on top of the rounded cost. Example: precoC
            // 62.5 with custoAdicional 4 becomes 65.
            if( !custoAdicional.IsEqual(0) )
            {
                precoC = precoC + ((precoC * custoAdicional) / 100);
            }

            if (venda > 0)
            {
                // Profit is price minus cost and deductions, and renta is that profit as a
                // percentage of the price, rounded to two decimals. Example: venda 200, precoC 65
                // and valorD 67.5 give lucro 67.5 and renta 33.75.
                lucro = venda - (precoC + valorD);

                if (venda > 0)
                {
                    renta = Math.Round((lucro / venda) * 100, 2);
                }
                else
                {
                    renta = 0;
                }
            }

            // The return code depends only on the tax percentage after PIS and COFINS. It is also
            // 2 when no percentage row applied at all.
            if( impostos.IsEqual(0))
            {
                retornoPreco = 2;
            }
            else
            {
                retornoPreco = 1;
            }

            return retornoPreco;
        }

        /// <summary>
        /// Only a positive contato does any work. Null or non-positive contato returns with indPres
        /// and cosFinal untouched. Otherwise the additional-data row decides both outputs when it
        /// exists. Failing that, the contact's own row decides, and the parameter default is the
        /// last resort.
        /// </summary>
        public void RetornaIndPresEConsFinal(int empresa, int revenda, long? contato, ref int indPres, ref string cosFinal, string pUFRevenda, IDbTransaction dbTransaction = null)
        {
            string sql = "";
            string tipoParametro = "";
            string tabParamTipo = "";
            string indicadorPresencaPadrao = "";
            string sqlDadoAdicional = "";

            bool usarAcrescimoPartilha = false;

            if (contato > 0)
            {
                sql = @" SELECT USAR_PER_ACRESCIMO_PARTILHA
                                          from GER_REVENDA
                                         WHERE EMPRESA = :empresa
                                           and REVENDA = :revenda";
                // Only an exact "S" turns usarAcrescimoPartilha on. A missing row, empty text or
                // any other value leaves it off.
                string usarPctAcresciDif = DbContext.Obter<string>(sql, new { empresa, revenda }, dbTransaction);

                if (!string.IsNullOrEmpty(usarPctAcresciDif))
                {
                    if (usarPctAcresciDif == "S")
                    {
                        usarAcrescimoPartilha = true;
                    }
                    else
                    {
                        usarAcrescimoPartilha = false;
                    }
                }
                else
                {
                    usarAcrescimoPartilha = false;
                }

                sql = @" SELECT GDP.IDENTIFICACAO 
                                          FROM CAC_CONTATO CON
                                         inner join GER_DEPARTAMENTO GDP on (CON.EMPRESA = GDP.EMPRESA
                                                                         and CON.REVENDA = GDP.REVENDA
                                                                         and GDP.DEPARTAMENTO = CON.DEPARTAMENTO)
                                         where CON.EMPRESA = :empresa
                                           and CON.REVENDA = :revenda
                                           and CON.CONTATO = :contato";
                // The contact's department identification chooses the parameter table for the
                // default contact form. "V" selects VEI_PARAMETRO, "O" selects OFI_PARAMETRO, and
                // empty, "P" or any other value keeps PEC_PARAMETRO.
                string tipoDepartamento = DbContext.Obter<string>(sql, new { empresa, revenda, contato }, dbTransaction);

                if (string.IsNullOrEmpty(tipoDepartamento))
                {
                    tipoParametro = "P";
                }
                else
                {
                    tipoParametro = tipoDepartamento;
                }

                tabParamTipo = " PEC_PARAMETRO PAR ";

                if (string.IsNullOrEmpty(tipoParametro))
                {
                    tipoParametro = "P";
                }

                if (tipoParametro == "P")
                {
                    tabParamTipo = " PEC_PARAMETRO PAR ";
                }

                if (tipoParametro == "V")
                {
                    tabParamTipo = " VEI_PARAMETRO PAR ";
                }

                if (tipoParametro == "O")
                {
                    tabParamTipo = " OFI_PARAMETRO PAR ";
                }

                // tabParamTipo is always one of the three literal table names set above. It is
                // concatenated into the FROM clause because a table name cannot be a bind
                // parameter.
                sql = @" SELECT CFC.INDICADOR_PRESENCA 
                                            from  CAC_FORMA_CONTATO CFC, " + tabParamTipo + @"
                                           where PAR.EMPRESA = :empresa
                                             and PAR.REVENDA = :revenda
                                             and CFC.EMPRESA = PAR.EMPRESA 
                                             and CFC.FORMA_CONTATO = PAR.FORMA_CONTATO";
                // The result is the presence indicator of the contact form configured in the
                // chosen parameter table. It is empty when nothing matches, and that empty value
                // is what later decides between 1 and 3.
                string FormaPresenca = DbContext.Obter<string>(sql, new { empresa, revenda }, dbTransaction);

                if (string.IsNullOrEmpty(FormaPresenca))
                {
                    indicadorPresencaPadrao = "";
                }
                else
                {
                    indicadorPresencaPadrao = FormaPresenca;
                }

                sqlDadoAdicional = @" select FDA.INDICADOR_PRESENCA IndicadorPresenca, 
                                                  FDA.CONSUMIDOR_FINAL ConsumidorFinal,
                                                  FCL.UF_ENTREGA UfEntrega, 
                                                  FCL.FISJUR FisJur, 
                                                  FCC.CONSUMIDOR_FINAL ConsumidorFinalCat 
                                             FROM FAT_DADO_ADICIONAL FDA
                                  left outer join CAC_CONTATO CON on (CON.EMPRESA = FDA.EMPRESA 
                                                                  AND CON.REVENDA = FDA.REVENDA
                                                                  AND CON.CONTATO = FDA.CONTATO)
                                  left outer join FAT_CLIENTE FCL on (CON.CLIENTE = FCL.CLIENTE)
                                  inner join FAT_CATEGORIA_CLIENTE FCC on (FCL.CATEGORIA = FCC.CATEGORIA)
                                             where FDA.EMPRESA = :empresa
                                               and FDA.REVENDA = :revenda
                                               and FDA.CONTATO = :contato";

                // Because the category join is an inner join after left joins, an additional-data
                // row whose contact has no client with a category returns nothing, and the contact
                // fallback below runs instead.
                SelPecaPaiDadoAdicional resultado = DbContext.Obter<SelPecaPaiDadoAdicional>(sqlDadoAdicional, new { empresa, revenda, contato }, dbTransaction);

                if (resultado != null)
                {
                    // The row's own ConsumidorFinal wins over the client category's. When both are
                    // empty, cosFinal keeps the caller's value.
                    if (!string.IsNullOrEmpty(resultado.ConsumidorFinal))
                    {
                        cosFinal = resultado.ConsumidorFinal;
                    }
                    else if (!string.IsNullOrEmpty(resultado.ConsumidorFinalCat))
                    {
                        cosFinal = resultado.ConsumidorFinalCat;
                    }

                    // A client with FisJur "F" whose category says "S" is set to "S", even when
                    // the additional data says "N".
                    if (cosFinal == "N" && resultado.FisJur == "F" && resultado.ConsumidorFinalCat == "S")
                    {
                        cosFinal = "S";
                    }

                    // On this path indPres comes straight from the additional-data row, whatever
                    // the partilha flag or the parameter default say.
                    indPres = resultado.IndicadorPresenca;

                    return;
                }

                sql = @" select CON.CLIENTE Cliente, 
                                               CFC.FORMA_CONTATO FormaContato,
                                               CFC.INDICADOR_PRESENCA IndicadorPresenca,
                                               FCL.CATEGORIA Categoria, 
                                               FCC.CONSUMIDOR_FINAL ConsumidorFinal,
                                               FCL.UF_ENTREGA UfEntrega
                                          from CAC_CONTATO CON
                                         inner join CAC_FORMA_CONTATO CFC on (CON.EMPRESA = CFC.EMPRESA
                                                                         and  CON.FORMA_CONTATO = CFC.FORMA_CONTATO)
                                                              left outer join FAT_CLIENTE FCL on (CON.CLIENTE = FCL.CLIENTE)
                                                                   inner join FAT_CATEGORIA_CLIENTE FCC on (FCL.CATEGORIA = FCC.CATEGORIA)
                                         where CON.EMPRESA = :empresa
                                           and CON.REVENDA = :revenda
                                           and CON.CONTATO = :contato";

                // The inner joins here mean the contact needs a contact form and a client category
                // to produce a row. Without both, the parameter-default branch further down
                // applies.
                SelPecaPaiContato dadosContato = DbContext.Obter<SelPecaPaiContato>(sql, new { empresa, revenda, contato }, dbTransaction);

                if (dadosContato != null)
                {

                    // Only a non-empty category value changes cosFinal. There is no person-type
                    // override on this path.
                    if (!string.IsNullOrEmpty(dadosContato.ConsumidorFinal))
                    {
                        cosFinal = dadosContato.ConsumidorFinal;
                    }

                    // With no indicator on the contact form, indPres becomes 1 when a parameter
                    // default exists and usarAcrescimoPartilha is off, and 3 otherwise. With an
                    // indicator, that indicator is used only when usarAcrescimoPartilha is on;
                    // otherwise indPres is 1.
                    if (dadosContato.IndicadorPresenca == null)
                    {
                        if (!string.IsNullOrEmpty(indicadorPresencaPadrao) && !usarAcrescimoPartilha)
                        {
                            indPres = 1;
                        }
                        else
                        {
                            indPres = 3;
                        }
                    }
                    else
                    {
                        if (usarAcrescimoPartilha == false)
                        {
                            indPres = 1;
                        }
                        else
                        {
                            indPres = dadosContato.IndicadorPresenca.Value;
                        }
                    }
                }
                else
                {
                    // With no contact row, the parameter default is converted with ToInt only when
                    // it exists and the flag is off. Otherwise indPres keeps the caller's value,
                    // and cosFinal is never changed on this path.
                    if (!string.IsNullOrEmpty(indicadorPresencaPadrao) && !usarAcrescimoPartilha)
                    {
                        indPres = indicadorPresencaPadrao.ToInt();
                    }
                }
            }
            return;
        }

        /// <summary>
        /// Gathers three parameter sets and passes them, with false for the flag, to
        /// CalculaValorDeImpostosOtimizado. The first set is the tax parameters for the origin and
        /// contact, fetched with an empty string argument. The second is the branch's code-taxation
        /// parameters. The third is the client parameters, which must come after the first set
        /// because they are keyed by its CodigoCliente.
        /// </summary>
        private PecItemImpostosModel CalculaValorDeImpostos(IdentificadorBaseAtendimentoModel configuracaoOrigem,
                                                            double valorUnitario,
                                                            double valorDesconto,
                                                            double quantidade,
                                                            double valorFrete,
                                                            int codigoItemEstoque,
                                                            long? contato,
                                                            DbTransaction dbTransaction = null,
                                                            ParametrosSelecaoPecasModel parametrosSelecao = null,
                                                            int indTot = 1)
        {
            var parametrosParaCalculoDeImpostos = CalculaParametrosParaCalculoDoImposto(configuracaoOrigem, contato, "", dbTransaction, parametrosSelecao);
            var parametrosParaCalculoCfop = GerRevendaModulo.GetParametrosParaCalculoCodigoTributacao(configuracaoOrigem.Empresa, configuracaoOrigem.Revenda);
            var parametrosCliente = GerRetornaCodigoFiscalDeOperacao.GetParametrosCliente(parametrosParaCalculoDeImpostos.CodigoCliente);

            return CalculaValorDeImpostosOtimizado(configuracaoOrigem, valorUnitario, valorDesconto, quantidade, valorFrete, codigoItemEstoque, contato, parametrosParaCalculoDeImpostos, parametrosParaCalculoCfop, parametrosCliente, dbTransaction, false, indTot);
        }

        /// <summary>
        /// Returns 1 when the transaction subtype is not 'T'. Otherwise it returns 2 when the
        /// branch parameter for IPI by valuation is off, 3 when VALORIZACAO is 'M', and 4 for
        /// anything else. A null subtype fails the SQL "&lt;&gt; 'T'" test and takes the valuation
        /// path. An unknown transaction type returns no row, which leads to 2 or 4.
        /// </summary>
        private int DefineCriterioParaBaseDeCalculoDoIpi(int empresa, int revenda, string tipoTransacao)
        {
            // Single quotes are doubled so the value can sit inside the quoted SQL literal; the
            // same is done in the other helpers that take a transaction type.
            string tipoTransacaoSql = tipoTransacao?.Replace("'", "''");
            string subtipoTransacao = Conexao.GetInstance().GetScalar<string>($@"SELECT
                        CASE WHEN SUBTIPO_TRANSACAO <> 'T' THEN CAST('1' AS VARCHAR(1))
                        ELSE CASE WHEN VALORIZACAO = 'M' THEN CAST('3' AS VARCHAR(1))
                        ELSE CAST('4' AS VARCHAR(1))
                        END
                        END 
                        FROM FAT_TIPO_TRANSACAO
                        WHERE TIPO_TRANSACAO = '{tipoTransacaoSql}'");

            if (subtipoTransacao == "1")
                return 1;

            if (!PecParametroModulo.GetParametroCalculaIpiPelaValorizacao(empresa, revenda))
                return 2;


            if (subtipoTransacao == "3")
                return 3;

            return 4;
        }

        /// <summary>
        /// Reads the item's ALIQUOTA_IPI from PEC_ITEM_ESTOQUE, inside the caller's transaction
        /// when one is passed.
        /// </summary>
        public double CalculaAliquotaIpiReal(int empresa, int codigoItemEstoque, DbTransaction dbTransaction = null)
        {
            string select = $@"SELECT ALIQUOTA_IPI 
                            FROM PEC_ITEM_ESTOQUE
                            WHERE EMPRESA = {empresa}
                                AND ITEM_ESTOQUE = {codigoItemEstoque}";

            return this.DbContext.ObterScalar<double>(select, null, dbTransaction);
        }

        /// <summary>
        /// The rules are tested in order and the first match decides. When BotaoQuantidade is set,
        /// an item not flagged for IPI on sale, or a client matching the enquadramento row, returns
        /// true before the branch and transaction checks that could return false. Example:
        /// BotaoQuantidade false, branch and transaction IPI_VENDA both 'S', client not matching
        /// and subtype 'D' give true without consulting the item.
        /// </summary>
        public bool TransacaoIncluiIpi(TransacaoIncluiIpiModel dados, DbTransaction dbTransaction = null)
        {
            if (dados.BotaoQuantidade && (ItemNaoIncluiIpiNaVenda(dados.Empresa, dados.CodigoItemEstoque, dbTransaction) || ClienteEnquadramentoIpi(dados.Empresa, dados.Revenda, dados.TipoTransacao, dados.CodigoTributacao) == dados.CodigoCliente))
                return true;

            if (RevendaNaoCalculaIpiNaVenda(dados.Empresa, dados.Revenda))
                return false;

            if (TransacaoNaoIncluiIpiNaVenda(dados.TipoTransacao))
                return false;

            // ClienteEnquadramentoIpi gives -1 when no row exists, so this matches only a
            // registered client or a CodigoCliente of -1.
            if (ClienteEnquadramentoIpi(dados.Empresa, dados.Revenda, dados.TipoTransacao, dados.CodigoTributacao) == dados.CodigoCliente)
                return false;

            if (SubTipoTransacao(dados.TipoTransacao) == "D")
                return true;

            if (ItemNaoIncluiIpiNaVenda(dados.Empresa, dados.CodigoItemEstoque, dbTransaction))
                return false;

            return true;
        }

        /// <summary>
        /// Returns the raw SUBTIPO_TRANSACAO through the shared Conexao instance, outside any
        /// caller transaction, or whatever GetScalar yields when no row matches.
        /// </summary>
        public static string SubTipoTransacao(string tipoTransacao)
        {
            string tipoTransacaoSql = tipoTransacao?.Replace("'", "''");
            string select = $@"SELECT SUBTIPO_TRANSACAO 
                            FROM FAT_TIPO_TRANSACAO
                            WHERE TIPO_TRANSACAO = '{tipoTransacaoSql}'
                            ";

            return Conexao.GetInstance().GetScalar<string>(select);
        }

        /// <summary>
        /// Returns true unless GER_REVENDA.IPI_VENDA is exactly "S", so a missing branch row or a
        /// null flag counts as not calculating IPI.
        /// </summary>
        static bool RevendaNaoCalculaIpiNaVenda(int empresa, int revenda)
        {
            string select = $@"SELECT IPI_VENDA 
                            FROM GER_REVENDA
                            WHERE EMPRESA = {empresa}
                                AND REVENDA = {revenda}
                            ";

            if (Conexao.GetInstance().GetScalar<string>(select) == "S")
                return false;

            return true;
        }

        /// <summary>
        /// Returns true unless the transaction type's IPI_VENDA is exactly "S". An unknown type
        /// counts as not including IPI.
        /// </summary>
        public static bool TransacaoNaoIncluiIpiNaVenda(string tipoTransacao)
        {
            string tipoTransacaoSql = tipoTransacao?.Replace("'", "''");
            string select = $@"SELECT IPI_VENDA 
                            FROM FAT_TIPO_TRANSACAO
                            WHERE TIPO_TRANSACAO = '{tipoTransacaoSql}'
                            ";

            if (Conexao.GetInstance().GetScalar<string>(select) == "S")
                return false;

            return true;
        }

        /// <summary>
        /// This is the opposite of TransacaoNaoIncluiIpiNaVenda: it is true only for "S", so over
        /// the same data the two always disagree.
        /// </summary>
        public static bool TransacaoIncluiIpiNaVenda(string tipoTransacao)
        {
            string tipoTransacaoSql = tipoTransacao?.Replace("'", "''");
            string select = $@"SELECT IPI_VENDA 
                            FROM FAT_TIPO_TRANSACAO
                            WHERE TIPO_TRANSACAO = '{tipoTransacaoSql}'
                            ";

            if (Conexao.GetInstance().GetScalar<string>(select) == "S")
                return true;

            return false;
        }

        /// <summary>
        /// Unlike the static checks, this reads through DbContext and so can run inside the
        /// caller's transaction. It returns true unless the item's IPI_VENDA is "S".
        /// </summary>
        private bool ItemNaoIncluiIpiNaVenda(int empresa, int codigoItemEstoque, DbTransaction dbTransaction = null)
        {
            string select = $@"SELECT IPI_VENDA 
                            FROM PEC_ITEM_ESTOQUE
                            WHERE EMPRESA = {empresa}
                                AND ITEM_ESTOQUE = {codigoItemEstoque}";

            if (this.DbContext.ObterScalar<string>(select, null, dbTransaction) == "S")
                return false;

            return true;
        }

        /// <summary>
        /// Returns the client registered in FAT_ENQUADRAMENTO_IPI for the company, branch,
        /// transaction type and taxation code, or -1 when no row or a null value comes back.
        /// </summary>
        private static Int32 ClienteEnquadramentoIpi(int empresa, int revenda, string tipoTransacao, int codigoTributacao)
        {
            string tipoTransacaoSql = tipoTransacao?.Replace("'", "''");
            string select = $@"SELECT CLIENTE 
                            FROM FAT_ENQUADRAMENTO_IPI
                            WHERE EMPRESA = {empresa}
                                AND REVENDA = {revenda}
                                AND TIPO_TRANSACAO = '{tipoTransacaoSql}'
                                AND CODIGO_TRIBUTACAO = {codigoTributacao}
                            ";

            return Conexao.GetInstance().GetScalar<int?>(select, typeof(int)).GetValueOrDefault(-1);
        }
    }
}
