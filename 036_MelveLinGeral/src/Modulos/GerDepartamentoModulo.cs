/*
 * Reads, inserts, updates and deletes rows of the GER_DEPARTAMENTO table, keyed by EMPRESA,
 * REVENDA and DEPARTAMENTO, and builds the selection lists that pick departments. GetSelect
 * supplies the shared column list. The single-record reads, the update and the delete append a
 * DEPARTAMENTO condition to it. Insert, update and delete each end by handing the before and after
 * records to the shared FuncoesGerais instance's GravaLogAlteracao, with the operation codes "I",
 * "A" and "E". The SelRegistro builders set caption, key columns, separators, SQL text and prior
 * selections, then call execute and return the configured object. The fixed-list builder instead
 * feeds it rows read by ObterListaDepartamentoRevendaPorEmpresa.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Requests.Veiculo;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Model;
using BuscaSelRegistro = MelveLin.Utils.CNPComponentes.BuscaSelRegistro;
using SelRegistro = MelveLin.Utils.CNPComponentes.SelRegistro;

namespace MelveLin.Geral.Modulos
{
    /// <summary>
    /// Queries run through DbContext or Conexao.GetInstance(). The only instance state declared
    /// here is the log helper, so instances differ only in that helper.
    /// </summary>
    public class GerDepartamentoModulo : BaseModulo
    {
        /// <summary>
        /// The Post, Put and Delete methods share this helper to write the change log after each
        /// write, so every change made through this class leaves a log entry.
        /// </summary>
        private readonly Geral.FuncoesGerais _funcoesGerais = new Geral.FuncoesGerais();

        /// <summary>
        /// Builds the base query with empresa and revenda written into the text as numbers. The
        /// column aliases equal the model property names, so Obter and ObterLista can map each
        /// column onto GerDepartamentoManutencao or GerDepartamentoModelOfi. The string ends inside
        /// a WHERE clause, so callers must append fragments that start with "and" or "order by".
        /// For example, GetSelect(1, 2) ends with "where EMPRESA = 1 and REVENDA = 2".
        /// </summary>
        private String GetSelect(int empresa, int revenda)
        {
            return $@"select EMPRESA  as    Empresa,
                             REVENDA  as  Revenda,
                             DEPARTAMENTO  as  Departamento,
                             NOME  as  Nome,
                             IDENTIFICACAO  as  Identificacao,
                             COBRA_TAXA  as  CobraTaxa,
                             EXPEDICAO  as  Expedicao,
                             NOME_ABREV  as  NomeAbrev,
                             MODALIDADE  as  Modalidade,
                             INATIVO_CONSULTAS  as  InativoConsultas,
                             SETOR  as  Setor,
                             COD_ATIVIDADE_SERVICO  as  CodAtividadeServico,
                             CODIGO_CNAE  as  CodigoCNAE,
                             DES_COD_ATIVIDADE  as  DesCodAtividade,
                             DES_CODIGO_CNAE  as  DesCodigoCNAE,
                             NFS_COD_TRIBUTACAO_MUNICIPIO  as  NFSCodTributacaoMunicipio,
                             NFE_ENVIA_PDF  as  NFEEnviaPDF,
                             NAO_RETER_ISSQN  as  NaoReterISSQN,
                             TIPO_TRANSACAO  as  TipoTransacao,
                             COD_SERVICO_SPED  as  CodServicoSPED,
                             DES_SERVICO_SPED  as  DesServicoSPED,
                             EXPEDICAO_BALCAO as ExpedicaoBalcao
                      from GER_DEPARTAMENTO where EMPRESA = {empresa} and REVENDA = {revenda}";
        }

        /// <summary>
        /// A null or empty identificacao adds no filter, so every department of the pair is
        /// returned. Otherwise the value is bound to :identificacao. The ORDER BY is appended after
        /// the optional filter, because a condition placed after it would be invalid SQL. The
        /// anonymous parameter object is always passed, even when the text has no :identificacao.
        /// </summary>
        public List<GerDepartamentoManutencao> GetListGerDepartamento(int empresa, int revenda, string identificacao = "")
        {
            var select = GetSelect(empresa, revenda)
                + (!string.IsNullOrEmpty(identificacao) ? " and IDENTIFICACAO = :identificacao " : "")
                + " order by DEPARTAMENTO";

            return DbContext.ObterLista<GerDepartamentoManutencao>(select, new { identificacao });
        }

        /// <summary>
        /// Reads one department through the shared column list. There is no check on the result, so
        /// a missing row yields whatever DbContext.Obter returns for no match.
        /// </summary>
        public GerDepartamentoModelOfi GetGerDepartamento(int empresa, int revenda, int departamento)
        {
            string select = GetSelect(empresa, revenda) +
                $" and DEPARTAMENTO = {departamento}";

            var result = DbContext.Obter<GerDepartamentoModelOfi>(select);

            return result;
        }

        /// <summary>
        /// Returns the department number itself when the row exists. It throws when the scalar is
        /// null (no row) or is zero or negative. So departamento 0 is reported as not found even if
        /// a row with DEPARTAMENTO = 0 exists: the query returns 0, and the test result &lt;= 0
        /// raises the exception.
        /// </summary>
        public int? VerificarSeDepartamentoExiste(int empresa, int revenda, int departamento)
        {
            string query = @"SELECT
	                          gd.DEPARTAMENTO
                          FROM
	                          GER_DEPARTAMENTO gd
                          WHERE
	                          gd.EMPRESA = :empresa
	                          AND gd.REVENDA = :revenda
	                          AND gd.DEPARTAMENTO = :departamento";

            var result = DbContext.ExecuteScalar<int?>(query, new { empresa = empresa, revenda = revenda, departamento = departamento });

            if (result == null || result <= 0)
                throw new Exception($"Departamento [{departamento}] não encontrado para EMPRESA.REVENDA: {empresa}.{revenda}]");

            return result;
        }

        /// <summary>
        /// Runs the same query as GetGerDepartamento, but through Conexao.GetInstance() instead of
        /// DbContext. It reduces the result to a presence test: a non-null record gives true.
        /// </summary>
        public bool VerificaBanco(int empresa, int revenda, int departamento)
        {
            string select = GetSelect(empresa, revenda) +
                $" and DEPARTAMENTO = {departamento}";

            return Conexao.GetInstance().Obter<GerDepartamentoModelOfi>(select) != null;
        }

        /// <summary>
        /// The caller must fill every key field, Departamento included; no number is generated
        /// here. The named parameters are bound from the model's properties of the same names.
        /// </summary>
        public void PostGerDepartamento(GerDepartamentoManutencao model)
        {
            // Stores "N" instead of null for the inactive flag. The active-only filters elsewhere
            // accept either 'N' or null, so both values behave the same there.
            if (model.InativoConsultas == null)
                model.InativoConsultas = "N";

            string insert = @"insert into GER_DEPARTAMENTO
                                 (EMPRESA, REVENDA, DEPARTAMENTO, NOME, IDENTIFICACAO, COBRA_TAXA, EXPEDICAO, NOME_ABREV, MODALIDADE,
                                  INATIVO_CONSULTAS, SETOR, COD_ATIVIDADE_SERVICO, CODIGO_CNAE, DES_COD_ATIVIDADE, DES_CODIGO_CNAE,
                                  NFS_COD_TRIBUTACAO_MUNICIPIO, NFE_ENVIA_PDF, NAO_RETER_ISSQN, TIPO_TRANSACAO, COD_SERVICO_SPED, DES_SERVICO_SPED, EXPEDICAO_BALCAO)
                                values
                                 (:Empresa, :Revenda, :Departamento, :Nome, :Identificacao, :CobraTaxa, :Expedicao, :NomeAbrev, :Modalidade,
                                  :InativoConsultas, :Setor, :CodAtividadeServico, :CodigoCNAE, :DesCodAtividade, :DesCodigoCNAE,
                                  :NFSCodTributacaoMunicipio, :NFEEnviaPDF, :NaoReterISSQN, :TipoTransacao, :CodServicoSPED, :DesServicoSPED, :ExpedicaoBalcao)";

            DbContext.Execute(insert, model);

            // The log key joins the three key values with hyphens, for example "1-2-30". The model
            // is passed as both the before and the after record, since an insert has no prior
            // state.
            _funcoesGerais.GravaLogAlteracao(model.Empresa, model.Revenda, "I", "GER_DEPARTAMENTO", $"{model.Empresa}-{model.Revenda}-{model.Departamento}", model, model);
        }

        /// <summary>
        /// Reads the current row before the update so that the log can hold the old values; reading
        /// it afterwards would log the new values twice. The WHERE clause uses the method
        /// parameters. SET includes DEPARTAMENTO = :Departamento, so a model whose Departamento
        /// differs from the parameter moves the row to a new number.
        /// </summary>
        public void PutGerDepartamento(int empresa, int revenda, int departamento, GerDepartamentoManutencao model)
        {
            string selectAntes = GetSelect(empresa, revenda) +
               $" and DEPARTAMENTO = {departamento}";

            GerDepartamentoManutencao registroAntesAlterar = DbContext.Obter<GerDepartamentoManutencao>(selectAntes);

            string update = $@"update GER_DEPARTAMENTO set
                                     DEPARTAMENTO = :Departamento,
                                     NOME = :Nome,
                                     IDENTIFICACAO = :Identificacao,
                                     COBRA_TAXA = :CobraTaxa,
                                     EXPEDICAO = :Expedicao,
                                     NOME_ABREV = :NomeAbrev,
                                     MODALIDADE = :Modalidade,
                                     INATIVO_CONSULTAS = :InativoConsultas,
                                     SETOR = :Setor,
                                     COD_ATIVIDADE_SERVICO = :CodAtividadeServico,
                                     CODIGO_CNAE = :CodigoCNAE,
                                     DES_COD_ATIVIDADE = :DesCodAtividade,
                                     DES_CODIGO_CNAE = :DesCodigoCNAE,
                                     NFS_COD_TRIBUTACAO_MUNICIPIO = :NFSCodTributacaoMunicipio,
                                     NFE_ENVIA_PDF = :NFEEnviaPDF,
                                     NAO_RETER_ISSQN = :NaoReterISSQN,
                                     TIPO_TRANSACAO = :TipoTransacao,
                                     COD_SERVICO_SPED = :CodServicoSPED,
                                     DES_SERVICO_SPED = :DesServicoSPED,
                                     EXPEDICAO_BALCAO = :ExpedicaoBalcao
                                 where
                                     EMPRESA = {empresa} and
                                     REVENDA = {revenda} and
                                     DEPARTAMENTO = {departamento}";

            Conexao.GetInstance().Execute(update, model);

            // The log key is built from the model's values, so after a renumbering it names the
            // new key. The record read before the update is logged as the prior state, under
            // operation "A".
            _funcoesGerais.GravaLogAlteracao(model.Empresa, model.Revenda, "A", "GER_DEPARTAMENTO", $"{model.Empresa}-{model.Revenda}-{model.Departamento}", registroAntesAlterar, model);
        }

        /// <summary>
        /// A missing row and a null column both come back as null, and the coalesce turns that into
        /// 'N'. Any stored character is returned as it is, not reduced to a yes/no test as
        /// DepartamentoTipoExpedicao does.
        /// </summary>
        public char UtilizaExpedicaoBalcao(int empresa, int revenda, int codDepartamento)
        {
            string comando = @"SELECT EXPEDICAO_BALCAO FROM GER_DEPARTAMENTO
                            WHERE EMPRESA = :empresa
                            AND REVENDA = :revenda
                            AND DEPARTAMENTO = :codDepartamento";

            return DbContext.ObterScalar<char?>(comando, new { empresa = empresa, revenda = revenda, codDepartamento = codDepartamento }) ?? 'N';
        }

        /// <summary>
        /// Reads the row before deleting it so the log can keep the removed values. The key values
        /// are written into the text, so the delete runs through ManipulasiData with no parameter
        /// object.
        /// </summary>
        public void DeleteGerDepartamento(int empresa, int revenda, int departamento)
        {
            string deleteAnteriorConsulta = GetSelect(empresa, revenda) +
                $" and DEPARTAMENTO = {departamento}";

            GerDepartamentoManutencao registroAntesExcluir = DbContext.Obter<GerDepartamentoManutencao>(deleteAnteriorConsulta);

            string delete = $@"delete from GER_DEPARTAMENTO 
                            where
                             EMPRESA = {empresa} and
                             REVENDA = {revenda} and
                             DEPARTAMENTO = {departamento}";

            Conexao.GetInstance().ManipulasiData(delete);

            // The deleted record is passed as both the before and the after record under operation
            // "E". The log key comes from the method parameters.
            _funcoesGerais.GravaLogAlteracao(empresa, revenda, "E", "GER_DEPARTAMENTO", $"{empresa}-{revenda}-{departamento}", registroAntesExcluir, registroAntesExcluir);

        }

        /// <summary>
        /// Static, so it needs no instance and always uses the Conexao singleton. It returns the
        /// TIPO_TRANSACAO text as GetScalar&lt;String&gt; yields it.
        /// </summary>
        public static string RetornaTipoTransacaoDepartamento(int empresa, int revenda, int departamento)
        {
            var sqlTipoTransacao = $"select TIPO_TRANSACAO from GER_DEPARTAMENTO where EMPRESA = {empresa} and REVENDA = {revenda} and DEPARTAMENTO= '{departamento}'";
            return Conexao.GetInstance().GetScalar<String>(sqlTipoTransacao);
        }

        /// <summary>
        /// Only an exact 'S' gives true. A missing row or a null value becomes 'N' and gives false,
        /// and so does any other character: a lowercase 's' also gives false.
        /// </summary>
        public static Boolean DepartamentoTipoExpedicao(int empresa, int revenda, int departamento)
        {
            String query = $"select EXPEDICAO from GER_DEPARTAMENTO where EMPRESA = {empresa} and REVENDA = {revenda} and DEPARTAMENTO= {departamento}";
            Char result = Conexao.GetInstance().GetScalar<char?>(query, typeof(char)) ?? 'N';

            return (result == 'S') ? true : false;
        }

        /// <summary>
        /// indiceCase picks a preset of key label, description label, columns and SQL. Any value
        /// not listed, 0 included, falls to the default, whose query returns NOME before
        /// DEPARTAMENTO. A null MutiplaEscolha means single choice by default. Cases 2, 3, 4, 6, 7,
        /// 8 and 9 turn a null into multiple choice. Cases 14 and 15 force single choice whatever
        /// the filter says. For example, case 2 with both flags null sets false first and then
        /// true.
        /// </summary>
        public static SelRegistro SelRegistroGerDepartamentoModulo(GerDepartamentoModuloSelRegistro pFiltro, int indiceCase = 0, bool? multiplaEscolhaDefault = null)
        {
            var selRegistro = new SelRegistro();
            selRegistro.fChaveTipoString = false;
            selRegistro.fSeparadorCampo = ".";
            selRegistro.fSeparadorRegistro = ",";

            // Writes onto the caller's filter object, so the caller sees the override after the
            // call returns.
            if (multiplaEscolhaDefault != null)
                pFiltro.MutiplaEscolha = multiplaEscolhaDefault;

            // This is the baseline choice mode; the cases below may replace it.
            selRegistro.fMultiplaEscolha = pFiltro.MutiplaEscolha ?? false;
            switch (indiceCase)
            {
                case 1:
                    selRegistro.fCampoChave = "Código";
                    selRegistro.fCampoDescricao = "Descrição";
                    selRegistro.Colunas = new[] { "Código", "Descrição" };
                    // Lists every department of the pair, ordered by code, in single-choice mode
                    // unless the filter asks for more.
                    selRegistro.fCommandText = $" SELECT DEPARTAMENTO, NOME FROM GER_DEPARTAMENTO where empresa = {pFiltro.Empresa} and revenda = {pFiltro.Revenda} order by DEPARTAMENTO";
                    break;
                // Same labels and SQL as case 1. The only difference is that a null MutiplaEscolha
                // means multiple choice.
                case 2:
                    selRegistro.fCampoChave = "Código";
                    selRegistro.fCampoDescricao = "Descrição";
                    selRegistro.Colunas = new[] { "Código", "Descrição" };
                    selRegistro.fCommandText = $" SELECT DEPARTAMENTO, NOME FROM GER_DEPARTAMENTO where empresa = {pFiltro.Empresa} and revenda = {pFiltro.Revenda} order by DEPARTAMENTO";
                    selRegistro.fMultiplaEscolha = pFiltro.MutiplaEscolha ?? true;
                    break;
                // Same SQL as case 2, with "Departamento" as the description label.
                case 3:
                    selRegistro.fCampoChave = "Código";
                    selRegistro.fCampoDescricao = "Departamento";
                    selRegistro.Colunas = new[] { "Código", "Departamento" };
                    selRegistro.fCommandText = $" SELECT DEPARTAMENTO, NOME FROM GER_DEPARTAMENTO where empresa = {pFiltro.Empresa} and revenda = {pFiltro.Revenda} order by DEPARTAMENTO";
                    selRegistro.fMultiplaEscolha = pFiltro.MutiplaEscolha ?? true;
                    break;
                // Keeps only IDENTIFICACAO 'V' and has no ORDER BY, so the row order is whatever
                // the database returns.
                case 4:
                    selRegistro.fCampoChave = "Código";
                    selRegistro.fCampoDescricao = "Departamento";
                    selRegistro.Colunas = new[] { "Código", "Departamento" };
                    selRegistro.fCommandText = $" SELECT DEPARTAMENTO, NOME FROM GER_DEPARTAMENTO where empresa = {pFiltro.Empresa} and revenda = {pFiltro.Revenda} AND IDENTIFICACAO = 'V'";
                    selRegistro.fMultiplaEscolha = pFiltro.MutiplaEscolha ?? true;
                    break;
                // Uses the same 'V' filter as case 4, but with Departamento/Nome labels. A null
                // MutiplaEscolha keeps single choice here.
                case 5:
                    selRegistro.fCampoChave = "Departamento";
                    selRegistro.fCampoDescricao = "Nome";
                    selRegistro.Colunas = new[] { "Departamento", "Nome" };
                    selRegistro.fCommandText = $" SELECT DEPARTAMENTO, NOME FROM GER_DEPARTAMENTO WHERE EMPRESA = {pFiltro.Empresa} AND REVENDA = {pFiltro.Revenda} AND IDENTIFICACAO = 'V' ";
                    break;
                // Takes IDENTIFICACAO 'B' or 'T'. COALESCE makes a null MODALIDADE count as 'A',
                // so null-modality rows are included. Case 7 counts null as 'V', so the same null
                // row appears in both cases 6 and 7. Case 8 drops the modality test entirely.
                case 6:
                    selRegistro.fCampoChave = "Cód.";
                    selRegistro.fCampoDescricao = "Descrição";
                    selRegistro.Colunas = new[] { "Cód.", "Descrição" };
                    selRegistro.fCommandText = $@" SELECT DEPARTAMENTO, NOME FROM GER_DEPARTAMENTO where empresa = {pFiltro.Empresa} and revenda = {pFiltro.Revenda} 
                                                    AND IDENTIFICACAO IN ('B', 'T') AND COALESCE(MODALIDADE, 'A') = 'A' ";
                    selRegistro.fMultiplaEscolha = pFiltro.MutiplaEscolha ?? true;
                    break;
                case 7:
                    selRegistro.fCampoChave = "Cód.";
                    selRegistro.fCampoDescricao = "Descrição";
                    selRegistro.Colunas = new[] { "Cód.", "Descrição" };
                    selRegistro.fCommandText = $@" SELECT DEPARTAMENTO, NOME FROM GER_DEPARTAMENTO where empresa = {pFiltro.Empresa} and revenda = {pFiltro.Revenda} 
                                                    AND IDENTIFICACAO IN ('B', 'T') AND COALESCE(MODALIDADE, 'V') = 'V' ";
                    selRegistro.fMultiplaEscolha = pFiltro.MutiplaEscolha ?? true;
                    break;
                case 8:
                    selRegistro.fCampoChave = "Cód.";
                    selRegistro.fCampoDescricao = "Descrição";
                    selRegistro.Colunas = new[] { "Cód.", "Descrição" };
                    selRegistro.fCommandText = $@" SELECT DEPARTAMENTO, NOME FROM GER_DEPARTAMENTO where empresa = {pFiltro.Empresa} and revenda = {pFiltro.Revenda} 
                                                    AND IDENTIFICACAO IN ('B', 'T')  ";
                    selRegistro.fMultiplaEscolha = pFiltro.MutiplaEscolha ?? true;
                    break;
                // The key has two parts, REVENDA and DEPARTAMENTO, joined by "." between fields
                // and "," between records. The separators repeat the values set at the top. This
                // case reads pFiltro.Revendas, not pFiltro.Revenda.
                case 9:
                    selRegistro.fCampoChave = "Rev.;Código";
                    selRegistro.fCampoDescricao = "Departamento";
                    selRegistro.fSeparadorCampo = ".";
                    selRegistro.fSeparadorRegistro = ",";
                    selRegistro.Colunas = new[] { "Rev.", "Código", "Departamento" };
                    selRegistro.fCommandText = $" select REVENDA, DEPARTAMENTO, NOME from GER_DEPARTAMENTO where EMPRESA = {pFiltro.Empresa}";
                    // A blank Revendas leaves out the REVENDA filter entirely, so every revenda of
                    // the company is listed. Otherwise the comma-separated text is turned into the
                    // IN list by CNPUtils.RetornaFiltroStringParaIn.
                    if (!string.IsNullOrWhiteSpace(pFiltro.Revendas))
                        selRegistro.fCommandText += $" and REVENDA in ({CNPUtils.RetornaFiltroStringParaIn(pFiltro.Revendas, ',')}) ";
                    selRegistro.fMultiplaEscolha = pFiltro.MutiplaEscolha ?? true;
                    break;
                // Accepts four IDENTIFICACAO codes through OR tests and keeps the single-choice
                // default.
                case 10:
                    selRegistro.fCampoChave = "Código";
                    selRegistro.fCampoDescricao = "Departamento";
                    selRegistro.Colunas = new[] { "Código", "Departamento" };
                    selRegistro.fCommandText = $" SELECT DEPARTAMENTO, NOME FROM GER_DEPARTAMENTO where empresa = {pFiltro.Empresa} and revenda = {pFiltro.Revenda} and (IDENTIFICACAO = 'A' OR IDENTIFICACAO = 'B' OR IDENTIFICACAO = 'O' OR IDENTIFICACAO = 'V') order by DEPARTAMENTO";
                    break;
                case 11:
                    selRegistro.fCampoChave = "Departamento";
                    selRegistro.fCampoDescricao = "Nome";
                    selRegistro.Colunas = new[] { "Departamento", "Nome" };
                    selRegistro.fCommandText = $" SELECT DEPARTAMENTO, NOME FROM GER_DEPARTAMENTO WHERE EMPRESA = {pFiltro.Empresa} AND REVENDA = {pFiltro.Revenda} AND IDENTIFICACAO = 'B' ";
                    break;
                // The company and revenda scope comes from CNPUtils.SQLEmpresaRevendaCNPUtils
                // applied to pFiltro.Revendas, so pFiltro.Empresa and pFiltro.Revenda are not read
                // in this case.
                case 12:
                    selRegistro.fCampoChave = "Departamento";
                    selRegistro.fCampoDescricao = "Nome";
                    selRegistro.Colunas = new[] { "Departamento", "Nome" };
                    selRegistro.fCommandText = " SELECT DEPARTAMENTO, NOME FROM GER_DEPARTAMENTO WHERE IDENTIFICACAO = 'O' and " +
                        $"{CNPUtils.SQLEmpresaRevendaCNPUtils(pFiltro.Revendas, "EMPRESA", "REVENDA", 2)} ";
                    break;
                // The three-part key carries the company, the revenda and the code. Within the
                // pair, rows are ordered by name before code.
                case 13:
                    selRegistro.fCampoChave = "Empresa;Revenda;Departamento";
                    selRegistro.fCampoDescricao = "Nome";
                    selRegistro.Colunas = new[] { "Empresa", "Revenda", "Departamento" };
                    selRegistro.fCommandText = $@" select EMPRESA,REVENDA,DEPARTAMENTO,NOME from GER_DEPARTAMENTO
                    where EMPRESA = {pFiltro.Empresa}
                      and REVENDA = {pFiltro.Revenda}
                    order by  EMPRESA,REVENDA,NOME,DEPARTAMENTO ";
                    break;
                // Lists the departments of the company's other revendas (revenda <> filter value).
                // Records are separated by ";" instead of ",", and single choice is forced.
                case 14:
                    selRegistro.fCampoChave = "Revenda;Departamento";
                    selRegistro.fCampoDescricao = "Descrição";
                    selRegistro.fSeparadorCampo = ".";
                    selRegistro.fSeparadorRegistro = ";";
                    selRegistro.Colunas = new[] { "Revenda", "Departamento", "Descrição" };
                    selRegistro.fMultiplaEscolha = false;
                    selRegistro.fCommandText = $@"SELECT REVENDA,
                                                         DEPARTAMENTO, 
                                                         NOME 
                                                    FROM GER_DEPARTAMENTO 
                                                   where empresa = {pFiltro.Empresa} 
                                                     and revenda <> {pFiltro.Revenda} order by REVENDA, DEPARTAMENTO ";
                    break;
                // Same columns and labels as case 14, but for the filter's own revenda. It keeps
                // the default "," record separator.
                case 15:
                    selRegistro.fCampoChave = "Revenda;Departamento";
                    selRegistro.fCampoDescricao = "Descrição";
                    selRegistro.Colunas = new[] { "Revenda", "Departamento", "Descrição" };
                    selRegistro.fMultiplaEscolha = false;
                    selRegistro.fCommandText = $@"SELECT REVENDA,
                                                         DEPARTAMENTO, 
                                                         NOME 
                                                    FROM GER_DEPARTAMENTO 
                                                   where empresa = {pFiltro.Empresa} 
                                                     and revenda = {pFiltro.Revenda} order by REVENDA, DEPARTAMENTO ";
                    break;

                default:
                    selRegistro.fCampoChave = "Departamento;Cód.";
                    selRegistro.fCampoDescricao = "Departamento";
                    selRegistro.Colunas = new[] { "Departamento", "Cód." };
                    selRegistro.fCommandText = $" SELECT NOME, DEPARTAMENTO FROM GER_DEPARTAMENTO WHERE EMPRESA = {pFiltro.Empresa} AND REVENDA = {pFiltro.Revenda} ";
                    break;
            }

            // The settings shared by every case are applied after the switch. execute runs only
            // once the whole configuration is in place, so any new setting must be assigned before
            // that call.
            selRegistro.fIndice = 0;
            selRegistro.fSelecionados = pFiltro.Selecionados;
            selRegistro.execute();
            return selRegistro;
        }

        /// <summary>
        /// Has no WHERE clause, so it lists every department in the table across all companies and
        /// revendas. The three-part key keeps the rows apart. Only pFiltro.Selecionados is read
        /// from the filter.
        /// </summary>
        public SelRegistro SelRegistroGerDepartamento(BuscaSelRegistro pFiltro, bool multiplaEscolha = false)
        {
            var selRegistro = new SelRegistro();
            selRegistro.fCaption = "Seleção dos Departamentos";
            selRegistro.fChaveTipoString = false;
            selRegistro.fCampoChave = "Emp.;Rev.;Cód.";
            selRegistro.fCampoDescricao = "Descrição";
            selRegistro.Colunas = new[] { "Emp.", "Rev.", "Cód.", "Descrição" };
            selRegistro.fSeparadorCampo = ".";
            selRegistro.fSeparadorRegistro = ",";
            selRegistro.fCommandText = @" SELECT EMPRESA, 
                                         REVENDA,
                                         DEPARTAMENTO,
                                         NOME
                                    FROM GER_DEPARTAMENTO";
            selRegistro.fIndice = 0;
            selRegistro.fMultiplaEscolha = multiplaEscolha;
            selRegistro.fSelecionados = pFiltro.Selecionados;
            selRegistro.execute();
            return selRegistro;
        }

        /// <summary>
        /// Static lookup through the Conexao singleton. It returns NOME as GetScalar&lt;String&gt;
        /// yields it.
        /// </summary>
        public static string ObterNomeDepartamento(int empresa, int revenda, int departamento)
        {
            var nomeDepartamentoSQL = $"select NOME from GER_DEPARTAMENTO where EMPRESA = {empresa} and REVENDA = {revenda} and DEPARTAMENTO= {departamento}";
            return Conexao.GetInstance().GetScalar<String>(nomeDepartamentoSQL);
        }

        /// <summary>
        /// Binds the three key values as named parameters and returns the IDENTIFICACAO text from
        /// ExecuteScalar&lt;string&gt;.
        /// </summary>
        public string ObterIdentificacaoDepartamento(int empresa, int revenda, int departamento)
        {
            String query = " select IDENTIFICACAO " +
                  "         from GER_DEPARTAMENTO " +
                  "         where EMPRESA = :empresa " +
                  "           and REVENDA = :revenda " +
                  "           and DEPARTAMENTO = :departamento ";

             return DbContext.ExecuteScalar<string>(query, new { empresa = empresa, revenda = revenda, departamento = departamento });
        }

        /// <summary>
        /// Limited to IDENTIFICACAO 'O' rows whose INATIVO_CONSULTAS is 'N' or null. Single choice
        /// is fixed whatever the filter holds.
        /// </summary>
        public SelRegistro SelRegistroDepartamento(GerDepartamentoSelRegistro pFiltro)
        {
            var sel = new SelRegistro();
            sel.fChaveTipoString = false;

            sel.fCampoChave = "Departamento";
            sel.fSeparadorCampo = ".";
            sel.fSeparadorRegistro = ",";
            sel.fCampoDescricao = "Nome";
            sel.Colunas = new[] { "Departamento", "Nome" };

            sel.fCommandText = $@"SELECT DEPARTAMENTO Departamento, NOME Nome 
                                  FROM GER_DEPARTAMENTO
                                  WHERE EMPRESA = {pFiltro.Empresa}
                                    AND REVENDA = {pFiltro.Revenda}
                                    AND IDENTIFICACAO = 'O'
                                    AND (INATIVO_CONSULTAS = 'N' OR INATIVO_CONSULTAS IS  NULL)";
            sel.fIndice = 0;
            sel.fMultiplaEscolha = false;
            sel.fSelecionados = pFiltro.Selecionados;

            sel.execute();

            return sel;
        }

        /// <summary>
        /// Always multiple choice. No description field is set, only the key column.
        /// </summary>
        public SelRegistro SelRegistroDepartamentos(ConsultaDepartamentoRequest request, bool ApenasAtivos = true)
        {
            String SQL = $@" SELECT DEPARTAMENTO, 
                                    NOME 
                               FROM GER_DEPARTAMENTO 
                              WHERE EMPRESA = {request.Empresa} AND
                                    REVENDA = {request.Revenda}
                                {(ApenasAtivos ? "AND coalesce(INATIVO_CONSULTAS,'N') <> 'S'" : "")}
                              ORDER BY DEPARTAMENTO ";
            SelRegistro Retorno = new SelRegistro
            {
                fChaveTipoString = false,
                fCaption = "Seleção de Departamentos",
                fCampoChave = "Departamento",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fCommandText = SQL,
                Colunas = new[] { "Departamento", "Nome" },
                fIndice = 0,
                fMultiplaEscolha = true,
                fSelecionados = request.Selecionados
            };
            Retorno.execute();
            return Retorno;
        }

        /// <summary>
        /// The key is the pair "Departamento;Nome" and is typed as text (fChaveTipoString true). No
        /// prior selections are passed. FiltraInativos adds the same 'N'-or-null test used by the
        /// GerDepartamentoSelRegistro overload.
        /// </summary>
        public SelRegistro SelRegistroDepartamento(int Empresa, int Revenda, bool MultiplaEscolha = false, bool FiltraInativos = false)
        {
            var SQL = $@"select DEPARTAMENTO as Departamento, NOME as Nome 
                                from GER_DEPARTAMENTO
                               where EMPRESA = {Empresa}
                                 and REVENDA = {Revenda}";

            if (FiltraInativos)
            {
                SQL += @" AND (INATIVO_CONSULTAS = 'N' OR INATIVO_CONSULTAS IS  NULL) ";
            }

            var RetSelRegistro = new SelRegistro
            {
                fCampoChave = "Departamento;Nome",
                fCaption = "Departamento",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fChaveTipoString = true,
                Colunas = new[] { "Departamento", "Nome" },
                fCommandText = SQL,
                fMultiplaEscolha = MultiplaEscolha,
                fIndice = 0

            };
            RetSelRegistro.execute();
            return RetSelRegistro;
        }

        /// <summary>
        /// Always applies both the active-only test and IDENTIFICACAO 'O', and always allows
        /// multiple choice. The key is text, with no prior selections.
        /// </summary>
        public SelRegistro SelRegistroDepartamentoOficina(int Empresa, int Revenda)
        {
            var SQL = $@"select DEPARTAMENTO as Departamento, NOME as Nome 
                                from GER_DEPARTAMENTO
                               where EMPRESA = {Empresa}
                                 and REVENDA = {Revenda}";

            SQL += @" AND (INATIVO_CONSULTAS = 'N' OR INATIVO_CONSULTAS IS  NULL) ";

            SQL += @" AND (IDENTIFICACAO = 'O') ";

            var RetSelRegistro = new SelRegistro
            {
                fCampoChave = "Departamento",
                fCaption = "Departamento",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fChaveTipoString = true,
                Colunas = new[] { "Departamento", "Nome" },
                fCommandText = SQL,
                fMultiplaEscolha = true,
                fIndice = 0

            };
            RetSelRegistro.execute();
            return RetSelRegistro;
        }

        /// <summary>
        /// A non-blank DadosAdicionais.Filiais is turned into the WHERE scope by
        /// CNPUtils.SQLEmpresaRevendaCNPUtils. Otherwise the query binds :Empresa and :Revenda
        /// through SQLPaginationExecute. A null request or null DadosAdicionais falls into the
        /// second branch because of the null-conditional checks.
        /// </summary>
        public SQLPaginacaoResultado<GerDepartamentoModelPaginado> SelRegistroDepartamentoPaginado(SQLPaginacaoRequest<GerDepartamentoFiltro, SQLPaginacaoDadosAdicionaisModel> request)
        {
            string SQL = $@"SELECT EMPRESA,
                                REVENDA,
                                DEPARTAMENTO,
                                NOME
                           FROM GER_DEPARTAMENTO ";

            if (!string.IsNullOrWhiteSpace(request?.DadosAdicionais?.Filiais))
                SQL += $" WHERE {CNPUtils.SQLEmpresaRevendaCNPUtils(request.DadosAdicionais.Filiais, "EMPRESA", "REVENDA", 2)}";
            else
                SQL += $"WHERE EMPRESA = :Empresa AND REVENDA = :Revenda ";

            return new SQLPaginacao().SQLPaginationExecute<GerDepartamentoFiltro, SQLPaginacaoDadosAdicionaisModel, GerDepartamentoModelPaginado>(request, SQL, true, "DEPARTAMENTO");
        }

        /// <summary>
        /// The key values are bound through Parameters, not written into the text. usaOficina adds
        /// its filter before the optional ORDER BY, because an appended condition placed after
        /// ORDER BY would not be valid SQL. The field separator is empty.
        /// </summary>
        public SelRegistro SelRegistroDepartamento(SelFiltroGerDepartamentoModel filtro, bool multiplaEscola = false, bool usaOrderBy = false, bool usaOficina = false)
        {
            var SQL = $@"SELECT DEPARTAMENTO as Departamento, NOME as Nome 
                            FROM GER_DEPARTAMENTO
                            WHERE EMPRESA = :Empresa
                            AND REVENDA = :Revenda";


            if (usaOficina)
                SQL += $" and IDENTIFICACAO = 'O' ";           


            if (usaOrderBy)
                SQL += $" order by NOME, REVENDA, DEPARTAMENTO";


            var ret = new SelRegistro
            {
                fCampoChave = "Departamento",
                fCaption = "Selecione um departamento",
                fSeparadorCampo = "",
                fSeparadorRegistro = ",",
                fChaveTipoString = false,
                Colunas = new[] { "Departamento", "Nome" },
                fCommandText = SQL,
                Parameters = new { filtro.Empresa, filtro.Revenda },
                fMultiplaEscolha = multiplaEscola,
                fIndice = 0,
                fSelecionados = filtro.Selecionados?.ToString(),

            };
            ret.execute();
            return ret;
        }

        /// <summary>
        /// Picks the lowest DEPARTAMENTO with IDENTIFICACAO 'O' for the pair. It runs the same
        /// query as RetornaDepartamento with its default identificacao.
        /// </summary>
        public int PrimeiroDeptoOficina(int Empresa, int Revenda)
        {
            string SQL = @"select min(GD.DEPARTAMENTO)
                             from GER_DEPARTAMENTO GD
                            where GD.EMPRESA = :Empresa
                              and GD.REVENDA = :Revenda
                              and GD.IDENTIFICACAO = 'O'";

            return DbContext.ExecuteScalar<int>(SQL, new { Empresa, Revenda });
        }

        /// <summary>
        /// Returns only IDENTIFICACAO 'B' departments of the pair, with no ORDER BY.
        /// </summary>
        public List<ComboGerDepartamento> ComboGerDepartamento(int empresa, int revenda)
        {
            string SQL = @"select 
                        DEPARTAMENTO Departamento, 
                        NOME Nome 
                    from GER_DEPARTAMENTO
                       WHERE EMPRESA = :empresa 
                         AND REVENDA = :revenda
                         AND IDENTIFICACAO = 'B' ";

            return DbContext.ObterLista<ComboGerDepartamento>(SQL, new { empresa, revenda });
        }

        /// <summary>
        /// Generalizes PrimeiroDeptoOficina by letting the caller choose the IDENTIFICACAO code.
        /// The default 'O' reproduces that method's result.
        /// </summary>
        public int RetornaDepartamento(int empresa, int revenda, char identificacao = 'O')
        {
            var query = @"select min(DEPARTAMENTO) Departamento 
                      from GER_DEPARTAMENTO 
                      where EMPRESA = :empresa
                        and REVENDA = :revenda
                        and IDENTIFICACAO = :identificacao ";

            return DbContext.ExecuteScalar<int>(query, new { empresa, revenda, identificacao });
        }

        /// <summary>
        /// The inner join on all three key columns keeps only departments linked to the given
        /// ORIGEM_TRAFEGO. It spans every revenda of the company. The optional transaction is
        /// passed to ObterLista, so the read can join a transaction the caller already holds.
        /// </summary>
        public List<GerDepartamentoModel> ListaDepartamentoOrigemTrafego(int empresa, int origemTrafego, IDbTransaction dbTransaction = null)
        {
            var SQL = @" SELECT GD.EMPRESA Empresa,
                                GD.REVENDA Revenda,
                                GD.DEPARTAMENTO Departamento,
                                GD.NOME Nome
                                FROM GER_DEPARTAMENTO GD
                                INNER JOIN CAC_ORIGEM_TRAFEGO_DEPT COTD ON (COTD.EMPRESA = GD.EMPRESA
                                                                        AND COTD.REVENDA = GD.REVENDA
                                                                        AND GD.DEPARTAMENTO = COTD.DEPARTAMENTO)
                                WHERE COTD.EMPRESA = :Empresa
                                  AND COTD.ORIGEM_TRAFEGO = :OrigemTrafego ";

            return DbContext.ObterLista<GerDepartamentoModel>(SQL, new { empresa, origemTrafego }, dbTransaction);
        }

        /// <summary>
        /// Lists every revenda's departments for one company, ordered by the full key. The company
        /// is bound through Parameters.
        /// </summary>
        public SelRegistro SelRegistroGerDepartamentoEmpresa(GerDepartamentoSelRegistroEmpresaRequest pFiltro, bool multiplaEscolha = false)
        {
            var selRegistro = new SelRegistro
            {
                fCaption = "Seleção dos Departamentos",
                fChaveTipoString = false,
                fCampoChave = "Emp.;Rev.;Cód.",
                fCampoDescricao = "Descrição",
                Colunas = new[] { "Emp.", "Rev.", "Cód.", "Descrição" },
                Parameters = new { empresa = pFiltro.Empresa },
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fCommandText = @" SELECT EMPRESA, 
                                         REVENDA,
                                         DEPARTAMENTO,
                                         NOME
                                    FROM GER_DEPARTAMENTO
                                    WHERE EMPRESA = :empresa
                                    ORDER BY EMPRESA, REVENDA, DEPARTAMENTO ",
                fIndice = 0,
                fMultiplaEscolha = multiplaEscolha,
                fSelecionados = pFiltro.Selecionados
            };

            selRegistro.execute();
            return selRegistro;
        }

        /// <summary>
        /// The request object itself is the parameter source, so its Empresa, Revenda and
        /// Departamento properties must be set for the three placeholders.
        /// </summary>
        public String NomeDepartamento(GetDepartamentoIssqnRequestModel request)
        {
            return DbContext.Obter<string>(@"  SELECT  NOME
                                                FROM    GER_DEPARTAMENTO
                                                WHERE   EMPRESA = :Empresa
                                                AND     REVENDA = :Revenda
                                                AND     DEPARTAMENTO = :Departamento", request);
        }

        /// <summary>
        /// An empty revendas binds the single :Revenda value. A non-empty one is turned into an IN
        /// list by CNPUtils.SQLHigenizaInParametroInt. Only Empresa and Revenda are placed in the
        /// parameter object. For example, with revendas "" the filter reads " AND REVENDA =
        /// :Revenda".
        /// </summary>
        public List<ComboGerDepartamento> ObterListaDepartamentoRevendaPorEmpresa(int empresa, int revenda,
                                                                               string revendas)
        {
            var filtroRevenda = string.IsNullOrEmpty(revendas) ? " AND REVENDA = :Revenda" : " AND REVENDA IN (" +
                                                                            $"{CNPUtils.SQLHigenizaInParametroInt(revendas, "Revendas", ",", ",")})";

            var sql = @"   SELECT
                                        DEPARTAMENTO Departamento,
                                        NOME Nome
                                    FROM
                                        GER_DEPARTAMENTO
                                    WHERE
                                        EMPRESA = :Empresa
                                        " + filtroRevenda + @"
                                    ORDER BY
                                        DEPARTAMENTO";
            return DbContext.ObterLista<ComboGerDepartamento>(sql, new { Empresa = empresa, Revenda = revenda });
        }

        /// <summary>
        /// Fills a fixed list from rows already read instead of giving the selector an SQL text.
        /// The rows come from ObterListaDepartamentoRevendaPorEmpresa with the filter's company,
        /// revenda and revendas values.
        /// </summary>
        public SelRegistroListaFixa<ComboGerDepartamento> SelRegistroDepartamentoRevendaPorEmpresa(GerDepartamentoSelRegistroRevendasModel pFiltro)
        {
            #region listaFixa

            var lista = new SelRegistroListaFixa<ComboGerDepartamento>
            {
                fIndice = 0,
                fChaveTipoString = false,
                fCaption = "Seleção de Departamento",
                fCampoChave = "Departamento",
                Colunas = new[] { "Departamento", "Descrição" },
                fMultiplaEscolha = pFiltro.MultiplaEscolha,
                fSelecionados = pFiltro.Selecionados
            };

            var registros = ObterListaDepartamentoRevendaPorEmpresa(pFiltro.Empresa, pFiltro.Revenda, pFiltro.Revendas);

            var campos = new List<string> { "Departamento", "Nome" };

            // The model fields Departamento and Nome are handed over with the rows. The list
            // object is passed both as the receiver and as an argument.
            return lista.SelRegistroDadosMocados(registros, campos, lista);

            #endregion
        }

    }
}
