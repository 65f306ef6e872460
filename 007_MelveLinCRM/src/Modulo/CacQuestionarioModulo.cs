/*
 * Provides the data access for survey questionnaires. It reads, inserts, updates and deletes
 * questionnaire headers in CAC_QUESTIONARIO and their ordered question links in CAC_QUE_QUESTAO,
 * and writes a change-log entry for each header insert, update and delete. Two seeding methods
 * build standard questionnaires in memory as questions with their choices. They pass these through
 * the Insert* methods, which reuse rows that already exist with the same description and write the
 * numbers they obtain back into the same objects that later steps read. The static SelRegistro
 * builders configure and run lookup pickers over the same tables.
 */
namespace MelveLin.CRM.Modulo
{
    using System.Collections.Generic;
    using System.Data;
    using System.Data.Common;
    using System;
    using MelveLin.DTO.Models.CRM;
    using MelveLin.DTO.Models.Oficina;
    using MelveLin.Geral;
    using MelveLin.Oficina;
    using MelveLin.Utils;
    using MelveLin.Utils.Geral;
    using MelveLin.Utils.CNPComponentes;

    /// <summary>
    /// Inherits from BuscaSelRegistro, which supplies Selecionados and DbContext. The static picker
    /// builders read Selecionados from the module instance passed to them.
    /// </summary>
    public class CacQuestionarioModulo : BuscaSelRegistro
    {
        /// <summary>
        /// Company code read by the static picker builders when they receive this module as their
        /// filter. The instance CRUD methods ignore it and take the company as an argument instead.
        /// </summary>
        public int Empresa { get; set; }
        
        /// <summary>
        /// Shared helper that runs the BuscaParametros lookups and GravaLogAlteracao audit writes
        /// for this instance.
        /// </summary>
        private FuncoesGerais funcoes = new FuncoesGerais();
        /// <summary>
        /// Get overwrites this on every call, so it holds only the result of the most recent
        /// lookup.
        /// </summary>
        private DataSet dataSet = new DataSet();

        #region GET QUESTINARIO
        /// <summary>
        /// Selects every questionnaire column, aliased to the model property names that results are
        /// read into, for example CODIGO_SCRIPT_INICIAL as ScriptIni. It has no WHERE clause, and
        /// the trailing space lets callers append a where filter directly.
        /// </summary>
        private static String GetSelectString()
        {
            return @"select EMPRESA as Empresa,
                            QUESTIONARIO as Questionario,
                            DES_QUESTIONARIO as DesQuestionario,
                            ATIVO as Ativo,
                            CODIGO_H3S as CodigoH3S,
                            ORIGEM as Origem,
                            MOSTRA_EIS as MostraEIS,
                            TITULO_EIS as TituloEIS,
                            FECHAR_CONTATO_PESQUISA as FecharContatoPesquisa,
                            CAMPO_OBRIGATORIO as CampoObrigatorio,
                            ATUALIZA_NRO_OS as AtualizaNroOS,
                            CODIGO_MYHONDA as CodigoMyLorneren,
                            PSI as PSI,
                            CODIGO_SCRIPT_INICIAL as ScriptIni,
                            CODIGO_SCRIPT_FINAL as ScriptFim
                            from CAC_QUESTIONARIO ";
        }
        /// <summary>
        /// Loads one questionnaire header by company and number and maps it field by field into a
        /// CacQuestionarioModel. Only the first row of the first table is read, and that row is
        /// expected to exist.
        /// </summary>
        public CacQuestionarioModel Get(int Empresa, int Questionario)
        {
            // The column names and the filter are passed as separate arrays to BuscaParametros.
            // The filter is text with both keys spliced in, for example " EMPRESA =3 and
            // QUESTIONARIO =12".
            dataSet = funcoes.BuscaParametros(new String[] { 
            "EMPRESA",
            "QUESTIONARIO",
            "DES_QUESTIONARIO",
            "ATIVO",
            "CODIGO_H3S",
            "ORIGEM",
            "MOSTRA_EIS",
            "TITULO_EIS",
            "FECHAR_CONTATO_PESQUISA",
            "CAMPO_OBRIGATORIO",
            "ATUALIZA_NRO_OS",
            "CODIGO_MYHONDA",
            "PSI" ,
            "CODIGO_SCRIPT_INICIAL" ,
            "CODIGO_SCRIPT_FINAL" }, "CAC_QUESTIONARIO",
            new String[] { " EMPRESA =" + Empresa.ToString() + " and QUESTIONARIO =" + Questionario.ToString() });

            // The nullable fields that follow use TryParse on the cell text. A database null,
            // which prints as an empty string, or text that does not parse leaves the field null
            // instead of throwing.
            CacQuestionarioModel cacQuestionario = new CacQuestionarioModel();

            // The two key columns use Parse instead of TryParse, so text that does not parse
            // raises an exception here.
            cacQuestionario.Empresa = int.Parse(dataSet.Tables[0].Rows[0]["EMPRESA"].ToString());
            cacQuestionario.Questionario = long.Parse(dataSet.Tables[0].Rows[0]["QUESTIONARIO"].ToString());
            cacQuestionario.DesQuestionario = dataSet.Tables[0].Rows[0]["DES_QUESTIONARIO"].ToString();
            // char.TryParse only succeeds on text that is exactly one character long. "S" becomes
            // 'S', while an empty cell or a longer value becomes null. The same rule applies to
            // the other flag fields below.
            cacQuestionario.Ativo = char.TryParse(dataSet.Tables[0].Rows[0]["ATIVO"].ToString(), out char a) ? a : (char?)null;
            // int.TryParse gives null for an empty cell, and also for a number outside the int
            // range.
            cacQuestionario.CodigoH3S = int.TryParse(dataSet.Tables[0].Rows[0]["CODIGO_H3S"].ToString(), out int b) ? b : (int?)null;
            cacQuestionario.Origem = char.TryParse(dataSet.Tables[0].Rows[0]["ORIGEM"].ToString(), out char c) ? c : (char?)null;
            cacQuestionario.MostraEIS = char.TryParse(dataSet.Tables[0].Rows[0]["MOSTRA_EIS"].ToString(), out char d) ? d : (char?)null;
            cacQuestionario.TituloEIS = GeralUtils.StringNull(dataSet.Tables[0].Rows[0]["TITULO_EIS"], true);
            cacQuestionario.FecharContatoPesquisa = char.TryParse(dataSet.Tables[0].Rows[0]["FECHAR_CONTATO_PESQUISA"].ToString(), out char e) ? e : (char?)null;
            cacQuestionario.CampoObrigatorio = char.TryParse(dataSet.Tables[0].Rows[0]["CAMPO_OBRIGATORIO"].ToString(), out char f) ? f : (char?)null;
            cacQuestionario.AtualizaNroOS = char.TryParse(dataSet.Tables[0].Rows[0]["ATUALIZA_NRO_OS"].ToString(), out char h) ? h : (char?)null;
            // This field is parsed as a long, unlike the int codes around it, so larger stored
            // values still fit.
            cacQuestionario.CodigoMyLorneren = long.TryParse(dataSet.Tables[0].Rows[0]["CODIGO_MYHONDA"].ToString(), out long g) ? g : (long?)null;
            cacQuestionario.PSI = int.TryParse(dataSet.Tables[0].Rows[0]["PSI"].ToString(), out int i) ? i : (int?)null;
            cacQuestionario.ScriptIni = int.TryParse(dataSet.Tables[0].Rows[0]["CODIGO_SCRIPT_INICIAL"].ToString(), out int j) ? j : (int?)null;
            cacQuestionario.ScriptFim = int.TryParse(dataSet.Tables[0].Rows[0]["CODIGO_SCRIPT_FINAL"].ToString(), out int k) ? k : (int?)null;

            return cacQuestionario;
        }

