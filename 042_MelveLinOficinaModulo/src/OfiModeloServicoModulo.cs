/*
 * Maintains the OFI_MODELO_SERVICO rows of each company (model code, description and TMO file
 * column) and builds SelRegistro pick lists over them. Insert, update and delete each write the
 * row through DbContext and then call FuncoesGerais.GravaLogAlteracao with action "I", "A" or "E"
 * and a key of the form "empresa-modelo". Update and delete must read the current row before
 * writing, so that the log receives the prior state. Every pick-list method fills a SelRegistro
 * with its query, columns, key and description fields and separators, then calls execute before
 * returning it.
 */
using MelveLin.DTO.Models.Oficina;
using MelveLin.Utils.CNPComponentes;
using MelveLin.DTO.Models;
using MelveLin.Utils;
using System.Collections.Generic;
using Dapper;
using System.Data;
using System.Text;
using MelveLin.Geral;
using MelveLin.Infra.Modulos;
using System.Linq;

namespace MelveLin.Oficina.Modulo
{
    public class OfiModeloServicoModulo : BaseModulo
    {
        /// <summary>
        /// One instance per module, used here only to write the change log after insert, update and
        /// delete.
        /// </summary>
        readonly FuncoesGerais _funcoesGerais = new FuncoesGerais();

        /// <summary>
        /// Returns every model of one company ordered by code; the company number is written
        /// straight into the SQL text rather than bound as a parameter.
        /// </summary>
        public List<OfiModeloServicoModel> GetOfiMntModelosVeiculoServico(int empresa)
        {
            var strSql = GetSelectString() + $" where EMPRESA = {empresa} order by MODELO_SERVICO";
            return DbContext.ObterLista<OfiModeloServicoModel>(strSql);
        }

        /// <summary>
        /// Column aliases match the OfiModeloServicoModel property names so Dapper can map the
        /// rows; callers append their own where clause, so this text must end right after the table
        /// name.
        /// </summary>
        private static string GetSelectString()
        {
            return
                @"select 
                        EMPRESA as empresa,
                        MODELO_SERVICO as modeloServico,
                        DES_MODELO_SERVICO as desModeloServico,
                        COLUNA_ARQUIVO_TMO as colunaArquivoTmo
                    from OFI_MODELO_SERVICO";
        }

        /// <summary>
        /// The :Name parameters bind to the model properties of the same name. The model is logged
        /// as both old and new because no prior row exists; for company 1 and model "A1" the log
        /// key is "1-A1".
        /// </summary>
        public void PostOfiMntModelosVeiculoServico(OfiModeloServicoModel model)
        {
            var strSql =
                @"insert into OFI_MODELO_SERVICO 
                                   ( EMPRESA , MODELO_SERVICO , DES_MODELO_SERVICO , COLUNA_ARQUIVO_TMO )
                               values
                                    (:Empresa, :ModeloServico, :DesModeloServico, :ColunaArquivoTmo)";
            DbContext.Execute(strSql, model);
            _funcoesGerais.GravaLogAlteracao(model.Empresa, 1, "I", "OFI_MODELO_SERVICO", $"{model.Empresa}-{model.ModeloServico}", model, model);
        }

        /// <summary>
        /// The key itself can change: the old key comes from the empresa and modeloServico
        /// arguments, and the new values come from the model. EMPRESA is never updated. Renaming
        /// "A1" to "B2" in company 1 matches EMPRESA = 1 and MODELO_SERVICO = 'A1', then sets
        /// MODELO_SERVICO to 'B2'.
        /// </summary>
        public void PutOfiMntModelosVeiculoServico(OfiModeloServicoModel model, int empresa, string modeloServico)
        {
            var param = new
            {
                EmpresaOld = empresa,
                ModeloServicoOld = modeloServico,
                model.ModeloServico,
                model.DesModeloServico,
                model.ColunaArquivoTmo
            };
            // This snapshot has to be read before the update runs; read afterwards, a renamed key
            // would no longer match and the log would lose the old values.
            var modelOld = DbContext.Obter<OfiModeloServicoModel>(GetSelectString() +
                                                   " where EMPRESA = :EmpresaOld and MODELO_SERVICO = :ModeloServicoOld", param);
            var strSql =
                @"update OFI_MODELO_SERVICO set
                                    MODELO_SERVICO = :ModeloServico,
                                    DES_MODELO_SERVICO = :DesModeloServico,
                                    COLUNA_ARQUIVO_TMO = :ColunaArquivoTmo
                                where
                                    EMPRESA = :EmpresaOld and
                                    MODELO_SERVICO = :ModeloServicoOld";
            DbContext.Execute(strSql, param);
            // The log key uses model.Empresa and the new model code, not the old key passed in the
            // arguments.
            _funcoesGerais.GravaLogAlteracao(model.Empresa, 1, "A", "OFI_MODELO_SERVICO", $"{model.Empresa}-{model.ModeloServico}", modelOld, model);
        }

