/*
 * Exposes HTTP endpoints under the Cadastro route for tax codes stored per company in
 * ger_codigo_tributacao, plus endpoints for fiscal benefit codes. The tax code actions build SQL
 * text themselves and run it through Conexao.GetInstance(). Each write first checks whether the
 * company and code pair exists, then applies the change, then records a change log entry. The
 * fiscal benefit actions pass the request straight to GerCodTribBeneFiscalModulo. Every action
 * turns an exception into an HTTP error response through ExceptionManager.RetornaMensagemDeErro.
 */
using MelveLin.DTO.Models.Geral.CodigoTributacao;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Modulos.Geral.Cadastro;
using MelveLin.Utils;

using Microsoft.AspNetCore.Mvc;

using System.Data;

namespace MelveLin.Controllers.Configuracao.CodigoTributacao
{
    /// <summary>
    /// Every action route below is relative to this prefix, so the list endpoint is reached as GET
    /// Cadastro/codTributacao/{Empresa}.
    /// </summary>
    [Route("Cadastro")]
    [ApiController]
    public class gerCodigoTributacaoController : ControllerBase
    {
        /// <summary>
        /// Holds the result of the most recent query made by Get. Only Get assigns it, and each
        /// call replaces it.
        /// </summary>
        public DataSet dataSet { get; private set; }
        /// <summary>
        /// These helpers are built along with the controller. The three fields share no state
        /// between them.
        /// </summary>
        readonly FuncoesGerais _funcoesGerais = new FuncoesGerais();
        readonly CodigoTributacaoModulo codigoTributacaoModulo = new CodigoTributacaoModulo();
        readonly GerCodTribBeneFiscalModulo gerCodTribBeneFiscalModulo = new GerCodTribBeneFiscalModulo();

        /// <summary>
        /// Doubles every single quote so a text value can sit inside a quoted SQL literal, for
        /// example O'Brien becomes O''Brien. A null input gives null, which string concatenation
        /// turns into an empty string, so the literal becomes ''.
        /// </summary>
        private static string Aspas(string valor) => valor?.Replace("'", "''");