        /// <summary>
        /// Returns fixed dropdown data, not database data. The result is an anonymous object whose
        /// two properties, listaQuest and listaPsi, carry the lists by those names.
        /// </summary>
        public object GetListaH3sMyLorneren()
        {
            // An anonymous array with values 1 to 5. It has no empty entry, so it offers no blank
            // choice.
            var listaQuest = new[]
            {
                new { Value = 1, Descricao = "Test Drive Outros" },
                new { Value = 2, Descricao = "Acompanhamento do Cliente" },
                new { Value = 3, Descricao = "ISC" },
                new { Value = 4, Descricao = "Test Drive Fit" },
                new { Value = 5, Descricao = "Outros" }
            };
            // Starts with a null-valued entry that has an empty description, so the dropdown can
            // show no selection. The two real options follow with values 1 and 2.
            var listaPsi = new[]
           {
                new ListaDropdown { Value = null, Descricao = ""},
                new ListaDropdown { Value = 1, Descricao = "Test Drive - Satisfação Automóveis" },
                new ListaDropdown { Value = 2, Descricao = "Test Drive - Satisfação Motocicletas" }
            };

            // Anonymous object whose property names come from the two local variables.
            return new
            {
                listaQuest,
                listaPsi
            };
        }


        /// <summary>
        /// Reads a single parameter column from HON_PARAMETRO for one company and dealer and
        /// returns the raw DataSet. The caller reads and interprets the value.
        /// </summary>
        public DataSet TipoPesquisa(int Empresa, int Revenda)
        {
            return funcoes.BuscaParametros(new String[] { "UTILIZA_MYHONDA" }, "HON_PARAMETRO",
                                            new String[] { " EMPRESA =" + Empresa.ToString() + " and REVENDA =" + Revenda.ToString() });
        }
        #endregion

        #region CAC QUESTIONARIO
        /// <summary>
        /// Inserts a questionnaire header from the model and then records an "I" change-log entry
        /// for it.
        /// </summary>
        public void Post(CacQuestionarioModel cacQuestionario)
        {
            // The description is the only value wrapped in quotes here, with each single quote
            // doubled so that O'K is written as 'O''K'. The flags and codes are turned into SQL
            // text by the GeralUtils helpers.
            string comando = "insert into CAC_QUESTIONARIO (EMPRESA, QUESTIONARIO, DES_QUESTIONARIO, ATIVO,CODIGO_H3S,ORIGEM, MOSTRA_EIS, TITULO_EIS, FECHAR_CONTATO_PESQUISA, CAMPO_OBRIGATORIO, ATUALIZA_NRO_OS,CODIGO_MYHONDA, PSI, CODIGO_SCRIPT_INICIAL, CODIGO_SCRIPT_FINAL) " +
                "values (" + cacQuestionario.Empresa.ToString() + "," + cacQuestionario.Questionario.ToString() + ",'" + cacQuestionario.DesQuestionario?.Replace("'", "''") + "'," + GeralUtils.CharToString(cacQuestionario.Ativo) + ","
                + GeralUtils.NumberToString(cacQuestionario.CodigoH3S) + "," + GeralUtils.CharToString(cacQuestionario.Origem) + ","
                 + GeralUtils.CharToString(cacQuestionario.MostraEIS) + "," + GeralUtils.CharToString(cacQuestionario.TituloEIS) + "," + GeralUtils.CharToString(cacQuestionario.FecharContatoPesquisa) + ","
                + GeralUtils.CharToString(cacQuestionario.CampoObrigatorio) + "," + GeralUtils.CharToString(cacQuestionario.AtualizaNroOS) + "," + GeralUtils.NumberToString(cacQuestionario.CodigoMyLorneren) + "," + GeralUtils.NumberToString(cacQuestionario.PSI)
                + "," + GeralUtils.NumberToString(cacQuestionario.ScriptIni) + "," + GeralUtils.NumberToString(cacQuestionario.ScriptFim) + ")";

            // The insert runs before the log call, so an exception from the insert means no log
            // entry is written.
            Conexao.GetInstance().ManipulasiData(comando);
            // The log key is company and number joined by a hyphen, for example "3-12". The same
            // model is passed as both the before and the after image, because no earlier row
            // exists.
            funcoes.GravaLogAlteracao(cacQuestionario.Empresa, 1, "I", "CAC_QUESTIONARIO", $"{cacQuestionario.Empresa}-{cacQuestionario.Questionario}", cacQuestionario, cacQuestionario);
        }

        /// <summary>
        /// QuestionarioOriginal locates the stored row, while the model's Questionario is written
        /// as the new value. This lets an update change the questionnaire number itself.
        /// </summary>
        public void Put(long QuestionarioOriginal, CacQuestionarioModel cacQuestionario)
        {
            // Reads the stored row keyed by the model's company and number before the update runs,
            // so the change log gets a before-image.
            var cacQuestionarioAntigo = Conexao.GetInstance().Obter<CacQuestionarioModel>($"{GetSelectString()} where EMPRESA = {cacQuestionario.Empresa} and QUESTIONARIO = {cacQuestionario.Questionario}");

            // Every column except EMPRESA is rewritten from the model. A field left unset in the
            // model therefore overwrites the stored value rather than keeping it.
            string comando = "update CAC_QUESTIONARIO set QUESTIONARIO =" + cacQuestionario.Questionario.ToString() + ", DES_QUESTIONARIO ='" + cacQuestionario.DesQuestionario?.Replace("'", "''") + "', ATIVO =" + GeralUtils.CharToString(cacQuestionario.Ativo) + ","
                + " CODIGO_H3S =" + GeralUtils.NumberToString(cacQuestionario.CodigoH3S) + ", ORIGEM =" + GeralUtils.CharToString(cacQuestionario.Origem) + ", MOSTRA_EIS =" + GeralUtils.CharToString(cacQuestionario.MostraEIS)
                + ", TITULO_EIS =" + GeralUtils.CharToString(cacQuestionario.TituloEIS) + ", FECHAR_CONTATO_PESQUISA =" + GeralUtils.CharToString(cacQuestionario.FecharContatoPesquisa)
                + ", CAMPO_OBRIGATORIO =" + GeralUtils.CharToString(cacQuestionario.CampoObrigatorio) + ", ATUALIZA_NRO_OS =" + GeralUtils.CharToString(cacQuestionario.AtualizaNroOS)
                + ", CODIGO_MYHONDA =" + GeralUtils.CharToString(cacQuestionario.CodigoMyLorneren) + ", PSI =" + GeralUtils.CharToString(cacQuestionario.PSI)
                 + ", CODIGO_SCRIPT_INICIAL =" + GeralUtils.NumberToString(cacQuestionario.ScriptIni) + ", CODIGO_SCRIPT_FINAL =" + GeralUtils.NumberToString(cacQuestionario.ScriptFim)
                + " where EMPRESA =" + cacQuestionario.Empresa.ToString() + " and QUESTIONARIO =" + QuestionarioOriginal.ToString();

            // The update runs before the log call, so the log only records an update that did not
            // throw.
            Conexao.GetInstance().ManipulasiData(comando);
            // "A" entry whose key uses the model's number, with the row read earlier as the old
            // image and the model as the new image.
            funcoes.GravaLogAlteracao(cacQuestionario.Empresa, 1, "A", "CAC_QUESTIONARIO", $"{cacQuestionario.Empresa}-{cacQuestionario.Questionario}", cacQuestionarioAntigo, cacQuestionario);
        }
        /// <summary>
        /// Removes every question link of one questionnaire. It touches only CAC_QUE_QUESTAO, so
        /// the shared question rows in CAC_QUESTAO are kept.
        /// </summary>
        private void DeleteTodasQuestoes(int empresa, long questionario)
        {
            var comando = $@"delete from CAC_QUE_QUESTAO
                                                          where EMPRESA = {empresa}
                                                            and QUESTIONARIO = {questionario}";
            Conexao.GetInstance().ManipulasiData(comando);
        }

        /// <summary>
        /// Deletes a questionnaire together with its question links and then logs an "E" entry.
        /// </summary>
        public void Delete(int Empresa, long Questionario)
        {
            // The question links are removed before the header row.
            DeleteTodasQuestoes(Empresa, Questionario);
            // The row is read before its delete so the log entry can carry its content.
            var cacQuestionario = Conexao.GetInstance().Obter<CacQuestionarioModel>($"{GetSelectString()} where EMPRESA = {Empresa} and QUESTIONARIO = {Questionario}");

            // Delete keyed by company and number. Zero matching rows is not treated as an error
            // here.
            string comando = "delete from CAC_QUESTIONARIO where EMPRESA = " + Empresa.ToString() + " and QUESTIONARIO =" + Questionario.ToString();
            Conexao.GetInstance().ManipulasiData(comando);
            // The same snapshot is passed as both the before and the after image of the deletion.
            funcoes.GravaLogAlteracao(Empresa, 1, "E", "CAC_QUESTIONARIO", $"{Empresa}-{Questionario}", cacQuestionario, cacQuestionario);
        }