        /// <summary>
        /// The row is read first because it no longer exists after the delete. That snapshot is
        /// logged with action "E" as both the old and the new value.
        /// </summary>
        public void DeleteOfiMntModelosVeiculoServico(int empresa, string modeloServico)
        {
            var param = new { empresa, modeloServico };
            var modelOld = DbContext.Obter<OfiModeloServicoModel>(GetSelectString() +
                                                   " where EMPRESA = :Empresa and MODELO_SERVICO = :ModeloServico", param);
            var strSql =
                @"delete from OFI_MODELO_SERVICO 
                                where
                                    EMPRESA = :Empresa and
                                    MODELO_SERVICO = :ModeloServico";
            DbContext.Execute(strSql, param);
            // Unlike update, this log key comes from the arguments, so it matches the row that was
            // removed.
            _funcoesGerais.GravaLogAlteracao(empresa, 1, "E", "OFI_MODELO_SERVICO", $"{empresa}-{modeloServico}", modelOld, modelOld);
        }

        /// <summary>
        /// Returns true when the company already has a row with this code. The optional transaction
        /// lets a caller run the check inside its own unit of work, for example just before an
        /// insert.
        /// </summary>
        public bool VerificaBanco(int empresa, string modeloServico, IDbTransaction transaction = null)
        {
            return ExisteRegistro("OFI_MODELO_SERVICO", "EMPRESA = :Empresa and MODELO_SERVICO = :ModeloServico",
                new { empresa, modeloServico }, transaction);
        }


        /// <summary>
        /// Builds a single-choice list with nothing preselected, whatever multiplaEscolha holds.
        /// The key field is "Modelo" and the description is "Servico"; fields are separated by "."
        /// and records by ",".
        /// </summary>
        public SelRegistro ObterSelRegistroModelosVeiculoServico(int empresa, bool multiplaEscolha = false)
        {
            var qs = new StringBuilder();

            qs.Append(@"SELECT MODELO_SERVICO as Modelo, DES_MODELO_SERVICO as Servico ");
            qs.Append($"FROM OFI_MODELO_SERVICO WHERE EMPRESA = {empresa} order by MODELO_SERVICO ");

            SelRegistro selRegModelosVeiculoServico = new SelRegistro();
            selRegModelosVeiculoServico.fChaveTipoString = false;
            selRegModelosVeiculoServico.fCampoChave = "Modelo";
            selRegModelosVeiculoServico.fSeparadorCampo = ".";
            selRegModelosVeiculoServico.fSeparadorRegistro = ",";
            selRegModelosVeiculoServico.fCommandText = qs.ToString();
            selRegModelosVeiculoServico.Colunas = new string[] { "Modelo", "Servico" };
            selRegModelosVeiculoServico.fIndice = 0;
            selRegModelosVeiculoServico.fMultiplaEscolha = false;
            selRegModelosVeiculoServico.fSelecionados = "";
            selRegModelosVeiculoServico.fCampoDescricao = "Servico";

            selRegModelosVeiculoServico.execute();

            return selRegModelosVeiculoServico;
        }