        /// <summary>
        /// Retornar os dados do código de tributação informado
        /// </summary>
        /// <param name="Empresa">Código da empresa</param>
        /// <returns></returns>
        /// <remarks>
        /// Exemplo de pesquisa:
        /// 
        /// GET /Todo
        ///{
        ///    empresa
        /// }
        ///
        /// </remarks>
        /// <response code="200">Retornar os dados do código de tributação</response>
        /// <response code="500">Um problema de servidor ocorreu. Olhe o corpo da resposta para mais informações</response>
        [HttpGet, Route("codTributacao/{Empresa}")]
        public ActionResult<gerCodigoTributacaoModels[]> Get(int Empresa)
        {
            // Any failure while reading or converting rows, including a parse error on one row,
            // ends the whole request in the catch below. No partial array is returned.
            try
            {
                // Only the company filters this query, so every tax code of that company comes
                // back in whatever order the database returns.
                string sql = "select * from ger_codigo_tributacao where " +
                    "empresa = " + Empresa.ToString();

                // The result set is expected in Tables[0]. The row loop below depends on that.
                dataSet = Conexao.GetInstance().GetData(sql);

                // These scratch variables are reused by every TryParse call in the loop. Each
                // value is read only right after its own TryParse succeeds.
                double auxDouble;
                char auxChar;

                // The array is sized to the row count, so a company with no codes yields an empty
                // array rather than an error.
                var CodTributacao = new gerCodigoTributacaoModels[dataSet.Tables[0].Rows.Count];

                // Copies one row into one model, by column name, keeping the same index as the
                // row.
                for (int i = 0; i < dataSet.Tables[0].Rows.Count; i++)
                {
                    CodTributacao[i] = new gerCodigoTributacaoModels();
                    // These int.Parse calls need a value in the column. A database null turns into
                    // an empty string through ToString, makes int.Parse throw, and fails the
                    // request.
                    CodTributacao[i].empresa = int.Parse(dataSet.Tables[0].Rows[i]["empresa"].ToString());
                    CodTributacao[i].codTributacao = int.Parse(dataSet.Tables[0].Rows[i]["codigo_tributacao"].ToString());
                    CodTributacao[i].codigoEcfDE = dataSet.Tables[0].Rows[i]["codigo_ecf_de"].ToString();
                    CodTributacao[i].codigoEcfEX = dataSet.Tables[0].Rows[i]["codigo_ecf_ex"].ToString();
                    CodTributacao[i].codigoEcfFE = dataSet.Tables[0].Rows[i]["codigo_ecf_fe"].ToString();
                    CodTributacao[i].codNF = dataSet.Tables[0].Rows[i]["codigo_nf"].ToString();
                    CodTributacao[i].descricaoCodTributacao = dataSet.Tables[0].Rows[i]["des_codigo_tributacao"].ToString();
                    // char.TryParse only succeeds when the text is exactly one character. An empty
                    // string from a null column, or a longer text, becomes null. Only this flag is
                    // upper-cased, so a stored s is returned as S.
                    CodTributacao[i].cstOutroVeiculoUsado = char.TryParse(dataSet.Tables[0].Rows[i]["obrigar_cst_outro_veic_usados"].ToString().ToUpper(), out auxChar) ? auxChar : null ;
                    CodTributacao[i].codCST = dataSet.Tables[0].Rows[i]["codigo_cst"].ToString();
                    // base_icm uses double.Parse, so it needs a value that parses in the current
                    // culture. Unlike the optional percentages below, it cannot come back as null.
                    CodTributacao[i].baseICMS = double.Parse(dataSet.Tables[0].Rows[i]["base_icm"].ToString());
                    CodTributacao[i].baseReducaoIsenOut = dataSet.Tables[0].Rows[i]["bcred_isen_out"].ToString();
                    CodTributacao[i].codCSTOutro = dataSet.Tables[0].Rows[i]["codigo_cst_outro"].ToString();
                    CodTributacao[i].substituicao = dataSet.Tables[0].Rows[i]["substituicao"].ToString();
                    CodTributacao[i].origem = int.Parse(dataSet.Tables[0].Rows[i]["origem"].ToString());
                    CodTributacao[i].operacaoFiscal = dataSet.Tables[0].Rows[i]["operacao_fiscal"].ToString();
                    // Each optional number falls back to null when the column text does not parse.
                    // An empty string from a database null is one such case.
                    CodTributacao[i].pacoteBaseICMSRetido = double.TryParse(dataSet.Tables[0].Rows[i]["pct_base_icms_retido"].ToString(), out auxDouble) ? auxDouble : null;
                    CodTributacao[i].percRedBaseICM = double.TryParse(dataSet.Tables[0].Rows[i]["perc_red_base_icm"].ToString(), out auxDouble)  ? auxDouble : null;
                    CodTributacao[i].aliquotaISSQN = double.TryParse(dataSet.Tables[0].Rows[i]["aliquota_issqn"].ToString(), out auxDouble) ? auxDouble : null;
                    CodTributacao[i].baseICMSNormal = double.TryParse(dataSet.Tables[0].Rows[i]["base_icms_normal"].ToString(), out auxDouble) ? auxDouble : null;
                    // These two flags are not upper-cased, so a lowercase value stored in the
                    // table is returned as lowercase.
                    CodTributacao[i].gravaIsentoOutros = char.TryParse(dataSet.Tables[0].Rows[i]["grava_isento_outros"].ToString(), out auxChar) ? auxChar : null;
                    CodTributacao[i].reduzIpiComBaseicmstst = char.TryParse(dataSet.Tables[0].Rows[i]["reduz_ipi_com_baseicmstst"].ToString(), out auxChar) ? auxChar : null;
                }

                // The array converts implicitly into ActionResult and is serialized as the 200
                // body.
                return CodTributacao;
            }
            catch (Exception e)
            {
                // When the formatted result has no status code, the response falls back to 500.
                ObjectResult retornoErroFormatar = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retornoErroFormatar.StatusCode ?? 500, retornoErroFormatar.Value);
            }
        }