        /// <summary>
        /// Lists a questionnaire's questions in their display order, each joined to its
        /// description.
        /// </summary>
        public List<CacQuestionarioQuestoes> GetQuestoes(int Empresa, long Questionario)
        {
            // The implicit join matches CAC_QUE_QUESTAO to CAC_QUESTAO on company and question, so
            // a link whose question row is missing is left out of the result.
            string comando = $@"select  QQ.EMPRESA as Empresa, 
                                    QQ.QUESTIONARIO as Questionario, 
                                    QQ.QUESTAO as Questao, 
                                    QQ.ORDEM_QUESTAO as OrdemQuestao, 
                                    QQ.GERA_GRAFICO as GeraGrafico,
                                    QQ.GRUPO as Grupo, 
                                    QQ.GERA_GRAFICO_VENDEDOR as GeraGraficoVendedor, 
                                    QQ.QUESTAO_CHAVE as QuestaoChave,
                                    QU.DES_QUESTAO as DesQuestao
                            from CAC_QUE_QUESTAO QQ, CAC_QUESTAO QU
                            where QQ.EMPRESA = {Empresa}
                            and QQ.QUESTIONARIO = {Questionario}
                            and QQ.EMPRESA = QU.EMPRESA
                            and QQ.QUESTAO = QU.QUESTAO
                            order by ORDEM_QUESTAO";

            // Rows map to CacQuestionarioQuestoes through the column aliases.
            return Conexao.GetInstance().ObterLista<CacQuestionarioQuestoes>(comando);
        }
        #endregion

        #region ITENS DO CAC QUESTIONARIO
        /// <summary>
        /// Appends a question to the end of a questionnaire. The position passed in is overwritten
        /// with a value based on how many links already exist.
        /// </summary>
        public void PostQuestao(CacQuestionarioQuestoes cacQuestionario)
        {

            // Counts the existing links for this company and questionnaire. The alias OrdemQuestao
            // is the name the count is read back by.
            DataSet dataset = funcoes.BuscaParametros(new string[] { "count(ORDEM_QUESTAO) as OrdemQuestao" }, "CAC_QUE_QUESTAO",
                                 new string[] { " EMPRESA = " + cacQuestionario.Empresa.ToString() + " and QUESTIONARIO = " + cacQuestionario.Questionario.ToString() });

            // Default position if no DataSet comes back.
            cacQuestionario.OrdemQuestao = 1;

            // A count query returns one row even when there are no links, so with three existing
            // links the new question gets position 3 + 1 = 4. With none it gets 0 + 1 = 1.
            if (dataset != null)
            {
                cacQuestionario.OrdemQuestao = long.Parse(dataset.Tables[0].Rows[0]["OrdemQuestao"].ToString()) + 1;
            }

            // The question number, not its description, is written here, so the question must
            // already exist in CAC_QUESTAO.
            string comando = "insert into CAC_QUE_QUESTAO (EMPRESA, QUESTIONARIO, QUESTAO, ORDEM_QUESTAO, GERA_GRAFICO, GRUPO, GERA_GRAFICO_VENDEDOR, QUESTAO_CHAVE) values (" + cacQuestionario.Empresa.ToString() + "," + cacQuestionario.Questionario.ToString()
                + "," + cacQuestionario.Questao.ToString() + "," + cacQuestionario.OrdemQuestao.ToString() + "," + GeralUtils.CharToString(cacQuestionario.GeraGrafico) + "," + GeralUtils.NumberToString(cacQuestionario.Grupo) + "," + GeralUtils.CharToString(cacQuestionario.GeraGraficoVendedor)
                + "," + GeralUtils.CharToString(cacQuestionario.QuestaoChave) + ")";
            Conexao.GetInstance().ManipulasiData(comando);

        }

        /// <summary>
        /// Renumbers the questions of one questionnaire from the order of ListaQuestao. The first
        /// id gets position 1, the next gets 2, and so on.
        /// </summary>
        public void PutOrdem(OrdemQuestoes ordem)
        {
            // Positions are 1-based and follow list order, not the ids themselves. For example,
            // [7, 3, 9] gives question 7 position 1, question 3 position 2 and question 9 position
            // 3.
            int cont = 1;

            // One update runs per id. An id that is not linked to the questionnaire updates no
            // row, but the counter still advances past it.
            foreach (int i in ordem.ListaQuestao)
            {
                string comando = $@"update CAC_QUE_QUESTAO set 
                ORDEM_QUESTAO = {cont}
                where EMPRESA = {ordem.Empresa} and QUESTIONARIO = {ordem.Questionario} and QUESTAO = {i}";

                Conexao.GetInstance().ManipulasiData(comando);
                cont++;
            }
        }
        /// <summary>
        /// Updates the position and flags of one existing question link, found by company,
        /// questionnaire and question. The question id itself is not changed.
        /// </summary>
        public void PutQuestao(CacQuestionarioQuestoes cacQuestionario)
        {
            // OrdemQuestao is written as given, with no shifting of the other links.
            string comando = "update CAC_QUE_QUESTAO set  ORDEM_QUESTAO =" + cacQuestionario.OrdemQuestao.ToString() + ", GERA_GRAFICO =" + GeralUtils.CharToString(cacQuestionario.GeraGrafico) + ", GRUPO =" + GeralUtils.NumberToString(cacQuestionario.Grupo) + ", GERA_GRAFICO_VENDEDOR =" + GeralUtils.CharToString(cacQuestionario.GeraGraficoVendedor)
                             + ", QUESTAO_CHAVE =" + GeralUtils.CharToString(cacQuestionario.QuestaoChave)
                             + " where EMPRESA =" + cacQuestionario.Empresa.ToString() + " and QUESTIONARIO =" + cacQuestionario.Questionario.ToString() + " and QUESTAO =" + cacQuestionario.Questao.ToString();
            Conexao.GetInstance().ManipulasiData(comando);
        }
        /// <summary>
        /// Removes one question from a questionnaire and closes the gap it leaves in the positions.
        /// OrdemQuestao must be the position the removed link held.
        /// </summary>
        public void DeleteQuestao(int Empresa, long Questao, int OrdemQuestao, long Questionario)
        {
            // Matches on the question id, not on the position.
            var comandoTexto =
            $@"delete from CAC_QUE_QUESTAO where EMPRESA = {Empresa} and QUESTIONARIO = {Questionario} and QUESTAO = {Questao}";
            Conexao.GetInstance().ManipulasiData(comandoTexto);

            // Moves every later question up by one. For example, with positions 1 to 4 and
            // position 2 removed, positions 3 and 4 become 2 and 3, so the numbering stays
            // continuous.
            var comandoOrdem = "Update CAC_QUE_QUESTAO set ORDEM_QUESTAO = ORDEM_QUESTAO -1 WHERE ORDEM_QUESTAO > " + OrdemQuestao.ToString() + " and EMPRESA =" + Empresa.ToString() + " and QUESTIONARIO =" + Questionario.ToString();
            Conexao.GetInstance().ManipulasiData(comandoOrdem);
        }

        /// <summary>
        /// Persists a questionnaire built in memory. The order of the calls matters, because each
        /// Insert* method writes the number it finds or creates back into the object that the next
        /// step reads.
        /// </summary>
        public void CadastraQuestionario(List<QuestaoEscolha> result, CacQuestionario cacQuestionario)
        {
            // Questions and choices are saved first, so that each one holds its database number
            // before any link row is built.
            foreach (var item in result)
            {
                // Replaces the -1 placeholder in item.Questao with the number of an existing or
                // new CAC_QUESTAO row.
                InsertCacQuestao(item.Questao);
                foreach (var itemEscolha in item.Escolhas)
                {
                    // Each choice likewise gets its CAC_ESCOLHA number. Choices with the same
                    // description share a single row per company.
                    InsertCacEscolha(itemEscolha);
                }
            }
            // Links each question to its choices using the numbers filled in above.
            InsertCacQueEscolha(result);
            // Fills cacQuestionario.Questionario, which the next call needs for the question
            // links.
            InsertCacQuestionario(cacQuestionario);
            // Runs last because it needs both the questionnaire number and the question numbers.
            InsertCacQueQuestao(cacQuestionario, result);
        }

