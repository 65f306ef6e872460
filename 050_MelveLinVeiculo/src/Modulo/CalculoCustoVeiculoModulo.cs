/*
 * Calculates the cost breakdown of vehicles against the lines of their costing formula and stores
 * the results. Executar selects vehicles through RetornaDadosResultado and runs
 * CalculoCustoVeiculo for each one inside its own transaction. CalculoCustoVeiculo first reads the
 * vehicle with ObterVeiculo. It then sets the sale value through ProcessaNotaFiscalSaidaZero or
 * ProcessaNotaFiscalSaidaNaoZero, depending on whether an outgoing invoice number exists. Next it
 * replaces the vehicle's VEI_VEICULO_CUSTEIO rows line by line, and finally stores the accounting
 * cost from CalculaCustoContabil plus BuscaAjustes. All of these share the compartilhadoAux
 * helper, whose parameter, vehicle, sale value and proposal state must be loaded before the
 * formula lines are processed.
 */
using System;
using System.Linq;
using System.Data;
using MelveLin.Veiculo.Modulo;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.ExceptionManager;
using MelveLin.Utils.CNPComponentes;
using System.Collections.Generic;
using MelveLin.DTO.Interfaces.VeiculoCompartilhado;

namespace MelveLin.Veiculo.Modulo
{
    /// <summary>
    /// Database access goes through DbContext from BaseModulo. Every statement below takes the
    /// caller's transaction, so when one is given, all work for a vehicle commits or rolls back
    /// together.
    /// </summary>
    public class CalculoCustoVeiculoModulo : BaseModulo
    {
        /// <summary>
        /// One helper per module instance. Calculations change its sale value (DPbValorVenda),
        /// proposal (IPvProposta, IPvNegociacao) and FI client (SPvClienteFI), and those values
        /// stay in place until a later calculation overwrites them. Two calculations running at
        /// once on the same instance would share this state.
        /// </summary>
        private VeiculoCompartilhadoModulo compartilhadoAux = new VeiculoCompartilhadoModulo();

        /// <summary>
        /// Passes the optional context straight to BaseModulo; this class adds no setup of its own.
        /// </summary>
        public CalculoCustoVeiculoModulo(IMelveLinDbContext _dbContext = null) : base(_dbContext)
        {

        }

