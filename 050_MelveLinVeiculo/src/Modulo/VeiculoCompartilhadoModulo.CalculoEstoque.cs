/*
 * Computes stock figures for vehicles: days in stock, sale and table prices, optional-item and
 * package values, bonus values for result rows, and financial, commission and cash-price bases
 * from formula lines. The list methods walk result rows and reload parameters only when the
 * company/branch pair changes. They load each row's vehicle, then call CalculoDiasEstoque and
 * CalculoValorVenda. CalculoValorVenda may go on to BuscaValorCadastroModelos, which combines a
 * Drabetix DI price, edition or public price with freight, insurance, optionals and package. The
 * instance members Veiculo and Parametro are shared by every step; methods discard them when their
 * keys differ from the request and reload them. Most methods rethrow any failure as
 * BeltaroException with the inner message appended.
 */
using MelveLin.DTO.Interfaces.VeiculoCompartilhado;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.Drabetix.Modulo; 
using MelveLin.Infra.Modulos;
using MelveLin.SisLog.Modulo;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.Veiculo.Modulo
{
    public partial class VeiculoCompartilhadoModulo : BaseModulo, IVeiculoCompartilhadoModulo
    {
        #region Métodos

        #region Métodos Publicos

        /// <summary>
        /// Adds the sold and direct-sale counts and subtracts returns, each only when its flag is
        /// set. For example, (true, 10, true, 3, true, 2) gives 10 + 3 - 2 = 11, and all flags
        /// false gives 0.
        /// </summary>
        public static int CalculaTotalVendas(bool Vendido, int vendidoValue, bool VendaDir, int vendaDirValue, bool Devolucao, int devolucaoValue)
        {
            int retorno = 0;

            if (Vendido)
            {
                retorno += vendidoValue;
            }

            if (VendaDir)
            {
                retorno += vendaDirValue;
            }

            if (Devolucao)
            {
                retorno -= devolucaoValue;
            }

            return retorno;
        }

        public List<ResultadoBuscaEstoqueIntermediario> AtualizaEstMedio(List<ResultadoBuscaEstoqueIntermediario> pData, DateTime pDataProcessamento)
        {
            try
            {
                // Hold the last company/branch pair seen so parameters and brand are reloaded only
                // when the pair changes between rows; rows grouped by company and branch cause
                // fewer reloads.
                int lEmp = 0, lRev = 0;

                if (pData != null)
                {
                    foreach (var r in pData)
                    {
                        // Only accounting or in-transit rows get an average-stock value; other
                        // rows are returned unchanged.
                        if (r.Contabil == 1 || r.Transito == 1)
                        {
                            if (lEmp != r.Empresa || lRev != r.Revenda)
                            {
                                lEmp = r.Empresa;
                                lRev = r.Revenda;
                                LerParametro(lEmp, lRev);
                                SPvMarca = ObterMarca(lEmp, lRev);
                            }

                            // Loading the row's vehicle first lets CalculoDiasEstoque find a
                            // Veiculo whose company and code match, so it does not load it again.
                            LerVeiculo(r.Empresa, r.Veiculo, true);
                            r.EstMedio = CalculoDiasEstoque(r.Empresa, r.Veiculo, pDataProcessamento);
                        }
                    }
                }
                // The same list instance is returned, with its rows updated in place; a null list
                // is returned as null.
                return pData;
            }
            catch (Exception ex)
            {
                // Any failure is rethrown as BeltaroException carrying only the inner message, so
                // callers see one exception type.
                throw new BeltaroException("Falha ao atualizar o estoque médio. " + ex.Message);
            }

        }

        public List<ResultadoBuscaEstoqueIntermediario> CalculaEstoqueIntermediario(List<ResultadoBuscaEstoqueIntermediario> pData, DateTime PDataProcessamento, bool PUsaPrecoEdicao, bool PUsaPrecoPacote, bool PCalculaBonus = false)
        {
            // lEmp is set inside the try, and lRev starts at 0, so the first row only triggers a
            // parameter load when its company or branch is not 0.
            int lEmp, lRev = 0;
            try
            {
                lEmp = 0;

                if (pData != null)
                {
                    foreach (var r in pData)
                    {
                        if (lEmp != r.Empresa || lRev != r.Revenda)
                        {
                            LerParametro(r.Empresa, r.Revenda);
                            lEmp = r.Empresa;
                            lRev = r.Revenda;
                            SPvMarca = ObterMarca(lEmp, lRev);
                        }

                        LerVeiculo(r.Empresa, r.Veiculo, true);

                        // Rows whose vehicle could not be loaded keep their incoming price, stock
                        // and bonus values.
                        if (Veiculo != null)
                        {
                            // The table price uses mode '1' (model registry) for new vehicles and
                            // '2' (dealer price) for all others. CalculoValorVenda still returns
                            // the dealer price when the loaded vehicle is marked used.
                            if (r.NovoUsado == 'N')
                            {
                                r.PrecoTabela = CalculoValorVenda(r.Empresa, r.Revenda, '1', r.Veiculo, PDataProcessamento, PUsaPrecoEdicao, PUsaPrecoPacote);
                            }
                            else
                            {
                                r.PrecoTabela = CalculoValorVenda(r.Empresa, r.Revenda, '2', r.Veiculo, PDataProcessamento, PUsaPrecoEdicao, PUsaPrecoPacote);
                            }

                            if (r.Contabil == 1 || r.Transito == 1)
                            {
                                r.EstMedio = CalculoDiasEstoque(r.Empresa, r.Veiculo, PDataProcessamento);
                            }

                            // Sale value is set only for value modes '1' to '3'. New vehicles use
                            // the row's own mode, and the rest always use the dealer price.
                            if (r.VCR == '1' || r.VCR == '2' || r.VCR == '3')
                            {
                                if (r.NovoUsado == 'N')
                                {
                                    r.Venda = CalculoValorVenda(r.Empresa, r.Revenda, r.VCR, r.Veiculo, PDataProcessamento, PUsaPrecoEdicao, PUsaPrecoPacote);
                                }
                                else
                                {
                                    r.Venda = CalculoValorVenda(r.Empresa, r.Revenda, '2', r.Veiculo, PDataProcessamento, PUsaPrecoEdicao, PUsaPrecoPacote);
                                }
                            }

                            if (PCalculaBonus)
                            {
                                // Missing edition becomes its default value, and missing
                                // factory-invoice or sale dates fall back to the processing date
                                // before the bonus lookup.
                                r.Bonus = BuscaValorBonus(r.Veiculo, r.Chassi, r.Modelo, r.Edicao.GetValueOrDefault(), r.Pacote, r.DtaFatFabrica ?? PDataProcessamento, r.DtaVenda ?? PDataProcessamento, r.Empresa, r.AnoFabricacao, r.AnoModelo, r.NumeroPortas);
                            }
                        }
                    }
                }

                return pData;
            }
            catch (Exception ex)
            {
                throw new BeltaroException("Falha ao calcular estoque intermediário. " + ex.Message);
            }

        }

        /// <summary>
        /// Returns 0 when no vehicle can be loaded or when the parameter's first character is not
        /// '1', '2' or '3'.
        /// </summary>
        public int CalculoDiasEstoque(int PEmpresa, string PVeiculo, DateTime PDataProcessamento)
        {
            try
            {
                var retorno = 0;

                // Drops the shared vehicle if it belongs to another company or vehicle code, so
                // the day count never uses data from a different vehicle.
                if (Veiculo != null)
                {
                    if (Veiculo.Empresa != PEmpresa || Veiculo.Veiculo != PVeiculo)
                    {
                        Veiculo = null;
                    }
                }

                if (Veiculo == null)
                {
                    LerVeiculo(PEmpresa, PVeiculo, true);
                }

                if (Veiculo != null)
                {
                    if (Parametro != null)
                    {
                        // The first character of the parameter chooses the start date: '1'
                        // correction start, '2' factory invoice, '3' entry. The end date is the
                        // sale date, or the processing date when the vehicle is unsold.
                        switch (Parametro.DtaCalculoEstoque[0])
                        {
                            case '1':
                                {
                                    // .Value on a missing correction-start date throws, and the
                                    // catch below turns that into a BeltaroException.
                                    retorno = ((Veiculo.DtaVenda ?? PDataProcessamento) - Veiculo.DtaInicioCorrecao).Value.Days;
                                    break;
                                }
                            case '2':
                                {
                                    retorno = ((Veiculo.DtaVenda ?? PDataProcessamento) - Veiculo.DtaFatFabrica).Value.Days;
                                    break;
                                }
                            case '3':
                                {
                                    retorno = ((Veiculo.DtaVenda ?? PDataProcessamento) - Veiculo.DtaEntrada).Days;
                                    break;
                                }
                        }
                    }
                    else
                    {
                        // Without parameters the count runs from entry. For example, an unsold
                        // vehicle entered 30 days before the processing date gives 30.
                        retorno = ((Veiculo.DtaVenda ?? PDataProcessamento) - Veiculo.DtaEntrada).Days;
                    }
                }

                return retorno;
            }
            catch (Exception ex)
            {
                throw new BeltaroException("Falha ao calcular dias em estoque." + ex.Message);
            }

        }

        /// <summary>
        /// Gives the same day count from dates passed in instead of the loaded vehicle. PDataRef is
        /// used as the end date as given, with no sale-date substitution.
        /// </summary>
        public int CalculoDiasEstoque(int PEmpresa, int PRevenda, DateTime PDataRef, DateTime DtaInicioCorrecao, DateTime DtaFatFabrica, DateTime DtaEntrada)
        {
            try
            {
                var retorno = 0;

                // Parameters already loaded are kept even when they belong to another company or
                // branch; they are loaded only when none are present.
                if (Parametro == null)
                {
                    LerParametro(PEmpresa, PRevenda);
                }

                if (Parametro != null)
                {
                    switch (Parametro.DtaCalculoEstoque[0])
                    {
                        case '1':
                            {
                                retorno = (PDataRef - DtaInicioCorrecao).Days;
                                break;
                            }
                        case '2':
                            {
                                retorno = (PDataRef - DtaFatFabrica).Days;
                                break;
                            }
                        case '3':
                            {
                                retorno = (PDataRef - DtaEntrada).Days;
                                break;
                            }
                    }
                }
                else
                {
                    retorno = (PDataRef - DtaEntrada).Days;
                }

                return retorno;
            }
            catch (Exception ex)
            {
                throw new BeltaroException("Falha ao calcular dias em estoque." + ex.Message);
            }

        }

        /// <summary>
        /// Returns 0 when the vehicle cannot be loaded or the mode is not '1', '2' or '3'.
        /// </summary>
        public decimal CalculoValorVenda(int PEmpresa, int PRevenda, char? PValorCR, string PVeiculo, DateTime PDataProcessamento, bool PUsaPrecoEdicao, bool PUsaPrecoPacote)
        {
            try
            {
                var retorno = 0.0m;

                // Both shared members are checked against the requested keys and cleared on
                // mismatch, so the loads below fetch the right vehicle and parameters.
                if (Veiculo != null)
                {
                    if (Veiculo.Empresa != PEmpresa || Veiculo.Veiculo != PVeiculo)
                    {
                        Veiculo = null;
                    }
                }


                if (Parametro != null)
                {
                    if (Parametro.Empresa != PEmpresa || Parametro.Revenda != PRevenda)
                    {
                        Parametro = null;
                    }
                }

                if (Veiculo == null)
                {
                    LerVeiculo(PEmpresa, PVeiculo, true);
                }

                if (Parametro == null)
                {
                    LerParametro(PEmpresa, PRevenda);
                }

                if (Veiculo != null)
                {
                    // A null mode means the default comes from the parameters, which must then be
                    // present. The exception thrown here is caught below and wrapped again with
                    // its message.
                    if (PValorCR == null)
                    {
                        if (Parametro is null)
                        {
                            throw new BeltaroException("Não foi possível carregar os parâmetros do veículo.", new System.Diagnostics.StackTrace(true));
                        }
                        PValorCR = Parametro.ValVeiculoCR;

                    }

                    // The dealer price wins whenever mode is '2' or the vehicle is used, whatever
                    // mode was requested. A missing dealer price gives 0.
                    if (PValorCR == '2' || Veiculo.NovoUsado == 'U')
                    {
                        return Veiculo.PrecoConcessionaria ?? 0;
                    }

                    if (PValorCR != null)
                    {
                        switch (PValorCR)
                        {
                            case '1':
                                {
                                    retorno = BuscaValorCadastroModelos(PEmpresa, PRevenda, PVeiculo, PUsaPrecoEdicao,PUsaPrecoPacote);
                                    break;
                                }
                            case '2':
                                {
                                    retorno = Veiculo.PrecoConcessionaria ?? 0;
                                    break;
                                }
                            case '3':
                                {
                                    // Mode '3' prices from the vehicle's desired profit
                                    // percentage, passing the fixed "L" and "P" arguments.
                                    retorno = CalculaValorCfeLucroDesejado(PEmpresa, PRevenda, PVeiculo, "L", "P", Veiculo.PercentualLucro, PDataProcessamento, PUsaPrecoEdicao, PUsaPrecoPacote);
                                    break;
                                }
                        }
                    }
                }

                return retorno;
            }
            catch (Exception ex)
            {
                throw new BeltaroException("Falha ao calcular valor de venda. " + ex.Message);
            }

        }

        /// <summary>
        /// The order of these steps matters. First a Drabetix DI price is taken, for new vehicles in
        /// a sellable stock situation. An edition price then overrides it when editions are
        /// enabled. A zero result falls back to the public price. Freight, insurance and extras are
        /// added on top, and the package value last when enabled. For example, a public price of
        /// 100000 with 1500 freight, 0 insurance, 2000 extras and 3000 package gives 106500.
        /// </summary>
        public decimal BuscaValorCadastroModelos(int empresa, int revenda, string veiculo, bool usaPrecoEdicao, bool usaPrecoPacote)
        {
            // This vehicle comes from a separate module and decides only the Drabetix branch. All
            // later values read the shared Veiculo, which callers load beforehand.
            VeiVeiculoModulo _veiVeiculoModulo = new VeiVeiculoModulo();
            var retorno = 0.0m;
            var veiVeiculo = _veiVeiculoModulo.ObterVeiculo(empresa,veiculo);
            if(new NisParametroModulo().UtilizaDrabetixDi(empresa,revenda) 
                    && veiVeiculo.NovoUsado == 'N' 
                    && SituacoesVeiculoEstoqueDisponivelVenda(veiVeiculo.Situacao))
            {
                // The double from the ficha lookup goes through its string form to become a
                // decimal.
                retorno = BuscarValorFichaEvtanix(empresa,veiVeiculo.Modelo,veiVeiculo.Chassi).ToString().ToDecimal();
            }

            if (usaPrecoEdicao)
            {
                if (Veiculo.EdicaoModelo != null)
                {
                    // When editions are enabled and an edition exists, its value replaces any
                    // Drabetix price, even when the edition value is 0.
                    retorno = new VeiModeloEdicaoModulo().BuscaValorEdicao(empresa, Veiculo.Modelo, Veiculo.TipoPintura, Veiculo.EdicaoModelo, Veiculo.AnoModelo);
                }
            }

            // A zero here, from no Drabetix price, no edition or a zero edition value, falls back
            // to the public price.
            if (retorno == decimal.Zero)
            { 
                retorno = Veiculo.PrecoPublico;
            }

            // Parameters must match this company and branch, because the optionals flag below is
            // read from them. They are reset and reloaded when they do not match.
            if (Parametro != null)
            {
                if (Parametro.Empresa != empresa || Parametro.Revenda != revenda)
                {
                    Parametro = null;
                }
            }

            if (Parametro == null)
            {
                LerParametro(empresa, revenda);
            }

            if (Parametro == null)
            {
                throw new BeltaroException("Não foi possível carregar os parâmetros do veículo.", new System.Diagnostics.StackTrace(true));
            }

            // Missing freight or insurance counts as 0. Optionals are added only when the
            // parameter flag allows it (see SomaOpcionais).
            retorno += (Veiculo.FreteVenda ?? 0) + (Veiculo.ValSeguro ?? 0) + SomaOpcionais(Parametro.ImprimeValorOpcionaisRel, Veiculo.Chassi);

            if (usaPrecoPacote)
            {
                retorno += BuscaValorPacote(empresa, Veiculo.Pacote, Veiculo.AnoModelo, Veiculo.TipoPintura);
            }

            return retorno;
        }

        /// <summary>
        /// Runs the situation query on every call and does a linear scan of the result. Returns
        /// true only when the given situation is one located in stock ('E') and marked available
        /// for sale ('S').
        /// </summary>
        public bool SituacoesVeiculoEstoqueDisponivelVenda(string situacao)
        {
            var sql = @"SELECT DISTINCT SITUACAO 
                                   FROM VEI_SITUACAO 
                                  WHERE LOCALIZACAO = 'E' 
                                    AND DISP_VENDA = 'S'";
            var retorno = base.DbContext.ObterLista<string>(sql);

            foreach (string s in retorno)
            {
                if (s == situacao)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Two-step lookup: colour and years come from the chassis' tracking ficha, joined to its
        /// model code, then the public price is looked up for that colour/model/year set. Returns 0
        /// when any step finds nothing.
        /// </summary>
        public double BuscarValorFichaEvtanix(int empresa, string modelo, string chassi)
        {
            var cor = "";
            var anoModelo = "";
            var anoFabricacao = "";
            var precoPublico = 0.0;

            var sql = @" SELECT OFS.COR Cor,
                                 OFS.ANO_FABRICACAO AnoFabricacao,
                                 OFS.ANO_MODELO AnoModelo
                            FROM OFI_FICHA_SEGUIMENTO OFS
                           inner join VEI_MODELO_SEMI_CLARO VMCI on
                                 (VMCI.MODELO = OFS.MODELO
                                 AND VMCI.EMPRESA = OFS.EMPRESA
                                 AND VMCI.CODIGO_SEMI_CLARO = OFS.CODIGO_SEMI_CLARO
                                 AND VMCI.ANO_FABRICACAO = OFS.ANO_FABRICACAO
                                 AND VMCI.ANO_MODELO = OFS.ANO_MODELO)
                           WHERE OFS.CHASSI = :chassi
                             AND OFS.EMPRESA = :empresa";
            var retorno = base.DbContext.Obter<FichaSeguimentoAuxiliar>(sql, new { chassi, empresa });

            cor = retorno?.Cor;
            anoModelo = retorno?.AnoModelo;
            anoFabricacao = retorno?.AnoFabricacao;

            // The price lookup is skipped unless colour is present and both years are present and
            // greater than zero, so partial ficha data yields 0.
            if (!string.IsNullOrEmpty(cor) && !string.IsNullOrEmpty(anoModelo) && anoModelo.ToInt() > 0 &&
                !string.IsNullOrEmpty(anoFabricacao) && anoFabricacao.ToInt() > 0)
            {
                sql = @" SELECT VMC.PRECO_PUBLICO
                            FROM VEI_MODELO_COR VMC
                           WHERE VMC.ANO_FABRICACAO = :anoFabricacao
                             AND VMC.ANO_MODELO = :anoModelo
                             AND VMC.COR = :cor
                             AND VMC.MODELO = :modelo
                             AND VMC.EMPRESA = :empresa";
                VeiModeloPrecoPublico modeloPublico = base.DbContext.Obter<VeiModeloPrecoPublico>(sql, new { anoFabricacao, anoModelo, cor, modelo, empresa });

                if (modeloPublico != null)
                    precoPublico = modeloPublico.PrecoPublico;
            }
            

            return precoPublico;
        }
 
        /// <summary>
        /// Returns 0 unless the flag is 'S'. Each optional's value comes from the ficha row first,
        /// then the edition-specific row for the chassis' model year and edition, then the model
        /// default, and the values are summed.
        /// </summary>
        public decimal SomaOpcionais(char pfConsideraOpc, string pfChassi)
        {
            try
            {
                var retorno = 0.0m;

                if (pfConsideraOpc == 'S')
                {
                    var vSQL = @$"select sum(coalesce(o.val_opcional, e.val_opcional, m.val_opcional)) VAL_OPC
                                      from ofi_ficha_opcional o
                                     inner join ofi_ficha_seguimento f on (f.chassi = o.chassi) 
                                     inner join vei_opcional_modelo m on (m.empresa = o.empresa and m.modelo = o.modelo and m.opcional = o.opcional)
                                      left outer join vei_opcional_modelo_edicao e on (e.empresa = m.empresa  and e.modelo = m.modelo and e.opcional = m.opcional and e.ano_modelo = f.ano_modelo and e.edicao = f.edicao)
                                     where o.EMPRESA  = f.EMPRESA
                                       and o.CHASSI   = '{pfChassi?.Replace("'", "''")}'";

                    DataSet tmpQry = Conexao.GetInstance().GetData(vSQL);

                    // Only the first row's summed value is read; an empty table gives 0.
                    if (tmpQry.Tables[0].Rows.Count > 0)
                    {
                        retorno = tmpQry.Tables[0].Rows[0]["VAL_OPC"].ToString().ToDecimal();
                    }
                }

                return retorno;
            }

            catch (Exception ex)
            {
                throw new BeltaroException("Falha ao somar os opcionais do chassi " + pfChassi + ". " + ex.Message);
            }

        }

        #region Metodos Auxiliares

        /// <summary>
        /// With a model year above zero and a paint type, reads the year- and paint-specific public
        /// price ('PP'), newest emission first. Otherwise reads the base package value. Returns 0
        /// when no row is found.
        /// </summary>
        public decimal BuscaValorPacote(int PEmpresa, string PPacote, int pAnomodelo = 0, char? pTipoPintura = null)
        {
            try
            {
                decimal retorno = 0.0m;
                string queryMonta;

                if (pAnomodelo > 0 && pTipoPintura != null)
                {
                    queryMonta = @$" select VPA.VAL_PACOTE
                                from VEI_PACOTE_ANO VPA
                               where VPA.EMPRESA = {PEmpresa}
                                 and VPA.PACOTE   = '{PPacote?.Replace("'", "''")}'
                                 and VPA.ANO_MODELO = {pAnomodelo}
                                 and VPA.TIPO_PINTURA = '{pTipoPintura.ToString().Replace("'", "''")}'
                                 and VPA.TIPO_PRECO = 'PP'
                               order by VPA.DTA_EMISSAO desc";
                }
                else
                {
                    queryMonta = @$"SELECT VP.VAL_PACOTE FROM VEI_PACOTE VP WHERE VP.EMPRESA = {PEmpresa} and VP.PACOTE = '{PPacote?.Replace("'", "''")}'";
                }


                DataSet tmpQry = Conexao.GetInstance().GetData(queryMonta);

                if (tmpQry.Tables[0].Rows.Count > 0)
                {
                    // Only the first row is read. In the year query the descending order makes
                    // that the most recently emitted price.
                    retorno = tmpQry.Tables[0].Rows[0]["VAL_PACOTE"].ToString().ToDecimal();
                }

                return retorno;
            }
            catch (Exception ex)
            {
                throw new BeltaroException("Falha ao buscar valor do pacote. " + ex.Message);
            }

        }

        /// <summary>
        /// Rebuilds three totals from the loaded FormulaLinhas, which must be set before the call.
        /// It resets them first so repeated calls do not accumulate.
        /// </summary>
        public decimal CalculaBaseFinanceiro(int pfEmpresa, int pfRevenda, string pfVeiculo, string pfFormula, DateTime pfDataProcessamento)
        {
            try
            {
                BaseFinanceiro = 0.0m;
                BaseComissaoVendedor = 0.0m;
                PrecoAVista = 0.0m;

                foreach (FormulaLinhaCompartilhado formula in FormulaLinhas)
                {
                    // Only lines with status 'A' count; others add nothing to any total.
                    if (formula.Status == 'A')
                    {
                        decimal percentual = 0.0m;

                        if (formula.Percentual != null)
                        {
                            percentual = (decimal)formula.Percentual;
                        }
                        else
                        {
                            // A line without a percentage passes the fixed value -999999999 to
                            // BuscaIncidencia rather than 0.
                            percentual = -999999999;
                        }

                        // Each line is signed separately for each total. '+' adds, '-' subtracts,
                        // and any other character leaves that total untouched. A line marked on
                        // all three totals calls BuscaIncidencia three times.
                        switch (formula.BaseFinanceiro)
                        {
                            case '+':
                                {
                                    BaseFinanceiro += BuscaIncidencia(pfVeiculo, pfFormula, pfEmpresa, pfRevenda, formula.LinhaFormula, percentual, pfDataProcessamento, false);
                                    break;
                                }
                            case '-':
                                {
                                    BaseFinanceiro -= BuscaIncidencia(pfVeiculo, pfFormula, pfEmpresa, pfRevenda, formula.LinhaFormula, percentual, pfDataProcessamento, false);
                                    break;
                                }
                        }

                        switch (formula.Comissao)
                        {
                            case '+':
                                {
                                    BaseComissaoVendedor += BuscaIncidencia(pfVeiculo, pfFormula, pfEmpresa, pfRevenda, formula.LinhaFormula, percentual, pfDataProcessamento, false);
                                    break;
                                }
                            case '-':
                                {
                                    BaseComissaoVendedor -= BuscaIncidencia(pfVeiculo, pfFormula, pfEmpresa, pfRevenda, formula.LinhaFormula, percentual, pfDataProcessamento, false);
                                    break;
                                }
                        }

                        switch (formula.PrecoVista)
                        {
                            case '+':
                                {
                                    PrecoAVista += BuscaIncidencia(pfVeiculo, pfFormula, pfEmpresa, pfRevenda, formula.LinhaFormula, percentual, pfDataProcessamento, false);
                                    break;
                                }
                            case '-':
                                {
                                    PrecoAVista -= BuscaIncidencia(pfVeiculo, pfFormula, pfEmpresa, pfRevenda, formula.LinhaFormula, percentual, pfDataProcessamento, false);
                                    break;
                                }
                        }
                    }
                }

                // Only the financial base is returned. Commission base and cash price stay in
                // their members for callers to read afterwards.
                return BaseFinanceiro;
            }
            catch (Exception ex)
            {
                throw new BeltaroException("Falha ao calcular base financeira. " + ex.Message);
            }
        }

        /// <summary>
        /// Packs the arguments, with pfTipo defaulting to an empty string, into one
        /// BuscaIncidenciaData and delegates to the overload that takes it.
        /// </summary>
        public decimal BuscaIncidencia(string pfVeiculo, string pfFormula, int pfEmpresa, int pfRevenda, int pfLinha, decimal pfPercentual, DateTime pfDataProcessamento, bool pfAux, string pfTipo = "")
        {
            BuscaIncidenciaData buscaIncidenciaData = new(pfVeiculo, pfFormula, pfEmpresa, pfRevenda, pfLinha, pfPercentual, pfDataProcessamento, pfAux, pfTipo);

            return BuscaIncidencia(buscaIncidenciaData);
        }
        #endregion

        #endregion
        #endregion
    }
}