        /// <summary>
        /// Builds a fixed service questionnaire, with scored choices, for one company and saves it
        /// through CadastraQuestionario.
        /// </summary>
        public void CadastraQuestionarioHyundai(int empresa)
        {
            var dtQuest = new FuncoesGerais().BuscaParametros(new string[] { "QUESTIONARIO" }, "CAC_QUESTIONARIO", new string[] { "EMPRESA = " + empresa.ToString() + " and DES_QUESTIONARIO like 'PESQUISA PADRAO HYUNDAI'" }).Tables[0];
            // Each braced block below builds one question with its choices. List order becomes the
            // question positions, starting at 1.
            List<QuestaoEscolha> lstEscolhas = new List<QuestaoEscolha>();
            {
                // -1 is a placeholder for the question number, which is replaced during insertion.
                // "U" is the question type used here for choice questions.
                QuestaoEscolha ins = new QuestaoEscolha();
                ins.Questao = new CacQuestao(empresa, -1, "SATISFAÇÃO GERAL COM A CONCESSIONÁRIA", "U");
                // Marks this question as a key question. The value reaches QUESTAO_CHAVE on the
                // link row.
                ins.QuestaoChave = "S";
                // The five-argument choice constructor also carries a grade. On this 1 to 10 scale
                // each grade equals its label, so "7" carries 7.
                ins.Escolhas.Add(new CacEscolha(empresa, -1, "1", "E", 1));
                ins.Escolhas.Add(new CacEscolha(empresa, -1, "2", "E", 2));
                ins.Escolhas.Add(new CacEscolha(empresa, -1, "3", "E", 3));
                ins.Escolhas.Add(new CacEscolha(empresa, -1, "4", "E", 4));
                ins.Escolhas.Add(new CacEscolha(empresa, -1, "5", "E", 5));
                ins.Escolhas.Add(new CacEscolha(empresa, -1, "6", "E", 6));
                ins.Escolhas.Add(new CacEscolha(empresa, -1, "7", "E", 7));
                ins.Escolhas.Add(new CacEscolha(empresa, -1, "8", "E", 8));
                ins.Escolhas.Add(new CacEscolha(empresa, -1, "9", "E", 9));
                ins.Escolhas.Add(new CacEscolha(empresa, -1, "10", "E", 10));
                lstEscolhas.Add(ins);
            }
            {
                QuestaoEscolha ins = new QuestaoEscolha();
                ins.Questao = new CacQuestao(empresa, -1, "SATISFAÇÃO GERAL COM O CONSULTOR DE SERVIÇOS", "U");
                ins.Escolhas.Add(new CacEscolha(empresa, -1, "1", "E", 1));
                ins.Escolhas.Add(new CacEscolha(empresa, -1, "2", "E", 2));
                ins.Escolhas.Add(new CacEscolha(empresa, -1, "3", "E", 3));
                ins.Escolhas.Add(new CacEscolha(empresa, -1, "4", "E", 4));
                ins.Escolhas.Add(new CacEscolha(empresa, -1, "5", "E", 5));
                ins.Escolhas.Add(new CacEscolha(empresa, -1, "6", "E", 6));
                ins.Escolhas.Add(new CacEscolha(empresa, -1, "7", "E", 7));
                ins.Escolhas.Add(new CacEscolha(empresa, -1, "8", "E", 8));
                ins.Escolhas.Add(new CacEscolha(empresa, -1, "9", "E", 9));
                ins.Escolhas.Add(new CacEscolha(empresa, -1, "10", "E", 10));
                lstEscolhas.Add(ins);
            }
            {
                QuestaoEscolha ins = new QuestaoEscolha();
                ins.Questao = new CacQuestao(empresa, -1, "O CONSULTOR DE SERVIÇOS FORNECEU EXPLICAÇÕES SOBRE OS SERVIÇOS EXECUTADOS ANTES E APÓS A SUA REALIZAÇÃO?", "U");
                // A yes answer is graded 10 and a no answer 1. The grade is stored on the
                // question-choice link, so the shared "SIM" choice row can carry different grades
                // on different questions.
                ins.Escolhas.Add(new CacEscolha(empresa, -1, "SIM", "E", 10));
                ins.Escolhas.Add(new CacEscolha(empresa, -1, "NÃO", "E", 1));
                lstEscolhas.Add(ins);
            }
            {
                QuestaoEscolha ins = new QuestaoEscolha();
                ins.Questao = new CacQuestao(empresa, -1, "O CONSULTOR DE SERVIÇOS FORNECEU EXPLICAÇÕES SOBRE OS CUSTOS DO SERVIÇO ANTES E APÓS A SUA REALIZAÇÃO?", "U");
                ins.Escolhas.Add(new CacEscolha(empresa, -1, "SIM", "E", 10));
                ins.Escolhas.Add(new CacEscolha(empresa, -1, "NÃO", "E", 1));

                lstEscolhas.Add(ins);
            }
            {
                QuestaoEscolha ins = new QuestaoEscolha();
                ins.Questao = new CacQuestao(empresa, -1, "VOCÊ UTILIZARIA NOVAMENTE OS SERVIÇOS DESTA CONCESSIONÁRIA HYUNDAI?", "U");
                // The second key question of this questionnaire.
                ins.QuestaoChave = "S";
                ins.Escolhas.Add(new CacEscolha(empresa, -1, "SIM", "E", 10));
                ins.Escolhas.Add(new CacEscolha(empresa, -1, "NÃO", "E", 1));
                lstEscolhas.Add(ins);
            }
            {
                // Free-text question of type "D". Its single "DESCRITIVA" choice has a null grade.
                QuestaoEscolha ins = new QuestaoEscolha();
                ins.Questao = new CacQuestao(empresa, -1, "SUGESTÕES:", "D");
                ins.Escolhas.Add(new CacEscolha(empresa, -1, "DESCRITIVA", "D", null));
                lstEscolhas.Add(ins);
            }

            // Saved under a fixed description. Because InsertCacQuestionario reuses a
            // questionnaire with the same description, running this again keeps the existing
            // number and does not add a second header.
            CadastraQuestionario(lstEscolhas, new CacQuestionario(empresa, -1, "PESQUISA PADRAO HYUNDAI", "S", "V", "N", "N", "N", "N", null, null));
        }

