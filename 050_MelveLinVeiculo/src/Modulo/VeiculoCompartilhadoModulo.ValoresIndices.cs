/*
 * Computes money figures for a vehicle sale. It picks output-invoice values by a one-letter code,
 * sums net returns from VEI_RETORNO, totals signed expenses, corrects values by a financial index
 * between two dates, and reads bonus values through VeiCompartilhado. The return lookups resolve
 * the proposal and negotiation only while the IPvProposta and IPvNegociacao fields are 0 and store
 * them there, so later calls on the same instance reuse them. Expense totals can route each
 * expense through BuscaValorPresente, which reads the index definition and daily values via
 * ObterIndice1, ObterValorIndice and ObterUltimoIndice, and may add small index values through
 * CalculaTaxa. Almost every method wraps any failure in BeltaroException with the inner message
 * appended; BuscaDadosBonus does not.
 */
using MelveLin.DTO.Models.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using MelveLin.Infra.Utils;
using MelveLin.SisLog;
using MelveLin.Utils;
using MelveLin.Utils.Extensions;
using MelveLin.DTO.Interfaces.VeiculoCompartilhado;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.Veiculo.Modulo
{
    public partial class VeiculoCompartilhadoModulo : BaseModulo, IVeiculoCompartilhadoModulo
    {

        /// <summary>
        /// Chooses the value by the first character of the code. 'N' and 'D' read the vehicle exit
        /// movement, 'T', 'Z', '$' and 'I' read the exit invoice header, and any other character
        /// returns 0. It also reads the instance state DPbValorVenda and Veiculo.
        /// </summary>
        public decimal BuscaValorNotaSaida(string pfIdentificacao)
        {
            try
            {
                decimal retOperacao = 0;

                // Padding to three characters guarantees that index 0 exists; an empty code
                // becomes spaces and returns 0. A null code throws and is rethrown as
                // BeltaroException.
                pfIdentificacao = pfIdentificacao.PadRight(3);
                if (pfIdentificacao[0] == 'N' || pfIdentificacao[0] == 'D')
                {

                    //Sempre Busca IN 9.698 para Nota
                    var sqlVeiMovVenda = LerMovimentoSaidaVeiculo();

                    if (sqlVeiMovVenda != null)
                    {
                        // 'N' yields the sale value minus ValDeveria only when both are nonzero.
                        // For example, 50000 and 48000 give 2000, while a null or zero ValDeveria
                        // leaves 0 instead of the whole sale value.
                        if (pfIdentificacao[0] == 'N' && DPbValorVenda != 0)
                        {
                            if ((sqlVeiMovVenda.ValDeveria ?? 0) != 0)
                                retOperacao = DPbValorVenda - (sqlVeiMovVenda.ValDeveria ?? 0);
                        }
                        if (pfIdentificacao[0] == 'D')
                        {
                            // 'D' returns the movement's ICMS value, or 0 when it is null.
                            retOperacao = sqlVeiMovVenda.ValIcms ?? 0;
                        }
                    }
                }
                else
                {
                    // For 'T' on sales whose TipoVenda is 'F' or 'D', the invoice header is never
                    // read. The result is the purchase value plus the dealer commission, e.g.
                    // 40000 + 1500 = 41500, and it returns at once.
                    if (pfIdentificacao[0] == 'T' && (Veiculo.TipoVenda == 'F' || Veiculo.TipoVenda == 'D'))
                    {
                        retOperacao = Veiculo.ValCompra + (Veiculo.ValComissaoConcessionaria ?? 0);
                        return retOperacao;
                    }

                    // Reached by 'T' on other sale types and by every remaining code; a null
                    // header leaves all of them at 0 except 'I'.
                    var sqlVeiMovVendaMov = LerMovimentoSaidaCapa();
                    if (sqlVeiMovVendaMov != null)
                    {
                        switch (pfIdentificacao[0])
                        {
                            case 'T':
                                // 'T' here is the invoice total less its discount, with nulls
                                // counted as 0; e.g. 42000 - 500 = 41500.
                                retOperacao = (sqlVeiMovVendaMov.TotNotaFiscal ?? 0) - (sqlVeiMovVendaMov.ValDesconto ?? 0);
                                break;
                            case 'Z':
                                retOperacao = sqlVeiMovVendaMov.ValFretePf ?? 0;
                                break;
                            case '$':
                                // '$' returns the IPI total only when CalcularIpi is 'S'; any
                                // other flag keeps 0.
                                if (sqlVeiMovVendaMov.CalcularIpi == 'S')
                                {
                                    retOperacao = sqlVeiMovVendaMov.TotIpi ?? 0;
                                }
                                break;
                            case 'I':
                                // 'I' adds PIS and COFINS, each defaulting to 0.
                                retOperacao = (sqlVeiMovVendaMov.ValPis ?? 0) + (sqlVeiMovVendaMov.ValCofins ?? 0);
                                break;
                        }
                    }
                    else if (pfIdentificacao[0] == 'I')
                    {
                        // Only 'I' marks a missing header with -1, which keeps that case apart
                        // from a real zero PIS/COFINS sum; other codes return 0 there.
                        retOperacao = -1;
                    }
                }

                return retOperacao;
            }
            catch (Exception e)
            {
                throw new BeltaroException("Falha ao buscar valor NF Saída. " + e.Message);
            }
        }

        /// <summary>
        /// Sums the net return of every VEI_RETORNO row for the vehicle's proposal and negotiation.
        /// Each row contributes its return value minus commission minus IRRF.
        /// </summary>
        public decimal BuscaRetorno(int pfEmpresa, int pfRevenda, string pfVeiculo)
        {
            try
            {
                decimal retOperacao = 0;

                if (IPvProposta == 0)
                {
                    // The out argument overwrites pfRevenda, so the query and BuscaNegociacao use
                    // the proposal's revenda. When IPvProposta is already set, no overwrite
                    // happens and the caller's revenda is used. If no proposal is found,
                    // IPvProposta stays 0 and the lookup runs again next call.
                    BuscaProposta(pfEmpresa, pfRevenda, pfVeiculo, out pfRevenda, out int pfProposta);
                    IPvProposta = pfProposta;
                }

                if (IPvNegociacao == 0)
                {
                    // BuscaNegociacao falls back to 1, so this field is 0 afterwards only if
                    // NEGOCIACAO_FINAL itself holds 0.
                    IPvNegociacao = BuscaNegociacao(pfEmpresa, pfRevenda, IPvProposta);
                }

                var Sql = $@" select EMPRESA,
                                        REVENDA,
                                        PROPOSTA,
                                        NEGOCIACAO,
                                        SEQUENCIA,
                                        CLIENTE,
                                        VAL_RETORNO ValRetorno,
                                        VAL_COMISSAO ValComissao,
                                        VAL_IRRF ValIrrf
                                    from VEI_RETORNO
                                    where EMPRESA = {pfEmpresa}
                                    and REVENDA = {pfRevenda}
                                    and PROPOSTA = {IPvProposta}
                                    and NEGOCIACAO = {IPvNegociacao}";

                var LstSqlVeiRetorno = Conexao.GetInstance().ObterLista<RetornoVeiculoModel>(Sql);
                if (LstSqlVeiRetorno != null)
                {
                    foreach (var SqlVeiRetorno in LstSqlVeiRetorno)
                    {
                        // Null amounts count as 0. For example, rows (1000, 100, 15) and (500,
                        // null, null) total 885 + 500 = 1385, and a null list returns 0.
                        retOperacao += (SqlVeiRetorno.ValRetorno ?? 0) - (SqlVeiRetorno.ValComissao ?? 0) - (SqlVeiRetorno.ValIrrf ?? 0);
                    }
                }
                return retOperacao;
            }
            catch (Exception e)
            {
                throw new BeltaroException("Falha ao buscar retorno, tabela VEI_RETORNO. " + e.Message);
            }
        }

        /// <summary>
        /// Same resolution and net sum as BuscaRetorno, restricted to one TIPO_RETORNO. It also
        /// records the customer found on the matching rows in SPvClienteFI.
        /// </summary>
        public decimal BuscaRetornoLinha(int pfEmpresa, int pfRevenda, string pfVeiculo, char pfTipoRetorno)
        {
            try
            {
                decimal retOperacao = 0;

                if (IPvProposta == 0)
                {
                    BuscaProposta(pfEmpresa, pfRevenda, pfVeiculo, out pfRevenda, out int pfProposta);
                    IPvProposta = pfProposta;
                }

                if (IPvNegociacao == 0)
                {
                    IPvNegociacao = BuscaNegociacao(pfEmpresa, pfRevenda, IPvProposta);
                }

                // The type character is quoted with single quotes doubled, so a quote character
                // cannot end the SQL literal.
                var Sql = $@" select EMPRESA,
                                        REVENDA,
                                        PROPOSTA,
                                        NEGOCIACAO,
                                        SEQUENCIA,
                                        CLIENTE,
                                        VAL_RETORNO ValRetorno,
                                        VAL_COMISSAO ValComissao,
                                        VAL_IRRF ValIrrf
                                    from VEI_RETORNO
                                    where EMPRESA = {pfEmpresa}
                                    and REVENDA = {pfRevenda}
                                    and PROPOSTA = {IPvProposta}
                                    and NEGOCIACAO = {IPvNegociacao}
                                    and TIPO_RETORNO = '{pfTipoRetorno.ToString().Replace("'", "''")}'";

                var LstSqlVeiRetorno = Conexao.GetInstance().ObterLista<RetornoVeiculoModel>(Sql);
                if (LstSqlVeiRetorno != null)
                {
                    foreach (var SqlVeiRetorno in LstSqlVeiRetorno)
                    {
                        retOperacao += (SqlVeiRetorno.ValRetorno ?? 0) - (SqlVeiRetorno.ValComissao ?? 0) - (SqlVeiRetorno.ValIrrf ?? 0);
                        // Every row with a positive Cliente overwrites SPvClienteFI, so the last
                        // such row in the returned order wins. Without one, the field keeps its
                        // earlier value.
                        if ((SqlVeiRetorno.Cliente ?? 0) > 0)
                        {
                            SPvClienteFI = SqlVeiRetorno.Cliente!.Value;
                        }
                    }
                }
                return retOperacao;
            }
            catch (Exception e)
            {
                throw new BeltaroException("Falha ao buscar retorno pelo tipo, tabela VEI_RETORNO. " + e.Message);
            }
        }

        /// <summary>
        /// Picks one proposal for the vehicle within the company. Outputs default to proposal 0 and
        /// the caller's revenda when no row matches or a column is empty.
        /// </summary>
        public void BuscaProposta(int pfEmpresa, int pfRevenda, string pfVeiculo, out int pfRevendaOut, out int pfProposta)
        {
            try
            {
                pfProposta = 0;
                pfRevendaOut = pfRevenda;

                // The computed first column ranks rows. Situation above '5' with location 'V'
                // sorts as '0', above '5' elsewhere as '2', and anything else as '1'. Ties go to
                // the latest emission date, then the highest proposal number; situations '8' and
                // 'I' are excluded.
                var Sql = $@"SELECT case when VSI.LOCALIZACAO = 'V' and VPR.SITUACAO > '5' then '0'
                                            when VSI.LOCALIZACAO <> 'V' and VPR.SITUACAO > '5' then '2'
                                            else '1' end,
                                       VPR.PROPOSTA,
                                       VPR.REVENDA,
                                       VPR.DTA_EMISSAO
                                 FROM VEI_PROPOSTA VPR
                                      inner join VEI_VEICULO VVE on
                                              (VVE.EMPRESA = VPR.EMPRESA
                                           and VVE.VEICULO = VPR.VEICULO)
                                      inner join VEI_SITUACAO VSI on
                                              (VSI.EMPRESA  = VVE.EMPRESA
                                           and VSI.SITUACAO = VVE.SITUACAO)
                                 WHERE VPR.EMPRESA  = {pfEmpresa}
                                   AND VPR.VEICULO  = '{pfVeiculo?.Replace("'", "''")}'
                                   AND VPR.SITUACAO NOT IN ('8','I')
                                 order by 1, 4 desc, 2 desc";

                var queryDataSet = Conexao.GetInstance().GetData(Sql);

                // Only the first row of that ordering is used; an empty REVENDA keeps the caller's
                // value.
                if (queryDataSet.Tables[0].Rows.Count > 0)
                {
                    var tQuery = queryDataSet.Tables[0];
                    if (!string.IsNullOrEmpty(tQuery.Rows[0]["REVENDA"].ToString()))
                    {
                        pfRevendaOut = tQuery.Rows[0]["REVENDA"].ToString().ToInt();
                    }
                    if (!string.IsNullOrEmpty(tQuery.Rows[0]["PROPOSTA"].ToString()))
                    {
                        pfProposta = tQuery.Rows[0]["PROPOSTA"].ToString().ToInt();
                    }
                }
            }
            catch (Exception e)
            {
                throw new BeltaroException("Falha ao buscar proposta do Veículo:" + pfVeiculo + " tabela VEI_PROPOSTA. " + e.Message);
            }
        }

        /// <summary>
        /// Reads NEGOCIACAO_FINAL of one proposal. Both a missing row and an empty (null) value
        /// give 1.
        /// </summary>
        public int BuscaNegociacao(int pfEmpresa, int pfRevenda, int pfProposta)
        {
            try
            {
                int Negociacao = 0;

                var Sql = $@"SELECT NEGOCIACAO_FINAL
                                  FROM VEI_PROPOSTA
                                 WHERE EMPRESA  = {pfEmpresa}
                                   AND REVENDA  = {pfRevenda}
                                   AND PROPOSTA = {pfProposta}";

                var queryDataSet = Conexao.GetInstance().GetData(Sql);

                if (queryDataSet.Tables[0].Rows.Count > 0)
                {
                    var tQuery = queryDataSet.Tables[0];
                    if (!string.IsNullOrEmpty(tQuery.Rows[0]["NEGOCIACAO_FINAL"].ToString()))
                    {
                        Negociacao = tQuery.Rows[0]["NEGOCIACAO_FINAL"].ToString().ToInt();
                    }
                    else
                    {
                        Negociacao = 1;
                    }
                }
                else
                {
                    Negociacao = 1;
                }

                return Negociacao;
            }
            catch (Exception e)
            {
                throw new BeltaroException("Falha ao buscar negociação tabela VEI_PROPOSTA. " + e.Message);
            }
        }

        /// <summary>
        /// Returns a signed total of the vehicle's expenses, where pfTipo filters which expenses
        /// count and pfPHP decides whether each amount is index-corrected first.
        /// </summary>
        public decimal BuscaValorDespesas(int pfEmpresa, int pfRevenda, string pfVeiculo, char pfPHP, DateTime pfDataProcessamento, string pfTipo = "")
        {
            try
            {
                decimal retOperacao = 0;
                decimal ValorDespesa = 0;

                var lstSqlVeiDespesa = ObterDespesas(pfEmpresa, pfVeiculo);

                foreach (var SqlVeiDespesa in lstSqlVeiDespesa)
                {
                    // Because && binds tighter than ||, "C" takes expenses marked as composing
                    // accounting cost, and "I" takes those dated on or before pfDataProcessamento.
                    // "" and "$" take every expense; any other pfTipo matches none and returns 0.
                    if (pfTipo == "C" && SqlVeiDespesa.CompoeCustoContabil == 'S' || 
                       (pfTipo == "I" && SqlVeiDespesa.CompoeCustoContabil == 'S' && SqlVeiDespesa.DtaDespesaVeiculo <= pfDataProcessamento) ||
                       pfTipo == "" || pfTipo == "$")
                    {
                        if (pfPHP == 'P')
                        {
                            // With pfPHP 'P', the amount is corrected by the expense's own index
                            // from its date to the sale date, or to pfDataProcessamento when the
                            // vehicle has no sale date. The value passes through double and back
                            // to decimal.
                            ValorDespesa = Convert.ToDecimal(BuscaValorPresente(pfEmpresa, SqlVeiDespesa.Indice ?? 0, Convert.ToDouble(SqlVeiDespesa.ValDespesaVeiculo), SqlVeiDespesa.DtaDespesaVeiculo, Veiculo.DtaVenda ?? pfDataProcessamento));
                        }
                        else
                        {
                            // Any pfPHP other than 'P' uses the nominal amount unchanged.
                            ValorDespesa = SqlVeiDespesa.ValDespesaVeiculo;
                        }

                        // Signs are inverted: '+' expenses are subtracted and '-' expenses added,
                        // while other signs are ignored. For example, a '+' of 1000 and a '-' of
                        // 200 give -800.
                        switch (SqlVeiDespesa.Sinal)
                        {
                            case '+':
                                retOperacao -= ValorDespesa;
                                break;
                            case '-':
                                retOperacao += ValorDespesa;
                                break;
                        }
                    }
                }

                return retOperacao;
            }
            catch (Exception e)
            {
                throw new BeltaroException("Falha ao buscar valor despesas." + e.Message);
            }
        }

        /// <summary>
        /// Corrects pfValor from pfData1 to pfData2. Incidence "6" walks the vehicle's five
        /// FpJuros/FpDias tiers; any other value uses the stored index. The index path returns
        /// pfValor / vKA * kb when both factors are nonzero, otherwise pfValor, and CalculaTaxa may
        /// then add small index values.
        /// </summary>
        public double BuscaValorPresente(int pfEmpresa, int pfIndice, double pfValor, DateTime pfData1, DateTime pfData2, string pfIncidencia = "", string veiculo = "")
        {
            double retOperacao = 0;
            DateTime? tDtaUltValor = null;
            double vKA = 0;
            double kb = 0;
            int i, iDiasAnt, iDias;

            try
            {
                // In this branch vKA and kb stay 0 and tDtaUltValor stays null, so the result is
                // pfValor as accumulated by the tier loop.
                if (pfIncidencia == "6")
                {
                    double vTaxa = 0;
                    iDiasAnt = 0;
                    iDias = 0;
                    double tvPresente1 = pfValor;
                    double vDias = (pfData2 - pfData1).TotalDays;
                    // Tier i takes its own rate and day limit and uses the previous tier's limit
                    // as its start; tier 1 starts at 0. A tier with a zero rate or zero days is
                    // skipped.
                    for (i = 1; i <= 5; i++)
                    {
                        switch (i)
                        {
                            case 1:
                                vTaxa = Veiculo.FpJuros1 ?? 0;
                                iDias = Veiculo.FpDias1 ?? 0;
                                iDiasAnt = 0;
                                break;
                            case 2:
                                vTaxa = Veiculo.FpJuros2 ?? 0;
                                iDias = Veiculo.FpDias2 ?? 0;
                                iDiasAnt = Veiculo.FpDias1 ?? 0;
                                break;
                            case 3:
                                vTaxa = Veiculo.FpJuros3 ?? 0;
                                iDias = Veiculo.FpDias3 ?? 0;
                                iDiasAnt = Veiculo.FpDias2 ?? 0;
                                break;
                            case 4:
                                vTaxa = Veiculo.FpJuros4 ?? 0;
                                iDias = Veiculo.FpDias4 ?? 0;
                                iDiasAnt = Veiculo.FpDias3 ?? 0;
                                break;
                            case 5:
                                vTaxa = Veiculo.FpJuros5 ?? 0;
                                iDias = Veiculo.FpDias5 ?? 0;
                                iDiasAnt = Veiculo.FpDias4 ?? 0;
                                break;
                        }

                        if (!vTaxa.IsEqual(0) && iDias != 0)
                        {
                            double vDias1;
                            // With tier limits 30 and 60 and 45 elapsed days, tier 2 starts at 30
                            // ≤ 45, so vDias1 is 45 and the exponent is 15. A tier starting at 60
                            // would use its own limit, and its exponent would be that limit minus
                            // 60.
                            if (vDias >= iDiasAnt)
                            {
                                vDias1 = vDias;
                            }
                            else
                            {
                                vDias1 = iDias;
                            }

                            pfValor += CNPUtils.RoundToCNP(tvPresente1 * (Math.Pow(Math.Pow(1 + vTaxa / 100, 0), vDias1 - iDiasAnt)) - tvPresente1, -2);
                        }
                    }
                }
                else
                {
                    // When the index definition is not found, vKA and kb stay 0 and pfValor is
                    // returned unchanged.
                    var Indice1 = ObterIndice1(pfEmpresa, pfIndice);
                    if (Indice1 != null)
                    {
                        var DatasCorrecaoVeiculo = new VeiVeiculoModulo().GetDatasCorrecaoVeiculo(pfEmpresa, veiculo);

                        if (DatasCorrecaoVeiculo != null)
                        {
                            // A correction end date beyond the DateTimeBeltaro base value replaces
                            // pfData2. Otherwise the vehicle's sale date does, and pfData2 is kept
                            // only when both are absent.
                            if (DatasCorrecaoVeiculo.DtaFimCorrecao > new DateTimeBeltaro(30, 12, 1899).ToDateTime())
                                pfData2 = DatasCorrecaoVeiculo.DtaFimCorrecao!.Value;
                            else
                                pfData2 = DatasCorrecaoVeiculo.DtaVenda ?? pfData2;
                        }

                        // For a daily index the factors are the raw stored values on the two
                        // dates. A missing start value leaves vKA 0, and a missing end value
                        // leaves kb 0, so either case returns the value uncorrected.
                        if (Indice1.Periodo == 'D')
                        {
                            var nValorIndice1 = ObterValorIndice(pfEmpresa, pfIndice, pfData1);
                            if (nValorIndice1.HasValue)
                            {
                                vKA = nValorIndice1.Value;
                                var nValorIndice = ObterValorIndice(pfEmpresa, pfIndice, pfData2);
                                if (nValorIndice.HasValue)
                                    kb = nValorIndice.Value;

                                // With IndexadorFord set, a start value above 10 and an end value
                                // between 0 and 10 switch kb to the value at the latest date from
                                // pfData1 holding at least 10. The following day then becomes the
                                // start for CalculaTaxa. For example, vKA 120 and kb 125 scale
                                // 1000 to about 1041.67, and the values of 10 or less up to
                                // pfData2 are then added.
                                if (SPvMarca == "FORD")//Ajuste específico para Ford. Não comparar com valor zero devido ao 0.0
                                {
                                    if (Indice1.IndexadorFord != "")
                                    {
                                        if (vKA > 10 && kb > 0 && kb < 10)
                                        {
                                            tDtaUltValor = ObterUltimoIndice(pfEmpresa, pfIndice, pfData1);
                                            if (tDtaUltValor.HasValue)
                                            {
                                                nValorIndice = ObterValorIndice(pfEmpresa, pfIndice, tDtaUltValor.Value);
                                                if (nValorIndice.HasValue)
                                                    kb = nValorIndice.Value;
                                                tDtaUltValor = tDtaUltValor.Value.AddDays(1);
                                            }
                                        }
                                    }
                                    else
                                        // Consistência para Chassis quando não há índice.
                                        if (vKA > 0 && vKA < 10 && kb > 0 && kb < 10)
                                        {
                                            // Without IndexadorFord, start and end values both
                                            // between 0 and 10 discard the ratio, so pfValor is
                                            // the base and CalculaTaxa adds every value of 10 or
                                            // less from pfData1 to pfData2.
                                            vKA = 0;
                                            kb = 0;
                                            tDtaUltValor = pfData1; // senão vai entrar no "IF", abaixo, do tDtaUltValor 
                                        }
                                }
                            }
                        }

                        // For a monthly index each stored value is read as a percentage and turned
                        // into a daily factor ((v + 100) / 100)^(1/30). The loop multiplies a
                        // running product day by day from PrimeiroDia of the earlier date through
                        // the later date. Days with no stored value reuse the last factor, which
                        // is 1 before any is found; e.g. 3 gives about 1.000986 per day, close to
                        // 1.03 over 30 days.
                        if (Indice1.Periodo == 'M')
                        {
                            DateTime tData1;
                            DateTime tData2;
                            if (pfData1 < pfData2)
                            {
                                tData1 = pfData1;
                                tData2 = pfData2;
                            }
                            else
                            {
                                tData1 = pfData2;
                                tData2 = pfData1;
                            }
                            double vMesPosicao, vMesKOk;
                            vMesPosicao = 1;
                            vMesKOk = 1;
                            for (var tData = tData1.PrimeiroDia(); tData <= tData2; tData = tData.AddDays(1))
                            {
                                var nValorIndice = ObterValorIndice(pfEmpresa, pfIndice, tData);
                                if (nValorIndice.HasValue)
                                {
                                    vMesPosicao = Math.Pow(((nValorIndice.Value + 100) / 100), Convert.ToDouble(1) / 30);
                                }
                                vMesKOk *= vMesPosicao;
                                // vKA and kb capture the running product on the exact days pfData1
                                // and pfData2, so their ratio is the growth between them. When
                                // pfData1 is the later date, the ratio is inverted.
                                if (tData == pfData1)
                                {
                                    vKA = vMesKOk;
                                }
                                if (tData == pfData2)
                                {
                                    kb = vMesKOk;
                                }
                            }
                        }
                    }
                }

                // IsEqual is used for the zero test instead of ==. For example, 1000 with vKA 200
                // and kb 210 yields 1050.
                if (vKA.IsEqual(0) || kb.IsEqual(0))
                {
                    retOperacao = pfValor;
                }
                else
                {
                    retOperacao = (pfValor / vKA) * (kb);
                }

                // tDtaUltValor is set only by the two cases inside the SPvMarca check.
                if (tDtaUltValor != null)
                {
                    retOperacao = CalculaTaxa(pfEmpresa, pfIndice, retOperacao, tDtaUltValor.Value, pfData2);
                }

                return retOperacao;
            }
            catch (Exception e)
            {
                throw new BeltaroException("Falha ao buscar valor despesas." + e.Message);
            }
        }

        /// <summary>
        /// Returns MARCA of the first GER_REVENDA row for the company and revenda, or an empty
        /// string when there is none.
        /// </summary>
        private string ObterMarca(int Empresa, int Revenda)
        {
            try
            {
                string Marca = "";

                var Sql = $@"select MARCA
                                  from GER_REVENDA
                                 where EMPRESA = {Empresa}
                                   and REVENDA = {Revenda}";

                var queryDataSet = Conexao.GetInstance().GetData(Sql);

                if (queryDataSet.Tables[0].Rows.Count > 0)
                {
                    Marca = queryDataSet.Tables[0].Rows[0]["MARCA"].ToString()!;
                }

                return Marca;
            }
            catch (Exception e)
            {
                throw new BeltaroException("Falha ao buscar Marca. " + e.Message);
            }
        }

        /// <summary>
        /// Adds, rather than multiplies, each VAL_INDICE of at most 10 in the inclusive date range
        /// onto dPfValor. Unparsable values add 0 and no rows returns the input; e.g. 1000 with 0.5
        /// and 0.7 gives 1001.2.
        /// </summary>
        private double CalculaTaxa(int pfEmpresa, int pfIndice, double dPfValor, DateTime tPfDtIni, DateTime tPfDtFim)
        {
            try
            {
                var BD = Conexao.GetInstance().BancoDeDados;
                var Sql = $@"select VAL_INDICE
                                  from FIN_VALOR_INDICE
                                 where EMPRESA    = {pfEmpresa}
                                   and INDICE     = {pfIndice}
                                   and DTA_INDICE >= {CNPUtils.DataPSql(tPfDtIni, BD)}
                                   and DTA_INDICE <= {CNPUtils.DataPSql(tPfDtFim, BD)}
                                   and VAL_INDICE <= 10";

                var queryDataSet = Conexao.GetInstance().GetData(Sql);

                if (queryDataSet.Tables[0].Rows.Count > 0)
                {
                    var tQuery = queryDataSet.Tables[0];
                    foreach (DataRow dQueryRow in tQuery.Rows)
                    {
                        if (!string.IsNullOrEmpty(dQueryRow["VAL_INDICE"].ToString()))
                        {
                            dPfValor += double.TryParse(dQueryRow["VAL_INDICE"].ToString(),
                                out double ValorIndice)
                                        ? ValorIndice
                                        : 0;
                        }
                    }
                }

                return dPfValor;
            }
            catch (Exception e)
            {
                throw new BeltaroException("Falha ao buscar valor despesas." + e.Message);
            }
        }

        /// <summary>
        /// Loads the index definition. BuscaValorPresente acts only on Periodo 'D' or 'M', so any
        /// other period leaves the value uncorrected, and it treats a null result as no index.
        /// </summary>
        public Indice1Model? ObterIndice1(int Empresa, int Indice)
        {
            try
            {
                var Sql = $@"select EMPRESA,
                                       INDICE,
                                       PERIODO,
                                       INDEXADOR_FORD IndexadorFord
                                  from FIN_INDICE_FINANCEIRO
                                 where EMPRESA = {Empresa}
                                   and INDICE = {Indice}";

                return Conexao.GetInstance().Obter<Indice1Model?>(Sql);
            }
            catch (Exception e)
            {
                throw new BeltaroException($"Falha ao buscar Índice: {Indice} tabela FIN_INDICE_FINANCEIRO. " + e.Message);
            }
        }

        /// <summary>
        /// Reads the value on exactly that date. A missing row or a database null, whose ToString
        /// is empty, both give null.
        /// </summary>
        public double? ObterValorIndice(int Empresa, int Indice, DateTime DtaIndice)
        {
            try
            {
                double? ValorIndice = null;

                var Sql = $@"select VAL_INDICE
                                  from FIN_VALOR_INDICE
                                 where EMPRESA = {Empresa}
                                   and INDICE = {Indice}
                                   and DTA_INDICE = {CNPUtils.DataPSql(DtaIndice, Conexao.GetInstance().BancoDeDados)}";

                var queryDataSet = Conexao.GetInstance().GetData(Sql);

                if (queryDataSet.Tables[0].Rows.Count > 0)
                {
                    if (!string.IsNullOrEmpty(queryDataSet.Tables[0].Rows[0]["VAL_INDICE"].ToString()))
                    {
                        ValorIndice = queryDataSet.Tables[0].Rows[0]["VAL_INDICE"].ToString().ToDouble();
                    }
                }

                return ValorIndice;
            }
            catch (Exception e)
            {
                throw new BeltaroException($"Falha ao buscar valor do Índice: {Indice} tabela FIN_VALOR_INDICE. " + e.Message);
            }
        }

        public DateTime? ObterUltimoIndice(int Empresa, int Indice, DateTime DtaIndice)
        {
            try
            {
                DateTime? UltimaData = null;

                // Returns the latest date, on or after the given date, whose value is at least 10.
                // Otherwise the result is null.
                var Sql = $@"select max(DTA_INDICE) ULT_DTA_INDICE
                                  from FIN_VALOR_INDICE
                                 where EMPRESA = {Empresa}
                                   and INDICE = {Indice}
                                   and DTA_INDICE >= {CNPUtils.DataPSql(DtaIndice, Conexao.GetInstance().BancoDeDados)}
                                   and VAL_INDICE >= 10 ";

                // max() with no matching rows still returns one row holding null, so the
                // empty-string check below is what yields a null result.
                var queryDataSet = Conexao.GetInstance().GetData(Sql);

                if (queryDataSet.Tables[0].Rows.Count > 0)
                {
                    if (!string.IsNullOrEmpty(queryDataSet.Tables[0].Rows[0]["ULT_DTA_INDICE"].ToString()))
                    {
                        UltimaData = queryDataSet.Tables[0].Rows[0]["ULT_DTA_INDICE"].ToString().ToDate();
                    }
                }

                return UltimaData;
            }
            catch (Exception e)
            {
                throw new BeltaroException($"Falha ao buscar última data do Índice: {Indice} tabela FIN_VALOR_INDICE. " + e.Message);
            }
        }

        /// <summary>
        /// Joins each vehicle expense to its expense type to get SINAL, which BuscaValorDespesas
        /// uses to choose add or subtract. The vehicle code has single quotes doubled.
        /// </summary>
        public List<DespesaVeiculoModel> ObterDespesas(int Empresa, string Veiculo)
        {
            try
            {
                var Sql = $@" select VDV.EMPRESA,
                                        VDV.VEICULO,
                                        VDV.COMPOE_CUSTO_CONTABIL CompoeCustoContabil,
                                        VDV.DTA_DESPESA_VEICULO DtaDespesaVeiculo,
                                        VDV.INDICE,
                                        VDV.VAL_DESPESA_VEICULO ValDespesaVeiculo,
                                        VD.SINAL
                                   from VEI_DESPESA_VEICULO VDV,
                                        VEI_DESPESA VD
                                  where VDV.EMPRESA = VD.EMPRESA
                                    and VDV.DESPESA = VD.DESPESA
                                    and VDV.EMPRESA = {Empresa}
                                    and VDV.VEICULO = '{Veiculo?.Replace("'", "''")}'";

                return Conexao.GetInstance().ObterLista<DespesaVeiculoModel>(Sql);
            }
            catch (Exception e)
            {
                throw new BeltaroException("Falha ao buscar despesas do Veículo: " + Veiculo + " tabela VEI_DESPESA_VEICULO/VEI_DESPESA. " + e.Message);
            }
        }
        /// <summary>
        /// The bonus data of the vehicle as VeiCompartilhado.BuscaDadosBonus gives it (Tipo 1 the
        /// total value, 2 the first notice, 3 all notices, 4 the bonus records); the dates go as ISO
        /// text, which its date parsing reads in any culture.
        /// </summary>
        public string BuscaDadosBonus(FiltrosBuscaDadosBonusModel filtro)
        {
            // Builds a new VeiCompartilhado that shares this module's DbContext. A null Edicao and
            // a null Bonus are passed as empty strings.
            return new MelveLin.VeiculoCompartilhado.VeiCompartilhado { DbContext = DbContext }.BuscaDadosBonus(
                filtro.Veiculo, filtro.Chassi, filtro.Modelo, filtro.Edicao?.ToString() ?? string.Empty, filtro.Pacote,
                filtro.DataCompra.ToString("yyyy-MM-dd"), filtro.DataVenda.ToString("yyyy-MM-dd"),
                filtro.Empresa, filtro.AnoFab, filtro.AnoMod, filtro.Portas, filtro.Bonus ?? string.Empty, filtro.Tipo);
        }

        /// <summary>
        /// Asks for Tipo 1 and converts the returned text with ToDecimal. Failures in that
        /// conversion are wrapped in BeltaroException as well.
        /// </summary>
        public decimal BuscaValorBonus(string pfVeiculo, string pfChassi, string pfModelo, char? pfEdicao, string pfPacote, DateTime pfDataCompra, DateTime pfDataVenda, int pfEmpresa, int pfAnoFab, int pfAnoMod, int pfPortas, string pfBonus = "") 
        {
            try
            {
                return BuscaDadosBonus(new FiltrosBuscaDadosBonusModel
                {
                    Veiculo = pfVeiculo,
                    Chassi = pfChassi,
                    Modelo = pfModelo,
                    Edicao = pfEdicao,
                    Pacote = pfPacote,
                    DataCompra = pfDataCompra,
                    DataVenda = pfDataVenda,
                    Empresa = pfEmpresa,
                    AnoFab = pfAnoFab,
                    AnoMod = pfAnoMod,
                    Portas = pfPortas,
                    Bonus = pfBonus,
                    Tipo = 1
                }).ToDecimal();
            }
            catch (Exception e)
            {
                throw new BeltaroException("Falha ao buscar valor Bonus" + e.Message);
            }
        }
    }
}