        /// <summary>
        /// Runs the same query as the overload above. Here the company comes from pFiltro, the
        /// multiplaEscolha argument is applied, and the preselected keys come from
        /// pFiltro.Selecionado.
        /// </summary>
        public SelRegistro ObterSelRegistroModelosVeiculoServico(ObterSelRegistroModelosVeiculoServicoRequestModel pFiltro,
            bool multiplaEscolha = false)
        {
            var qs = new StringBuilder();

            qs.Append(@"SELECT MODELO_SERVICO as Modelo, DES_MODELO_SERVICO as Servico ");
            qs.Append($"FROM OFI_MODELO_SERVICO WHERE EMPRESA = {pFiltro.Empresa} order by MODELO_SERVICO ");

            SelRegistro selRegModelosVeiculoServico = new SelRegistro();
            selRegModelosVeiculoServico.fChaveTipoString = false;
            selRegModelosVeiculoServico.fCampoChave = "Modelo";
            selRegModelosVeiculoServico.fSeparadorCampo = ".";
            selRegModelosVeiculoServico.fSeparadorRegistro = ",";
            selRegModelosVeiculoServico.fCommandText = qs.ToString();
            selRegModelosVeiculoServico.Colunas = new string[] { "Modelo", "Servico" };
            selRegModelosVeiculoServico.fIndice = 0;
            selRegModelosVeiculoServico.fMultiplaEscolha = multiplaEscolha;
            selRegModelosVeiculoServico.fSelecionados = pFiltro.Selecionado;
            selRegModelosVeiculoServico.fCampoDescricao = "Servico";

            selRegModelosVeiculoServico.execute();

            return selRegModelosVeiculoServico;
        }