        /// <summary>
        /// Seeds the standard purchase-experience questionnaire for a company unless one with its
        /// description already exists.
        /// </summary>
        public void CadastraQuestionario(int empresa)
        {
            // A like pattern with no wildcards, so it matches this exact description, subject to
            // the database's comparison rules.
            var dt = new FuncoesGerais().BuscaParametros(new string[] { "QUESTIONARIO" }, "CAC_QUESTIONARIO", new string[] { "EMPRESA = " + empresa.ToString() + " and DES_QUESTIONARIO like 'PESQUISA ISC'" }).Tables[0];

            // Returns without changes when the questionnaire is already present.
            if (dt.Rows.Count > 0)
                return;

            // The list order below becomes ORDEM_QUESTAO 1, 2, 3 and so on.
            List<QuestaoEscolha> lstEscolhas = new List<QuestaoEscolha>();
            {
                QuestaoEscolha ins = new QuestaoEscolha();
                // The four-argument choice constructor is used in this questionnaire, so no grade
                // is passed here.
                ins.Questao = new CacQuestao(empresa, -1, "O(A) SR(A) FOI PRONTAMENTE ATENDIDO(A) QUANDO CHEGOU NA CONCESSIONÁRIA?", "U");
                ins.Escolhas.Add(new CacEscolha(empresa, -1, "SIM", "E"));
                ins.Escolhas.Add(new CacEscolha(empresa, -1, "NÃO", "E"));
                lstEscolhas.Add(ins);
            }
            {
                QuestaoEscolha ins = new QuestaoEscolha();
                ins.Questao = new CacQuestao(empresa, -1, "O(A) VENDEDOR(A) LHE TRATOU DE MANEIRA CORDIAL E PROFISSIONAL?", "U");
                ins.Escolhas.Add(new CacEscolha(empresa, -1, "SIM", "E"));
                ins.Escolhas.Add(new CacEscolha(empresa, -1, "NÃO", "E"));
                lstEscolhas.Add(ins);
            }
            {
                QuestaoEscolha ins = new QuestaoEscolha();
                ins.Questao = new CacQuestao(empresa, -1, "SEU VEÍCULO FOI ENTREGUE NA DATA E HORA PROMETIDA?", "U");
                ins.Escolhas.Add(new CacEscolha(empresa, -1, "SIM", "E"));
                ins.Escolhas.Add(new CacEscolha(empresa, -1, "NÃO", "E"));
                lstEscolhas.Add(ins);
            }
            {
                QuestaoEscolha ins = new QuestaoEscolha();
                ins.Questao = new CacQuestao(empresa, -1, "O VEÍCULO ESTAVA EM PERFEITAS CONDIÇÕES NO MOMENTO DA ENTREGA?", "U");
                ins.Escolhas.Add(new CacEscolha(empresa, -1, "SIM", "E"));
                ins.Escolhas.Add(new CacEscolha(empresa, -1, "NÃO", "E"));
                lstEscolhas.Add(ins);
            }
            {
                QuestaoEscolha ins = new QuestaoEscolha();
                ins.Questao = new CacQuestao(empresa, -1, "NO MOMENTO DA ENTREGA A EQUIPE DE PÓS-VENDA FOI APRESENTADA?", "U");
                ins.Escolhas.Add(new CacEscolha(empresa, -1, "SIM", "E"));
                ins.Escolhas.Add(new CacEscolha(empresa, -1, "NÃO", "E"));
                lstEscolhas.Add(ins);
            }
            {
                QuestaoEscolha ins = new QuestaoEscolha();
                ins.Questao = new CacQuestao(empresa, -1, "EM UMA ESCALA DE 1 A 10, COMO O SR(A) CLASSIFICARIA SUA SATISFAÇÃO GERAL QUANTO À SUA EXPERIÊNCIA DE COMPRA EM NOSSA CONCESSIONÁRIA?", "U");
                // The scale choices "1" to "10" share their CAC_ESCOLHA rows with any other
                // questionnaire that uses the same labels, because choices are looked up by
                // description.
                ins.Escolhas.Add(new CacEscolha(empresa, -1, "1", "E"));
                ins.Escolhas.Add(new CacEscolha(empresa, -1, "2", "E"));
                ins.Escolhas.Add(new CacEscolha(empresa, -1, "3", "E"));
                ins.Escolhas.Add(new CacEscolha(empresa, -1, "4", "E"));
                ins.Escolhas.Add(new CacEscolha(empresa, -1, "5", "E"));
                ins.Escolhas.Add(new CacEscolha(empresa, -1, "6", "E"));
                ins.Escolhas.Add(new CacEscolha(empresa, -1, "7", "E"));
                ins.Escolhas.Add(new CacEscolha(empresa, -1, "8", "E"));
                ins.Escolhas.Add(new CacEscolha(empresa, -1, "9", "E"));
                ins.Escolhas.Add(new CacEscolha(empresa, -1, "10", "E"));
                lstEscolhas.Add(ins);
            }
            {
                QuestaoEscolha ins = new QuestaoEscolha();
                // A six-option recommendation scale. The options keep their list order as
                // ORDEM_ESCOLHA 1 to 6 on their link rows.
                ins.Questao = new CacQuestao(empresa, -1, "O(A) SR.(A) RECOMENDARIA A CONCESSIONÁRIA A UM FAMILIAR OU AMIGO?", "U");
                ins.Escolhas.Add(new CacEscolha(empresa, -1, "COM CERTEZA RECOMENDARIA", "E"));
                ins.Escolhas.Add(new CacEscolha(empresa, -1, "PROVAVELMENTE RECOMENDARIA", "E"));
                ins.Escolhas.Add(new CacEscolha(empresa, -1, "INDIFERENTE (NÃO SABE SE RECOMENDARIA)", "E"));
                ins.Escolhas.Add(new CacEscolha(empresa, -1, "PROVAVELMENTE NÃO RECOMENDARIA", "E"));
                ins.Escolhas.Add(new CacEscolha(empresa, -1, "COM CERTEZA NÃO RECOMENDARIA", "E"));
                ins.Escolhas.Add(new CacEscolha(empresa, -1, "RECUSA / NÃO AVALIOU", "E"));
                lstEscolhas.Add(ins);
            }
            {
                QuestaoEscolha ins = new QuestaoEscolha();
                ins.Questao = new CacQuestao(empresa, -1, "O(A) SR(A) TEM ALGUMA SUGESTÃO/CRÍTICA/COMENTÁRIO SOBRE A SUA EXPERIÊNCIA DE COMPRA?", "D");
                // The "DESCRITIVA" choice row is shared by every free-text question of the
                // company.
                ins.Escolhas.Add(new CacEscolha(empresa, -1, "DESCRITIVA", "D", null));
                lstEscolhas.Add(ins);
            }
            {
                QuestaoEscolha ins = new QuestaoEscolha();
                ins.Questao = new CacQuestao(empresa, -1, "DOCUMENTAÇÃO (DEMORA,ERROS,ETC)", "U");
                ins.Escolhas.Add(new CacEscolha(empresa, -1, "AGRADOU", "E"));
                ins.Escolhas.Add(new CacEscolha(empresa, -1, "NÃO AGRADOU", "E"));
                lstEscolhas.Add(ins);
            }
            {
                QuestaoEscolha ins = new QuestaoEscolha();
                ins.Questao = new CacQuestao(empresa, -1, "ACESSÓRIOS NÃO INSTALADOS / ERRADOS", "U");
                ins.Escolhas.Add(new CacEscolha(empresa, -1, "AGRADOU", "E"));
                ins.Escolhas.Add(new CacEscolha(empresa, -1, "NÃO AGRADOU", "E"));
                lstEscolhas.Add(ins);
            }
            {
                QuestaoEscolha ins = new QuestaoEscolha();
                ins.Questao = new CacQuestao(empresa, -1, "ENTREGA (ATRASO, DEMORA, AVARIA, SUJO, FALTA DE COMBUSTÍVEL, ETC)", "U");
                ins.Escolhas.Add(new CacEscolha(empresa, -1, "AGRADOU", "E"));
                ins.Escolhas.Add(new CacEscolha(empresa, -1, "NÃO AGRADOU", "E"));
                lstEscolhas.Add(ins);
            }
            {
                QuestaoEscolha ins = new QuestaoEscolha();
                ins.Questao = new CacQuestao(empresa, -1, "POR NÃO TER PRONTA ENTREGA", "U");
                ins.Escolhas.Add(new CacEscolha(empresa, -1, "AGRADOU", "E"));
                ins.Escolhas.Add(new CacEscolha(empresa, -1, "NÃO AGRADOU", "E"));
                lstEscolhas.Add(ins);
            }
            {
                QuestaoEscolha ins = new QuestaoEscolha();
                ins.Questao = new CacQuestao(empresa, -1, "ESCLARECIMENTO / EXPLICAÇÃO INSUFICIENTE", "U");
                ins.Escolhas.Add(new CacEscolha(empresa, -1, "AGRADOU", "E"));
                ins.Escolhas.Add(new CacEscolha(empresa, -1, "NÃO AGRADOU", "E"));
                lstEscolhas.Add(ins);
            }
            {
                QuestaoEscolha ins = new QuestaoEscolha();
                ins.Questao = new CacQuestao(empresa, -1, "ATENDIMENTO(ATITUDE, DEMORA, FALTA DE PROFISSIONALISMO)", "U");
                ins.Escolhas.Add(new CacEscolha(empresa, -1, "AGRADOU", "E"));
                ins.Escolhas.Add(new CacEscolha(empresa, -1, "NÃO AGRADOU", "E"));
                lstEscolhas.Add(ins);
            }
            {
                QuestaoEscolha ins = new QuestaoEscolha();
                ins.Questao = new CacQuestao(empresa, -1, "O TEST DRIVE", "U");
                ins.Escolhas.Add(new CacEscolha(empresa, -1, "AGRADOU", "E"));
                ins.Escolhas.Add(new CacEscolha(empresa, -1, "NÃO AGRADOU", "E"));
                lstEscolhas.Add(ins);
            }
            {
                QuestaoEscolha ins = new QuestaoEscolha();
                ins.Questao = new CacQuestao(empresa, -1, "INSATISFAÇÃO COM PREÇO DO VEÍCULO, F&I(TX.FINANCIAMENTO, ACESSÓRIOS, SEGURO, EMPLACAMENTO, ETC)", "U");
                ins.Escolhas.Add(new CacEscolha(empresa, -1, "AGRADOU", "E"));
                ins.Escolhas.Add(new CacEscolha(empresa, -1, "NÃO AGRADOU", "E"));
                lstEscolhas.Add(ins);
            }
            {
                QuestaoEscolha ins = new QuestaoEscolha();
                ins.Questao = new CacQuestao(empresa, -1, "BAIXA AVALIAÇÃO DO USADO", "U");
                ins.Escolhas.Add(new CacEscolha(empresa, -1, "AGRADOU", "E"));
                ins.Escolhas.Add(new CacEscolha(empresa, -1, "NÃO AGRADOU", "E"));
                lstEscolhas.Add(ins);
            }
            {
                QuestaoEscolha ins = new QuestaoEscolha();
                ins.Questao = new CacQuestao(empresa, -1, "INSTALAÇÕES DA CONCESSIONÁRIA (SHOWROOM, LOCALIZAÇÃO, HORÁRIO ATENDIMENTO, ETC)", "U");
                ins.Escolhas.Add(new CacEscolha(empresa, -1, "AGRADOU", "E"));
                ins.Escolhas.Add(new CacEscolha(empresa, -1, "NÃO AGRADOU", "E"));
                lstEscolhas.Add(ins);
            }
            {
                QuestaoEscolha ins = new QuestaoEscolha();
                ins.Questao = new CacQuestao(empresa, -1, "PROMOÇÕES (FALTA DE PROMOÇÕES DE VENDAS E BRINDES)", "U");
                ins.Escolhas.Add(new CacEscolha(empresa, -1, "AGRADOU", "E"));
                ins.Escolhas.Add(new CacEscolha(empresa, -1, "NÃO AGRADOU", "E"));
                lstEscolhas.Add(ins);
            }
            {
                QuestaoEscolha ins = new QuestaoEscolha();
                ins.Questao = new CacQuestao(empresa, -1, "OUTROS:", "D");
                ins.Escolhas.Add(new CacEscolha(empresa, -1, "DESCRITIVA", "D", null));
                lstEscolhas.Add(ins);
            }
            {
                QuestaoEscolha ins = new QuestaoEscolha();
                ins.Questao = new CacQuestao(empresa, -1, "DESIGN (INTERNO/EXTERNO)", "U");
                ins.Escolhas.Add(new CacEscolha(empresa, -1, "AGRADOU", "E"));
                ins.Escolhas.Add(new CacEscolha(empresa, -1, "NÃO AGRADOU", "E"));
                lstEscolhas.Add(ins);
            }
            {
                QuestaoEscolha ins = new QuestaoEscolha();
                ins.Questao = new CacQuestao(empresa, -1, "QUALIDADE (ACABAMENTO, ETC.)", "U");
                ins.Escolhas.Add(new CacEscolha(empresa, -1, "AGRADOU", "E"));
                ins.Escolhas.Add(new CacEscolha(empresa, -1, "NÃO AGRADOU", "E"));
                lstEscolhas.Add(ins);
            }
            {
                QuestaoEscolha ins = new QuestaoEscolha();
                ins.Questao = new CacQuestao(empresa, -1, "CONFORTO", "U");
                ins.Escolhas.Add(new CacEscolha(empresa, -1, "AGRADOU", "E"));
                ins.Escolhas.Add(new CacEscolha(empresa, -1, "NÃO AGRADOU", "E"));
                lstEscolhas.Add(ins);
            }
            {
                QuestaoEscolha ins = new QuestaoEscolha();
                ins.Questao = new CacQuestao(empresa, -1, "EQUIPAMENTOS (FALTA/DECEPÇÃO)", "U");
                ins.Escolhas.Add(new CacEscolha(empresa, -1, "AGRADOU", "E"));
                ins.Escolhas.Add(new CacEscolha(empresa, -1, "NÃO AGRADOU", "E"));
                lstEscolhas.Add(ins);
            }
            {
                QuestaoEscolha ins = new QuestaoEscolha();
                ins.Questao = new CacQuestao(empresa, -1, "ESPAÇO INTERNO", "U");
                ins.Escolhas.Add(new CacEscolha(empresa, -1, "AGRADOU", "E"));
                ins.Escolhas.Add(new CacEscolha(empresa, -1, "NÃO AGRADOU", "E"));
                lstEscolhas.Add(ins);
            }
            {
                QuestaoEscolha ins = new QuestaoEscolha();
                ins.Questao = new CacQuestao(empresa, -1, "DESEMPENHO DO MOTOR", "U");
                ins.Escolhas.Add(new CacEscolha(empresa, -1, "AGRADOU", "E"));
                ins.Escolhas.Add(new CacEscolha(empresa, -1, "NÃO AGRADOU", "E"));
                lstEscolhas.Add(ins);
            }
            {
                QuestaoEscolha ins = new QuestaoEscolha();
                ins.Questao = new CacQuestao(empresa, -1, "PORTA MALAS (VOLUME)", "U");
                ins.Escolhas.Add(new CacEscolha(empresa, -1, "AGRADOU", "E"));
                ins.Escolhas.Add(new CacEscolha(empresa, -1, "NÃO AGRADOU", "E"));
                lstEscolhas.Add(ins);
            }
            {
                QuestaoEscolha ins = new QuestaoEscolha();
                ins.Questao = new CacQuestao(empresa, -1, "VISIBILIDADE (ESPELHOS, VIDROS)", "U");
                ins.Escolhas.Add(new CacEscolha(empresa, -1, "AGRADOU", "E"));
                ins.Escolhas.Add(new CacEscolha(empresa, -1, "NÃO AGRADOU", "E"));
                lstEscolhas.Add(ins);
            }
            {
                QuestaoEscolha ins = new QuestaoEscolha();
                ins.Questao = new CacQuestao(empresa, -1, "OUTRO:", "D");
                ins.Escolhas.Add(new CacEscolha(empresa, -1, "DESCRITIVA", "D", null));
                lstEscolhas.Add(ins);
            }

            // Same flag arguments as the other seeded questionnaire, with null for the two
            // trailing values.
            CadastraQuestionario(lstEscolhas, new CacQuestionario(empresa, -1, "PESQUISA ISC", "S", "V", "N", "N", "N", "N", null, null));
        }

