/*
 * Serves a vehicle expense query screen. It reports which options the user may see, supplies the
 * search-type choices, offers a model picker, and runs the main query.
 * ObterListaTotalConsultaDespesasVeiculos calls ObterListaConsultaDespesasVeiculos, which builds
 * one SQL statement from the request's filters and returns one row per vehicle with its stock days
 * and summed '+' and '-' entries. The caller then keeps the chosen stock-age bands, labels each
 * row, and computes per-row figures plus totals and averages over the kept rows. The search codes
 * in PesquisaDropDown are the ones the SQL builder switches on.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Requests.Veiculo;
using MelveLin.Geral;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.FENLEMEXComponentes;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace MelveLin.Veiculo.Modulo
{
    /// <summary>
    /// Holds no fields. Each method builds its result from its arguments and a fresh query, so the
    /// methods can be called in any order.
    /// </summary>
    public class ConsultaDespesasVeiculosModulo : BaseModulo
    {
        /// <summary>
        /// Reads two user function grants and one menu permission and copies them into flags.
        /// RelatorioAnalitico and AlterarPrecoConcessionaria both come from the same function 119
        /// check, so this method always sets them to the same value.
        /// </summary>
        public InputVisiveisConsultaDespesasVeiculosModel ObterInputVisiveisConsultaDespesasVeiculos(int usuarioSite,int empresa, int revenda)
        {
            InputVisiveisConsultaDespesasVeiculosModel input = new InputVisiveisConsultaDespesasVeiculosModel();
            FuncoesGerais funcoes = new FuncoesGerais();

            bool usuarioPreenchePrecoConcessionaria = UsuariosModulo.getObterUsuarioPossuiFuncao(usuarioSite, 119);
            bool usuarioEmpresaRevenda = UsuariosModulo.getObterUsuarioPossuiFuncao(usuarioSite, 284);

            input.RelatorioAnalitico = usuarioPreenchePrecoConcessionaria;
            input.EmpresaRevenda = usuarioEmpresaRevenda;
            // Unlike the two function checks, which take only the user, this permission is also
            // checked against the given empresa and revenda.
            input.OpcaoVendas = funcoes.PermissaoMenu(91100, empresa, revenda, usuarioSite);
            input.AlterarPrecoConcessionaria = usuarioPreenchePrecoConcessionaria;
            return input;
        }

        /// <summary>
        /// Codes are strings because ObterListaConsultaDespesasVeiculos switches on Pesquisa.Codigo
        /// with "0", "1" and "2" to pick fic.PLACA, fic.CHASSI or vei.VEICULO. A code changed here
        /// must be changed there too.
        /// </summary>
        public List<TipoGenericoModel> PesquisaDropDown()
        {

            List<TipoGenericoModel> lstPesquisaDropDown = new List<TipoGenericoModel> 
            {
            new TipoGenericoModel 
            {
                Codigo = "0",
                Descricao = "PLACA"
            },
             new TipoGenericoModel
             {
                Codigo = "1",
                Descricao = "CHASSI"
             },
             new TipoGenericoModel
             {
                Codigo = "2",
                Descricao = "VEICULO"
             }
            };

            return lstPesquisaDropDown;

        }

        /// <summary>
        /// Runs the vehicle query and then works only in memory. It filters by stock band, labels
        /// each row's band, sets each row's ValTotal and computes totals and averages. Every figure
        /// and the returned list are based on the kept rows only. The transaction is passed through
        /// to the query.
        /// </summary>
        public ConsultaDespesasVeiculosTotalMediaModel ObterListaTotalConsultaDespesasVeiculos(ConsultaDespesasVeiculosRequest consultaRequest, IDbTransaction transaction = null)
        {
            List<ConsultaDespesasVeiculosModel> lstConsultaDespesas = new List<ConsultaDespesasVeiculosModel> { };
            decimal ValReceita = 0M;
            decimal ValDespesa = 0M;
            decimal ValCompra = 0M;
            decimal ValCorrecao = 0M;
            List<ConsultaDespesasVeiculosModel> result = ObterListaConsultaDespesasVeiculos(consultaRequest, transaction);

            // When no band flag is 'S', every row is kept. Otherwise a row stays if it falls in
            // any checked band. Example: with only 16A30 and Maior90 checked, rows at 20 and 120
            // days stay and a row at 45 days is dropped.
            if (consultaRequest.DiasEstoque0A15 == 'S' || consultaRequest.DiasEstoque16A30 == 'S' || consultaRequest.DiasEstoque31A60 == 'S'
                || consultaRequest.DiasEstoque61A90 == 'S' || consultaRequest.DiasEstoqueMaior90 == 'S')
            {
                foreach (var item in result)
                {
                    if (consultaRequest.DiasEstoque0A15 == 'S' && item.DiasEstoque <= 15)
                    {
                        lstConsultaDespesas.Add(item);
                        // Each row is added at most once. This first test has no lower bound, so a
                        // negative day count also passes the 0–15 band.
                        continue;
                    }
                    if (consultaRequest.DiasEstoque16A30 == 'S' && item.DiasEstoque >= 16 && item.DiasEstoque <= 30)
                    {
                        lstConsultaDespesas.Add(item);
                        continue;
                    }
                    if (consultaRequest != null && consultaRequest.DiasEstoque31A60 == 'S' && item.DiasEstoque >= 31 && item.DiasEstoque <= 60)
                    {
                        lstConsultaDespesas.Add(item);
                        continue;
                    }
                    if (consultaRequest != null && consultaRequest.DiasEstoque61A90 == 'S' && item.DiasEstoque >= 61 && item.DiasEstoque <= 90)
                    {
                        lstConsultaDespesas.Add(item);
                        continue;
                    }
                    if (consultaRequest != null && consultaRequest.DiasEstoqueMaior90 == 'S' && item.DiasEstoque >= 91)
                    {
                        lstConsultaDespesas.Add(item);
                    }

                }
            }
            else
            {
                // Without a band filter the list is the query result itself, so the labels and
                // ValTotal below are written onto those same objects.
                lstConsultaDespesas = result;
            }

            // Labels each kept row with its band. A day count that matches none of the first four
            // tests, including a negative one, gets ">90 dias".
            foreach (var item in lstConsultaDespesas)
            {
                if (item.DiasEstoque >= 0 && item.DiasEstoque <= 15)
                {
                    item.TempoEstoque = "0 a 15 dias";
                    continue;
                }
                if (item.DiasEstoque >= 16 && item.DiasEstoque <= 30)
                {
                    item.TempoEstoque = "16 a 30 dias";
                    continue;
                }
                if (item.DiasEstoque >= 31 && item.DiasEstoque <= 60)
                {
                    item.TempoEstoque = "31 a 60 dias";
                    continue;
                }
                if (item.DiasEstoque >= 61 && item.DiasEstoque <= 90)
                {
                    item.TempoEstoque = "61 a 90 dias";
                    continue;
                }
                item.TempoEstoque = ">90 dias";
            }

            decimal ValReceitaTotal = (decimal)lstConsultaDespesas.Sum(item => item.ValReceitas);
            decimal ValDespesaTotal = (decimal)lstConsultaDespesas.Sum(item => item.ValDespesas);
            // This figure is the absolute gap between summed expenses and summed revenues.
            // Example: revenues 1,000 and expenses 2,500 give 1,500, and swapping the two also
            // gives 1,500.
            decimal ValCompraTotal = Math.Abs(ValDespesaTotal - ValReceitaTotal);
            decimal ValCorrecaoTotal = (decimal)lstConsultaDespesas.Sum(item => item.ValCorrecao);
            decimal ValTotalLinhas = (decimal)lstConsultaDespesas.Count;

            // If no row is left, the averages stay 0 and the division is skipped. Otherwise each
            // total is divided by the row count and rounded to two places; for example, 1,000 over
            // 3 rows gives 333.33.
            if (decimal.Zero != ValTotalLinhas)
            {
                ValReceita = Math.Round(ValReceitaTotal / ValTotalLinhas, 2);
                ValDespesa = Math.Round(ValDespesaTotal / ValTotalLinhas, 2);
                ValCompra = Math.Round(ValCompraTotal / ValTotalLinhas, 2);
                ValCorrecao = Math.Round(ValCorrecaoTotal / ValTotalLinhas, 2);
            }

            foreach (var item in lstConsultaDespesas)
            {
                // Same absolute gap as the overall figure, computed for one row from its own
                // revenue and expense sums.
                decimal ValTotal = (decimal)(item.ValDespesas - item.ValReceitas);
                item.ValTotal = Math.Abs(ValTotal);
            }

            ConsultaDespesasVeiculosTotalMediaModel consultaDespesasVeiculosMedia = new ConsultaDespesasVeiculosTotalMediaModel();
            decimal vlrReceita;
            // Each total goes through the "#,##" format and is parsed back, which rounds it to
            // whole units. For example, 1234.56 becomes "1,235" and then 1235 when the current
            // culture's group separator is a comma. A zero total formats with no digits, fails to
            // parse and is stored as null.
            consultaDespesasVeiculosMedia.TotalValReceitas = decimal.TryParse(ValReceitaTotal.ToString("#,##"), out vlrReceita) ? vlrReceita : (decimal?)null;
            decimal vlrDespesa;
            consultaDespesasVeiculosMedia.TotalValDespesas = decimal.TryParse(ValDespesaTotal.ToString("#,##"), out vlrDespesa) ? vlrDespesa : (decimal?)null;
            decimal vlrCompra;
            consultaDespesasVeiculosMedia.TotalValCompra = decimal.TryParse(ValCompraTotal.ToString("#,##"), out vlrCompra) ? vlrCompra : (decimal?)null;
            decimal vlrCorrecao;
            consultaDespesasVeiculosMedia.TotalValCorrecao = decimal.TryParse(ValCorrecaoTotal.ToString("#,##"), out vlrCorrecao) ? vlrCorrecao : (decimal?)null;
            consultaDespesasVeiculosMedia.TotalLinhas = (int)ValTotalLinhas;
            consultaDespesasVeiculosMedia.MediaValReceitas = ValReceita;
            consultaDespesasVeiculosMedia.MediaValDespesas = ValDespesa;
            consultaDespesasVeiculosMedia.MediaValCompra = ValCompra;
            consultaDespesasVeiculosMedia.MediaValCorrecao = ValCorrecao;
            // The returned list is the filtered and labelled list. It is the raw query result only
            // when no band was chosen.
            consultaDespesasVeiculosMedia.ConsultaDespesasVeiculos = lstConsultaDespesas;
            return consultaDespesasVeiculosMedia;
        }

        /// <summary>
        /// Builds a multi-select picker over VEI_MODELO for the companies listed in pFiltro.Empresa
        /// and runs its query. The caller's earlier picks are passed through in fSelecionados.
        /// </summary>
        public SelRegistro SelRegistroVeiModelo(FiltroSelRegVeiModelo pFiltro)
        {
            // The company list passes through SQLHigenizaInParametroInt before it is spliced into
            // the IN clause, because it is written into the SQL text rather than bound.
            string sSQLSel = " SELECT MODELO,\n" +
                                 "                                 DES_MODELO,\n" +
                                 "                                 EMPRESA\n" +
                                 "                          FROM VEI_MODELO\n" +
                                 "                          WHERE EMPRESA IN ( " + FENLEMEXUtils.SQLHigenizaInParametroInt(pFiltro.Empresa, "Empresa") + " )";

            // The key joins company and model code. The Modelo filter in
            // ObterListaConsultaDespesasVeiculos parses entries as company.model joined by commas,
            // matching the "." and "," separators set here.
            var oSelReg = new SelRegistro
            {
                fChaveTipoString = false,
                fCampoChave = "Empresa;Código",
                fCaption = "Seleção de Modelo",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fCommandText = sSQLSel,
                Colunas = new string[] { "Código", "Descrição", "Empresa" },
                fIndice = 0,
                fMultiplaEscolha = true,
                fSelecionados = pFiltro.Selecionados
            };
            // The query runs here, before the object is handed back to the caller.
            oSelReg.execute();
            return oSelReg;
        }

        /// <summary>
        /// Builds one SQL statement piece by piece and returns one model per matching vehicle.
        /// Dates and integer lists are written into the text. Other values use :Name placeholders
        /// named after request properties, such as :NovoUsado and :Despesas, and consultaRequest is
        /// passed to DbContext.ObterLista with the SQL. The order of appends matters: each sum
        /// subquery is left open while its date and code filters are added, and its SINAL clause
        /// closes it.
        /// </summary>
        public List<ConsultaDespesasVeiculosModel> ObterListaConsultaDespesasVeiculos(ConsultaDespesasVeiculosRequest consultaRequest, IDbTransaction transaction = null)
        {
            // DiasEstoque counts from the column chosen by par.DTA_CALCULO_ESTOQUE of the
            // vehicle's company and revenda: '1' uses DTA_INICIO_CORRECAO, '2' uses
            // DTA_FAT_FABRICA, and anything else uses DTA_ENTRADA. Unsold vehicles are measured up
            // to CURRENT_TIMESTAMP, sold ones up to DTA_VENDA, and the result is cast to an
            // integer.
            var SQL = "SELECT \n" +
                            "rev.NOME_FANTASIA NomeFantasia, \n" +
                            "vei.EMPRESA Empresa, \n" +
                            "vei.REVENDA_ORIGEM RevendaOrigem, \n" +
                            "vei.VEICULO Veiculo, \n" +
                            "mod.DES_MODELO DesModelo, \n" +
                            "fic.ANO_FABRICACAO AnoFabricacao, \n" +
                            "fic.ANO_MODELO AnoModelo, \n" +
                            "fic.PLACA Placa, \n" +
                            "fic.CHASSI Chassi, \n" +
                            "cor.DES_COR DesCor, \n" +
                            "fic.COMBUSTIVEL Combustivel, \n" +
                            "fic.PORTAS Portas, \n" +
                            "mod.FAMILIA Familia, \n" +
                            "fam.DES_FAMILIA DesFamilia, \n" +
                            "fam.MARCA Marca, \n" +
                            "vei.DTA_ENTRADA DtaCompra, \n" +
                            "vei.DTA_VENDA DtaVenda, \n" +
                            "vei.TIPO_VENDA TipoVenda, \n" +
                            "vei.VAL_PRESENTE_VENDA ValPresenteVenda, \n" +
                            "vei.PRECO_CONCESSIONARIA PrecoConcessionaria, \n" +
                            "vei.SITUACAO Situacao, \n" +
                            "mod.MODELO Modelo, \n" +
                            "vei.DEPARTAMENTO Departamento, \n" +
                            "vei.NOVO_USADO NovoUsado, \n" +
                            "vei.VAL_COMPRA ValCompra, \n" +
                            "vei.VAL_FLOOR_PLAN ValCorrecao, \n" +
                            "fam.TEMPO_ESTOQUE_DIF TempoEstoqueDif, \n" +
                            "fam.QTD_DIAS_INI_CINZA QtdDiasIniCinza, \n" +
                            "fam.QTD_DIAS_INI_PRETO QtdDiasIniPreto, \n" +
                            "fam.QTD_DIAS_INI_VERDE QtdDiasIniVerde, \n" +
                            "fam.QTD_DIAS_INI_AZUL QtdDiasIniAzul, \n" +
                            "fam.QTD_DIAS_INI_VERMELHO QtdDiasIniVermelho, \n" +
                            "fam.QTD_DIAS_FIM_VERDE QtdDiasFimVerde, \n" +
                            "fam.QTD_DIAS_FIM_AZUL QtdDiasFimAzul, \n" +
                            "fam.QTD_DIAS_FIM_VERMELHO QtdDiasFimVermelho, \n" +
                            "fam.QTD_DIAS_FIM_CINZA QtdDiasFimCinza, \n" +
                            "fam.QTD_DIAS_FIM_PRETO QtdDiasFimPreto,\n" +
                            "CAST(CASE \n\t\t" +
                            "WHEN vei.DTA_VENDA IS NULL THEN \n\t\t\t" +
                            "CASE par.DTA_CALCULO_ESTOQUE \n\t\t\t\t" +
                            "WHEN '1' THEN CURRENT_TIMESTAMP-CAST(vei.DTA_INICIO_CORRECAO AS DATETIME) \n\t\t\t\t" +
                            "WHEN '2' THEN CURRENT_TIMESTAMP-CAST(vei.DTA_FAT_FABRICA AS DATETIME) \n\t\t\t\t" +
                            "ELSE CURRENT_TIMESTAMP-CAST(vei.DTA_ENTRADA AS DATETIME) \n\t\t\t" +
                            "END \n\t\t" +
                            "ELSE \n\t\t\t" +
                            "CASE par.DTA_CALCULO_ESTOQUE \n\t\t\t\t" +
                            "WHEN '1' THEN vei.DTA_VENDA-vei.DTA_INICIO_CORRECAO \n\t\t\t\t" +
                            "WHEN '2' THEN vei.DTA_VENDA-vei.DTA_FAT_FABRICA \n\t\t\t\t" +
                            "ELSE vei.DTA_VENDA-vei.DTA_ENTRADA \n\t\t\t" +
                            "END \n\t " +
                            "END AS INTEGER) DiasEstoque, \n" +
                            "COALESCE((SELECT \n\t\t\t\t" +
                            "SUM(vdv.VAL_DESPESA_VEICULO) \n\t\t\t\t" +
                            "FROM VEI_DESPESA_VEICULO vdv, \n\t\t\t\t\t" +
                            "VEI_DESPESA vde \n\t\t\t\t" +
                            "WHERE vdv.EMPRESA = vei.EMPRESA AND \n\t\t\t\t\t" +
                            "vdv.VEICULO = vei.VEICULO AND \n\t\t\t\t\t" +
                            "vdv.EMPRESA = vde.EMPRESA AND \n\t\t\t\t\t" +
                            "vdv.DESPESA = vde.DESPESA ";

            // This bound goes into the revenue subquery that is still open. It limits which
            // entries are summed, not which vehicles appear.
            if (consultaRequest.DtaInicialPeriodoDespesaReceita != null)
            {
                SQL = SQL + " AND vdv.DTA_DESPESA_VEICULO >= " + FENLEMEXUtils.DataPSql(consultaRequest.DtaInicialPeriodoDespesaReceita.Value.PrimeiraHora(), ConexaoDat.BancoDados) + " ";
            }

            if (consultaRequest.DtaFinalPeriodoDespesaReceita != null)
            {
                SQL = SQL + " AND vdv.DTA_DESPESA_VEICULO <= " + FENLEMEXUtils.DataPSql(consultaRequest.DtaFinalPeriodoDespesaReceita.Value.UltimaHora(), ConexaoDat.BancoDados) + " ";
            }

            // An empty Receitas string adds no code condition, so every '+' code in the period is
            // summed.
            if (consultaRequest.TotalizarDespesasReceitas != 'S' && !string.IsNullOrEmpty(consultaRequest.Receitas))
            {
                SQL += " AND vdv.DESPESA in (" + FENLEMEXUtils.SQLHigenizaInParametroInt(consultaRequest.Receitas, "Receitas") + ") ";
            }

            // Closes the revenue subquery. Only '+' entries count, and COALESCE turns a vehicle
            // with none into 0. The expense subquery then opens with the same joins.
            SQL = SQL + " AND vde.SINAL = '+' ),0) ValReceitas, \n" +
                            "COALESCE((SELECT \n\t\t\t\t" +
                            "SUM(vdv.VAL_DESPESA_VEICULO) \n\t\t\t\t" +
                            "FROM VEI_DESPESA_VEICULO vdv, \n\t\t\t\t\t" +
                            "VEI_DESPESA vde \n\t\t\t\t" +
                            "WHERE vdv.EMPRESA = vei.EMPRESA AND \n\t\t\t\t\t" +
                            "vdv.VEICULO = vei.VEICULO AND \n\t\t\t\t\t" +
                            "vdv.EMPRESA = vde.EMPRESA AND \n\t\t\t\t\t" +
                            "vdv.DESPESA = vde.DESPESA ";

            // The same period bounds are repeated here because the expense subquery has its own
            // WHERE clause.
            if (consultaRequest.DtaInicialPeriodoDespesaReceita != null)
            {
                SQL = SQL + " AND vdv.DTA_DESPESA_VEICULO >= " + FENLEMEXUtils.DataPSql(consultaRequest.DtaInicialPeriodoDespesaReceita.Value.PrimeiraHora(), ConexaoDat.BancoDados) + " ";
            }

            if (consultaRequest.DtaFinalPeriodoDespesaReceita != null)
            {
                SQL = SQL + " AND vdv.DTA_DESPESA_VEICULO <= " + FENLEMEXUtils.DataPSql(consultaRequest.DtaFinalPeriodoDespesaReceita.Value.UltimaHora(), ConexaoDat.BancoDados) + " ";
            }

            // Chosen expense codes narrow only the expense sum, and chosen revenue codes only the
            // revenue sum, both only when TotalizarDespesasReceitas is not 'S'. With 'S', every
            // '-' entry in the period is summed.
            if (consultaRequest.TotalizarDespesasReceitas != 'S')
            {
                if (consultaRequest.Despesas != null)
                {
                    SQL += " AND vdv.DESPESA in (:Despesas) ";
                }
            }

            // Closes the expense sum the same way and adds the main joins. Because these are INNER
            // JOINs, a vehicle with no matching chassis record, model, colour, family, parameter
            // row or revenda is left out.
            SQL += " AND vde.SINAL = '-' ),0) ValDespesas \n" +
                      "FROM VEI_VEICULO vei \n" +
                      "INNER JOIN OFI_FICHA_SEGUIMENTO fic ON(vei.CHASSI = fic.CHASSI) \n" +
                      "INNER JOIN VEI_MODELO mod ON(vei.EMPRESA = mod.EMPRESA AND \n\t\t\t\t\t\t\t" +
                      "vei.MODELO = mod.MODELO) \n" +
                      "INNER JOIN VEI_COR cor ON(vei.EMPRESA = cor.EMPRESA AND \n\t\t\t\t\t\t" +
                      "vei.cor = cor.cor) \n" +
                      "INNER JOIN VEI_FAMILIA fam ON(mod.EMPRESA = fam.EMPRESA AND \n\t\t\t\t\t\t\t" +
                      "mod.FAMILIA = fam.FAMILIA) \n" +
                      "INNER JOIN VEI_PARAMETRO par ON(vei.EMPRESA = par.EMPRESA AND \n\t\t\t\t\t\t\t\t" +
                      "vei.REVENDA_ORIGEM = par.REVENDA) \n" +
                      "INNER JOIN GER_REVENDA rev ON (vei.EMPRESA = rev.EMPRESA AND \n\t\t\t\t\t\t\t" +
                      "vei.REVENDA_ORIGEM = rev.REVENDA) ";

            // Each of the three branches opens the WHERE clause, so every later filter starts with
            // AND. With Opcao 'V', the scope is the empresa and revenda of the sale invoice joined
            // through the NFSAIDA columns, and TIPO_VENDA 'F' and 'D' are excluded. A vehicle with
            // no invoice row fails the nfv equality test and is dropped.
            if (consultaRequest.Opcao != null && consultaRequest.Opcao == 'V')
            {

                SQL += " LEFT OUTER JOIN FAT_MOVIMENTO_CAPA  nfv ON \n" +
                                        "(vei.EMPRESA_NFSAIDA =  nfv.EMPRESA AND \n\t\t\t\t\t\t\t\t" +
                                        "vei.REVENDA_NFSAIDA =  nfv.REVENDA AND \n\t\t\t\t\t\t\t\t\t" +
                                        "vei.NUMERO_NOTA_NFSAIDA =  nfv.NUMERO_NOTA_FISCAL AND \n\t\t\t\t\t\t\t\t\t" +
                                        "vei.SERIE_NOTA_FISCAL_NFSAIDA =  nfv.SERIE_NOTA_FISCAL AND \n\t\t\t\t\t\t\t\t\t" +
                                        "vei.TIPO_TRANSACAO_NFSAIDA =  nfv.TIPO_TRANSACAO AND \n\t\t\t\t\t\t\t\t\t" +
                                        "vei.CONTADOR_NFSAIDA =  nfv.CONTADOR) \n" +
                                "WHERE vei.EMPRESA > 0 AND \n" +
                                    "vei.TIPO_VENDA NOT IN ('F','D') AND \n" +
                            "((nfv.EMPRESA = :Empresa AND " +
                            "nfv.REVENDA_ORIGEM = :RevendaOrigem )) ";


                if (consultaRequest.ValVendaInicial != null)
                {
                    // A vehicle passes a sale-value bound if either the invoice total or
                    // VAL_PRESENTE_VENDA meets it.
                    SQL += " AND ((nfv.TOT_NOTA_FISCAL >= :ValVendaInicial) OR (vei.VAL_PRESENTE_VENDA >= :ValVendaInicial)) ";
                }

                if (consultaRequest.ValVendaFinal != null)
                {
                    SQL += " AND ((nfv.TOT_NOTA_FISCAL <= :ValVendaFinal) OR (vei.VAL_PRESENTE_VENDA <= :ValVendaFinal)) ";
                }
            }
            else if (!string.IsNullOrEmpty(consultaRequest.EmpresaRevenda284))
            {
                // The scope is every pairing of the Empresa284 and Revenda284 lists. Example:
                // companies 1,2 with revendas 3,4 admit all four company and revenda pairs.
                SQL += $" WHERE vei.EMPRESA > 0 AND \n" +
                           $"(((vei.EMPRESA IN ({FENLEMEXUtils.SQLHigenizaInParametroInt(consultaRequest.Empresa284, "Empresa284")}) " +
                            $"AND vei.REVENDA_ORIGEM IN ({FENLEMEXUtils.SQLHigenizaInParametroInt(consultaRequest.Revenda284, "Revenda284")}) )) ";

                // Closes the outermost of the three parentheses opened just above.
                SQL += " ) ";
            }
            else
            {
                // Default scope: a single empresa and revenda, given by :Empresa and
                // :RevendaOrigem.
                SQL += " WHERE vei.EMPRESA > 0 AND \n" +
                           "((vei.EMPRESA = :Empresa " +
                            "AND vei.REVENDA_ORIGEM = :RevendaOrigem )) ";
            }

            // The search applies only when both a search type and search text are present.
            if (consultaRequest.Pesquisa != null && !string.IsNullOrEmpty(consultaRequest.PesquisaCaixa))
            {
                switch (consultaRequest.Pesquisa.Codigo)
                {
                    case "0":
                        SQL += " AND fic.PLACA ";
                        break;
                    case "1":
                        SQL += " AND fic.CHASSI ";
                        break;
                    case "2":
                        SQL += " AND vei.VEICULO ";
                        break;
                    default:
                        // An unknown code writes a SQL line comment, so the " = :PesquisaCaixa"
                        // appended on the same line is ignored and no search condition results.
                        // The newline that follows ends the comment.
                        SQL += "--";
                        break;
                }

                SQL += " = :PesquisaCaixa \n" +
                       "                                            ";
            }

            if (!string.IsNullOrEmpty(consultaRequest.Situacao))
            {
                // AjustaInSelect builds the condition on vei.SITUACAO from the Situacao text.
                SQL += " AND " + FENLEMEXUtils.AjustaInSelect("vei.SITUACAO", consultaRequest.Situacao);
            }

            if (consultaRequest.Disponibilidade != null)
            {
                // Keeps vehicles whose situation, looked up in VEI_SITUACAO for the same company,
                // has the requested LOCALIZACAO.
                SQL += " AND vei.SITUACAO IN ( SELECT SITUACAO \n" +
                       "                                                 FROM VEI_SITUACAO \n" +
                       "                                                 WHERE EMPRESA = vei.EMPRESA AND \n" +
                       "                                                       LOCALIZACAO = :Disponibilidade ) ";
            }

            // A NovoUsado of 'T' adds no condition, the same as null.
            if (consultaRequest.NovoUsado != null && consultaRequest.NovoUsado != 'T')
            {
                SQL += " AND vei.NOVO_USADO = :NovoUsado ";
            }

            // Purchase and sale dates pass through PrimeiraHora or UltimaHora, and DataPSql writes
            // them as literals for the database named in ConexaoDat.BancoDados. The purchase value
            // bounds below use placeholders instead.
            if (consultaRequest.DtaInicialPeriodoCompra != null)
            {
                SQL = SQL + " AND vei.DTA_ENTRADA >= " + FENLEMEXUtils.DataPSql(consultaRequest.DtaInicialPeriodoCompra.Value.PrimeiraHora(), ConexaoDat.BancoDados) + " ";
            }

            if (consultaRequest.DtaFinalPeriodoCompra != null)
            {
                SQL = SQL + " AND vei.DTA_ENTRADA <= " + FENLEMEXUtils.DataPSql(consultaRequest.DtaFinalPeriodoCompra.Value.UltimaHora(), ConexaoDat.BancoDados) + " ";
            }


            if (consultaRequest.DtaInicialPeriodoVenda != null)
            {
                SQL = SQL + " AND vei.DTA_VENDA >= " + FENLEMEXUtils.DataPSql(consultaRequest.DtaInicialPeriodoVenda.Value.PrimeiraHora(), ConexaoDat.BancoDados) + " ";
            }

            if (consultaRequest.DtaFinalPeriodoVenda != null)
            {
                SQL = SQL + " AND vei.DTA_VENDA <= " + FENLEMEXUtils.DataPSql(consultaRequest.DtaFinalPeriodoVenda.Value.UltimaHora(), ConexaoDat.BancoDados) + " ";
            }

            if (consultaRequest.ValCompraInicial != null)
            {
                SQL += " AND vei.VAL_COMPRA >= :ValCompraInicial ";
            }

            if (consultaRequest.ValCompraFinal != null)
            {
                SQL += " AND vei.VAL_COMPRA <= :ValCompraFinal ";
            }

            if (consultaRequest.Combustivel != null)
            {
                SQL += " AND fic.COMBUSTIVEL = :Combustivel ";
            }

            if (!string.IsNullOrEmpty(consultaRequest.Departamento))
            {
                SQL = SQL + " AND vei.DEPARTAMENTO IN (" + FENLEMEXUtils.SQLHigenizaInParametroInt(consultaRequest.Departamento, "Departamento") + ") ";
            }

            if (!string.IsNullOrEmpty(consultaRequest.Marca))
            {
                SQL += " AND fam.MARCA IN ( :Marca ) ";
            }

            // Familia has the form company:families. Example: "1:10,12" keeps models of company 1
            // whose family is 10 or 12. Text without ':' makes familia[1] throw
            // IndexOutOfRangeException.
            if (!string.IsNullOrEmpty(consultaRequest.Familia))
            {
                var familia = consultaRequest.Familia.Split(':');
                var empresa = FENLEMEXUtils.SQLHigenizaInParametroInt(familia[0], "Familia");
                var familias = FENLEMEXUtils.SQLHigenizaInParametroInt(familia[1], "Familia");
                SQL += $" AND ( mod.EMPRESA = {empresa} and mod.FAMILIA IN ( {familias} ) ";
                SQL += " ) ";
            }
            if (!string.IsNullOrEmpty(consultaRequest.Modelo))
            {
                // Modelo is a comma-separated list of company.model entries. Example:
                // "1.ABC,2.XYZ" gives (vei.EMPRESA = 1 AND vei.MODELO = 'ABC') OR (vei.EMPRESA = 2
                // AND vei.MODELO = 'XYZ'). Quotes in the model code are doubled, and an entry
                // without '.' throws at m[1].
                var modelos = consultaRequest.Modelo.Split(',');
                var sSQL = new StringBuilder();
                for (int i = 0; i < modelos.Length; i++)
                {
                    var m = modelos[i].Split('.');
                    sSQL.Append($"(vei.EMPRESA = {FENLEMEXUtils.SQLHigenizaInParametroInt(m[0], "Modelo")} AND vei.MODELO = '{m[1].Replace("'", "''")}') OR");
                }
                // TrimEnd removes the trailing "OR" and stops at the closing parenthesis before
                // it, so no model code is cut.
                SQL += " AND (" + sSQL.ToString().TrimEnd(new char[] { 'O', 'R' }) + ") ";
            }

            if (!string.IsNullOrEmpty(consultaRequest.Vendedor))
            {
                // Keeps vehicles whose sale invoice lists one of the chosen vendors with
                // TIPO_VENDEDOR 'N' or null. A vehicle without a sale invoice matches no row here
                // and is dropped.
                SQL += " AND EXISTS (SELECT V1.VENDEDOR \n\t\t\t" +
                            "FROM FAT_NOTAS_VENDEDOR n1, \n\t\t\t\t" +
                            "FAT_VENDEDOR v1 \n\t\t\t" +
                            "WHERE n1.EMPRESA = v1.EMPRESA AND \n\t\t\t\t" +
                            "n1.REVENDA = v1.REVENDA AND \n\t\t\t\t" +
                            "n1.VENDEDOR = v1.VENDEDOR AND \n\t\t\t\t" +
                            "n1.EMPRESA = vei.EMPRESA_NFSAIDA AND \n\t\t\t\t" +
                            "n1.REVENDA = vei.REVENDA_NFSAIDA AND \n\t\t\t\t" +
                            "n1.NUMERO_NOTA_FISCAL = vei.NUMERO_NOTA_NFSAIDA AND \n\t\t\t\t" +
                            "n1.SERIE_NOTA_FISCAL = vei.SERIE_NOTA_FISCAL_NFSAIDA AND \n\t\t\t\t" +
                            "n1.TIPO_TRANSACAO = vei.TIPO_TRANSACAO_NFSAIDA AND \n\t\t\t\t" +
                            "n1.CONTADOR = vei.CONTADOR_NFSAIDA AND \n\t\t\t\t" +
                            "( (n1.TIPO_VENDEDOR = 'N') OR \n\t\t\t\t" +
                            " (n1.TIPO_VENDEDOR is null ) ) \n                                              " +
                        "AND v1.VENDEDOR IN (" + FENLEMEXUtils.SQLHigenizaInParametroInt(consultaRequest.Vendedor, "Vendedor") + "))";
            }

            if (!string.IsNullOrEmpty(consultaRequest.Marca))
            {
                SQL += " AND fam.MARCA IN ( :Marca ) ";
            }

            if (consultaRequest.Despesas != null)
            {
                // This EXISTS ignores the date period, the entry sign and
                // TotalizarDespesasReceitas, so it keeps any vehicle that has at least one entry
                // with a chosen code. It is separate from the code filter inside the expense sum.
                SQL += " AND EXISTS (SELECT des.VEICULO \n\t\t\t" +
                           "FROM VEI_DESPESA_VEICULO des \n\t\t\t" +
                           "WHERE des.EMPRESA = vei.EMPRESA AND \n\t\t\t\t" +
                                "des.VEICULO = vei.VEICULO AND \n\t\t\t\t" +
                                "des.DESPESA in (:Despesas)) ";
            }

            if (!string.IsNullOrEmpty(consultaRequest.Receitas))
            {
                // Same check for revenue codes, with the list written into the SQL text. It
                // applies even when TotalizarDespesasReceitas is 'S'.
                SQL += " AND EXISTS (SELECT des.VEICULO \n\t\t\t" +
                            "FROM VEI_DESPESA_VEICULO des \n\t\t\t" +
                            "WHERE des.EMPRESA = vei.EMPRESA AND \n\t\t\t\t" +
                                 "des.VEICULO = vei.VEICULO AND \n\t\t\t\t" +
                                 "des.DESPESA in (" + FENLEMEXUtils.SQLHigenizaInParametroInt(consultaRequest.Receitas, "Receitas") + ")) ";
            }

            // No ORDER BY is added, so rows come back in whatever order the database returns them.
            return DbContext.ObterLista<ConsultaDespesasVeiculosModel>(SQL, consultaRequest, transaction);
        }
    }
}
