/*
 * Reads and writes the tables behind the cash-desk screens: device registrations with temporary
 * PINs, fiscal printers, questionnaires and cash desks. The array-returning lookups pass a column
 * list, a table name and filter strings to FuncoesGerais.BuscaParametros. They store the result in
 * the shared dataSet property and map each row of its first table into a model, so after any of
 * them dataSet holds that call's result. Cash desks come either as an executed SelRegistro picker
 * or as a paginated list run through SQLPaginacao.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Financeiro.Cadastros;
using MelveLin.DTO.Models.Financeiro.Titulo;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Model;
using System;
using System.Data;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;

namespace MelveLin.Modulos.Financeiro.Caixa
{
    public class CaixaModulos
    {
        /// <summary>
        /// Assigned by GetDispositivo, BuscaImpressora and BuscaQuestionario; SelRegistroCaixa and
        /// ListaCaixaPaginado leave it untouched.
        /// </summary>
        public DataSet dataSet { get; private set; }

        public DispositivoModels[] GetDispositivo()
        {
            var funcoesGerais = new FuncoesGerais();

            string[] campos = { "DISPOSITIVO", "ALIAS", "ID_DISPOSITIVO", "PIN_TEMP", "DTA_VALIDADE"};
            // The ORDER BY rides inside the filter string, and excluding null DISPOSITIVO rows
            // keeps the int.Parse below from meeting an empty value.
            string[] filtros = { "DISPOSITIVO IS NOT NULL ORDER BY DISPOSITIVO" };


            dataSet = funcoesGerais.BuscaParametros(campos, "GER_DISPOSITIVO_PESQUISA", filtros);

            // The array is sized to the row count, so an empty table yields an empty array rather
            // than null.
            DispositivoModels[] dispositivo = new DispositivoModels[dataSet.Tables[0].Rows.Count];

            for (int i = 0; i < dataSet.Tables[0].Rows.Count; i++)
            {
                dispositivo[i] = new DispositivoModels();
                dispositivo[i].dispositivo = int.Parse(dataSet.Tables[0].Rows[i]["DISPOSITIVO"].ToString());

                // Text columns are upper-cased, and a database null comes through ToString as an
                // empty string.
                dispositivo[i].alias = dataSet.Tables[0].Rows[i]["ALIAS"].ToString().ToUpper();
                dispositivo[i].idDispositivo = dataSet.Tables[0].Rows[i]["ID_DISPOSITIVO"].ToString().ToUpper();
                dispositivo[i].pinTempo = dataSet.Tables[0].Rows[i]["PIN_TEMP"].ToString().ToUpper();


                // A null or blank expiry maps to null; otherwise the text is parsed with
                // DateTime.Parse under the current culture.
                dispositivo[i].dataValidade = string.IsNullOrEmpty(dataSet.Tables[0].Rows[i]["DTA_VALIDADE"].ToString()) ? null : DateTime.Parse(dataSet.Tables[0].Rows[i]["DTA_VALIDADE"].ToString());

            }                      

            return dispositivo;
        }

        /// <summary>
        /// Reverses by recursion, appending the first character to the reversed tail: "abc" becomes
        /// reverse("bc") + 'a' = "cba". Strings of length 0 or 1 return as they are, and the
        /// recursion depth grows with the length.
        /// </summary>
        public static string ReverseString_Rec(string str)
        {
            if (str.Length <= 1)
                return str;
            return ReverseString_Rec(str.Substring(1)) + str[0];
        }

        /// <summary>
        /// Registers a device under the given alias with a fresh PIN valid for one hour from now,
        /// leaving ID_DISPOSITIVO null.
        /// </summary>
        public void PostDispositivo(string alias)
        {
            var banco = Conexao.BancoDados();
            DateTime data = DateTime.Now;
            DateTime dataValidade = data.AddHours(1);
            // GetInt32's upper bound is exclusive, so the PIN is 0 to 9999, padded to four digits:
            // 7 becomes "0007".
            string pin = RandomNumberGenerator.GetInt32(0, 10000).ToString("D4");

            // The key is the current maximum DISPOSITIVO plus one, or 1 on an empty table. Single
            // quotes in the alias are doubled so they stay inside the SQL literal, and the expiry
            // is formatted by CNPUtils.DataHoraPSql for the connected database.
            var insereDispostivo = "insert into GER_DISPOSITIVO_PESQUISA " +
                                   "(DISPOSITIVO, " +
                                   "ALIAS, " +
                                   "ID_DISPOSITIVO, " +
                                   "PIN_TEMP, " +
                                   "DTA_VALIDADE" +
                                   ")values " +
                                   "((select coalesce(max(DISPOSITIVO),0) from GER_DISPOSITIVO_PESQUISA) + 1, " +
                                   "'" + alias?.Replace("'", "''") + "', " +
                                   "null, " +
                                   "'" + pin.ToString() + "', " +
                                   CNPUtils.DataHoraPSql(dataValidade, banco) + ")";


            Conexao.GetInstance().ManipulasiData(insereDispostivo);
        }
        
         

        public RetornarImpressoraModels[] BuscaImpressora(int Empresa, int Revenda)
        {
            var funcoesGerais = new FuncoesGerais();

            string[] campos = { "IMPRESSORA", "DES_IMPRESSORA"};

            // The two conditions go in as separate filter strings, with the ORDER BY appended to
            // the last one.
            string[] filtros = { "EMPRESA = " + Empresa, "REVENDA = " + Revenda + " order by IMPRESSORA" };

            dataSet = funcoesGerais.BuscaParametros(campos, "FAT_IMPRESSORA_FISCAL", filtros);

            RetornarImpressoraModels[] impressoraModel = new RetornarImpressoraModels[dataSet.Tables[0].Rows.Count];

            for (int i = 0; i < dataSet.Tables[0].Rows.Count; i++)
            {
                impressoraModel[i] = new RetornarImpressoraModels();
                // int.Parse needs a numeric IMPRESSORA on every row; a null one arrives as an
                // empty string and throws FormatException.
                impressoraModel[i].impressora = int.Parse(dataSet.Tables[0].Rows[i]["IMPRESSORA"].ToString());
                impressoraModel[i].descricaoImpressora = dataSet.Tables[0].Rows[i]["DES_IMPRESSORA"].ToString();
            }
            
            return impressoraModel;
        }

        public RetornaQuestionarioModels[] BuscaQuestionario(int Empresa)
        {
            var funcoesGerais = new FuncoesGerais();

            string[] campos = { "QUESTIONARIO", "DES_QUESTIONARIO" };

            // Questionnaires are filtered by empresa alone, with the ORDER BY carried in the same
            // string.
            string[] filtros = { "EMPRESA = " + Empresa + " order by QUESTIONARIO"};

            dataSet = funcoesGerais.BuscaParametros(campos, "CAC_QUESTIONARIO", filtros);

            RetornaQuestionarioModels[] questionarioModel = new RetornaQuestionarioModels[dataSet.Tables[0].Rows.Count];

            for (int i = 0; i < dataSet.Tables[0].Rows.Count; i++)
            {
                questionarioModel[i] = new RetornaQuestionarioModels();
                questionarioModel[i].questionario = int.Parse(dataSet.Tables[0].Rows[i]["QUESTIONARIO"].ToString());
                questionarioModel[i].descricaoQuestionario = dataSet.Tables[0].Rows[i]["DES_QUESTIONARIO"].ToString();
            }

            return questionarioModel;
        }

        public SelRegistro SelRegistroCaixa(int Empresa, int Revenda)
        {
            // Configures a single-choice picker with integer keys over the cash-desk code and
            // description columns.
            SelRegistro _xSelRegistro = new SelRegistro();
            _xSelRegistro.fChaveTipoString = false;
            _xSelRegistro.fSeparadorCampo = ".";
            _xSelRegistro.fCampoChave = "Cód.;Descrição";
            _xSelRegistro.Colunas = new[] { "Cód.", "Descrição" };

            string _xSql = $"SELECT CAIXA, " +
                "DES_CAIXA " +
                "FROM FIN_CAIXA " +
                $"WHERE EMPRESA = {Empresa} AND REVENDA = {Revenda}";

            _xSelRegistro.fCommandText = _xSql;
            _xSelRegistro.fIndice = 0;
            _xSelRegistro.fMultiplaEscolha = false;

            // Runs the picker before returning it, unlike the pickers in ContaContabilModulo,
            // which are returned only configured.
            _xSelRegistro.execute();

            return _xSelRegistro;
        }

        public SQLPaginacaoResultado<TituloRelatorioContaResponseModel> ListaCaixaPaginado(SQLPaginacaoRequest<TituloRelatorioContaFilterModel, TituloRelatorioEmpresaRevendaDadosAdicionaisModel> request)
        {
            // Empresa and Revenda appear as :Empresa and :Revenda placeholders instead of being
            // concatenated into the text as in the other queries here.
            string selectSql =
                "SELECT \n" +
                "\t                            fc.CAIXA as Caixa,\n" +
                "\t                            fc.DES_CAIXA as Descricao\n" +
                "                            FROM FIN_CAIXA fc\n" +
                "                            WHERE fc.EMPRESA = :Empresa AND \n" +
                "                                  fc.REVENDA = :Revenda  ";

            // The request, the SQL, the flag true and fc.CAIXA go to SQLPaginationExecute, whose
            // result is returned unchanged.
            var test = new SQLPaginacao().SQLPaginationExecute<TituloRelatorioContaFilterModel, TituloRelatorioEmpresaRevendaDadosAdicionaisModel, TituloRelatorioContaResponseModel>(request, selectSql, true, "fc.CAIXA");
            return test;
        }
    }
}