        /// <summary>
        /// Incluir um novo Código Tributação
        /// </summary>        
        /// <returns></returns>
        /// <remarks>
        /// Exemplo de Inserção:
        /// 
        ///POST /Todo
        ///{
        ///    empresa,
        ///    codTributacao,
        ///    codigoEcfDE,
        ///    codigoEcfEX,
        ///    codigoEcfFE,
        ///    codNF,
        ///    descricaoCodTributacao,
        ///    cstOutroVeiculoUsado,
        ///    codCST,
        ///    baseICMS,
        ///    baseReducaoIsenOut,
        ///    codCSTOutro,
        ///    substituicao,
        ///    origem,
        ///    operacaoFiscal,
        ///    pacoteBaseICMSRetido,
        ///    percRedBaseICM,
        ///    aliquotaISSQN,
        ///    baseICMSNormal,
        ///    gravaIsentoOutros,
        ///    reduzIpiComBaseicmstst
        ///}
        ///
        /// </remarks>
        /// <response code="200">Retornar a mensagem que o cadastro foi efetuado com sucesso</response>
        /// <response code="500">Um problema de servidor ocorreu. Olhe o corpo da resposta para mais informações</response>
        [HttpPost, Route("codTributacao")]
        public ActionResult Post(gerCodigoTributacaoModels gerCodigo)
        {
            try
            {
                // VerificaBanco is treated as true when the company and code pair already exists.
                // An insert is refused in that case, so a second POST with the same key fails
                // before any SQL runs. No httpCode is passed here, so the status comes from how
                // RetornaMensagemDeErro maps this exception.
                if (codigoTributacaoModulo.VerificaBanco(gerCodigo.empresa, gerCodigo.codTributacao))
                {
                    throw new BeltaroException($"Já existe uma informação com esse Código Tributação {gerCodigo.codTributacao}");
                }
                
                // The "record exempt and other values" flag may only be S when baseICMS lies
                // between 0 and 100 inclusive and operacaoFiscal is exactly "1". For example,
                // baseICMS 120 with the flag S, or operacaoFiscal "2" with S, ends in a 412. A
                // flag of N or null passes either way.
                if (gerCodigo.baseICMS <0 || gerCodigo.baseICMS > 100 || gerCodigo.operacaoFiscal!="1")
                {
                    char? gravarIsentoOutros = gerCodigo.gravaIsentoOutros;

                    // The comparison is exact and case-sensitive, so only an upper-case S triggers
                    // the 412.
                    if (gravarIsentoOutros == 'S')
                        throw new BeltaroException("Só é possivel marcar a opção \"Gravar Insentos e valor Outros\"" +
                            " No momento que o valor Base de Calculo esteja entre 0 e 100  e a Operação Fiscal " +
                            "seja do tipo Tributada", httpCode: 412);
                }

                // The column list and the value list must stay in the same order; adding a column
                // means adding its value at the matching position. Numbers are turned into text
                // and every comma is swapped for a dot, so a culture that prints 12,5 still yields
                // 12.5 in the SQL. The CharToString results go in without surrounding quotes,
                // unlike the text fields wrapped in Aspas.
                string sql = "insert into ger_codigo_tributacao (empresa, aliquota_issqn, codigo_tributacao, codigo_ecf_de, " +
                     "codigo_ecf_ex, codigo_ecf_fe, codigo_nf, des_codigo_tributacao, obrigar_cst_outro_veic_usados, codigo_cst, base_icm, bcred_isen_out, " +
                     "base_icms_normal, codigo_cst_outro, substituicao, origem, operacao_fiscal, pct_base_icms_retido, perc_red_base_icm, grava_isento_outros, reduz_ipi_com_baseicmstst) values (" +
                     +gerCodigo.empresa + "," + codigoTributacaoModulo.NumberToString(gerCodigo.aliquotaISSQN).Replace(',', '.') + "," +
                     +gerCodigo.codTributacao + ",'" + Aspas(gerCodigo.codigoEcfDE) + "','" + Aspas(gerCodigo.codigoEcfEX) + "','" +
                     Aspas(gerCodigo.codigoEcfFE) + "','" + Aspas(gerCodigo.codNF) + "','" + Aspas(gerCodigo.descricaoCodTributacao) + "'," + codigoTributacaoModulo.CharToString(gerCodigo.cstOutroVeiculoUsado) + ",'" + Aspas(gerCodigo.codCST) + "'," +
                     gerCodigo.baseICMS.ToString().Replace(',', '.') + ",'" + Aspas(gerCodigo.baseReducaoIsenOut) + "'," +
                     codigoTributacaoModulo.NumberToString(gerCodigo.baseICMSNormal).Replace(',', '.') + ",'" + Aspas(gerCodigo.codCSTOutro) + "','" + Aspas(gerCodigo.substituicao) + "'," + gerCodigo.origem + ",'" + Aspas(gerCodigo.operacaoFiscal) + "'," + codigoTributacaoModulo.NumberToString(gerCodigo.pacoteBaseICMSRetido).Replace(',', '.')
                     + "," + codigoTributacaoModulo.NumberToString(gerCodigo.percRedBaseICM).Replace(',', '.') + ","
                     + codigoTributacaoModulo.CharToString( gerCodigo.gravaIsentoOutros )+ ","
                     + codigoTributacaoModulo.CharToString(gerCodigo.reduzIpiComBaseicmstst) + ")";

                // ManipulasiData runs the insert. If it throws, the log step is skipped and the
                // catch builds the error response.
                Conexao.GetInstance().ManipulasiData(sql);

                // The log key joins company and code with a dash, for example 1-54321. The new
                // model is passed as both the old and the new value, since no row existed before.
                _funcoesGerais.GravaLogAlteracao(gerCodigo.empresa, 1, "I", "GER_CODIGO_TRIBUTACAO", $"{gerCodigo.empresa}-{gerCodigo.codTributacao}",
                    gerCodigo, gerCodigo);
                // Success returns a plain message string with status 200, not the stored record.
                return Ok(string.Format("{0} inserido(a) com sucesso!", "Código Tributação"));
            }
            catch (Exception e)
            {
                ObjectResult retornoErroFormatar = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retornoErroFormatar.StatusCode ?? 500, retornoErroFormatar.Value);
            }
        }

        /// <summary>
        /// Buscar códigos benefícios fiscal segundo os parâmetros recebidos no corpo da requisição
        /// </summary>
        /// <param name="parametros"> Parâmetros para busca de códigos de benefícios fiscal
        ///{
        /// int? Empresa - Código da empresa
        ///     
        /// string codigo - Conteúdo da pesquisa por código
        /// 
        /// PesquisaPadraoFormModel Filtros - Informações dos filtros da tela
        /// {
        ///     int Pesquisa - Campo da pesquisa
        ///     string Operador - Informação do operador
        ///     string TextoPesquisa - Texto para pesquisa
        ///     bool PesquisarTodos - Marcar sim para retornar todos os registros
        /// }
        /// }
        ///     
        /// 
        /// </param>
        /// <returns></returns>
        /// <remarks>
        /// Exemplo de pesquisa:
        /// 
        ///       POST /BuscaCodigosBeneficiosFiscal
        ///       {
        ///             "Empresa": 1,
        ///             "codigo": "100001",
        ///             "Filtros": {
        ///                "codigo": "20170000000001",
        ///                "Pesquisa": 21,
        ///                "pesquisa": "d",
        ///                "Operador": "S",
        ///                "TextoPesquisa": "d"
        ///             }
        ///      }
        ///
        /// </remarks>
        /// <response code="200">Retornar códigos benefícios fiscal da empresa e código pesquisado</response>
        /// <response code="500">Um problema de servidor ocorreu. Olhe o corpo da resposta para mais informações</response>
        [HttpPost, Route("CodigosBeneficiosFiscal")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 412)]
        public ActionResult<string> BuscaCodigosBeneficiosFiscal(CodigoBeneficioFiscalModel parametros)
        {
            try
            {
                // Search and filtering happen inside GerCodTribBeneFiscalModulo. This action only
                // wraps the result in a 200 response or maps an exception.
                return Ok(gerCodTribBeneFiscalModulo.BuscaCodigosBeneficiosFiscal(parametros));
            }
            catch (Exception e)
            {
                ObjectResult retornoErroFormatar = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retornoErroFormatar.StatusCode ?? 500, retornoErroFormatar.Value);
            }
        }


        /// <summary>
        /// Alterar um  Código Tributação
        /// </summary>
        /// <returns></returns>
        /// <remarks>
        /// Exemplo de Atualização:
        /// 
        ///PUT /Todo
        ///{
        ///    empresa,
        ///    codTributacao,
        ///    codigoEcfDE,
        ///    codigoEcfEX,
        ///    codigoEcfFE,
        ///    codNF,
        ///    descricaoCodTributacao,
        ///    cstOutroVeiculoUsado,
        ///    codCST,
        ///    baseICMS,
        ///    baseReducaoIsenOut,
        ///    codCSTOutro,
        ///    substituicao,
        ///    origem,
        ///    operacaoFiscal,
        ///    pacoteBaseICMSRetido,
        ///    percRedBaseICM,
        ///    aliquotaISSQN,
        ///    baseICMSNormal,
        ///    gravaIsentoOutros,
        ///    reduzIpiComBaseicmstst
        ///}
        ///
        /// </remarks>
        /// <response code="200">Retornar a mensagem que o cadastro foi alterado com sucesso</response>
        /// <response code="500">Um problema de servidor ocorreu. Olhe o corpo da resposta para mais informações</response>
        [HttpPut, Route("CodTributacao")]
        public ActionResult Put(gerCodigoTributacaoModels gerCodigo)
        {
            try
            {
                // Update is the reverse of insert: it requires the pair to exist already, and an
                // unknown company and code is rejected before anything is read or written.
                if (!codigoTributacaoModulo.VerificaBanco(gerCodigo.empresa, gerCodigo.codTributacao))
                {
                    throw new BeltaroException($"Erro ao identificar o Código Tributação {gerCodigo.codTributacao}");
                }

                // The same rule as in Post applies here. The S flag needs baseICMS from 0 to 100
                // and operacaoFiscal "1", otherwise the request ends in a 412. It is checked
                // before the old row is read, so a refused request costs no extra query.
                if (gerCodigo.baseICMS < 0 || gerCodigo.baseICMS > 100 || gerCodigo.operacaoFiscal != "1")
                {
                    char? gravarIsentoOutros = gerCodigo.gravaIsentoOutros;

                    if (gravarIsentoOutros == 'S')
                        throw new BeltaroException("Só é possivel marcar a opção \"Gravar Insentos e valor Outros\"" +
                            " No momento que o valor Base de Calculo esteja entre 0 e 100  e a Operação Fiscal " +
                            "seja do tipo Tributada", httpCode: 412);
                }

                // The current row is read before the update runs, so the log receives the real
                // previous values. Moving this after ManipulasiData would log the new values as
                // both old and new.
                var dadosAntesDaAlteracao = Conexao.GetInstance().Obter<gerCodigoTributacaoModels>($"{MelveLin.Geral.Modulos.GerCodigoTributacaoModulo.GetSelectString()} where EMPRESA = {gerCodigo.empresa} and CODIGO_TRIBUTACAO = {gerCodigo.codTributacao}");
                

                // EMPRESA and CODIGO_TRIBUTACAO are set to the same values used in the where
                // clause, so the key never changes. Changing a code means deleting it and
                // inserting it again. Number and flag handling matches Post: comma to dot for
                // numbers, and unquoted CharToString output for flags.
                string sql = "update ger_codigo_tributacao set EMPRESA = "
                + gerCodigo.empresa
                + ", CODIGO_TRIBUTACAO = " 
                + gerCodigo.codTributacao
                + ", OPERACAO_FISCAL =  '" + Aspas(gerCodigo.operacaoFiscal) + "',aliquota_issqn = "
                + codigoTributacaoModulo.NumberToString(gerCodigo.aliquotaISSQN).Replace(',', '.')
                + ",ORIGEM = " + gerCodigo.origem
                + ",SUBSTITUICAO ='" + Aspas(gerCodigo.substituicao) + "',"
                + "PCT_BASE_ICMS_RETIDO =" + codigoTributacaoModulo.NumberToString(gerCodigo.pacoteBaseICMSRetido).Replace(',', '.') + ","
                + "PERC_RED_BASE_ICM =" + codigoTributacaoModulo.NumberToString(gerCodigo.percRedBaseICM).Replace(',', '.') + ","
                + "DES_CODIGO_TRIBUTACAO ='" + Aspas(gerCodigo.descricaoCodTributacao) + "'," +
                "OBRIGAR_CST_OUTRO_VEIC_USADOS =" + codigoTributacaoModulo.CharToString(gerCodigo.cstOutroVeiculoUsado)+ ","
                + "CODIGO_NF ='" + Aspas(gerCodigo.codNF) + "',"
                + "CODIGO_ECF_FE ='" + Aspas(gerCodigo.codigoEcfFE) + "',"
                + "CODIGO_ECF_EX ='" + Aspas(gerCodigo.codigoEcfEX) + "',"
                + "CODIGO_ECF_DE ='" + Aspas(gerCodigo.codigoEcfDE) + "',"
                + "CODIGO_CST_OUTRO ='" + Aspas(gerCodigo.codCSTOutro) + "',"
                + "CODIGO_CST ='" + Aspas(gerCodigo.codCST) + "',"
                + "BCRED_ISEN_OUT ='" + Aspas(gerCodigo.baseReducaoIsenOut) + "',"
                + "BASE_ICMS_NORMAL =" + codigoTributacaoModulo.NumberToString(gerCodigo.baseICMSNormal).Replace(',', '.') + ","
                + "BASE_ICM =" + gerCodigo.baseICMS.ToString().Replace(',', '.') +
                ",GRAVA_ISENTO_OUTROS =" + codigoTributacaoModulo.CharToString(gerCodigo.gravaIsentoOutros)+
                ",REDUZ_IPI_COM_BASEICMSTST  =" + codigoTributacaoModulo.CharToString(gerCodigo.reduzIpiComBaseicmstst)
                + " where empresa = " + gerCodigo.empresa + " " +
                "and codigo_tributacao = " + gerCodigo.codTributacao;

                // The where clause matches on the full key, so at most the one checked row is
                // changed.
                Conexao.GetInstance().ManipulasiData(sql);

                // Logged with the A code, with the row read before the update as the old value and
                // the request model as the new one.
                _funcoesGerais.GravaLogAlteracao(gerCodigo.empresa, 1, "A", "GER_CODIGO_TRIBUTACAO", $"{gerCodigo.empresa}-{gerCodigo.codTributacao}",
                    dadosAntesDaAlteracao, gerCodigo);

                return Ok(string.Format("{0} alterado com sucesso!", "Código Tributação"));
            }
            catch (Exception e)
            {
                ObjectResult retornoErroFormatar = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retornoErroFormatar.StatusCode ?? 500, retornoErroFormatar.Value);
            }
        }

        /// <summary>
        /// Excluir um código tributação
        /// </summary>
        /// <param name="empresa">Código da empresa</param>
        /// <param name="codTributacao">Código de tributação</param>
        /// <returns></returns>
        /// <remarks>
        /// Exemplo de Exclusão:
        /// 
        ///     DELETE /Todo/1/54321
        /// 
        /// </remarks>
        /// <response code="200">Retornar a mensagem que o cadastro foi excluído com sucesso</response>
        /// <response code="500">Um problema de servidor ocorreu. Olhe o corpo da resposta para mais informações</response>
        [HttpDelete, Route("CodTributacao/{empresa}/{codTributacao}")]
        public ActionResult ExcluirTributacao(int empresa, int codTributacao)
        {
            try
            {
                // Deleting an unknown pair is rejected with the same message Put uses, before any
                // read or write.
                if (!codigoTributacaoModulo.VerificaBanco(empresa, codTributacao))
                {
                    throw new BeltaroException($"Erro ao identificar o Código Tributação {codTributacao}");
                }

                // The row is captured before the delete, because it cannot be read again
                // afterwards and the log needs its contents.
                var dadosAntesDaAlteracao = Conexao.GetInstance().Obter<gerCodigoTributacaoModels>($"{MelveLin.Geral.Modulos.GerCodigoTributacaoModulo.GetSelectString()} where EMPRESA = {empresa} and CODIGO_TRIBUTACAO = {codTributacao}");

                // Both key columns restrict the delete to the single checked row.
                string sql = "delete from ger_codigo_tributacao " +
                    "   where empresa = " + empresa.ToString() + " " +
                    "    and codigo_tributacao = " + codTributacao.ToString();

                Conexao.GetInstance().ManipulasiData(sql);

                _funcoesGerais.GravaLogAlteracao(empresa, 1, "E", "GER_CODIGO_TRIBUTACAO", $"{empresa}-{codTributacao}",
                    dadosAntesDaAlteracao, dadosAntesDaAlteracao);

                return Ok(string.Format("{0} excluído(s) com sucesso!", "Código Tributação"));
            }
            catch (Exception e)
            {
                ObjectResult retornoErroFormatar = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retornoErroFormatar.StatusCode ?? 500, retornoErroFormatar.Value);
            }
        }

        /// <summary>
        /// Buscar dados de código de beneficio fiscal
        /// </summary>
        /// <param name="Empresa">Código da empresa</param>
        /// <param name="CodTributacao">Código de tributação</param>
        /// <returns>Dados de código de beneficio fiscal</returns>
        /// <response code="200">Retornar dados de código de beneficio fiscal</response>
        /// <response code="500">Um problema de servidor ocorreu. Olhe o corpo da resposta para mais informações</response>
        [HttpGet, Route("CodigosBeneficiosFiscal/{Empresa}/{CodTributacao}")]
        [ProducesResponseType(typeof(CodigoBeneficioFiscalModel), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<CodigoBeneficioFiscalModel> GetCodigoBeneficioFiscal(int Empresa, int CodTributacao)
        {
            try
            {
                // Returns whatever the module loads for the pair inside a 200 response. What
                // happens when nothing matches is decided by the module.
                return Ok(gerCodTribBeneFiscalModulo.GetCodigoBeneficioFiscal(Empresa, CodTributacao));
            }
            catch (Exception e)
            {
                ObjectResult retornoErroFormatar = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retornoErroFormatar.StatusCode ?? 500, retornoErroFormatar.Value);
            }
        }

        /// <summary>
        /// Inserir código de benefício fiscal
        /// </summary>
        /// <param name="Dados">Informações do código de benefício fiscal</param>
        /// <returns></returns>
        /// <response code="200">Retornar informando que o registro foi inserido</response>
        /// <response code="500">Um problema de servidor ocorreu. Olhe o corpo da resposta para mais informações</response>
        [HttpPost, Route("InsereCodigoBeneficioFiscal")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 412)]
        public ActionResult<string> InsertCodigoBeneficioFiscal(CodigoBeneficioFiscalModel Dados)
        {
            try
            {
                // Validation and the write take place in the module. An exception thrown there,
                // including one that carries a 412, reaches the catch and keeps its status code.
                gerCodTribBeneFiscalModulo.InsertCodigoBeneficioFiscal(Dados);
                return Ok(string.Format("{0} inserido(a) com sucesso!", "Registro"));
            }
            catch (Exception e)
            {
                ObjectResult retornoErroFormatar = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retornoErroFormatar.StatusCode ?? 500, retornoErroFormatar.Value);
            }
        }

        /// <summary>
        /// Alterar código de benefício fiscal
        /// </summary>
        /// <param name="Dados">Informações do código de benefício fiscal</param>
        /// <returns></returns>
        /// <response code="200">Retornar informando que o registro foi alterado</response>
        /// <response code="500">Um problema de servidor ocorreu. Olhe o corpo da resposta para mais informações</response>
        [HttpPut, Route("AtualizaCodigoBeneficioFiscal")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 412)]
        public ActionResult<string> UpdateCodigoBeneficioFiscal(CodigoBeneficioFiscalModel Dados)
        {
            try
            {
                // The module performs the change. The controller only sends back the fixed success
                // message or the mapped error.
                gerCodTribBeneFiscalModulo.AlteraCodigoBeneficioFiscal(Dados);
                return Ok(string.Format("{0} alterado com sucesso!", "Registro"));
            }
            catch (Exception e)
            {
                ObjectResult retornoErroFormatar = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retornoErroFormatar.StatusCode ?? 500, retornoErroFormatar.Value);
            }
        }


        /// <summary>
        /// Excluir código de benefício fiscal
        /// </summary>
        /// <param name="Dados">Informações do código de benefício fiscal</param>
        /// <returns></returns>
        /// <response code="200">Retornar informando que o registro foi excluido</response>
        /// <response code="500">Um problema de servidor ocorreu. Olhe o corpo da resposta para mais informações</response>
        [HttpPost, Route("DeletaCodigoBeneficioFiscal")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult DeletaCodigoBeneficioFiscal(CodigoBeneficioFiscalModel Dados)
        {
            try
            {
                // This delete is reached through POST with the model in the body rather than
                // through DELETE, and the module decides which record the model identifies.
                gerCodTribBeneFiscalModulo.DeletaCodigoBeneficioFiscal(Dados);
                return Ok(string.Format("{0} excluído(s) com sucesso!", "Registro"));
            }
            catch (Exception e)
            {
                ObjectResult retornoErroFormatar = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retornoErroFormatar.StatusCode ?? 500, retornoErroFormatar.Value);
            }
        }
    }
}