        /// <summary>
        /// Lists models filtered by whether they have OFI_SERVICO rows for pFiltro.Maodeobra.
        /// Suppose labor 10 is registered under models A and B and ModeloServico is A. With
        /// validaModelo false, the list shows only models that have no service for labor 10, so
        /// neither A nor B. With validaModelo true, it shows only B, because the subquery also
        /// excludes :modelo and keeps a model only when the result is not null.
        /// </summary>
        public SelRegistro SelRegistroServicosSelecionados(SelRegistroServicosSelecionadosModel pFiltro,
            bool multiplaEscolha = false, bool validaModelo = false)
        {
            // Each branch of this fragment supplies the closing parenthesis of the MAX subquery
            // that the command text leaves open, so both branches must keep it.
            var sql = validaModelo ? @" and OS.MODELO_SERVICO <> :modelo) is not null " : @") is null ";

            SelRegistro selModeloServico = new SelRegistro();
            selModeloServico.fChaveTipoString = true;
            selModeloServico.fSeparadorCampo = ".";
            selModeloServico.fSeparadorRegistro = ",";
            selModeloServico.fCampoChave = "Modelo";
            selModeloServico.fCampoDescricao = "Descrição";
            // The modelo parameter is referenced only when validaModelo adds its condition.
            selModeloServico.Parameters =
                new { empresa = pFiltro.Empresa, modelo = pFiltro.ModeloServico, maodeobra = pFiltro.Maodeobra };
            selModeloServico.Colunas = new string[] { "Modelo", "Descrição" };
            // The result is ordered by description, not by code, unlike the other lists.
            selModeloServico.fCommandText =
                @"SELECT OMS.MODELO_SERVICO, OMS.DES_MODELO_SERVICO
                                  FROM OFI_MODELO_SERVICO OMS
                                  WHERE OMS.EMPRESA = :empresa
                                    AND (SELECT MAX(OS.MODELO_SERVICO) 
                                        FROM OFI_SERVICO OS
                                        WHERE OS.EMPRESA = OMS.EMPRESA
                                          AND OS.MODELO_SERVICO = OMS.MODELO_SERVICO
                                          AND OS.MAODEOBRA = :maodeobra
                                          " + sql + @"
                                  ORDER BY OMS.DES_MODELO_SERVICO";
            selModeloServico.fIndice = 0;
            selModeloServico.fMultiplaEscolha = multiplaEscolha;
            selModeloServico.fSelecionados = pFiltro.Selecionados;

            selModeloServico.execute();

            return selModeloServico;
        }

        /// <summary>
        /// Builds a single-choice list of all models of the company with a string key, ordered by
        /// code, preselecting pFiltro.Selecionado.
        /// </summary>
        public SelRegistro SelRegistroModeloServico(ObterSelRegistroModelosVeiculoServicoRequestModel pFiltro)
        {
            SelRegistro selModeloServico = new SelRegistro();
            selModeloServico.fChaveTipoString = true;
            selModeloServico.fSeparadorCampo = ".";
            selModeloServico.fSeparadorRegistro = ",";
            selModeloServico.fCampoChave = "Modelo";
            selModeloServico.fCampoDescricao = "Descrição";
            selModeloServico.Colunas = new string[] { "Modelo", "Descrição" };
            selModeloServico.Parameters = new { empresa = pFiltro.Empresa };
            selModeloServico.fCommandText =
                @"SELECT OMS.MODELO_SERVICO, OMS.DES_MODELO_SERVICO
                                  FROM OFI_MODELO_SERVICO OMS
                                  WHERE OMS.EMPRESA = :empresa
                                  ORDER BY OMS.MODELO_SERVICO";
            selModeloServico.fIndice = 0;
            selModeloServico.fMultiplaEscolha = false;
            selModeloServico.fSelecionados = pFiltro.Selecionado;

            selModeloServico.execute();

            return selModeloServico;
        }

        /// <summary>
        /// The condition on MODELO_SERVICO is produced by CNPUtils.AjustaInSelect from
        /// modeloServico and appended after the company filter. The parameter object carries both
        /// values.
        /// </summary>
        public List<OfiModeloServicoModel> ListaModeloServico(int empresa, string modeloServico)
        {
            var strSql = GetSelectString() + $" where EMPRESA = :empresa " +
                         $"                                                        and {CNPUtils.AjustaInSelect("MODELO_SERVICO", modeloServico)} ";
            return DbContext.ObterLista<OfiModeloServicoModel>(strSql, new { empresa, modeloServico });
        }

        /// <summary>
        /// Filtro.Empresa and Filtro.ModeloServico bind to the parameters. COLUNA_ARQUIVO_TMO is
        /// not selected, so that property keeps its default in the returned model.
        /// </summary>
        public OfiModeloServicoModel RetornaModeloServico(ModeloServicoModel Filtro)
        {

            var sqlString =
                $@" SELECT EMPRESA empresa,
                                 MODELO_SERVICO modeloServico, 
                                 DES_MODELO_SERVICO desModeloServico
                          FROM OFI_MODELO_SERVICO 
                          WHERE EMPRESA = :Empresa
                            AND MODELO_SERVICO = :ModeloServico
                          ORDER BY MODELO_SERVICO ";

            return DbContext.Obter<OfiModeloServicoModel>(sqlString, Filtro);
        }

        /// <summary>
        /// This list differs from the others: the key column is "Cód.", fields are separated by ";"
        /// instead of ".", and there is no ORDER BY, so the row order depends on the database.
        /// </summary>
        public SelRegistro SelRegistroModelos(SelRegistroEmpresaRequest pFiltro)
        {
            string commandSql = @"SELECT MODELO_SERVICO,
                                        DES_MODELO_SERVICO
                                   from OFI_MODELO_SERVICO
                                  where EMPRESA = :Empresa";

            SelRegistro selModelo = new SelRegistro();
            selModelo.fChaveTipoString = false;
            selModelo.fCampoChave = "Cód.";
            selModelo.fCampoDescricao = "Modelo Serviço";
            selModelo.fSeparadorCampo = ";";
            selModelo.fSeparadorRegistro = ",";
            selModelo.Parameters = new { empresa = pFiltro.Empresa };
            selModelo.fCommandText = commandSql;
            selModelo.Colunas = new string[] { "Cód.", "Modelo Serviço" };
            selModelo.fIndice = 0;
            selModelo.fMultiplaEscolha = false;
            selModelo.fSelecionados = pFiltro.Selecionados;
            selModelo.execute();

            return selModelo;
        }

        /// <summary>
        /// Copies one model from company empresaModeloVeiculo into company empresa with a single
        /// insert-select. Only the code and description are copied, not COLUNA_ARQUIVO_TMO. If the
        /// source row is missing, nothing is inserted. No change log is written here, and the
        /// optional transaction lets the copy join the caller's unit of work.
        /// </summary>
        public void InsereModeloServicoAgendamento(int empresa, int empresaModeloVeiculo, string modeloServico, IDbTransaction transaction = null)
        {
            DbContext.Execute(@"insert into OFI_MODELO_SERVICO
                                            (EMPRESA, MODELO_SERVICO, DES_MODELO_SERVICO)
                                            select :empresa, MODELO_SERVICO, DES_MODELO_SERVICO
                                              from OFI_MODELO_SERVICO
                                             where EMPRESA = :empresaModeloVeiculo
                                               and MODELO_SERVICO = :modeloServico",
                new { empresa, empresaModeloVeiculo, modeloServico }, transaction);
        }
    }
}