        /// <summary>
        /// Execute método para inserir dados na tabela CAC_ESCOLHA
        /// </summary>
        /// <param name="pFiltro">Objeto do tipo CacEscolha com os dados que serão gravados</param>
        public void InsertCacEscolha(CacEscolha pFiltro)
        {
            // Finds or creates a choice and always leaves its number in pFiltro.Escolha, where
            // InsertCacQueEscolha later reads it.
            try
            {
                // Searches by description within the company, with quotes doubled so the
                // description stays inside the literal.
                string comando =
                @"   select ESCOLHA      "
                + @"     from CAC_ESCOLHA     "
                + @"    where EMPRESA = " + pFiltro.Empresa
                + @"      and DES_ESCOLHA = '" + pFiltro.DesEscolha?.Replace("'", "''") + "'";

                var exist = Conexao.GetInstance().GetData(comando);

                // An existing choice is reused as it is. Its type is not compared or updated.
                if (exist.Tables[0].Rows.Count > 0)
                {
                    // With several matches, the first returned row's number is used.
                    pFiltro.Escolha = exist.Tables[0].Rows[0][0].ToString().ToInt();
                }
                else
                {
                    // The next number is the company's current maximum plus one. For example, if
                    // choices 1 to 7 exist, the new one gets 8.
                    comando =
                    @"   select max(ESCOLHA) + 1      "
                    + @"     from CAC_ESCOLHA     "
                    + @"    where EMPRESA = " + pFiltro.Empresa;

                    DataSet dataSet = Conexao.GetInstance().GetData(comando);
                    // Stores the new number on the object before the insert, because the insert
                    // reads it from there.
                    pFiltro.Escolha = dataSet.Tables[0].Rows[0][0].ToString().ToInt();
                    // The colon placeholders are filled by name from pFiltro's properties when the
                    // command runs.
                    comando =
                    @"insert into CAC_ESCOLHA 
                        (EMPRESA, ESCOLHA, DES_ESCOLHA, TIPO_ESCOLHA) values 
                        (:Empresa, :Escolha, :DesEscolha, :TipoEscolha)";

                    Conexao.GetInstance().Execute(comando, pFiltro);
                }
            }
            catch (Exception ex)
            {
                // Rethrows with the table name put in front of the original message.
                throw new Exception("Falha ao inserir na tabela CAC_ESCOLHA. " + ex.Message);
            }
        }

