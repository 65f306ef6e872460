/*
 * Reads and writes monthly department objective rows in GER_OBJETIVO_DEPARTAMENTO, each keyed by
 * company, revenda, department and an integer ANO_MES in yyyyMM form. Months arrive as DateTime on
 * writes, leave as MM/yyyy text in search results and are stored as yyyyMM, so each method
 * converts at its own edge; GetGerObjetivoDepartamento expects the MM/yyyy text that the search
 * returns. Insert, update and delete each write a change-log entry through the shared
 * FuncoesGerais instance, and update and delete first read the existing row so its prior state can
 * be logged. Duplication copies one set of values onto many matching keys inside a single
 * transaction, skipping keys that have no department or already have an objective for that month.
 * A separate query totals vehicle expenses for the chosen new or used vehicle departments.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MelveLin.Utils.Geral;
using System.Data.Common;
using MelveLin.Utils.CNPComponentes;
using MelveLin.ExceptionManager;

namespace MelveLin.Geral
{
    /// <summary>
    /// Data-access module for department objectives; it relies on DbContext and Conexao, which are
    /// not declared here, and on the _funcoesGerais helper created with each instance.
    /// </summary>
    public class GerObjetivoDepartamento : BaseModulo
    {
        /// <summary>
        /// Sums VAL_DESPESA_VEICULOS over the objective rows of one month, limited to the
        /// company/revenda filter and to the department list chosen for new ("N") or used vehicles;
        /// any other pNovoUsado value takes the used-vehicle branch below.
        /// </summary>
        public double BuscaObjetivoDepartamento(string pNovoUsado, string pEmpresaRevenda, string pAnoMes, string edtDeptoVeiculosNovosText, string edtDeptoVeiculosUsadosText)
        {
            // An empty department list for the chosen type means nothing is selected, so the sum
            // is 0 and no query is run; a null list does not match "" and falls through to the
            // query.
            if ((pNovoUsado == "N" && edtDeptoVeiculosNovosText == "") || (pNovoUsado == "U" && edtDeptoVeiculosUsadosText == ""))
            {
                return 0;
            }

            // pAnoMes must be numeric text such as "202403"; int.Parse throws on anything else,
            // before any database access. The join to GER_DEPARTAMENTO keeps only objective rows
            // whose department is registered.
            string vSqlTeste = " select sum(VAL_DESPESA_VEICULOS)" +
                                   "    from" +
                                   "    GER_OBJETIVO_DEPARTAMENTO GOD ," +
                                   "    GER_DEPARTAMENTO GDE" +
                                   "    where (" + GeralUtils.SQLEmpresaRevenda(pEmpresaRevenda, "GOD.EMPRESA", "GOD.REVENDA", 2) + ") and" +
                                   "        GOD.ANO_MES = " + int.Parse(pAnoMes) + " and" +
                                   "        GOD.EMPRESA = GDE.EMPRESA  and" +
                                   "        GOD.REVENDA = GDE.REVENDA  and" +
                                   "        GOD.DEPARTAMENTO = GDE.DEPARTAMENTO ";

            // The department text is handed to the composite-key helper along with the three GOD
            // key columns and the "." and "," separators; its result is wrapped in parentheses and
            // joined with "and".
            if (pNovoUsado == "N")
            {
                vSqlTeste = vSqlTeste + " and ( " + _funcoesGerais.SQLChaveCompostaCNPUtils(edtDeptoVeiculosNovosText, "GOD.EMPRESA;GOD.REVENDA;GOD.DEPARTAMENTO", ".", ",", "") + ")";
            }
            else
            {
                vSqlTeste = vSqlTeste + " and ( " + _funcoesGerais.SQLChaveCompostaCNPUtils(edtDeptoVeiculosUsadosText, "GOD.EMPRESA;GOD.REVENDA;GOD.DEPARTAMENTO", ".", ",", "") + ")";
            }

            // Only the first table of the returned set is read.
            DataTable cdsTeste = Conexao.GetInstance().GetData(vSqlTeste).Tables[0];
            // A SUM without GROUP BY yields one row even when nothing matches, holding a database
            // null in that case; how that null converts is left to ToFloat.
            if (cdsTeste.Rows.Count > 0)
                return cdsTeste.Rows[0][0].ToString().ToFloat();
            else
                return 0;
        }

        /// <summary>
        /// Lists the keys of objective rows matching the filter, with AnoMes turned into MM/yyyy
        /// text, and throws when nothing matches, so callers never get an empty list.
        /// </summary>
        public List<ResultadoObjetivoMensalDepartamento> ProcurarObjetivosMensaisDepartamentos(BuscaObjetivoMensalDepartamento pFiltro)
        {
            // The condition is built step by step: the first filter present opens it with "where"
            // and each later filter appends "and", which is why every branch checks
            // condicao.Length.
            string condicao = "";
            if (pFiltro.EmpresaRevenda != null)
            {
                // EmpresaRevenda is matched on the two-column key EMPRESA;REVENDA, Departamento
                // below on the three-column key.
                condicao = @" Where (" + _funcoesGerais.SQLChaveCompostaCNPUtilsV2(pFiltro.EmpresaRevenda, "EMPRESA;REVENDA", ".", ",", "") + ")";
            }
            if (pFiltro.Departamento != null)
            {
                if (condicao.Length > 0)
                {
                    condicao = condicao + @" and (" + _funcoesGerais.SQLChaveCompostaCNPUtilsV2(pFiltro.Departamento, "EMPRESA;REVENDA;DEPARTAMENTO", ".", ",", "") + ")";
                }
                else
                {
                    condicao = condicao + @" where (" + _funcoesGerais.SQLChaveCompostaCNPUtilsV2(pFiltro.Departamento, "EMPRESA;REVENDA;DEPARTAMENTO", ".", ",", "") + ")";
                }
            }
            // ANO_MES is rebuilt from the date as yyyyMM text. For 15 March 2024, "MM/dd/yyyy"
            // gives "03/15/2024"; characters 6 to 9 give "2024" and characters 0 to 1 give "03",
            // so the condition reads ANO_MES = 202403.
            if (pFiltro.AnoMes != null)
            {
                if (condicao.Length > 0)
                {
                    condicao = condicao + " and ANO_MES = " + pFiltro.AnoMes.Value.ToString("MM/dd/yyyy").Substring(6, 4) + pFiltro.AnoMes.Value.ToString("MM/dd/yyyy").Substring(0, 2);
                }
                else
                {
                    condicao = condicao + " where ANO_MES = " + pFiltro.AnoMes.Value.ToString("MM/dd/yyyy").Substring(6, 4) + pFiltro.AnoMes.Value.ToString("MM/dd/yyyy").Substring(0, 2);
                }
            }

            // ListarTodos overrides everything above: the conditions already built are discarded
            // and the whole table is returned.
            if (pFiltro.ListarTodos)
            {
                condicao = "";
            }

            // Column aliases match the result properties, which DbContext fills by name; ordering
            // is by company, revenda, month, then department.
            var sql = @"SELECT
                                EMPRESA as Empresa,
                                REVENDA as Revenda,
                                DEPARTAMENTO as Departamento,
                                ANO_MES as AnoMes
                           FROM GER_OBJETIVO_DEPARTAMENTO " + condicao + " order by EMPRESA,REVENDA, ANO_MES, DEPARTAMENTO";

            var listaRetornoConsulta = DbContext.ObterLista<ResultadoObjetivoMensalDepartamento>(sql);

            // 412 is passed with the message when no row matches.
            if (listaRetornoConsulta.Count == 0)
            {
                throw new BeltaroException("Nenhum registro foi encontrado para as opções informadas.",
                                "",
                                null,
                                412,
                                "");
            }
            else
            {
                // ANO_MES comes back as yyyyMM text and is rewritten for display: "202403" becomes
                // "03" + "/" + "2024", i.e. "03/2024". GetGerObjetivoDepartamento reverses this
                // exact layout.
                foreach (var lista in listaRetornoConsulta)
                {
                    lista.AnoMes = lista.AnoMes.Substring(4, 2) + "/" + lista.AnoMes.Substring(0, 4);
                }
            }
            return listaRetornoConsulta;
        }

        /// <summary>
        /// Loads the full objective row for a key taken from a search result; model.AnoMes must be
        /// MM/yyyy text, and it is overwritten on the caller's object with the yyyyMM form.
        /// </summary>
        public GerObjetivoDepartamentoModel GetGerObjetivoDepartamento(ResultadoObjetivoMensalDepartamento model)
        {
            // "03/2024" becomes "2024" (characters 3 to 6) + "03" (characters 0 to 1) = "202403";
            // any other layout yields a wrong key or an out-of-range exception.
            model.AnoMes = model.AnoMes.Substring(3, 4) + model.AnoMes.Substring(0, 2);
            var sql = @$"{GetSelectString()} WHERE EMPRESA = :Empresa and REVENDA = :Revenda and DEPARTAMENTO = :Departamento and ANO_MES = :AnoMes";
            // The four key values are bound as named parameters; the row is read as the request
            // type, which is returned as GerObjetivoDepartamentoModel.
            var result = DbContext.Obter<GerObjetivoDepartamentoModelRequest>(sql, new { model.Empresa, model.Revenda, model.Departamento, model.AnoMes });
            // When no row matches, null is returned and ResultadoMes is not set.
            if (result != null)
            {
                // ResultadoMes is built as the first day of the stored month: AnoMes 202403 gives
                // the text "01/03/2024", day first, which Convert.ToDateTime parses under the
                // current culture.
                result.ResultadoMes = Convert.ToDateTime("01/" + result.AnoMes.ToString().Substring(4, 2) + "/" + result.AnoMes.ToString().Substring(0, 4));
            }
            return result;
        }

        /// <summary>
        /// Shared SELECT over every objective column, aliased to the model property names so
        /// DbContext can fill models; callers append their own WHERE. The insert, update and
        /// duplication statements list the same columns and must stay in step with this one.
        /// </summary>
        private static string GetSelectString()
        {
            return @"SELECT
                          EMPRESA as Empresa,
                          REVENDA as Revenda,
                          DEPARTAMENTO as Departamento,
                          ANO_MES as AnoMes,
                          VAL_OBJETIVO_PECAS as ValObjetivoPecas,
                          VAL_DESPESA_PECAS as ValDespesaPecas,
                          VAL_OBJETIVO_SERVICOS as ValObjetivoServicos,
                          VAL_DESPESA_SERVICOS as ValDespesaServicos,
                          VAL_MARGEM_PECAS as ValMargemPecas,
                          VAL_OBJETIVO_ESTOQUE as ValObjetivoEstoque,
                          VAL_OBJETIVO_COMPRA as ValObjetivoCompra,
                          QTD_VENDEDORES as QtdVendedores,
                          QTD_PRODUTIVOS as QtdProdutivos,
                          VAL_FOLHA_PAGAMENTO as ValFolhaPagamento,
                          VAL_BONUS_PECAS as ValBonusPecas,
                          VAL_OUTRAS_DESPESAS as ValOutrasDespesas,
                          VAL_OUTRAS_RECEITAS as ValOutrasReceitas,
                          VAL_DESPESAS_SEMI_FIXAS as ValDespesasSemiFixas,
                          VAL_RATEIO_ADMINISTRATIVO as ValRateioAdministrativo,
                          PRAZO_MEDIO_PAGAMENTO as PrazoMedioPagamento,
                          PRAZO_MEDIO_RECEBIMENTO as PrazoMedioRecebimento,
                          VAL_DESPESAS_ADM_CONCESSAO as ValDespesasAdmConcessao,
                          VAL_COBERTURA_FIXA as ValCoberturaFixa,
                          VAL_DWP as ValDwp,
                          VAL_ISC as ValIsc,
                          QTD_FUNCIONARIOS_ADM as QtdFuncionariosAdm,
                          VAL_DESPESAS_FIXAS as ValDespesasFixas, 
                          VAL_DESPESA_VEICULOS as ValDespesaVeiculos,       
                          QTD_VEICULOS_OBJETIVO as QtdVeiculosObjetivo,   
                          QTD_VEICULOS_VENDIDOS as QtdVeiculosVendidos,     
                          QTD_ESTIMATIVA_PASSAGENS as QtdEstimativaPassagens,
                          PERC_PRODUTIVIDADE as PercProdutividade,  
                          PERC_EFICIENCIA as PercEficiencia,        
                          PERC_RETORNO_SERVICO as PercRetornoServico,       
                          QTD_VEI_ATEND as QtdVeiAtend,             
                          TEMPO_MEDIO_ATEND as TempoMedioAtend,         
                          VAL_VENDA_VEICULOS as ValVendaVeiculos,         
                          VAL_VENDA_DIRETA as ValVendaDireta,          
                          QTD_DIAS as QtdDias                 
                    FROM GER_OBJETIVO_DEPARTAMENTO";
        }

        /// <summary>
        /// Inserts one objective row from the model, taking the month from ResultadoMes rather than
        /// from any AnoMes the caller set.
        /// </summary>
        public void PostGerObjetivoDepartamento(GerObjetivoDepartamentoModelRequest model)
        {
            // Same yyyyMM derivation as the search filter: 15 March 2024 becomes 202403, stored on
            // model.AnoMes so the :AnoMes parameter picks it up.
            model.AnoMes = int.Parse(model.ResultadoMes.ToString("MM/dd/yyyy").Substring(6, 4) + model.ResultadoMes.ToString("MM/dd/yyyy").Substring(0, 2));
            // Every :Name parameter is bound from the model property of the same name.
            var sql = @"Insert into GER_OBJETIVO_DEPARTAMENTO
                                    (EMPRESA,
                                     REVENDA,
                                     DEPARTAMENTO,
                                     ANO_MES,
                                     VAL_OBJETIVO_PECAS,
                                     VAL_DESPESA_PECAS,
                                     VAL_OBJETIVO_SERVICOS,
                                     VAL_DESPESA_SERVICOS,
                                     VAL_MARGEM_PECAS,
                                     VAL_OBJETIVO_ESTOQUE,
                                     VAL_OBJETIVO_COMPRA,
                                     QTD_VENDEDORES,
                                     QTD_PRODUTIVOS,
                                     VAL_FOLHA_PAGAMENTO,
                                     VAL_BONUS_PECAS,
                                     VAL_OUTRAS_DESPESAS,
                                     VAL_OUTRAS_RECEITAS,
                                     VAL_DESPESAS_SEMI_FIXAS,
                                     VAL_RATEIO_ADMINISTRATIVO,
                                     PRAZO_MEDIO_PAGAMENTO,
                                     PRAZO_MEDIO_RECEBIMENTO,
                                     VAL_DESPESAS_ADM_CONCESSAO,
                                     VAL_COBERTURA_FIXA,
                                     VAL_DWP,
                                     VAL_ISC,
                                     QTD_FUNCIONARIOS_ADM,
                                     VAL_DESPESAS_FIXAS, 
                                     VAL_DESPESA_VEICULOS,       
                                     QTD_VEICULOS_OBJETIVO,   
                                     QTD_VEICULOS_VENDIDOS,     
                                     QTD_ESTIMATIVA_PASSAGENS,
                                     PERC_PRODUTIVIDADE,  
                                     PERC_EFICIENCIA,        
                                     PERC_RETORNO_SERVICO,       
                                     QTD_VEI_ATEND,             
                                     TEMPO_MEDIO_ATEND,         
                                     VAL_VENDA_VEICULOS,         
                                     VAL_VENDA_DIRETA,          
                                     QTD_DIAS)
                                values 
                                    (:Empresa,
                                     :Revenda,
                                     :Departamento,
                                     :AnoMes,
                                     :ValObjetivoPecas,
                                     :ValDespesaPecas,
                                     :ValObjetivoServicos,
                                     :ValDespesaServicos,
                                     :ValMargemPecas,
                                     :ValObjetivoEstoque,
                                     :ValObjetivoCompra,
                                     :QtdVendedores,
                                     :QtdProdutivos,
                                     :ValFolhaPagamento,
                                     :ValBonusPecas,
                                     :ValOutrasDespesas,
                                     :ValOutrasReceitas,
                                     :ValDespesasSemiFixas,
                                     :ValRateioAdministrativo,
                                     :PrazoMedioPagamento,
                                     :PrazoMedioRecebimento,
                                     :ValDespesasAdmConcessao,
                                     :ValCoberturaFixa,
                                     :ValDwp,
                                     :ValIsc,
                                     :QtdFuncionariosAdm,
                                     :ValDespesasFixas,
                                     :ValDespesaVeiculos,
                                     :QtdVeiculosObjetivo,
                                     :QtdVeiculosVendidos,
                                     :QtdEstimativaPassagens,
                                     :PercProdutividade,
                                     :PercEficiencia,
                                     :PercRetornoServico,
                                     :QtdVeiAtend,
                                     :TempoMedioAtend,
                                     :ValVendaVeiculos,
                                     :ValVendaDireta,
                                     :QtdDias)";

            DbContext.Execute(sql, model);
            // Logged as an insert ("I") under the key text Empresa-Revenda-Departamento-AnoMes,
            // e.g. "1-2-10-202403", with the model given as both the before and after state.
            _funcoesGerais.GravaLogAlteracao(model.Empresa, model.Revenda, "I", "GER_OBJETIVO_DEPARTAMENTO", $"{model.Empresa}-{model.Revenda}-{model.Departamento}-{model.AnoMes}", model, model);
        }

        /// <summary>
        /// Updates the row identified by the Empresa, Revenda, Departamento and ResultadoMes
        /// arguments, which may differ from the values in model, so a row can be moved to a new key
        /// or month.
        /// </summary>
        public void PutGerObjetivoDepartamento(GerObjetivoDepartamentoModelRequest model, int Empresa, int Revenda, int Departamento, DateTime ResultadoMes)
        {
            // Old key month: a ResultadoMes in March 2024 formats as "202403".
            int AnoMes = int.Parse(ResultadoMes.ToString($"yyyyMM"));
            // The prior row is read with the old key before the update so the log can hold its
            // earlier values; it is null when no row has that key.
            var sql2 = @$"{GetSelectString()} where EMPRESA = {Empresa} and REVENDA = {Revenda} and DEPARTAMENTO = {Departamento} and ANO_MES = {AnoMes}";
            var modelAntes = DbContext.Obter<GerObjetivoDepartamentoModel>(sql2);
            // The new month comes from model.ResultadoMes and may differ from the old one computed
            // above.
            model.AnoMes = int.Parse(model.ResultadoMes.ToString($"yyyyMM"));

            // SET takes the model's values, key columns included, while WHERE uses the *Aux
            // parameters holding the old key, which is what lets the key itself change.
            var sql = @"update GER_OBJETIVO_DEPARTAMENTO set
                                     EMPRESA = :Empresa,
                                     REVENDA = :Revenda,
                                     DEPARTAMENTO = :Departamento,
                                     ANO_MES = :AnoMes,
                                     VAL_OBJETIVO_PECAS = :ValObjetivoPecas,
                                     VAL_DESPESA_PECAS = :ValDespesaPecas,
                                     VAL_OBJETIVO_SERVICOS = :ValObjetivoServicos,
                                     VAL_DESPESA_SERVICOS = :ValDespesaServicos,
                                     VAL_MARGEM_PECAS = :ValMargemPecas,
                                     VAL_OBJETIVO_ESTOQUE = :ValObjetivoEstoque,
                                     VAL_OBJETIVO_COMPRA = :ValObjetivoCompra,
                                     QTD_VENDEDORES = :QtdVendedores,
                                     QTD_PRODUTIVOS = :QtdProdutivos,
                                     VAL_FOLHA_PAGAMENTO = :ValFolhaPagamento,
                                     VAL_BONUS_PECAS = :ValBonusPecas,
                                     VAL_OUTRAS_DESPESAS = :ValOutrasDespesas,
                                     VAL_OUTRAS_RECEITAS = :ValOutrasReceitas,
                                     VAL_DESPESAS_SEMI_FIXAS = :ValDespesasSemiFixas,
                                     VAL_RATEIO_ADMINISTRATIVO = :ValRateioAdministrativo,
                                     PRAZO_MEDIO_PAGAMENTO = :PrazoMedioPagamento,
                                     PRAZO_MEDIO_RECEBIMENTO = :PrazoMedioRecebimento,
                                     VAL_DESPESAS_ADM_CONCESSAO = :ValDespesasAdmConcessao,
                                     VAL_COBERTURA_FIXA = :ValCoberturaFixa,
                                     VAL_DWP = :ValDwp,
                                     VAL_ISC = :ValIsc,
                                     QTD_FUNCIONARIOS_ADM = :QtdFuncionariosAdm,
                                     VAL_DESPESAS_FIXAS = :ValDespesasFixas, 
                                     VAL_DESPESA_VEICULOS = :ValDespesaVeiculos,       
                                     QTD_VEICULOS_OBJETIVO = :QtdVeiculosObjetivo,   
                                     QTD_VEICULOS_VENDIDOS = :QtdVeiculosVendidos,     
                                     QTD_ESTIMATIVA_PASSAGENS = :QtdEstimativaPassagens,
                                     PERC_PRODUTIVIDADE = :PercProdutividade,  
                                     PERC_EFICIENCIA = :PercEficiencia,        
                                     PERC_RETORNO_SERVICO = :PercRetornoServico,       
                                     QTD_VEI_ATEND = :QtdVeiAtend,             
                                     TEMPO_MEDIO_ATEND = :TempoMedioAtend,         
                                     VAL_VENDA_VEICULOS = :ValVendaVeiculos,         
                                     VAL_VENDA_DIRETA = :ValVendaDireta,          
                                     QTD_DIAS = :QtdDias
                                where
                                     EMPRESA = :EmpresaAux and
                                     REVENDA = :RevendaAux and
                                     DEPARTAMENTO = :DepartamentoAux and
                                     ANO_MES = :AnoMesAux ";

            // An anonymous object is used instead of the model so the old key can be passed under
            // the EmpresaAux, RevendaAux, DepartamentoAux and AnoMesAux names next to the new
            // values.
            DbContext.Execute(sql, new
            {
                model.Empresa,
                model.Revenda,
                model.Departamento,
                model.AnoMes,
                model.ValObjetivoPecas,
                model.ValDespesaPecas,
                model.ValObjetivoServicos,
                model.ValDespesaServicos,
                model.ValMargemPecas,
                model.ValObjetivoEstoque,
                model.ValObjetivoCompra,
                model.QtdVendedores,
                model.QtdProdutivos,
                model.ValFolhaPagamento,
                model.ValBonusPecas,
                model.ValOutrasDespesas,
                model.ValOutrasReceitas,
                model.ValDespesasSemiFixas,
                model.ValRateioAdministrativo,
                model.PrazoMedioPagamento,
                model.PrazoMedioRecebimento,
                model.ValDespesasAdmConcessao,
                model.ValCoberturaFixa,
                model.ValDwp,
                model.ValIsc,
                model.QtdFuncionariosAdm,
                model.ValDespesasFixas,
                model.ValDespesaVeiculos,
                model.QtdVeiculosObjetivo,
                model.QtdVeiculosVendidos,
                model.QtdEstimativaPassagens,
                model.PercProdutividade,
                model.PercEficiencia,
                model.PercRetornoServico,
                model.QtdVeiAtend,
                model.TempoMedioAtend,
                model.ValVendaVeiculos,
                model.ValVendaDireta,
                model.QtdDias,
                EmpresaAux = Empresa,
                RevendaAux = Revenda,
                DepartamentoAux = Departamento,
                AnoMesAux = AnoMes
            });
            // Logged as a change ("A") under the new key, with the row read before the update as
            // the before state and the model as the after state.
            _funcoesGerais.GravaLogAlteracao(model.Empresa, model.Revenda, "A", "GER_OBJETIVO_DEPARTAMENTO", $"{model.Empresa}-{model.Revenda}-{model.Departamento}-{model.AnoMes}", modelAntes, model);
        }

        /// <summary>
        /// Deletes the objective row for the given key and month, logging what was removed.
        /// </summary>
        public void DeleteGerObjetivoDepartamento(int Empresa, int Revenda, int Departamento, DateTime AnoMes)
        {
            // yyyyMM from the date: 31 January 2025 gives "01/31/2025", so 2025 and 01 make
            // 202501.
            int AnoMesDataAux = int.Parse(AnoMes.ToString("MM/dd/yyyy").Substring(6, 4) + AnoMes.ToString("MM/dd/yyyy").Substring(0, 2));
            var sql2 = @$"{GetSelectString()} where EMPRESA = {Empresa} and REVENDA = {Revenda} and DEPARTAMENTO = {Departamento} and ANO_MES = {AnoMesDataAux}";
            // The row is captured before deletion so the log can record its contents; it is null
            // when nothing matches.
            var modelAntes = DbContext.Obter<GerObjetivoDepartamentoModel>(sql2);

            var sql = @$"delete from GER_OBJETIVO_DEPARTAMENTO 
                                where
                                     EMPRESA = {Empresa} and
                                     REVENDA = {Revenda} and
                                     DEPARTAMENTO = {Departamento} and
                                     ANO_MES = {AnoMesDataAux}";
            // Deleting a key with no row runs without error and affects nothing.
            DbContext.Execute(sql);
            // Logged as "E" with the deleted row given as both the before and after state.
            _funcoesGerais.GravaLogAlteracao(Empresa, Revenda, "E", "GER_OBJETIVO_DEPARTAMENTO", $"{Empresa}-{Revenda}-{Departamento}-{AnoMesDataAux}", modelAntes, modelAntes);
        }

        /// <summary>
        /// Returns true when an objective row already exists for the key and month, e.g. to check
        /// before an insert.
        /// </summary>
        public bool VerificaBanco(int Empresa, int Revenda, int Departamento, DateTime AnoMes)
        {
            // Same date-to-yyyyMM conversion as the delete: any day in March 2024 gives 202403.
            int AnoMesDataAux = int.Parse(AnoMes.ToString("MM/dd/yyyy").Substring(6, 4) + AnoMes.ToString("MM/dd/yyyy").Substring(0, 2));
            var sql = @$"{GetSelectString()} where
                                                    EMPRESA = {Empresa} and
                                                    REVENDA = {Revenda} and
                                                    DEPARTAMENTO = {Departamento} and
                                                    ANO_MES = {AnoMesDataAux}";
            var result = DbContext.Obter<GerObjetivoDepartamentoModel>(sql);
            return (result != null) ? true : false;
        }

        /// <summary>
        /// Copies the values in model onto every selected company/revenda/department key for one
        /// month, in a single transaction. Returns true when an exception caused a rollback, and
        /// false after a commit.
        /// </summary>
        public bool DuplicarObjetivoDepartamento(DuplicacaoObjetivoDepartamentoModel model)
        {
            // The target month is computed before the transaction starts, so a failure here throws
            // to the caller instead of returning true.
            model.AnoMes = int.Parse(model.Duplicacao.ResultadoMes.ToString("MM/dd/yyyy").Substring(6, 4) + model.Duplicacao.ResultadoMes.ToString("MM/dd/yyyy").Substring(0, 2));
            var transacao = DbContext.IniciaTransacao();
            try
            {
                // The SQL is built once and run per accepted key; only the key fields on model
                // change between runs, so every copy gets the same objective values.
                var sql = @$"Insert into GER_OBJETIVO_DEPARTAMENTO
                                    (EMPRESA,
                                     REVENDA,
                                     DEPARTAMENTO,
                                     ANO_MES,
                                     VAL_OBJETIVO_PECAS,
                                     VAL_DESPESA_PECAS,
                                     VAL_OBJETIVO_SERVICOS,
                                     VAL_DESPESA_SERVICOS,
                                     VAL_MARGEM_PECAS,
                                     VAL_OBJETIVO_ESTOQUE,
                                     VAL_OBJETIVO_COMPRA,
                                     QTD_VENDEDORES,
                                     QTD_PRODUTIVOS,
                                     VAL_FOLHA_PAGAMENTO,
                                     VAL_BONUS_PECAS,
                                     VAL_OUTRAS_DESPESAS,
                                     VAL_OUTRAS_RECEITAS,
                                     VAL_DESPESAS_SEMI_FIXAS,
                                     VAL_RATEIO_ADMINISTRATIVO,
                                     PRAZO_MEDIO_PAGAMENTO,
                                     PRAZO_MEDIO_RECEBIMENTO,
                                     VAL_DESPESAS_ADM_CONCESSAO,
                                     VAL_COBERTURA_FIXA,
                                     VAL_DWP,
                                     VAL_ISC,
                                     QTD_FUNCIONARIOS_ADM,
                                     VAL_DESPESAS_FIXAS,
                                     VAL_DESPESA_VEICULOS,
                                     QTD_VEICULOS_OBJETIVO,
                                     QTD_VEICULOS_VENDIDOS,
                                     QTD_ESTIMATIVA_PASSAGENS,
                                     PERC_PRODUTIVIDADE,
                                     PERC_EFICIENCIA,
                                     PERC_RETORNO_SERVICO,
                                     QTD_VEI_ATEND,
                                     TEMPO_MEDIO_ATEND,
                                     VAL_VENDA_VEICULOS,
                                     VAL_VENDA_DIRETA,
                                     QTD_DIAS)
                                values
                                    (:Empresa,
                                     :Revenda,
                                     :Departamento,
                                     :AnoMes,
                                     :ValObjetivoPecas,
                                     :ValDespesaPecas,
                                     :ValObjetivoServicos,
                                     :ValDespesaServicos,
                                     :ValMargemPecas,
                                     :ValObjetivoEstoque,
                                     :ValObjetivoCompra,
                                     :QtdVendedores,
                                     :QtdProdutivos,
                                     :ValFolhaPagamento,
                                     :ValBonusPecas,
                                     :ValOutrasDespesas,
                                     :ValOutrasReceitas,
                                     :ValDespesasSemiFixas,
                                     :ValRateioAdministrativo,
                                     :PrazoMedioPagamento,
                                     :PrazoMedioRecebimento,
                                     :ValDespesasAdmConcessao,
                                     :ValCoberturaFixa,
                                     :ValDwp,
                                     :ValIsc,
                                     :QtdFuncionariosAdm,
                                     :ValDespesasFixas,
                                     :ValDespesaVeiculos,
                                     :QtdVeiculosObjetivo,
                                     :QtdVeiculosVendidos,
                                     :QtdEstimativaPassagens,
                                     :PercProdutividade,
                                     :PercEficiencia,
                                     :PercRetornoServico,
                                     :QtdVeiAtend,
                                     :TempoMedioAtend,
                                     :ValVendaVeiculos,
                                     :ValVendaDireta,
                                     :QtdDias)";

                // Duplicacao.Empresa holds company codes such as "1,2", Revenda holds
                // "company.revenda" pairs such as "1.2", and Departamento holds
                // "company.revenda.department" triples such as "1.2.10"; all three are
                // comma-separated.
                foreach (var emp in model.Duplicacao.Empresa.Split(","))
                {
                    foreach (var rev in model.Duplicacao.Revenda.Split(","))
                    {
                        foreach (var depto in model.Duplicacao.Departamento.Split(","))
                        {
                            // Of the full cross product, only coherent combinations pass: the
                            // revenda must belong to the company and the department to both. With
                            // Empresa "1", Revenda "1.2,1.3" and Departamento "1.2.10", only (1,
                            // 2, 10) is kept. The key must also exist in GER_DEPARTAMENTO and have
                            // no objective yet for the month, so existing rows are skipped rather
                            // than overwritten. Malformed parts throw and roll back the whole
                            // batch.
                            if (int.Parse(rev.Split(".")[0]) == int.Parse(emp) &&
                                int.Parse(depto.Split(".")[0]) == int.Parse(emp) &&
                                int.Parse(depto.Split(".")[1]) == int.Parse(rev.Split(".")[1]) &&
                                ExisteDepto(emp, rev.Split(".")[1], depto.Split(".")[2], transacao) &&
                                !TemReferencia(emp, rev.Split(".")[1], depto.Split(".")[2], model.AnoMes, transacao))
                            {
                                // The key fields on the shared model are overwritten for each
                                // insert, so after the loop they hold the last accepted key.
                                model.Empresa = int.Parse(emp);
                                model.Revenda = int.Parse(rev.Split(".")[1]);
                                model.Departamento = int.Parse(depto.Split(".")[2]);

                                // Inserts run inside the transaction, and the existence checks
                                // above pass the same transaction, so rows inserted earlier in
                                // this loop are visible to them.
                                DbContext.Execute(sql, model, transacao);
                            }
                        }
                    }
                }
                // Commit happens only after every combination has been handled; none of the copies
                // are logged through GravaLogAlteracao.
                DbContext.FazCommit(transacao);
            }
            catch
            {
                // Any exception, from parsing or from the database, undoes every insert of the
                // batch and is not rethrown, so the caller only sees the true result.
                DbContext.FazRollback(transacao);
                return true;
            }

            return false;
        }

        /// <summary>
        /// True only when the query yields 1, meaning the department row exists; the key parts
        /// arrive as text and are bound as parameters. Runs inside the caller's transaction.
        /// </summary>
        public bool ExisteDepto(string Empresa, string Revenda, string Departamento, IDbTransaction transacao)
        {
            var sql = @"select 1 from GER_DEPARTAMENTO
                                 where EMPRESA = :Empresa
                                   and REVENDA = :Revenda
                                   and DEPARTAMENTO = :Departamento";

            return DbContext.ObterScalar<int>(sql, new { Empresa, Revenda, Departamento }, transacao) == 1;
        }

        /// <summary>
        /// True only when the query yields 1, meaning an objective already exists for that key and
        /// month; DuplicarObjetivoDepartamento uses this to skip keys instead of inserting
        /// duplicates.
        /// </summary>
        public bool TemReferencia(string Empresa, string Revenda, string Departamento, int AnoMes, IDbTransaction transacao)
        {
            var sql = @"select 1 from GER_OBJETIVO_DEPARTAMENTO
                                 where EMPRESA = :Empresa
                                   and REVENDA = :Revenda
                                   and DEPARTAMENTO = :Departamento
                                   and ANO_MES      = :AnoMes";

            return DbContext.ObterScalar<int>(sql, new { Empresa, Revenda, Departamento, AnoMes }, transacao) == 1;
        }

        /// <summary>
        /// A single helper instance per module object, used both to build composite-key SQL
        /// conditions and to write the change log after insert, update and delete.
        /// </summary>
        private readonly FuncoesGerais _funcoesGerais = new FuncoesGerais();
    }
}