        /// <summary>
        /// Reads the destination situation configured for one situation of one company, with both
        /// values bound as parameters.
        /// </summary>
        public RetornaDadosVeiSituacaoDestino RetornaDadosVeiSituacaoDestino(int empresa, string situacao)
        {
            return DbContext.Obter<RetornaDadosVeiSituacaoDestino>(@"select SITUACAO Situacao,
						                                                        SITUACAO_DESTINO SituacaoDestino
											                           from VEI_SITUACAO_DESTINO 
																	   where EMPRESA = :empresa 
									                                     and SITUACAO = :situacao
													                    order by SITUACAO", new { empresa, situacao });
        }

        /// <summary>
        /// Builds the configuration for a multiple-choice selection grid of vehicle situations; no
        /// query is run here. The key is read from the "Situação" column and the description from
        /// DesSituacao. The entries in pFiltro.Selecionados start out already chosen. The company
        /// code is written into fCommandText as literal text, so the command that is eventually run
        /// lists only that company's situations.
        /// </summary>
        public SelRegistro RetornaDadosGrid(SelRegistroGridSituacao pFiltro)
        {
            SelRegistro selRegistro = new SelRegistro();

            selRegistro.fChaveTipoString = false;
            selRegistro.fSeparadorCampo = ".";
            selRegistro.fSeparadorRegistro = ",";
            selRegistro.fCampoChave = "Situação";
            selRegistro.fCampoDescricao = "DesSituacao";
            selRegistro.fCaption = "Selecione um Registro";
            selRegistro.Colunas = new string[] { "Situação", "Descrição" };
            selRegistro.fMultiplaEscolha = true;
            selRegistro.fSelecionados = pFiltro.Selecionados;
            selRegistro.fIndice = 0;
            selRegistro.fCommandText = $@"select SITUACAO Situacao,
											     DES_SITUACAO DesSituacao
										    from VEI_SITUACAO 
										   where EMPRESA = {pFiltro.Empresa} 
										   order by SITUACAO";

            return selRegistro;
        }

        /// <summary>
        /// Builds the vehicle filter by appending conditions to a base query for one company, so
        /// each unset criterion adds nothing. NovoUsado 0 keeps only 'N', 1 keeps only 'U' and 2
        /// keeps both; any other value leaves NOVO_USADO unfiltered. Situacao is a comma-separated
        /// list: "E,V" becomes ["E","V"], bound to the IN clause. The pieces are not trimmed, so
        /// "E, V" yields " V". Both date bounds are inclusive and compared against DTA_VENDA.
        /// </summary>
        public List<RetornaDadosVeiVeiculo> RetornaDadosResultado(ExecutarRequest request)
        {
            // Stays empty when no situation filter is given. It is still passed as a parameter,
            // but the query only references it when the situation condition is appended.
            List<string> situacoes = new List<string>();

            string query = @"SELECT VEICULO Veiculo,
									   SITUACAO Situacao,
									   EMPRESA Empresa,
									   REVENDA_ORIGEM RevendaOrigem
								  FROM VEI_VEICULO
								 WHERE EMPRESA = :empresa ";

            if (!string.IsNullOrEmpty(request.CodigoVeiculo))
            {
                query += " AND VEICULO = :codigoVeiculo";
            }

            if (request.NovoUsado == 0)
            {
                query += " AND NOVO_USADO = 'N'";
            }

            if (request.NovoUsado == 1)
            {
                query += " AND NOVO_USADO = 'U'";
            }

            if (request.NovoUsado == 2)
            {
                query += " AND NOVO_USADO in ('N', 'U')";
            }

            if (!string.IsNullOrEmpty(request.Situacao))
            {
                situacoes.AddRange(request.Situacao.Split(','));
                query += " AND SITUACAO in :situacao";
            }

            if (request.DataInicio.HasValue)
            {
                query += " AND DTA_VENDA >= :dtaInicio";
            }

            if (request.DataFim.HasValue)
            {
                query += " AND DTA_VENDA <= :dtaFim";
            }

            // Every parameter is always supplied, even when its condition was not appended.
            // Missing dates default to today's date with the time part removed, so the bound
            // values are never null.
            return DbContext.ObterLista<RetornaDadosVeiVeiculo>(query, new
            {
                empresa = request.Empresa,
                codigoVeiculo = request.CodigoVeiculo,
                situacao = situacoes,
                dtaInicio = request.DataInicio.GetValueOrDefault(DateTime.Now).Date,
                dtaFim = request.DataFim.GetValueOrDefault(DateTime.Now).Date
            });
        }

        /// <summary>
        /// Recalculates costs for all vehicles matching the request and returns a status message.
        /// Any failure surfaces as a BeltaroException with status 412 that carries the original
        /// message.
        /// </summary>
        public string Executar(ExecutarRequest request)
        {
            IDbTransaction transaction = null;

            try
            {
                // The nested checks reject the request only when all five criteria are unset at
                // once: vehicle code and situation are empty, and NovoUsado, DataInicio and
                // DataFim all render as empty text, which for a nullable value means it has no
                // value. One set criterion is enough to continue.
                if (string.IsNullOrEmpty(request.CodigoVeiculo))
                {
                    if (string.IsNullOrEmpty(request.NovoUsado.ToString()))
                    {
                        if (string.IsNullOrEmpty(request.DataInicio.ToString()))
                        {
                            if (string.IsNullOrEmpty(request.DataFim.ToString()) && string.IsNullOrEmpty(request.Situacao))
                            {
                                throw new BeltaroException("Campos não selecionados, favor revisar.");
                            }
                        }
                    }
                }

                // An empty result is not an error; it produces the "nothing found" message below.
                List<RetornaDadosVeiVeiculo> listaVeiculos = RetornaDadosResultado(request);

                if (listaVeiculos.Count > 0)
                {
                    foreach (RetornaDadosVeiVeiculo veiculo in listaVeiculos)
                    {
                        // Each vehicle gets its own transaction, committed before the next one
                        // begins. A failure on one vehicle rolls back only that vehicle, while
                        // vehicles processed earlier stay committed.
                        transaction = DbContext.BeginTrasaction();

                        // The reference date is the current moment, the reseller is the vehicle's
                        // REVENDA_ORIGEM, and proposal and negotiation are 0. Because of the
                        // zeros, the negotiation override in ProcessaNotaFiscalSaidaZero never
                        // applies on this path.
                        CalculoCustoVeiculo(veiculo.Veiculo, DateTime.Now, veiculo.Empresa,
                            veiculo.RevendaOrigem, 0, 0, transaction);

                        DbContext.CommitTransaction(transaction);
                    }

                    // Reached only after the transaction of every selected vehicle has committed.
                    return "Atualização Efetuada com Sucesso.";
                }

                return "Nenhum registro foi encontrado para as opções informadas.";
            }
            catch (Exception ex)
            {
                // transaction is null when the failure happens before the first vehicle's
                // transaction is opened, for example inside RetornaDadosResultado; then there is
                // nothing to roll back.
                if (transaction != null)
                {
                    DbContext.RollbackTransaction(transaction);
                }

                // The 412 status and the prefixed message replace the original exception type,
                // including a BeltaroException thrown by the validation above.
                throw new BeltaroException("Falha ao executar cálculo de custo de veículo. " + ex.Message,
                    statusCode: 412);
            }
        }

        /// <summary>
        /// Computes and stores the cost lines of one vehicle and its accounting cost, returning
        /// "OK|" or throwing. dataRefParam drives the incidence, reference and discounting dates.
        /// proposta and negociacao only matter in the branch without an invoice. All writes use the
        /// given transaction, which may be null.
        /// </summary>
        public string CalculoCustoVeiculo(string veiculo, DateTime dataRefParam,
            int empresa, int revenda, int proposta, int negociacao,
            IDbTransaction transaction = null)
        {
            // These percentages start at zero and are recomputed after every processed formula
            // line. Each call to BuscaPercentualVariavel receives the values left by the previous
            // line, so the first processed line always sees zeros.
            double percLF = 0;
            double percMBS = 0;
            double percLucBruto = 0;
            double percPMC = 0;
            double percLucCont = 0;
            double percCustoTotal = 0;
            double percMargemContribuicao = 0;
            double percCusto = 0;
            // While the loop runs, percLucBruto, percMargemContribuicao and these vlCalc variables
            // hold signed amounts, not percentages. They hold derived values only briefly, inside
            // the percentage block at the end of each line.
            double vlCalcMargemContribuicao = 0;
            double vlCalcLucroBruto = 0;
            decimal pvValPresenteVenda = 0;
            // Running totals of the lines flagged in CustoTotal: the Hist total sums historical
            // values and the Pres total sums present values. "K" lines and the percentages read
            // these totals, so the order of lines in the formula decides what each "K" line sees.
            decimal pvCalcValCustoTotalHist = 0;
            decimal pvCalcValCustoTotalPres = 0;
            decimal pvCalcValCustoContabil = 0;
            // Despite its name, pvValIncidenciaHist holds the value written to VAL_PRESENTE, while
            // dPvValIncidencia inside the loop holds the value written to VAL_HISTORICO.
            decimal pvValIncidenciaHist = 0;

            // The row comes from a join that requires a model and a tracking record for the
            // chassis. Its formula code, correction dates and outgoing invoice key drive
            // everything below.
            RetornoSqlVeiculo sqlVeiculo = ObterVeiculo(empresa, veiculo, transaction);

            // The helper must be loaded with parameters and vehicle before its formula lines, sale
            // value fields and lookups are used. A vehicle the helper cannot read stops the
            // calculation with status 500.
            compartilhadoAux.LerParametro(empresa, revenda);
            compartilhadoAux.LerVeiculo(empresa, veiculo, true);

            if (compartilhadoAux.Veiculo == null)
            {
                throw new BeltaroException($"Não foi possível ler o veículo: {veiculo} da empresa {empresa} e revenda {revenda}",
                    statusCode: 500);
            }

            // The helper's formula lines drive the loop, while xcFormula, the vehicle's own
            // formula code, is what the lookups, the percentage update and the inserted rows use.
            List<FormulaLinhaCompartilhado> listFormula = compartilhadoAux.FormulaLinhas;
            string xcFormula = sqlVeiculo.FormulaCusteio;
            DateTime? xdDtaFimCorrecao = sqlVeiculo.DtaFimCorrecao;

            // A missing outgoing invoice number counts as 0 and selects the branch without an
            // invoice.
            long numeroNotaSaida = sqlVeiculo.NumeroNotaNfsaida.GetValueOrDefault(0);

            // Recalculation history is kept only when the parameter converts to 83. A missing
            // parameter row gives null, which converts to 0 and leaves the flag off. The same
            // conversion rule decides lConsiderarDeflacao for each line.
            bool oUtilizaRecusto = Convert.ToInt32(compartilhadoAux.Parametro?.AtualizaCusteioHistorico) == 83;

            int? finlFBF = null;

            // The index of the first line of type 'C' is used to discount the invoice
            // installments. Without such a line the index stays null, and the installment branch
            // uses 0.
            FormulaLinhaCompartilhado ojFormulaLinhaFBF = listFormula.Find(item => item.Tipo == 'C');

            if (ojFormulaLinhaFBF != null)
            {
                finlFBF = ojFormulaLinhaFBF.Indice;
            }

            // Both branches set the helper's sale value and proposal and write VAL_PRESENTE_VENDA.
            // The returned present sale value feeds the "K" lines.
            if (numeroNotaSaida == 0)
            {
                pvValPresenteVenda = ProcessaNotaFiscalSaidaZero(
                    sqlVeiculo, empresa, revenda, proposta, negociacao, compartilhadoAux, transaction);
            }
            else
            {
                pvValPresenteVenda = ProcessaNotaFiscalSaidaNaoZero(sqlVeiculo, empresa, revenda, finlFBF, transaction);
            }

            // Existing cost rows are removed first, so a rerun replaces the vehicle's rows instead
            // of adding to them.
            DbContext.Execute(@"DELETE FROM VEI_VEICULO_CUSTEIO where EMPRESA = :empresa and VEICULO = :veiculo",
                new { empresa, veiculo }, transaction);

            // History rows are cleared per company, reseller and proposal, using the IPvProposta
            // set by the branch above through BuscaProposta. With proposal 0, nothing is deleted
            // here or inserted below.
            if (oUtilizaRecusto && (compartilhadoAux.IPvProposta != 0))
            {
                DbContext.Execute(@"DELETE FROM VEI_VEICULO_CUSTEIO_HISTORICO where EMPRESA = :empresa and REVENDA = :revenda and PROPOSTA = :proposta",
                    new { empresa, revenda, proposta = compartilhadoAux.IPvProposta }, transaction);
            }

            // The financial base is computed once before the loop, and again each time a line's
            // percentage is written back, before that line's incidence is looked up.
            compartilhadoAux.CalculaBaseFinanceiro(empresa, revenda, veiculo, xcFormula, dataRefParam);

            // Lines with status 'D', incidence '(' or ')', or type 'B' are skipped entirely: they
            // get no row and change no total.
            foreach (FormulaLinhaCompartilhado ojt in listFormula)
            {
                string cLinhaIncidencia = ojt.Incidencia.ToString();
                string cTipo = ojt.Tipo.ToString();

                if (ojt.Status.ToString() != "D")
                {
                    if ((cLinhaIncidencia != "(") && (cLinhaIncidencia != ")"))
                    {
                        if (cTipo != "B")
                        {
                            int iLinhaFormula = ojt.LinhaFormula;

                            // The running percentages are handed in as decimals. The code treats a
                            // returned -999999999 as "no percentage": it skips applying it and
                            // stores NULL in PERCENTUAL.
                            compartilhadoAux.BuscaPercentualVariavel(
                                empresa, iLinhaFormula, xcFormula, (decimal)percLF, (decimal)percMBS, (decimal)percCusto, (decimal)percCustoTotal, (decimal)percPMC, (decimal)percLucCont,
                                out bool lAtualizou, out decimal dPercentualVariavel);

                            string cReferencia = ojt.Referencia.ToString();
                            string cGerarTituloParaFi = ojt.GerarTituloParaFi.ToString();
                            bool lConsiderarDeflacao = Convert.ToInt32(ojt.ConsiderarDeflacao) == 83;

                            // The new percentage is written back to the line in VEI_FORMULA_LINHA,
                            // so it changes the stored formula for every vehicle that uses it, not
                            // just this one. The line must also belong to this company and
                            // formula.
                            if ((lAtualizou && (dPercentualVariavel != -999999999))
                                && (ojt.Empresa == empresa && ojt.Formula == xcFormula && ojt.LinhaFormula == iLinhaFormula))
                            {
                                DbContext.Execute(@"UPDATE VEI_FORMULA_LINHA SET PERCENTUAL = :percentual
								  where EMPRESA = :empresa
								    and FORMULA = :formula
									and LINHA_FORMULA = :linha",
                                     new { percentual = dPercentualVariavel, empresa, formula = xcFormula, linha = iLinhaFormula }, transaction);

                                compartilhadoAux.CalculaBaseFinanceiro(empresa, revenda, veiculo, xcFormula,
                                    dataRefParam);
                            }

                            decimal dPvValIncidencia;

                            // Cleared on every line, so a client read for an earlier line is not
                            // written into this line's CLIENTE_FI.
                            compartilhadoAux.SPvClienteFI = 0;

                            int iIndice = ojt.Indice.GetValueOrDefault(0);
                            int iDiasAdicionaisVenda = ojt.DiasAdicionaisVenda.GetValueOrDefault(0);

                            // "K" works on what is left of the sale after the costs so far.
                            // Example: a sale value of 50000 and a historical total cost of 40000
                            // leave 10000; with a percentage of 12, the stored historical value is
                            // round(12 × 10000 / 100, 2) = 1200.00. The present side subtracts the
                            // present total from the present sale value the same way.
                            if (cLinhaIncidencia == "K")
                            {
                                dPvValIncidencia = (compartilhadoAux.DPbValorVenda - pvCalcValCustoTotalHist);
                                pvValIncidenciaHist = (pvValPresenteVenda - pvCalcValCustoTotalPres);

                                if (dPercentualVariavel != -999999999)
                                {
                                    // Each side is rounded on its own, so the present value is
                                    // never derived from the rounded historical value.
                                    dPvValIncidencia = System.Math.Round((dPercentualVariavel * dPvValIncidencia) / 100, 2);
                                    pvValIncidenciaHist = System.Math.Round((dPercentualVariavel * pvValIncidenciaHist) / 100, 2);
                                }
                            }
                            else if (cLinhaIncidencia == "8")
                            {
                                // Incidence "8" has no historical value. Only the present value
                                // comes from BuscaIncidencia, called with an empty type rather
                                // than "$". Applying a percentage to the zero leaves it zero.
                                dPvValIncidencia = 0;

                                pvValIncidenciaHist = compartilhadoAux.BuscaIncidencia(veiculo, xcFormula, empresa, revenda,
                                    iLinhaFormula, dPercentualVariavel, dataRefParam, false, "");

                                if (dPercentualVariavel != -999999999)
                                {
                                    dPvValIncidencia = System.Math.Round((dPercentualVariavel * dPvValIncidencia) / 100, 2);
                                    pvValIncidenciaHist = System.Math.Round((dPercentualVariavel * pvValIncidenciaHist) / 100, 2);
                                }
                            }
                            else
                            {
                                // Other incidences take their historical value from
                                // BuscaIncidencia with type "$". The present value is then derived
                                // below from the reference and incidence dates.
                                dPvValIncidencia = compartilhadoAux.BuscaIncidencia(veiculo, xcFormula, empresa,
                                    revenda, iLinhaFormula, dPercentualVariavel, dataRefParam, false, "$");

                                // Only incidence "5" lines marked to generate an FI title carry a
                                // client, read from the line's CLIENTE column.
                                if ((cLinhaIncidencia == "5") && (cGerarTituloParaFi == "S"))
                                {
                                    compartilhadoAux.SPvClienteFI = DbContext.Obter<string>(@"SELECT CLIENTE from VEI_FORMULA_LINHA where EMPRESA = :empresa and FORMULA = :Formula and LINHA_FORMULA = :linha",
                                        new { empresa, Formula = ojt.Formula, linha = iLinhaFormula }, transaction).ToInt();
                                }

                                // The incidence date starts as the reference parameter and may be
                                // replaced just below.
                                DateTime? xdDtaIncidencia = dataRefParam;
                                DateTime xdDtaReferencia;

                                // Because && binds before ||, this covers two cases: incidence "B"
                                // with type "N", or incidence "B" with type "E", a reference other
                                // than "B" and an end-of-correction date. In the first case a
                                // missing end date makes xdDtaIncidencia null. Comparisons with it
                                // are then false, and later uses fall back to the current moment.
                                if ((cLinhaIncidencia == "B") && (cTipo == "N")
                                    || (cLinhaIncidencia == "B") && (cTipo == "E") && (cReferencia != "B") && xdDtaFimCorrecao.HasValue)
                                {
                                    xdDtaIncidencia = xdDtaFimCorrecao;
                                }

                                // Reference "R" uses the vehicle's start-of-correction date, or
                                // its factory billing date when that is missing; other references
                                // ask BuscaReferencia with dataRefParam.
                                if (cReferencia == "R")
                                {
                                    if (!sqlVeiculo.DtaInicioCorrecao.HasValue)
                                    {
                                        xdDtaReferencia = sqlVeiculo.DtaFatFabrica;
                                    }
                                    else
                                    {
                                        xdDtaReferencia = (DateTime)sqlVeiculo.DtaInicioCorrecao;
                                    }
                                }
                                else
                                {
                                    xdDtaReferencia = compartilhadoAux.BuscaReferencia(veiculo, xcFormula,
                                        empresa, iLinhaFormula, dataRefParam);
                                }

                                // When the reference date is not before the incidence date and
                                // deflation is off, there is no period to carry the value over, so
                                // the present value equals the historical value.
                                if ((xdDtaReferencia >= xdDtaIncidencia) && !lConsiderarDeflacao)
                                {
                                    pvValIncidenciaHist = dPvValIncidencia;
                                }
                                else if (cReferencia == "R")
                                {
                                    // Reference "R" can carry the value in two steps when the
                                    // vehicle was repurchased. Example in days: reference day 0,
                                    // repurchase day 40, incidence day 60, 5 extra days. The first
                                    // call runs from day 0 to day 40 with UbPadrao (or the line's
                                    // index); the second runs from day 40 to day 65 with UfPadrao
                                    // (or the line's index). Without a repurchase, the calculation
                                    // date is day 60 and a single call runs from day 0 to day 65.
                                    DateTime dtaDtaCalculo;

                                    if (!sqlVeiculo.DtaInicioCorrecao.HasValue)
                                    {
                                        xdDtaReferencia = sqlVeiculo.DtaFatFabrica;
                                    }
                                    else
                                    {
                                        xdDtaReferencia = (DateTime)sqlVeiculo.DtaInicioCorrecao;
                                    }

                                    if (sqlVeiculo.DtaRecompra.HasValue)
                                    {
                                        dtaDtaCalculo = (DateTime)sqlVeiculo.DtaRecompra;
                                    }
                                    else
                                    {
                                        // Without a repurchase, the calculation date equals the
                                        // incidence date, or the current moment when that date is
                                        // null.
                                        dtaDtaCalculo = xdDtaIncidencia.GetValueOrDefault(DateTime.Now);
                                    }

                                    // A repurchase date after the incidence date is capped at the
                                    // incidence date, so the calculation date never passes it.
                                    if (dtaDtaCalculo > xdDtaIncidencia)
                                    {
                                        dtaDtaCalculo = xdDtaIncidencia.GetValueOrDefault(DateTime.Now);
                                    }

                                    int iIndiceValorPresente;

                                    // A configured UbPadrao other than 0 overrides the line's own
                                    // index for the first step.
                                    if ((compartilhadoAux.Parametro.UbPadrao == 0) || (compartilhadoAux.Parametro.UbPadrao == null))
                                    {
                                        iIndiceValorPresente = ojt.Indice.GetValueOrDefault(0);
                                    }
                                    else
                                    {
                                        iIndiceValorPresente = (int)compartilhadoAux.Parametro.UbPadrao;
                                    }

                                    DateTime xdDtaValorPresente;

                                    // The extra sale days are added only when no second step
                                    // follows; otherwise they are added to the incidence date in
                                    // the second step.
                                    if (xdDtaIncidencia > dtaDtaCalculo)
                                    {
                                        xdDtaValorPresente = (DateTime)dtaDtaCalculo;
                                    }
                                    else
                                    {
                                        xdDtaValorPresente = dtaDtaCalculo.AddDays(iDiasAdicionaisVenda);
                                    }

                                    pvValIncidenciaHist = compartilhadoAux.CalculaValorPresente(empresa, revenda,
                                        iIndiceValorPresente, cLinhaIncidencia, veiculo, dPvValIncidencia, xdDtaReferencia,
                                        xdDtaValorPresente);

                                    // The second step runs only when the repurchase date lies
                                    // before the incidence date. It continues from the repurchase
                                    // date, using UfPadrao, or the line's index when UfPadrao is 0
                                    // or null.
                                    if (xdDtaIncidencia > dtaDtaCalculo)
                                    {
                                        if ((compartilhadoAux.Parametro.UfPadrao == 0) || (compartilhadoAux.Parametro.UfPadrao == null))
                                        {
                                            iIndiceValorPresente = ojt.Indice.GetValueOrDefault(0);
                                        }
                                        else
                                        {
                                            iIndiceValorPresente = (int)compartilhadoAux.Parametro.UfPadrao;
                                        }

                                        // The extra days are added to the date part only, so the
                                        // time of day carried by dataRefParam is dropped here.
                                        xdDtaIncidencia = xdDtaIncidencia.GetValueOrDefault(DateTime.Now).Date.AddDays(iDiasAdicionaisVenda);

                                        pvValIncidenciaHist = compartilhadoAux.CalculaValorPresente(
                                            empresa, revenda, iIndiceValorPresente, cLinhaIncidencia,
                                            veiculo, pvValIncidenciaHist, dtaDtaCalculo,
                                            xdDtaIncidencia.GetValueOrDefault(DateTime.Now).Date);
                                    }
                                }
                                else
                                {
                                    // Every other case carries the historical value with the
                                    // line's own index to the incidence date plus the line's extra
                                    // days. The start date is asked again from BuscaReferencia,
                                    // this time with the shifted incidence date instead of
                                    // dataRefParam.
                                    xdDtaIncidencia = xdDtaIncidencia.GetValueOrDefault(DateTime.Now).Date.AddDays(iDiasAdicionaisVenda);

                                    pvValIncidenciaHist = compartilhadoAux.CalculaValorPresente(
                                        empresa, revenda, iIndice, cLinhaIncidencia,
                                        veiculo, dPvValIncidencia,
                                        compartilhadoAux.BuscaReferencia(veiculo, xcFormula, empresa,
                                        iLinhaFormula, xdDtaIncidencia.GetValueOrDefault(DateTime.Now).Date),
                                        xdDtaIncidencia.GetValueOrDefault(DateTime.Now).Date);
                                }

                                // Type "E" lines keep no historical value. For incidence "J", the
                                // historical value moves to the present side. Otherwise the
                                // present side keeps only the difference: a historical value of
                                // 1000 and a present value of 1080 leave present 80 and historical
                                // 0.
                                if (cTipo == "E")
                                {
                                    if (cLinhaIncidencia == "J")
                                    {
                                        pvValIncidenciaHist = dPvValIncidencia;
                                        dPvValIncidencia = 0;
                                    }
                                    else
                                    {
                                        pvValIncidenciaHist -= dPvValIncidencia;
                                        dPvValIncidencia = 0;
                                    }
                                }
                            }

                            // Each classification column holds '+', '-' or another character. Any
                            // other character leaves that total untouched. The accounting total
                            // collects historical values only.
                            switch (ojt.CustoContabil)
                            {
                                case '+':
                                    pvCalcValCustoContabil += dPvValIncidencia;
                                    break;
                                case '-':
                                    pvCalcValCustoContabil -= dPvValIncidencia;
                                    break;
                            }

                            // Gross profit and contribution margin each collect historical values
                            // in their perc variable and present values in their vlCalc variable.
                            switch (ojt.LucroBruto)
                            {
                                case '+':
                                    percLucBruto += (double)dPvValIncidencia;
                                    vlCalcLucroBruto += (double)pvValIncidenciaHist;
                                    break;
                                case '-':
                                    percLucBruto -= (double)dPvValIncidencia;
                                    vlCalcLucroBruto -= (double)pvValIncidenciaHist;
                                    break;
                            }

                            switch (ojt.MargemContribuicao)
                            {
                                case '+':
                                    percMargemContribuicao += (double)dPvValIncidencia;
                                    vlCalcMargemContribuicao += (double)pvValIncidenciaHist;
                                    break;
                                case '-':
                                    percMargemContribuicao -= (double)dPvValIncidencia;
                                    vlCalcMargemContribuicao -= (double)pvValIncidenciaHist;
                                    break;
                            }

                            // These two totals are the ones the "K" lines and the percentage block
                            // read.
                            switch (ojt.CustoTotal)
                            {
                                case '+':
                                    pvCalcValCustoTotalHist += dPvValIncidencia;
                                    pvCalcValCustoTotalPres += pvValIncidenciaHist;
                                    break;
                                case '-':
                                    pvCalcValCustoTotalHist -= dPvValIncidencia;
                                    pvCalcValCustoTotalPres -= pvValIncidenciaHist;
                                    break;
                            }

                            // The statement is assembled so that a missing percentage (the
                            // -999999999 marker) and a client of 0 are stored as NULL. The
                            // parameter object always carries both values, even when the text does
                            // not reference them.
                            string cSql = @"INSERT INTO VEI_VEICULO_CUSTEIO
									(EMPRESA, VEICULO, FORMULA, LINHA_FORMULA, PERCENTUAL, VAL_HISTORICO, VAL_PRESENTE, CLIENTE_FI)
									VALUES(
									:empresa, :veiculo, :formula, :linha, ";

                            if (dPercentualVariavel == -999999999)
                            {
                                cSql += @"NULL, ";
                            }
                            else
                            {
                                cSql += @":percentual, ";
                            }

                            cSql += @":valHistorico, :valPresente, ";

                            if (compartilhadoAux.SPvClienteFI == 0)
                            {
                                cSql += "NULL ";
                            }
                            else
                            {
                                cSql += ":clienteFi";
                            }

                            cSql += ")";

                            // The line number is bound as text, not as a number.
                            DbContext.Execute(cSql, new { empresa, veiculo, formula = xcFormula, linha = iLinhaFormula.ToString(),
                                percentual = dPercentualVariavel, valHistorico = dPvValIncidencia, valPresente = pvValIncidenciaHist,
                                clienteFi = compartilhadoAux.SPvClienteFI }, transaction);

                            // History rows repeat the values of the row above and add reseller,
                            // proposal and DTA_CUSTO. They follow the same NULL rules, with a
                            // trailing comma because DTA_CUSTO comes last.
                            if(oUtilizaRecusto && (compartilhadoAux.IPvProposta != 0))
                            {
                            cSql = @"INSERT INTO VEI_VEICULO_CUSTEIO_HISTORICO
										(EMPRESA, REVENDA, PROPOSTA, VEICULO, FORMULA, LINHA_FORMULA, PERCENTUAL, VAL_HISTORICO, VAL_PRESENTE, CLIENTE_FI, DTA_CUSTO)
										VALUES(
										:empresa, :revenda, :proposta, :veiculo, :formula, :linha, ";

                                if (dPercentualVariavel == -999999999)
                                {
                                    cSql += @"NULL, ";
                                }
                                else
                                {
                                    cSql += @":percentual, ";
                                }

                                cSql += @":valHistorico, :valPresente, ";

                                if (compartilhadoAux.SPvClienteFI == 0)
                                {
                                    cSql += "NULL, ";
                                }
                                else
                                {
                                    cSql += ":clienteFi, ";
                                }

                                // DTA_CUSTO takes the moment each row is inserted, so the rows of
                                // one run can differ slightly in time.
                                cSql += ":dtaCusto";
                                cSql += ")";

                                DbContext.Execute(cSql,
                                    new { empresa, revenda, proposta = compartilhadoAux.IPvProposta, veiculo, formula = xcFormula, linha = iLinhaFormula.ToString(),
                                        percentual = dPercentualVariavel, valHistorico = dPvValIncidencia, valPresente = pvValIncidenciaHist,
                                        clienteFi = compartilhadoAux.SPvClienteFI, dtaCusto = DateTime.Now },
                                    transaction);
                            }


                            // The four accumulators are saved because the block below overwrites
                            // them with derived values. Restoring them afterwards lets the next
                            // line keep adding to the raw sums. percLF, percMBS, percLucCont,
                            // percPMC, percCustoTotal and percCusto keep their new values for the
                            // next BuscaPercentualVariavel call.
                            double cache1 = percMargemContribuicao;
                            double cache2 = vlCalcMargemContribuicao;
                            double cache3 = percLucBruto;
                            double cache4 = vlCalcLucroBruto;

                            try
                            {
                                // The remaining amount is taken before the zero guard, so with a
                                // zero sale value it is computed from 0 but divided by 0.01.
                                double dTotReceb = (double)(compartilhadoAux.DPbValorVenda - pvCalcValCustoTotalHist);

                                // The guard writes 0.01 into the helper itself, so it stays in
                                // effect for the following lines, including "K" lines that
                                // subtract costs from the sale value.
                                if (compartilhadoAux.DPbValorVenda == 0)
                                {
                                    compartilhadoAux.DPbValorVenda = (decimal)0.01;
                                }

                                // Example: a sale value of 100000 with a historical total cost of
                                // 92000 gives percLF 8.00; a present total cost of 95000 gives
                                // percMBS 5.00.
                                percLF = (dTotReceb / (double)compartilhadoAux.DPbValorVenda) * 100;
                                percLF = System.Math.Round(percLF, 2);

                                percMBS = ((double)(compartilhadoAux.DPbValorVenda - pvCalcValCustoTotalPres) / (double)compartilhadoAux.DPbValorVenda) * 100;
                                percMBS = System.Math.Round(percMBS, 2);

                                // Each of the next pairs turns a signed sum into sale value minus
                                // that sum, then into a percentage of the sale value rounded to
                                // two places. Historical gross profit gives percLucCont, present
                                // gross profit gives percPMC, historical contribution margin gives
                                // percCustoTotal, and present contribution margin gives percCusto.
                                percLucBruto = (double)compartilhadoAux.DPbValorVenda - percLucBruto;
                                percLucCont = (percLucBruto / (double)compartilhadoAux.DPbValorVenda) * 100;
                                percLucCont = System.Math.Round(percLucCont, 2);

                                vlCalcLucroBruto = (double)compartilhadoAux.DPbValorVenda - vlCalcLucroBruto;
                                percPMC = (vlCalcLucroBruto / (double)compartilhadoAux.DPbValorVenda) * 100;
                                percPMC = System.Math.Round(percPMC, 2);

                                percMargemContribuicao = (double)compartilhadoAux.DPbValorVenda - percMargemContribuicao;
                                percCustoTotal = (percMargemContribuicao / (double)compartilhadoAux.DPbValorVenda) * 100;
                                percCustoTotal = System.Math.Round(percCustoTotal, 2);

                                vlCalcMargemContribuicao = (double)compartilhadoAux.DPbValorVenda - vlCalcMargemContribuicao;
                                percCusto = (vlCalcMargemContribuicao / (double)compartilhadoAux.DPbValorVenda) * 100;
                                percCusto = System.Math.Round(percCusto, 2);
                            }
                            catch (Exception e)
                            {
                                // Any failure in this block stops the whole vehicle, with the
                                // exception text included in the message.
                                throw new BeltaroException($"Não foi possível realizar os cálculos. Exceção: {e}");
                            }

                            percMargemContribuicao = cache1;
                            vlCalcMargemContribuicao = cache2;
                            percLucBruto = cache3;
                            vlCalcLucroBruto = cache4;
                        }
                    }
                }
            }

            // The stored accounting cost is the result of CalculaCustoContabil, which re-reads
            // parameters, vehicle and formula lines and adds the adjustments. It replaces the
            // running total built in the loop.
            pvCalcValCustoContabil = CalculaCustoContabil(empresa, revenda, veiculo, xcFormula, dataRefParam, "", transaction);

            // Written through VeiVeiculoModulo on the same context and transaction, so it commits
            // or rolls back together with the cost rows.
            new VeiVeiculoModulo(DbContext).GravarCampo<decimal>(empresa, veiculo, "VAL_CUSTO_CONTABIL",
                pvCalcValCustoContabil, transaction);

            // The return text is fixed; failures are reported only through exceptions.
            return "OK|";
        }

        /// <summary>
        /// Column list of VEI_VEICULO under alias V, spliced into ObterVeiculo's select; the
        /// aliases name the RetornoSqlVeiculo values read above. Several aliases, such as Empresa,
        /// Modelo, CategoriaVeiculo and CodFipe, also appear in ColunasVeiModelo, so the combined
        /// select returns those names twice.
        /// </summary>
        private static string ColunasVeiVeiculo()
        {
            // ReSharper disable once UseStringInterpolation
            return
$@"						    V.EMPRESA Empresa,
					                            V.VEICULO Veiculo,
					                            V.COR Cor,
					                            V.CHASSI Chassi,
					                            V.TRIBUTA_FRETE TributaFrete,
					                            V.TRIBUTA_SEGURO TributaSeguro,
					                            V.TRIBUTA_VEICULO TributaVeiculo,
					                            V.TRIBUTA_OPCIONAIS TributaOpcionais,
					                            V.DEPARTAMENTO Departamento,
					                            V.REVENDA_ORIGEM RevendaOrigem,
					                            V.FORMULA FormulaCusteio,
					                            V.CLIENTE_RESERVA ClienteReserva,
					                            V.PEDIDO Pedido,
					                            V.SITUACAO Situacao,
					                            V.MODELO Modelo,
					                            V.TIPO_COMERCIALIZACAO TipoComercializacao,
					                            V.DES_VEICULO DesVeiculo,
					                            V.NOVO_USADO NovoUsado,
					                            V.DTA_ENTRADA DtaEntrada,
					                            V.DTA_FAT_FABRICA DtaFatFabrica,
					                            V.DTA_INICIO_CORRECAO DtaInicioCorrecao,
					                            V.VAL_COMPRA ValCompra,
					                            V.VAL_CUSTO_CONTABIL ValCustoContabil,
					                            V.ALIQUOTA_IPI AliquotaIpi,
					                            V.RESERVADO Reservado,
					                            V.TIPO_VEICULO TipoVeiculo,
					                            V.DTA_VENDA DtaVenda,
					                            V.DTA_FIM_CORRECAO DtaFimCorrecao,
					                            V.DTA_COMPRA_FABRICA DtaCompraFabrica,
					                            V.PRECO_CONCESSIONARIA PrecoConcessionaria,
					                            V.NOTIFICACAO_CREDITO NotificacaoCredito,
					                            V.DTA_NOTIFICACAO_CREDITO DtaNotificacaoCredito,
					                            V.VAL_COMISSAO_CONCESSIONARIA ValComissaoConcessionaria,
					                            V.VAL_COMISSAO_VENDEDOR ValComissaoVendedor,
					                            V.FOTO_FRENTE FotoFrente,
					                            V.FOTO_TRASEIRA FotoTraseira,
					                            V.FOTO_LATERAL FotoLateral,
					                            V.FOTO_INTERNA FotoInterna,
					                            V.DTA_RECOMPRA DtaRecompra,
					                            V.PLANO_CAPITALIZACAO PlanoCapitalizacao,
					                            V.POSICAO_FISCAL PosicaoFiscal,
					                            V.DTA_RESERVA DtaReserva,
					                            V.EMPRESA_VENDEDOR_RESERVA EmpresaVendedorReserva,
					                            V.REVENDA_VENDEDOR_RESERVA RevendaVendedorReserva,
					                            V.VENDEDOR_RESERVA VendedorReserva,
					                            V.DTA_FIM_RESERVA DtaFimReserva,
					                            V.OBSERVACAO_RESERVA ObservacaoReserva,
					                            V.EMPRESA_VENDEDOR_VEICULO EmpresaVendedorVeiculo,
					                            V.REVENDA_VENDEDOR_VEICULO RevendaVendedorVeiculo,
					                            V.VENDEDOR_VEICULO VendedorVeiculo,
					                            V.EMPRESA_VENDEDOR_VD EmpresaVendedorVd,
					                            V.REVENDA_VENDEDOR_VD RevendaVendedorVd,
					                            V.VENDEDOR_VD VendedorVd,
					                            V.EMPRESA_NFFRETE EmpresaNffrete,
					                            V.REVENDA_NFFRETE RevendaNffrete,
					                            V.NUMERO_NOTA_FISCAL_NFFRETE NumeroNotaFiscalNffrete,
					                            V.SERIE_NOTA_FISCAL_NFFRETE SerieNotaFiscalNffrete,
					                            V.TIPO_TRANSACAO_NFFRETE TipoTransacaoNffrete,
					                            V.CONTADOR_NFFRETE ContadorNffrete,
					                            V.EMPRESA_NFSAIDA EmpresaNfsaida,
					                            V.REVENDA_NFSAIDA RevendaNfsaida,
					                            V.NUMERO_NOTA_NFSAIDA NumeroNotaNfsaida,
					                            V.SERIE_NOTA_FISCAL_NFSAIDA SerieNotaFiscalNfsaida,
					                            V.TIPO_TRANSACAO_NFSAIDA TipoTransacaoNfsaida,
					                            V.CONTADOR_NFSAIDA ContadorNfsaida,
					                            V.NUMERO_PORTAS NumeroPortas,
					                            V.NUMERO_NOTA_VENDA_DIRETA NumeroNotaVendaDireta,
					                            V.SERIE_NOTA_FISCAL_VENDA_DIRETA SerieNotaFiscalVendaDireta,
					                            V.TIPO_TRANSACAO_VENDA_DIRETA TipoTransacaoVendaDireta,
					                            V.CONTADOR_VENDA_DIRETA ContadorVendaDireta,
					                            V.EMPRESA_NFENTRADA EmpresaNfentrada,
					                            V.REVENDA_NFENTRADA RevendaNfentrada,
					                            V.NUMERO_NOTA_NFENTRADA NumeroNotaNfentrada,
					                            V.SERIE_NOTA_NFENTRADA SerieNotaNfentrada,
					                            V.TIPO_TRANSACAO_NFENTRADA TipoTransacaoNfentrada,
					                            V.CONTADOR_NFENTRADA ContadorNfentrada,
					                            V.VAL_PRESENTE_VENDA ValPresenteVenda,
					                            V.QUILOMETRAGEM Quilometragem,
					                            V.OPCIONAIS Opcionais,
					                            V.REVENDA_BANCO RevendaBanco,
					                            V.BANCO Banco,
					                            V.VALOR_GARANTIA ValorGarantia,
					                            V.DTA_INCLUSAO_GARANTIA DtaInclusaoGarantia,
					                            V.DTA_BAIXA_GARANTIA DtaBaixaGarantia,
					                            V.NUMERO_NOTA_GARANTIA NumeroNotaGarantia,
					                            V.SITUACAO_AUXILIAR SituacaoAuxiliar,
					                            V.LOCALIZACAO Localizacao,
					                            V.FORNECEDOR_VENDADIRETA FornecedorVendadireta,
					                            V.MODALIDADE_VENDA_LORNEREN ModalidadeVendaLorneren,
					                            V.IPI_VENDA IpiVenda,
					                            V.PRECO_MINIMO_COMERCIALIZACAO PrecoMinimoComercializacao,
					                            V.TIPO_VENDA TipoVenda,
					                            V.CATEGORIA_VEICULO CategoriaVeiculo,
					                            V.VAL_HOLDBACK ValHoldback,
					                            V.VAL_BONUS ValBonus,
					                            V.VAL_FLOOR_PLAN ValFloorPlan,
					                            V.VAL_CONTRIBUICAO ValContribuicao,
					                            V.FORMA_AQUISICAO FormaAquisicao,
					                            V.FOTO_DOCUMENTO FotoDocumento,
					                            V.ENVIA_FOTO_FRENTE EnviaFotoFrente,
					                            V.ENVIA_FOTO_TRASEIRA EnviaFotoTraseira,
					                            V.ENVIA_FOTO_LATERAL EnviaFotoLateral,
					                            V.ENVIA_FOTO_INTERNA EnviaFotoInterna,
					                            V.ENVIA_FOTO_DOCUMENTO EnviaFotoDocumento,
					                            V.PAGO_FABRICA PagoFabrica,
					                            V.VD_PAGA_FABRICA VdPagaFabrica,
					                            V.EMPRESA_AFX EmpresaAfx,
					                            V.REVENDA_AFX RevendaAfx,
					                            V.BEM_AFX BemAfx,
					                            V.AGREGADO_AFX AgregadoAfx,
					                            V.LOCADO_CONTROLE_LOCACOES LocadoControleLocacoes,
					                            V.LOC_PROPOSTA_RESERVA LocPropostaReserva,
					                            V.LOC_CONTRATO_RESERVA LocContratoReserva,
					                            V.ALIENADO Alienado,
					                            V.FP_JUROS1 FpJuros1,
					                            V.FP_DIAS1 FpDias1,
					                            V.FP_JUROS2 FpJuros2,
					                            V.FP_DIAS2 FpDias2,
					                            V.FP_JUROS3 FpJuros3,
					                            V.FP_DIAS3 FpDias3,
					                            V.FP_JUROS4 FpJuros4,
					                            V.FP_DIAS4 FpDias4,
					                            V.FP_JUROS5 FpJuros5,
					                            V.FP_DIAS5 FpDias5,
					                            V.DTA_REVISAO_ENTREGA DtaRevisaoEntrega,
					                            V.USU_REVISAO_ENTREGA UsuRevisaoEntrega,
					                            V.ENVIADO_H3S EnviadoH3s,
					                            V.EXIBE_ESTOQUEVEIC_MMC ExibeEstoqueveicMmc,
					                            V.PCT_PIS_IMPORTA PctPisImporta,
					                            V.PCT_COFINS_IMPORTA PctCofinsImporta,
					                            V.PCT_BASE_PIS PctBasePis,
					                            V.PCT_BASE_COFINS PctBaseCofins,
					                            V.DTA_INICIO_CORRECAO_POSVENDA DtaInicioCorrecaoPosvenda,
					                            V.DTA_FIM_CORRECAO_POSVENDA DtaFimCorrecaoPosvenda,
					                            V.VERSAO_RENAULT VersaoRenault,
					                            V.EXIBE_SITE_CARCLICK ExibeSiteCarclick,
					                            V.QTD_PARCELAS QtdParcelas,
					                            V.CODIGO_FCI CodigoFci,
					                            V.PRC_IMPORTACAO_CI PrcImportacaoCi,
					                            V.ORIGEM_VEICULO OrigemVeiculo,
					                            V.PCT_IMPOSTO_IMPORTACAO PctImpostoImportacao,
					                            V.ALIQ_MAJORACAO_COFINS AliqMajoracaoCofins,
					                            V.VEI_OBS VeiObs,
					                            V.DTA_ENTRADA_ESTOQUE DtaEntradaEstoque,
					                            V.COM_AVALIAS ComAvalias,
					                            V.DES_AVALIAS DesAvalias,
					                            V.USU_RESP_COMUNICADO UsuRespComunicado,
					                            V.DTA_COMUNICADO DtaComunicado,
					                            V.USU_RESP_TRANSFERENCIA UsuRespTransferencia,
					                            V.DTA_TRANSFERENCIA DtaTransferencia,
					                            V.CFOP_VENDA_DIRETA CfopVendaDireta,
					                            V.CEST Cest,
					                            V.CODIGO_EXTARIFARIO CodigoExtarifario,
					                            V.TIPO_RESERVA TipoReserva,
					                            V.SITUACAO_DESBLOQUEIO SituacaoDesbloqueio,
					                            V.MOTIVO_BLOQUEIO MotivoBloqueio,
					                            V.PRECO_TEMP PrecoTemp,
					                            V.COD_EAN_GTIN CodEanGtin,
					                            V.COD_EAN_TRIB_GTIN CodEanTribGtin,
					                            V.ID_VERSAO IdVersao,
					                            V.ENVIADO_DATALAKE EnviadoDatalake,
					                            V.DTA_ENVIADO_DATALAKE DtaEnviadoDatalake,
					                            V.COD_SEGMENTO_NCM CodSegmentoNcm,
					                            V.COD_FIPE CodFipe,
					                            V.DTA_CANC_NOTA_VENDA_DIRETA DtaCancNotaVendaDireta,
					                            V.REVENDA_TRANSF_SELROZO RevendaTransfSelrozo,
					                            V.COR_INTERNA CorInterna,
					                            V.FOTO_EXTRA_1 FotoExtra1,
					                            V.FOTO_EXTRA_2 FotoExtra2,
					                            V.FOTO_CHASSI FotoChassi,
					                            V.DESPACHANTE_RESTRICAO DespachanteRestricao,
					                            V.DESPACHANTE_COMENTARIO DespachanteComentario,
					                            V.M_ORDEM MOrdem,
					                            V.PER_COMISSAO_CONCESSIONARIA PerComissaoConcessionaria,
                                                V.DISPONIVEL_ECOMMERCE DisponivelEcommerce,
                                                V.PRECO_ECOMMERCE PrecoEcommerce ";
        }

        /// <summary>
        /// Column list of VEI_MODELO under alias M for the same select. FreteVenda and ValSeguro,
        /// read in both invoice branches, come from here.
        /// </summary>
        private static string ColunasVeiModelo()
        {
            // ReSharper disable once UseStringInterpolation
            return
$@"	
				    M.EMPRESA Empresa,
					M.MODELO Modelo,
					M.MODELO_SERVICO ModeloServico,
					M.FAMILIA Familia,
					M.FORMULA Formula,
					M.DES_MODELO DesModelo,
					M.COTA_ATRIBUICAO CotaAtribuicao,
					M.PERCENTUAL_LUCRO PercentualLucro,
					M.PRECO_REPOSICAO PrecoReposicao,
					M.VAL_SEGURO ValSeguro,
					M.CUSTO Custo,
					M.FRETE_VENDA FreteVenda,
					M.PRECO_INDEXADO PrecoIndexado,
					M.MODELO_SIGA ModeloSiga,
					M.VALOR_REVISAO ValorRevisao,
					M.VAL_WEB ValWeb,
					M.CATEGORIA_VEICULO CategoriaVeiculo,
					M.TRIBUTA_VEICULO TributaVeiculo,
					M.TRIBUTA_OPCIONAIS TributaOpcionais,
					M.TRIBUTA_FRETE TributaFrete,
					M.TRIBUTA_SEGURO TributaSeguro,
					M.OCULTAR_REGISTRO OcultarRegistro,
					M.DESCONTO_MAXIMO DescontoMaximo,
					M.SUBSIDIO Subsidio,
					M.PRAZO_GARANTIA PrazoGarantia,
					M.MODELO_WEBMOTORS ModeloWebmotors,
					M.MOLICAR Molicar,
					M.POSICAO_FISCAL PosicaoFiscal,
					M.VERSAO_WEBMOTORS VersaoWebmotors,
					M.TIPO_RENAVAM TipoRenavam,
					M.ESPECIE_RENAVAM EspecieRenavam,
					M.MODELO_RENAVAM ModeloRenavam,
					M.RENAVAM Renavam,
					M.DESCRICAO_PADRAO DescricaoPadrao,
					M.CODIGO_ENGENHARIA_H3S CodigoEngenhariaH3s,
					M.CODIGO_ESTOQUEVEIC_MMC CodigoEstoqueveicMmc,
					M.ID_VERSAO_H3S IdVersaoH3s,
					M.VAL_PINTURA_M ValPinturaM,
					M.VAL_PINTURA_P ValPinturaP,
					M.VAL_PINTURA_E ValPinturaE,
					M.ESPECIE_RENAVAM_IMPORT EspecieRenavamImport,
					M.TIPO_RENAVAM_IMPORT TipoRenavamImport,
					M.MODELO_RENAVAM_IMPORT ModeloRenavamImport,
					M.GERA_DETALHE_NFE GeraDetalheNfe,
					M.MARCA_VEICULO MarcaVeiculo,
					M.MODELO_VEICULO ModeloVeiculo,
					M.VERSAO_VEICULO VersaoVeiculo,
					M.VAL_PREVISTO_MANUTENCAO ValPrevistoManutencao,
					M.MODELO_FVA_VW ModeloFvaVw,
					M.INATIVO Inativo,
					M.LOTACAO Lotacao,
					M.PRECO_MINIMO_COMERCIALIZACAO PrecoMinimoComercializacao,
					M.CODIGO_GSA CodigoGsa,
					M.PRECO_DEFICIENTE PrecoDeficiente,
					M.PESO_LIQUIDO PesoLiquido,
					M.PESO_BRUTO PesoBruto,
					M.CMKG Cmkg,
					M.DIST_EIXO DistEixo,
					M.COND_VIN CondVin,
					M.CM3 Cm3,
					M.MODELO_MONTADORA ModeloMontadora,
					M.CODIGO_FINAME CodigoFiname,
					M.VERSAO_MONTADORA VersaoMontadora,
					M.PER_PRECO_MINIMO PerPrecoMinimo,
					M.DTA_VIGENCIA_PRECOS DtaVigenciaPrecos,
					M.MODELO_RENNOTIA ModeloRennotia,
					M.CODIGO_MODELO_MYHONDA CodigoModeloMyhonda,
					M.CODIGO_VERSAO_MYHONDA CodigoVersaoMyhonda,
					M.ID_ICARROS IdIcarros,
					M.ID_PRODUTO_LANRERIA IdProdutoLanreria,
					M.MODELO_SEMI_CLARO ModeloSemiClaro,
					M.ID_TIPO_VEICULO_DRARORO IdTipoVeiculoDraroro,
					M.COD_FIPE CodFipe,
					M.COD_MODELO_DRABETIX CodModeloDrabetix,
					M.COD_MOTOR CodMotor,
					M.DES_MOTOR DesMotor,
					M.COMBUSTIVEL Combustivel,
					M.MODELO_KATASHIKI ModeloKatashiki,
					M.MODELO_SUFIXO ModeloSufixo,
					M.SERIE_CODE SerieCode,
					M.SERIE_NAME SerieName,
					M.LINE_CODE LineCode,
					M.LINE_NAME LineName,
					M.LEGACY_COMMERCIAL_SUFFIX LegacyCommercialSuffix,
					M.ALIAS Alias,
					M.BUILD_YEAR BuildYear,
					M.MODEL_YEAR ModelYear,
					M.VEHICLE_TYPE VehicleType,
					M.DOORS_NUMBER DoorsNumber,
					M.CYLINDERS Cylinders,
					M.PASSENGERS_NUMBER PassengersNumber,
					M.CNPJ_BILLING CnpjBilling,
					M.IPI_RATE IpiRate,
					M.POWER Power,
					M.ENGINE_DISPLACEMENT EngineDisplacement,
					M.ORIGIN Origin,
					M.FIRST_REVIEW_TERM FirstReviewTerm,
					M.FIRSTREVIEWKM Firstreviewkm,
					M.MODELO_SELROZO ModeloSelrozo,
					M.INATIVO_VENDAS_SELROZO InativoVendasSelrozo,
					M.CHECKLISTID Checklistid,
					M.MODELO_PSA ModeloPsa ";
        }

        /// <summary>
        /// Convenience overload that packs its arguments into CalculaCustoContabilData. An empty
        /// pTipo is passed on as the incidence type.
        /// </summary>
        public decimal CalculaCustoContabil(int empresa, int revenda, string veiculo, string formula, DateTime DtaProcessamento,
            string pTipo = "", IDbTransaction transaction = null)
        {
            CalculaCustoContabilData data = new CalculaCustoContabilData(empresa, revenda, veiculo, formula, DtaProcessamento, pTipo);
            return CalculaCustoContabil(data, transaction);
        }

        /// <summary>
        /// Recomputes a vehicle's accounting cost from the given formula. Only active lines (status
        /// 'A') count, each adding or subtracting its BuscaIncidencia value according to
        /// CustoContabil, and the adjustments from BuscaAjustes are added at the end. The helper's
        /// parameter and vehicle state are reloaded here, overwriting whatever an earlier
        /// calculation left.
        /// </summary>
        public decimal CalculaCustoContabil(CalculaCustoContabilData data, IDbTransaction transaction = null)
        {
            decimal pvCalcValCustoContabil = 0;

            compartilhadoAux.LerParametro(data.Empresa, data.Revenda);
            compartilhadoAux.LerVeiculo(data.Empresa, data.Veiculo, true);

            // When no formula lines come back (null), the result is just the adjustments.
            List<FormulaLinhaCompartilhado> ListFormula = compartilhadoAux.LerFormulaLinha(data.Empresa, data.Formula);

            if (ListFormula != null)
            {
                foreach (FormulaLinhaCompartilhado ojt in ListFormula)
                {
                    if (ojt.Status == 'A')
                    {
                        int iLinhaFormula = ojt.LinhaFormula;
                        // A line without a stored percentage is passed as -999999999, the same
                        // marker the main loop uses for "no percentage".
                        decimal dPercentualVariavel = ojt.Percentual ?? -999999999;

                        switch (ojt.CustoContabil)
                        {
                            case '+':
                                BuscaIncidenciaData buscaIncidenciaDataMais =
                                    new BuscaIncidenciaData(data.Veiculo, data.Formula, data.Empresa, data.Revenda, iLinhaFormula,
                                        dPercentualVariavel, data.DataProcessamento, false, data.Tipo, data.TipoDataOs);
                                pvCalcValCustoContabil += compartilhadoAux.BuscaIncidencia(buscaIncidenciaDataMais);
                                break;
                            case '-':
                                BuscaIncidenciaData buscaIncidenciaDataMenos =
                                    new BuscaIncidenciaData(data.Veiculo, data.Formula, data.Empresa, data.Revenda, iLinhaFormula,
                                        dPercentualVariavel, data.DataProcessamento, false, data.Tipo, data.TipoDataOs);
                                pvCalcValCustoContabil -= compartilhadoAux.BuscaIncidencia(buscaIncidenciaDataMenos);
                                break;
                        }
                    }
                }
            }

            // Adjustments are always added, even when the formula has no lines.
            pvCalcValCustoContabil += BuscaAjustes(data.Veiculo, data.DataProcessamento, transaction);

            return pvCalcValCustoContabil;
        }

        /// <summary>
        /// Sums the adjustment movements (transaction subtype 'A') of the vehicle on invoices with
        /// status 'F' or 'A', dated up to the processing date. Type 'S' counts as negative and any
        /// other type as positive: entries of 500 and 200, the second of type 'S', give 300. With
        /// no matching rows, SUM yields null, which becomes 0.
        /// </summary>
        public decimal BuscaAjustes(string veiculo, DateTime dtaProcessamento, IDbTransaction transaction = null)
        {
            return DbContext.Obter<ValorAjusteAux>(@"SELECT SUM(MV.VAL_CUSTO*CASE WHEN TT.TIPO = 'S' THEN -1 ELSE 1 END) AS ValorAjuste
								     FROM FAT_MOVIMENTO_VEICULO MV, FAT_MOVIMENTO_CAPA MC, FAT_TIPO_TRANSACAO TT
								    WHERE MV.VEICULO = :veiculo
								  and MV.TIPO_TRANSACAO = TT.TIPO_TRANSACAO
								  and TT.SUBTIPO_TRANSACAO = 'A'
								  and MC.STATUS IN ('F', 'A')
								  and MC.EMPRESA = MV.EMPRESA
								  and MC.REVENDA = MV.REVENDA
								  and MC.NUMERO_NOTA_FISCAL = MV.NUMERO_NOTA_FISCAL
								  and MC.SERIE_NOTA_FISCAL = MV.SERIE_NOTA_FISCAL
								  and MC.TIPO_TRANSACAO = MV.TIPO_TRANSACAO
								  and MC.DTA_DOCUMENTO <= :pdtaDocumento
								  and MC.CONTADOR = MV.CONTADOR", new { veiculo, pdtaDocumento = dtaProcessamento }, transaction)
                                                        .ValorAjuste.GetValueOrDefault();
        }
        /// <summary>
        /// Reads one vehicle with its model columns, its tracking record (matched by chassis) and
        /// an optional edition. The inner joins mean a vehicle without a matching model or tracking
        /// record returns no row. PrecoPublico prefers the edition's price and paint surcharge over
        /// the model's, each falling back to 0: no edition price, a model price of 80000 and an
        /// edition surcharge of 1500 for paint type 'M' give 81500.
        /// </summary>
        public RetornoSqlVeiculo ObterVeiculo(int empresa, string veiculo, IDbTransaction transaction)
        {
            string query =
$@"SELECT {ColunasVeiVeiculo()},
									   case f.tipo_pintura
									        when 'M' then
											     coalesce(e.preco_publico, m.preco_publico, 0) + coalesce(e.val_pintura_m, m.val_pintura_m, 0) 
											when 'P' then
											     coalesce(e.preco_publico, m.preco_publico, 0) + coalesce(e.val_pintura_p, m.val_pintura_p, 0) 
											when 'E' then
														 coalesce(e.preco_publico, m.preco_publico, 0) + coalesce(e.val_pintura_e, m.val_pintura_e, 0)
											else
														 coalesce(e.preco_publico, m.preco_publico, 0)
										end PrecoPublico,
									    {ColunasVeiModelo()},
									    f.ANO_FABRICACAO AnoFabricacao,
										f.ANO_MODELO AnoModelo,
										f.PACOTE Pacote,
										f.PORTAS Portas,
										f.TIPO_PINTURA TipoPintura,
										f.EDICAO EdicaoModelo
								   from VEI_VEICULO V
								  inner join VEI_MODELO m on (v.EMPRESA = m.EMPRESA and v.MODELO = m.MODELO)
								  inner join OFI_FICHA_SEGUIMENTO f on (v.CHASSI = f.CHASSI)
								   left outer join VEI_MODELO_EDICAO e on (e.EMPRESA = m.EMPRESA and
														e.MODELO = m.MODELO and
														e.EDICAO = f.EDICAO and
														e.ANO_MODELO = f.ANO_MODELO)
								  where v.EMPRESA = :empresa
									and V.VEICULO = :veiculo";

            return DbContext.Obter<RetornoSqlVeiculo>(query, new { empresa, veiculo }, transaction);
        }
        /// <summary>
        /// Sets the helper's sale value when the vehicle has no outgoing invoice, records proposal
        /// and negotiation on the helper, writes VAL_PRESENTE_VENDA and returns the nominal sale
        /// value; nothing is discounted in this branch.
        /// </summary>
        public decimal ProcessaNotaFiscalSaidaZero(RetornoSqlVeiculo sqlVeiculo, int empresa, int revenda, int proposta, int negociacao, VeiculoCompartilhadoModulo modulo, IDbTransaction transaction = null)
        {
            decimal pvCalcValCustoContabil;
            // A nonnegative credit notification uses purchase value plus dealer commission. In
            // that case the original price, freight and insurance fields keep whatever the helper
            // already held.
            if ((sqlVeiculo.NotificacaoCredito != null) && (sqlVeiculo.NotificacaoCredito >= 0))
            {
                // A missing dealer commission counts as 0.
                modulo.DPbValorVenda = (sqlVeiculo.ValCompra + sqlVeiculo.ValComissaoConcessionaria.GetValueOrDefault(0m));
            }
            else if (modulo.Parametro?.ValVeiculoCR.ToString() == "2" || sqlVeiculo.NovoUsado == 'U')
            {
                // Parameter ValVeiculoCR "2", or a used vehicle, takes the dealer price as both
                // original price and sale value, with freight and insurance set to 0.
                modulo.DPvPrecoPublicoOri = sqlVeiculo.PrecoConcessionaria.GetValueOrDefault(0m);
                modulo.DPbValorVenda = sqlVeiculo.PrecoConcessionaria.GetValueOrDefault(0m);
                modulo.DPvFreteVenda = 0m;
                modulo.DPvValorSeguro = 0m;
            }
            else
            {
                // Otherwise the sale value is public price plus freight, insurance and optionals.
                // Example: 80000 + 1200 + 300 + 2500 in optionals = 84000.
                decimal preConcessionaria = (decimal)sqlVeiculo.PrecoPublico.GetValueOrDefault(0);
                modulo.DPvPrecoPublicoOri = (decimal)sqlVeiculo.PrecoPublico.GetValueOrDefault(0);
                modulo.DPvFreteVenda = (decimal)sqlVeiculo.FreteVenda.GetValueOrDefault(0);
                modulo.DPvValorSeguro = (decimal)sqlVeiculo.ValSeguro.GetValueOrDefault(0);

                // Each optional of the chassis is priced by its own value, then the edition's
                // value, then the model's value.
                FichaOpcionalAux fichaOpcionalAux = DbContext.Obter<FichaOpcionalAux>(@"SELECT SUM(COALESCE(F.VAL_OPCIONAL, E.VAL_OPCIONAL, O.VAL_OPCIONAL)) ValOpcional
												 FROM OFI_FICHA_OPCIONAL F
												INNER JOIN OFI_FICHA_SEGUIMENTO S
												   ON (S.CHASSI = F.CHASSI)
												INNER JOIN VEI_OPCIONAL_MODELO O
												   ON (O.EMPRESA = F.EMPRESA AND
												   O.MODELO = F.MODELO AND
												   O.OPCIONAL = F.OPCIONAL)
												 LEFT OUTER JOIN VEI_OPCIONAL_MODELO_EDICAO E
												   ON (E.EMPRESA = F.EMPRESA AND
												   E.MODELO = F.MODELO AND
												   E.OPCIONAL = F.OPCIONAL AND
												   E.ANO_MODELO = S.ANO_MODELO AND
												   E.EDICAO = S.EDICAO)
												WHERE F.CHASSI = :chassi", new { chassi = sqlVeiculo.Chassi }, transaction);
                // A chassis without optionals gives a null sum, which counts as 0.
                modulo.DPbValorVenda = ((preConcessionaria + modulo.DPvFreteVenda + modulo.DPvValorSeguro) + fichaOpcionalAux.ValOpcional.GetValueOrDefault());
            }

            // The negotiation overrides the values above only when company, reseller, proposal and
            // negotiation are all nonzero. Its payments replace the sale value only when the
            // payment query returns a nonnull sum.
            if (empresa != 0 && revenda != 0 && proposta != 0 && negociacao != 0)
            {
                VeiNegociacaoAux negociacaoAux = DbContext.Obter<VeiNegociacaoAux>(@"SELECT VAL_VEICULO ValVeiculo,
																VAL_FRETE ValFrete,
																VAL_SEGURO ValSeguro
															   from VEI_NEGOCIACAO
															  where EMPRESA = :empresa
																and REVENDA = :revenda
																and PROPOSTA = :proposta
																and NEGOCIACAO = :negociacao", new { empresa, revenda, proposta, negociacao }, transaction);

                // Without a negotiation row, the values chosen above stay unchanged.
                if (negociacaoAux != null)
                {
                    modulo.DPvPrecoPublicoOri = negociacaoAux.ValVeiculo;
                    modulo.DPvFreteVenda = negociacaoAux.ValFrete.GetValueOrDefault(0);
                    modulo.DPvValorSeguro = negociacaoAux.ValSeguro.GetValueOrDefault(0);

                    VeiPagamentoAux pagamentoAux = DbContext.Obter<VeiPagamentoAux>(@"SELECT SUM(VAL_PAGAMENTO) ValPagamento
											 FROM VEI_PAGAMENTO
											where EMPRESA = :empresa
											  and REVENDA = :revenda
											  and PROPOSTA = :proposta
											  and NEGOCIACAO = :negociacao", new { empresa, revenda, proposta, negociacao }, transaction);

                    if (pagamentoAux != null && pagamentoAux.ValPagamento.HasValue)
                    {
                        modulo.DPbValorVenda = pagamentoAux.ValPagamento.GetValueOrDefault(0);
                    }
                }
            }

            // Although named as a cost, this holds the sale value, which is stored and returned as
            // the present sale value.
            pvCalcValCustoContabil = modulo.DPbValorVenda;

            // BuscaProposta's first output is discarded. The IPvProposta and IPvNegociacao set
            // here are what the history delete and inserts use.
            modulo.BuscaProposta(empresa, revenda, modulo.Veiculo.Veiculo, out _, out int outProposta);

            modulo.IPvProposta = outProposta;
            modulo.IPvNegociacao = modulo.BuscaNegociacao(empresa, revenda, modulo.IPvProposta);

            // The update runs even when the sale value came out as 0.
            DbContext.Execute(@"UPDATE VEI_VEICULO SET VAL_PRESENTE_VENDA = :valPresente
								  where EMPRESA = :empresa
								    and VEICULO = :veiculo", new { valPresente = pvCalcValCustoContabil, empresa, veiculo = modulo.Veiculo.Veiculo }, transaction);

            return pvCalcValCustoContabil;
        }
        /// <summary>
        /// Sets the helper's sale value from the outgoing invoice and discounts its installments.
        /// Original price, freight and insurance are taken from the vehicle first, whether or not
        /// the invoice is found.
        /// </summary>
        private decimal ProcessaNotaFiscalSaidaNaoZero(RetornoSqlVeiculo sqlVeiculo, int empresa, int revenda,
            int? indicePagto, IDbTransaction transaction = null)
        {
            compartilhadoAux.DPvPrecoPublicoOri = (decimal)sqlVeiculo.PrecoPublico.GetValueOrDefault(0);
            compartilhadoAux.DPvFreteVenda = (decimal)sqlVeiculo.FreteVenda.GetValueOrDefault(0);
            compartilhadoAux.DPvValorSeguro = (decimal)sqlVeiculo.ValSeguro.GetValueOrDefault(0);

            // The invoice key comes from the vehicle's NFSAIDA columns; missing numeric parts
            // become 0.
            int empresaNF = sqlVeiculo.EmpresaNfsaida.GetValueOrDefault(0);
            int revendaNF = sqlVeiculo.RevendaNfsaida.GetValueOrDefault(0);
            string serieNF = sqlVeiculo.SerieNotaFiscalNfsaida;
            long notaNF = sqlVeiculo.NumeroNotaNfsaida.GetValueOrDefault(0);
            string transacaoNF = sqlVeiculo.TipoTransacaoNfsaida;
            int contadorNF = sqlVeiculo.ContadorNfsaida.GetValueOrDefault(0);

            decimal pvValPresenteVenda = 0;

            // DtaEntradaSaida is read as a non-nullable date and becomes the target date of every
            // installment below.
            FatMovimentoCapaAux fatCapaAux = DbContext.Obter<FatMovimentoCapaAux>(@"select TOT_NOTA_FISCAL TotalNotaFiscal,
							                                   VALDESCONTO ValDesconto,
							                                   DTA_ENTRADA_SAIDA DtaEntradaSaida,
							                                   FATOPERACAO FatOperacao
							                                  from FAT_MOVIMENTO_CAPA
							                                 where EMPRESA = :empresa
							                               and REVENDA = :revenda
							                                   and SERIE_NOTA_FISCAL = :serieNf
							                                   and NUMERO_NOTA_FISCAL = :notaNf
							                               and TIPO_TRANSACAO = :transacao
							                                   and CONTADOR = :contador", new
            {
                empresa = empresaNF,
                revenda = revendaNF,
                serieNf = serieNF,
                notaNf = notaNF,
                transacao = transacaoNF,
                contador = contadorNF
            }, transaction);

            // When the invoice header is not found, the method returns 0 without touching
            // VAL_PRESENTE_VENDA, the sale value or the proposal on the helper.
            if (fatCapaAux != null)
            {
                // Example: an invoice total of 90000 with a discount of 2000 gives a sale value of
                // 88000.
                decimal pvValorNF = fatCapaAux.TotalNotaFiscal.GetValueOrDefault(0) - fatCapaAux.ValDesconto.GetValueOrDefault(0);
                compartilhadoAux.DPbValorVenda = pvValorNF;

                DateTime dDtEntradaSaida = fatCapaAux.DtaEntradaSaida;
                int iFatOperacao = fatCapaAux.FatOperacao.GetValueOrDefault(0);

                compartilhadoAux.BuscaProposta(empresa, revenda, compartilhadoAux.Veiculo.Veiculo,
                    out int _, out int outProposta);

                compartilhadoAux.IPvProposta = outProposta;
                compartilhadoAux.IPvNegociacao = compartilhadoAux.BuscaNegociacao(empresa, revenda, compartilhadoAux.IPvProposta);

                // The installment rows of the invoice's operation are looked up with the caller's
                // company and reseller.
                List<FatOperacaoCondicaoAux> fatOpCondAux = DbContext.ObterLista<FatOperacaoCondicaoAux>(@"select VAL_OPERACAO_CONDICAO ValOperacaoCondicao,
							                                           DTA_VENCIMENTO_CHEQUE DtaVencimentoCheque
							                                          from FAT_OPERACAO_CONDICAO
							                                         where EMPRESA = :empresa
							                                           and REVENDA = :revenda
							                                           and OPERACAO = :operacao", new { empresa, revenda, operacao = iFatOperacao },
                                                                                                    transaction);

                // Starts at zero and is summed only when the list is not null.
                decimal TotalParcelasPresente = 0;

                if (fatOpCondAux == null)
                {
                    TotalParcelasPresente = compartilhadoAux.DPbValorVenda; // se não existe parcelas, usa o valor de venda
                }
                else
                {
                    // Each installment goes through CalculaValorPresente with the payment index (0
                    // without a 'C' line), its due date (today when missing) and the invoice's
                    // entry/exit date, and the results are summed.
                    foreach (FatOperacaoCondicaoAux dr in fatOpCondAux)
                    {
                        TotalParcelasPresente += compartilhadoAux.CalculaValorPresente(empresa, revenda, indicePagto.GetValueOrDefault(0),
                            " ", "", dr.ValOperacaoCondicao, dr.DtaVencimentoCheque.GetValueOrDefault(DateTime.Now), dDtEntradaSaida);
                    }
                }

                // An empty installment list leaves the total at 0, and so does a sum that cancels
                // out; both fall back to the nominal sale value.
                if (TotalParcelasPresente == 0)
                {
                    pvValPresenteVenda = compartilhadoAux.DPbValorVenda;
                }
                else
                {
                    pvValPresenteVenda = TotalParcelasPresente;
                }

                // Stores the discounted total, not the invoice value, unless the fallback above
                // applied.
                DbContext.Execute(@"update VEI_VEICULO 
                                        set VAL_PRESENTE_VENDA = :valPresente
								      where EMPRESA = :empresa
								        and VEICULO = :veiculo", new { valPresente = pvValPresenteVenda, empresa, veiculo = compartilhadoAux.Veiculo.Veiculo }, transaction);
            }
            // Returns the present sale value that the "K" lines compare with the present total
            // cost.
            return pvValPresenteVenda;
        }

    }
}