        /// <summary>
        /// Execute método para inserir dados na tabela CAC_QUESTAO
        /// </summary>
        /// <param name="pFiltro">Objeto do tipo CacQuestao com os dados que serão gravados</param>
        public void InsertCacQuestao(CacQuestao pFiltro)
        {
            // Finds or creates a question by description and leaves its number in pFiltro.Questao,
            // which both link-building methods read.
            try
            {
                // Lookup by company and description, with single quotes doubled.
                string comando =
                @"   select QUESTAO      "
                + @"     from CAC_QUESTAO     "
                + @"    where EMPRESA = " + pFiltro.Empresa
                + @"      and DES_QUESTAO = '" + pFiltro.DesQuestao?.Replace("'", "''") + "'";

                var exist = Conexao.GetInstance().GetData(comando);
                // An existing question with this text is reused, even if its stored type differs
                // from the one in pFiltro.
                if (exist.Tables[0].Rows.Count > 0)
                {
                    pFiltro.Questao = exist.Tables[0].Rows[0][0].ToString().ToInt();
                }
                else
                {
                    // The next question number is the company's maximum plus one.
                    comando =
                     @"   select max(QUESTAO) + 1      "
                    + @"     from CAC_QUESTAO     "
                    + @"    where EMPRESA = " + pFiltro.Empresa;

                    DataSet dataSet = Conexao.GetInstance().GetData(comando);
                    // Must be set before the insert, because the :Questao placeholder is read from
                    // pFiltro.
                    pFiltro.Questao = dataSet.Tables[0].Rows[0][0].ToString().ToInt();
                    comando =
                    @"insert into CAC_QUESTAO 
                        (EMPRESA, QUESTAO, DES_QUESTAO, TIPO_QUESTAO) values 
                        (:Empresa, :Questao, :DesQuestao, :TipoQuestao)";

                    // Inserts the question using pFiltro's number, description and type.
                    Conexao.GetInstance().Execute(comando, pFiltro);
                }
            }
            catch (Exception ex)
            {
                // Rethrows with the table name put in front of the original message.
                throw new Exception("Falha ao inserir na tabela CAC_QUESTAO. " + ex.Message);
            }
        }

        /// <summary>
        /// Execute método para popular os dados necessários na tabela CAC_QUE_ESCOLHA
        /// </summary>
        /// <param name="pFiltro">Lista de dados para relacionamento entre escolhas e questões</param>
        public void InsertCacQueEscolha(List<QuestaoEscolha> pFiltro)
        {
            try
            {
                // First builds every question-choice link in memory, then writes only the ones
                // that are missing.
                List<CacQueEscolha> lstQueEscolha = new List<CacQueEscolha>();
                foreach (var item in pFiltro)
                {
                    // Choice positions restart at 1 for each question. A question with choices SIM
                    // and NÃO gets positions 1 and 2.
                    int contEsc = 1;
                    foreach (var esc in item.Escolhas)
                    {
                        // CheckResponder is fixed to "N" and EnviarMensagem to null, and the grade
                        // is copied from the choice. This requires both numbers to have been
                        // filled in by the earlier inserts.
                        lstQueEscolha.Add(new CacQueEscolha(esc.Empresa, item.Questao.Questao, esc.Escolha, contEsc, "N", null, esc.Nota));
                        contEsc++;
                    }
                }

                // Checks each link by company, question and choice before inserting it, so a rerun
                // or a shared question does not duplicate links.
                foreach (var item in lstQueEscolha)
                {
                    string comando =
                    @"   select ORDEM_ESCOLHA      "
                    + @"     from CAC_QUE_ESCOLHA     "
                    + @"    where EMPRESA = " + item.Empresa
                    + @"      and QUESTAO = " + item.Questao
                    + @"      and ESCOLHA = " + item.Escolha;

                    var exist = Conexao.GetInstance().GetData(comando);

                    // An existing link is left unchanged, so its position and grade keep their
                    // stored values.
                    if (exist.Tables[0].Rows.Count <= 0)
                    {
                        comando =
                        @"insert into CAC_QUE_ESCOLHA 
                                    ( EMPRESA, QUESTAO, ESCOLHA, ORDEM_ESCOLHA, CHECK_RESPONDER, ENVIAR_MENSAGEM, NOTA) values 
                                    (:Empresa, :Questao, :Escolha, :OrdemEscolha, :CheckResponder, :EnviarMensagem, :Nota)";

                        Conexao.GetInstance().Execute(comando, item);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Falha ao inserir na tabela CAC_QUE_ESCOLHA. " + ex.Message);
            }
        }

        /// <summary>
        /// Execute método para inserir dados na tabela CAC_QUESTIONARIO
        /// </summary>
        /// <param name="pFiltro">Objeto do tipo CacQuestionario com os dados que serão gravados</param>
        public void InsertCacQuestionario(CacQuestionario pFiltro)
        {
            try
            {
                // Finds or creates the questionnaire header by description and writes its number
                // into pFiltro.Questionario, which InsertCacQueQuestao then uses.
                string comando =
                @"   select QUESTIONARIO      "
                + @"     from CAC_QUESTIONARIO     "
                + @"    where EMPRESA = " + pFiltro.Empresa
                + @"      and DES_QUESTIONARIO = '" + pFiltro.DesQuestionario?.Replace("'", "''") + "'";

                var exist = Conexao.GetInstance().GetData(comando);

                if (exist.Tables[0].Rows.Count > 0)
                {
                    pFiltro.Questionario = exist.Tables[0].Rows[0][0].ToString().ToInt();
                }
                else
                {
                    // COALESCE turns an empty table's null maximum into 0, so the company's first
                    // questionnaire gets number 1.
                    comando =
                    @"   select COALESCE(MAX(QUESTIONARIO), 0) + 1      "
                    + @"     from CAC_QUESTIONARIO     "
                    + @"    where EMPRESA = " + pFiltro.Empresa;

                    DataSet dataSet = Conexao.GetInstance().GetData(comando);
                    // The number is stored on the object before the insert, which reads it through
                    // :Questionario.
                    pFiltro.Questionario = dataSet.Tables[0].Rows[0][0].ToString().ToInt();
                    // Only the listed columns are written. The other questionnaire columns are
                    // left to the database.
                    comando =
                    @"insert into CAC_QUESTIONARIO 
                        ( EMPRESA, QUESTIONARIO, DES_QUESTIONARIO, ATIVO, ORIGEM, MOSTRA_EIS, FECHAR_CONTATO_PESQUISA, CAMPO_OBRIGATORIO, ATUALIZA_NRO_OS, CODIGO_SCRIPT_INICIAL, CODIGO_SCRIPT_FINAL) values 
                        (:Empresa, :Questionario, :DesQuestionario, :Ativo, :Origem, :MostraEIS, :FecharContatoPesquisa, :CampoObrigatorio, :AtualizaNroOS, :ScriptIni, :ScriptFim)";

                    Conexao.GetInstance().Execute(comando, pFiltro);
                }
            }
            catch (Exception ex)
            {
                // Rethrows with the table name put in front of the original message.
                throw new Exception("Falha ao inserir na tabela CAC_QUESTIONARIO. " + ex.Message);
            }
        }

        /// <summary>
        /// Execute método para inserir dados na tabela CAC_QUE_QUESTAO
        /// </summary>
        /// <param name="cacQuestionario">Questionário ao qual as questões serão vinculadas</param>
        /// <param name="pFiltro">Lista de questões com suas escolhas, na ordem em que serão gravadas</param>
        public void InsertCacQueQuestao(CacQuestionario cacQuestionario, List<QuestaoEscolha> pFiltro)
        {
            try
            {
                // Question positions start at 1 and follow the order of pFiltro.
                int contOrd = 1;
                List<CacQueQuestao> lstQueQuestao = new List<CacQueQuestao>();
                foreach (var item in pFiltro)
                {
                    // The chart and group fields are left null. The key-question flag comes from
                    // the in-memory question.
                    lstQueQuestao.Add(new CacQueQuestao(cacQuestionario.Empresa, cacQuestionario.Questionario, item.Questao.Questao, contOrd, null, null, null, item.QuestaoChave));
                    contOrd++;
                }

                foreach (var item in lstQueQuestao)
                {
                    string comando =
                    @"   select ORDEM_QUESTAO      "
                    + @"     from CAC_QUE_QUESTAO     "
                    + @"    where EMPRESA = " + item.Empresa
                    + @"      and QUESTIONARIO = " + item.Questionario
                    + @"      and QUESTAO = " + item.Questao;

                    var exist = Conexao.GetInstance().GetData(comando);

                    // Only links that are missing are inserted. An existing link keeps its stored
                    // position even if the list order would give it a different one.
                    if (exist.Tables[0].Rows.Count <= 0)
                    {
                        comando =
                        @"insert into CAC_QUE_QUESTAO 
                                ( EMPRESA, QUESTIONARIO, QUESTAO, ORDEM_QUESTAO, GERA_GRAFICO, GRUPO, GERA_GRAFICO_VENDEDOR, QUESTAO_CHAVE ) values 
                                (:Empresa, :Questionario, :Questao, :OrdemQuestao, :GeraGrafico, :Grupo, :GeraGraficoVendedor, :QuestaoChave)";

                        Conexao.GetInstance().Execute(comando, item);
                    }
                }
            }
            catch (Exception ex)
            {
                // Rethrows with the table name put in front of the original message.
                throw new Exception("Falha ao inserir na tabela CAC_QUE_QUESTAO. " + ex.Message);
            }
        }

        /// <summary>
        /// Builds and runs a picker over the company's active questionnaires, reading the company
        /// and the current selection from the module passed in.
        /// </summary>
        public static SelRegistro SelRegistroQuestionarioAgenda(CacQuestionarioModulo pFiltro, Boolean multiplaEsc = false,
                String campoChave = "Código;Descrição", Boolean usaOrderBy = false)
        {
            // Only questionnaires with ATIVO equal to 'S' are offered. The company is bound
            // through the :Empresa parameter rather than spliced into the text.
            String sql = @"select QUESTIONARIO, DES_QUESTIONARIO
                          from CAC_QUESTIONARIO
                         where EMPRESA = :Empresa
                           and ATIVO   = 'S' ";

            // ORDER BY 1 sorts on the first selected column, the questionnaire number. Without the
            // flag, no order is requested.
            if (usaOrderBy) { sql += " ORDER BY 1"; }
            SelRegistro selReg = new SelRegistro();

            selReg.fChaveTipoString = false;
            selReg.fCampoChave = campoChave;
            // When the key setting does not already name the description column, it is set as the
            // description field.
            if (!campoChave.Contains("Descrição")) { selReg.fCampoDescricao = "Descrição"; }
            selReg.fSeparadorCampo = ".";
            selReg.fSeparadorRegistro = ", ";
            selReg.fCommandText = sql;

            // Supplies the value for the :Empresa placeholder in the query.
            selReg.Parameters = new { Empresa = pFiltro.Empresa };

            selReg.Colunas = new string[] { "Código", "Descrição" };
            selReg.fIndice = 0;
            selReg.fMultiplaEscolha = multiplaEsc;
            // Preselects whatever the caller's module already holds as selected.
            selReg.fSelecionados = pFiltro.Selecionados;

            // The query runs here, so the returned object is already filled.
            selReg.execute();

            return selReg;
        }
        /// <summary>
        /// Builds and runs a single-choice picker over the questions of one active questionnaire.
        /// </summary>
        public static SelRegistro SelRegistroQuestao(CacQuestionarioModulo pFiltro, Int32 codQuestionario)
        {
            SelRegistro selReg = new SelRegistro();
            selReg.fChaveTipoString = false;
            selReg.fCampoChave = "Código";
            selReg.fCampoDescricao = "Descrição";
            selReg.fSeparadorCampo = ".";
            selReg.fSeparadorRegistro = ", ";
            // Joins questionnaire, link and question tables, so a questionnaire that is inactive
            // or missing yields an empty list.
            selReg.fCommandText = $@" select CQQ.QUESTAO, CQU.DES_QUESTAO
                                       from CAC_QUESTIONARIO CQ, CAC_QUE_QUESTAO CQQ, CAC_QUESTAO CQU
                                       where CQ.EMPRESA = CQQ.EMPRESA and CQ.QUESTIONARIO = CQQ.QUESTIONARIO and CQU.EMPRESA = CQQ.EMPRESA
                                       and CQU.QUESTAO = CQQ.QUESTAO and CQ.EMPRESA = {pFiltro.Empresa} and CQ.QUESTIONARIO = {codQuestionario}
                                       and CQ.ATIVO = 'S' order by CQ.QUESTIONARIO";
            selReg.Colunas = new string[] { "Código", "Descrição" };
            selReg.fIndice = 0;
            selReg.fMultiplaEscolha = false;
            selReg.fSelecionados = pFiltro.Selecionados;
            // Runs the query before the picker is returned.
            selReg.execute();
            return selReg;
        }

        /// <summary>
        /// Lists the scripts marked for use in questionnaires, keeping only rows with TIPO 'C' and
        /// SCRIPT_QUESTIONARIO 'S'.
        /// </summary>
        public List<ModelScripts> GetScripts()
        {
            // Selects only code and description.
            var sql = "select CODIGO , DESCRICAO from CAC_CAA_SCRIPT where TIPO = 'C' and SCRIPT_QUESTIONARIO = 'S' ";
            return Conexao.GetInstance().ObterLista<ModelScripts>(sql);
        }

        #endregion


        #region Modelo 2023 CAC QUESTIONARIO

        /// <summary>
        /// Lists every questionnaire of a company, active or not, through DbContext rather than the
        /// Conexao singleton used elsewhere.
        /// </summary>
        public List<CacQuestionarioLista> RetornaListaCacQuestionario(int Empresa)
        {
            // Reuses the shared select with the company bound as the :Empresa parameter.
            return this.DbContext.ObterLista<CacQuestionarioLista>(
                   GetSelectString() + " WHERE EMPRESA = :Empresa",
                   new { Empresa = Empresa }
               );
        }

        /// <summary>
        /// Builds and runs a picker over all of a company's questionnaires. Unlike the agenda
        /// picker, it has no ATIVO filter.
        /// </summary>
        public static SelRegistro SelRegistroCacQuestionario(SelRegistroCacQuestionarioRequest filtro)
        {
            SelRegistro selReg = new SelRegistro();
            selReg.fChaveTipoString = false;
            selReg.fCampoChave = "Questionário";
            selReg.fCampoDescricao = "Descrição";
            selReg.fSeparadorCampo = ".";
            selReg.fSeparadorRegistro = ", ";
            // The company value is spliced into the text, and no order is requested.
            selReg.fCommandText = $@" select QUESTIONARIO, DES_QUESTIONARIO
                                        from CAC_QUESTIONARIO
                                             where EMPRESA = {filtro.Empresa}";
            selReg.Colunas = new string[] { "Questionário", "Descrição" };
            selReg.fIndice = 0;
            selReg.fMultiplaEscolha = filtro.MultiplaEscolha;
            // The current selection is read through the BuscaSelRegistro view of the request.
            selReg.fSelecionados = ((BuscaSelRegistro)filtro).Selecionados;
            selReg.execute();
            return selReg;
        }
        #endregion
    }
}
