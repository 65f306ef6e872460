/*
 * Builds the audit-log INSERT text for a work-order entry change and posts a work-order conversion
 * notice to a configured HTTP endpoint. SQLLogLancamento first looks up missing descriptions
 * through DbContext inside the caller's optional transaction. It then picks message texts from the
 * Origem and Tipo codes and splices them, escaped by EscaparSql and NumeroSql, into a SQL string
 * that it returns without running. EnviaConversaoOsOssGM reads its target URL from a parameter
 * table and reports whether the POST succeeded. AddTelefone and RemoveAcentos are standalone
 * helpers that share no state with the rest.
 */
using System;
using System.Data;
using System.Globalization;
using System.Text;
using Dapper;
using MelveLin.DTO.Models.Fabrica.VW;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Infra;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using Newtonsoft.Json;
using RestSharp;

namespace MelveLin.Oficina.Modulo {
    public partial class FuncoesGeraisOficinaModulo : BaseModulo {
        /// <summary>
        /// Returns a new array one slot longer with valor at the end, leaving the input untouched;
        /// a null input is treated as empty. Example: two phones in gives three out, with valor at
        /// index 2.
        /// </summary>
        private TelefoneModel[] AddTelefone(TelefoneModel[] telefones, TelefoneModel valor) {
            if (telefones == null)
            {
                telefones = Array.Empty<TelefoneModel>();
            }

            var result = new TelefoneModel[telefones.Length + 1];
            telefones.CopyTo(result, 0);
            result[telefones.Length] = valor;

            return result;
        }

        /// <summary>
        /// FormD decomposition splits an accented letter into its base letter plus a combining
        /// mark, and the filter drops those marks, so "AÇÃO" becomes "ACAO". A null text throws on
        /// Normalize.
        /// </summary>
        private string RemoveAcentos(string text) {
            var stringBuilder = new StringBuilder();
            foreach (var c in text.Normalize(NormalizationForm.FormD).ToCharArray())
                if (CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark)
                    stringBuilder.Append(c);
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a '...' SQL literal, e.g. O'NEIL
        /// becomes O''NEIL. A null stays null, and interpolating null yields an empty literal ''.
        /// </summary>
        private static string EscaparSql(string valor) {
            return valor?.Replace("'", "''");
        }

        /// <summary>
        /// Round-trips through long with the invariant culture, so only an optionally signed
        /// integer reaches the SQL text. " 0042 " becomes "42". Empty or non-numeric text, or a
        /// value beyond the long range, throws instead of producing SQL.
        /// </summary>
        private static string NumeroSql(string valor) {
            return long.Parse(valor.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Only the description lookups touch the database; the returned INSERT must be run by the
        /// caller. ValorAnterior and ValorAtual may be rewritten along the way, so the stored
        /// values can differ from what was passed in.
        /// </summary>
        public string SQLLogLancamento(int Empresa, int Revenda, int UsuarioLogado, string Origem, string Contato, string Lancamento, string DesLancamento, string Solicitacao, string DesSolicitacao, string ValorAnterior, string ValorAtual, string NroOS, string Tipo, IDbTransaction dbTransaction = null) {
            string strSQL = "";
            string strAlteracao = "";
            string strResumida = "";

            // Fills the request description only when the caller left it empty and both keys are
            // known. Passing dbTransaction lets the lookup see rows written earlier in the same
            // uncommitted transaction. If no row matches, the description stays null.
            if (string.IsNullOrEmpty(DesSolicitacao) && !string.IsNullOrEmpty(Solicitacao) && !string.IsNullOrEmpty(Contato)) {
                DesSolicitacao = DbContext.ExecuteScalar<string>(
                                    "SELECT DES_SOLICITACAO from OFI_SOLICITACAO " +
                                    "where EMPRESA = :Empresa and REVENDA = :Revenda and CONTATO = :Contato AND NRO_SOLICITACAO = :Solicitacao ",
                                    new { Empresa, Revenda, Contato, Solicitacao }, dbTransaction);
            }

            // For part entries of types I, D and R, the stock item description replaces the
            // request description. DesLancamento is used as the item key here.
            if (string.IsNullOrEmpty(DesSolicitacao) && Origem == "P") {
                if (Tipo == "I" || Tipo == "D" || Tipo == "R") {
                    DesSolicitacao = DbContext.ExecuteScalar<string>(
                                        "SELECT DES_ITEM_ESTOQUE " +
                                        " FROM PEC_ITEM_ESTOQUE " +
                                        " WHERE EMPRESA = :Empresa and ITEM_ESTOQUE = :DesLancamento ",
                                        new { Empresa, DesLancamento }, dbTransaction);
                }
            }
            // Service entries. An unlisted Tipo leaves both message texts empty, and a row is
            // still built with empty descriptions.
            if (Origem == "S") {
                switch (Tipo) {
                    case "A":
                        strAlteracao = $"ABERTURA DA O.S. <{NroOS}>.";
                        strResumida = "O.S. ABERTA";
                        break;
                    case "X":
                        strAlteracao = $"USUARIO DO ENVIO P/ F.C. <{UsuarioLogado}>.";
                        strResumida = "USUARIO QUE ENVIOU P/ F.C.";
                        break;
                    case "C":
                        // The lookup argument reads ValorAnterior before the assignment, so the
                        // code is turned into "code- description", e.g. "3" becomes "3- REVISAO".
                        // A missing row leaves "3- ".
                        ValorAnterior =  ValorAnterior + "- " +  DbContext.ExecuteScalar<string>(
                                            @"SELECT DES_TIPO_SERVICO FROM OFI_TIPO_SERVICO 
                                                                                   WHERE EMPRESA = :Empresa  AND REVENDA = :Revenda AND TIPO_SERVICO = :TipoServico",
                                            new { Empresa, Revenda, TipoServico = ValorAnterior }, dbTransaction);

                        ValorAtual = ValorAtual + "- " + DbContext.ExecuteScalar<string>(
                                            @"SELECT DES_TIPO_SERVICO FROM OFI_TIPO_SERVICO 
                                                                                   WHERE EMPRESA = :Empresa  AND REVENDA = :Revenda AND TIPO_SERVICO = :TipoServico",
                                            new { Empresa, Revenda, TipoServico = ValorAtual }, dbTransaction);

                        strAlteracao = $"ALTERADO O TIPO DE SERVIÇO DO SERVIÇO <{Lancamento} - {DesLancamento}> DA SOLICITAÇÃO <{Solicitacao} - {DesSolicitacao}>.";
                        strResumida = "ALTERAÇÃO DO TIPO DE SERVIÇO DE SERVIÇO";
                        break;
                    case "D":
                        strAlteracao = $"ALTERADA A DESCRIÇÃO DO SERVIÇO <{Lancamento} - {DesLancamento}> DA SOLICITAÇÃO <{Solicitacao} - {DesSolicitacao}>.";
                        strResumida = "ALTERAÇÃO DA DESCRIÇÃO DE SERVIÇO";
                        break;
                    case "E":
                        strAlteracao = $"SERVIÇO <{Lancamento} - {DesLancamento}> EXCLUÍDO DA SOLICITAÇÃO <{Solicitacao} - {DesSolicitacao}>.";
                        strResumida = "EXCLUSÃO DE SERVIÇO";
                        break;
                    case "I":
                        strAlteracao = $"ADICIONADO SERVIÇO <{Lancamento} - {DesLancamento}> NA SOLICITAÇÃO <{Solicitacao} - {DesSolicitacao}>.";
                        strResumida = $"INCLUSÃO DE SERVIÇO";
                        break;
                    // Same pattern with mechanic names: each value becomes "code- name".
                    case "M":
                        ValorAnterior = ValorAnterior + "- " +  DbContext.ExecuteScalar<string>(
                                            @"SELECT NOME FROM OFI_MECANICO
                                                                                   WHERE EMPRESA = :Empresa  AND REVENDA = :Revenda AND MECANICO = :Mecanico ",
                                            new { Empresa, Revenda, Mecanico = ValorAnterior }, dbTransaction);

                        ValorAtual = ValorAtual + "- " + DbContext.ExecuteScalar<string>(
                                            @"SELECT NOME FROM OFI_MECANICO
                                                                                   WHERE EMPRESA = :Empresa AND REVENDA = :Revenda AND MECANICO = :Mecanico ",
                                            new { Empresa, Revenda, Mecanico = ValorAtual }, dbTransaction);

                        strAlteracao = $"ALTERADO O MECÂNICO DO SERVIÇO <{Lancamento} - {DesLancamento}> DA SOLICITAÇÃO <{Solicitacao} - {DesSolicitacao}>.";
                        strResumida = "ALTERAÇÃO DE MECÂNICO DE SERVIÇO";
                        break;
                    // These looked-up values are not stored, because Tipo R takes the shorter
                    // INSERT below, which has no VAL_ANTERIOR or VAL_ATUAL columns.
                    case "R":
                        ValorAnterior = ValorAnterior + "- " +  DbContext.ExecuteScalar<string>(
                                            @"SELECT DES_TIPO_SERVICO FROM OFI_TIPO_SERVICO
                                                                                   WHERE EMPRESA = :Empresa  AND REVENDA = :Revenda AND TIPO_SERVICO = :TipoServico ",
                                            new { Empresa, Revenda, TipoServico = ValorAnterior }, dbTransaction);

                        ValorAtual = ValorAtual + "- " + DbContext.ExecuteScalar<string>(
                                            @"SELECT DES_TIPO_SERVICO FROM OFI_TIPO_SERVICO
                                                                                   WHERE EMPRESA = :Empresa AND REVENDA = :Revenda AND TIPO_SERVICO = :TipoServico ",
                                            new { Empresa, Revenda, TipoServico = ValorAtual }, dbTransaction);

                        strAlteracao = $"ALTERADO O TIPO DE SERVIÇO DA SOLICITAÇÃO <{Lancamento} - {DesLancamento}>.";
                        strResumida = "ALTERAÇÃO DO TIPO DE SERVIÇO DA SOLICITAÇÃO";
                        break;
                    case "S":
                        strAlteracao = $"ALTERADA A SOLICITAÇÃO DO SERVIÇO <{Lancamento} - {DesLancamento}> DA SOLICITAÇÃO <{Solicitacao} - {DesSolicitacao}>.";
                        strResumida = "ALTERAÇÃO DA SOLICITAÇÃO DO SERVIÇO";
                        break;
                    case "T":
                        strAlteracao = $"ALTERADO O TEMPO DO SERVIÇO <{Lancamento} - {DesLancamento}> DA SOLICITAÇÃO <{Solicitacao} - {DesSolicitacao}>.";
                        strResumida = "ALTERAÇÃO DO TEMPO DE SERVIÇO";
                        break;
                    case "U":
                        strAlteracao = $"ALTERADO O SERVIÇO <{Lancamento} - {DesLancamento}> DA SOLICITAÇÃO <{Solicitacao} - {DesSolicitacao}>.";
                        strResumida = "ALTERAÇÃO DE SERVIÇO";
                        break;
                    case "V":
                        strAlteracao = $"ALTERADO O VALOR UNITÁRIO DO SERVIÇO <{Lancamento} - {DesLancamento}> DA SOLICITAÇÃO <{Solicitacao} - {DesSolicitacao}>.";
                        strResumida = "ALTERAÇÃO DO VALOR UNITÁRIO DE SERVIÇO";
                        break;
                    // Here DesSolicitacao is logged as the description before the change, and
                    // Lancamento is appended after it.
                    case "P":
                        strAlteracao = $"ALTERADA A DESCRIÇÃO DA SOLICITAÇÃO <{Solicitacao}> ANTES <{DesSolicitacao}> {Lancamento}";
                        strResumida = $"ALTERAÇÃO DA DESCRIÇÃO DA SOLICITAÇÃO";
                        break;
                }
            }
            // Part entries. These mirror the service cases, but the messages name a part, and D
            // records the logged-in user instead of the item.
            if (Origem == "P") {
                switch (Tipo) {
                    case "C":
                        ValorAnterior = ValorAnterior + "- " + DbContext.ExecuteScalar<string>(
                            @"SELECT DES_TIPO_SERVICO FROM OFI_TIPO_SERVICO 
                                                                                   WHERE EMPRESA = :Empresa  AND REVENDA = :Revenda AND TIPO_SERVICO = :TipoServico",
                            new { Empresa, Revenda, TipoServico = ValorAnterior }, dbTransaction);

                        ValorAtual = ValorAtual + "- " + DbContext.ExecuteScalar<string>(
                            @"SELECT DES_TIPO_SERVICO FROM OFI_TIPO_SERVICO 
                                                                                   WHERE EMPRESA = :Empresa  AND REVENDA = :Revenda AND TIPO_SERVICO = :TipoServico",
                            new { Empresa, Revenda, TipoServico = ValorAtual }, dbTransaction);

                        strAlteracao = $"ALTERADO O TIPO DE SERVIÇO DA PEÇA <{Lancamento} - {DesLancamento}> DA SOLICITAÇÃO <{Solicitacao} - {DesSolicitacao}>.";
                        strResumida = "ALTERAÇÃO DO TIPO DE SERVIÇO DE PEÇA";
                        break;

                    case "D":
                        strAlteracao = $"DEVOLUÇÃO DA PEÇA <{UsuarioLogado}>.";
                        strResumida = "DEVOLUÇÃO DE PEÇA";
                        break;
                    case "E":
                        strAlteracao = $"PEÇA <{Lancamento} - {DesLancamento}> EXCLUÍDA DA SOLICITAÇÃO <{Solicitacao} - {DesSolicitacao}>.";
                        strResumida = "DEVOLUÇÃO DE PEÇA";
                        break;
                    case "I":
                        strAlteracao = $"ADICIONADA PEÇA <{Lancamento} - {DesLancamento}> NA SOLICITAÇÃO <{Solicitacao} - {DesSolicitacao}>.";
                        strResumida = $"INCLUSÃO DE PEÇA";
                        break;
                    case "M":
                        ValorAnterior = ValorAnterior + "- " + DbContext.ExecuteScalar<string>(
                            @"SELECT NOME FROM OFI_MECANICO
                                                                                   WHERE EMPRESA = :Empresa  AND REVENDA = :Revenda AND MECANICO = :Mecanico ",
                            new { Empresa, Revenda, Mecanico = ValorAnterior }, dbTransaction);

                        ValorAtual = ValorAtual + "- " + DbContext.ExecuteScalar<string>(
                            @"SELECT NOME FROM OFI_MECANICO
                                                                                   WHERE EMPRESA = :Empresa AND REVENDA = :Revenda AND MECANICO = :Mecanico ",
                            new { Empresa, Revenda, Mecanico = ValorAtual }, dbTransaction);

                        strAlteracao = $"ALTERADO O MECÂNICO DA PEÇA <{Lancamento} - {DesLancamento}> DA SOLICITAÇÃO <{Solicitacao} - {DesSolicitacao}>.";
                        strResumida = "ALTERAÇÃO DE MECÂNICO DE PEÇA";
                        break;
                    case "R":
                        strAlteracao = $"REQUISIÇÃO DA PEÇA <{Lancamento} - {DesLancamento}>.";
                        strResumida = "REQUISIÇÃO DE PEÇA";
                        break;
                    case "S":
                        strAlteracao = $"ALTERADA A SOLICITAÇÃO DA PEÇA <{Lancamento} - {DesLancamento}> DA SOLICITAÇÃO <{Solicitacao} - {DesSolicitacao}>.";
                        strResumida = "ALTERAÇÃO DA SOLICITAÇÃO DE PEÇA";
                        break;
                    case "V":
                        strAlteracao = $"ALTERADO O VALOR UNITÁRIO DA PEÇA <{Lancamento} - {DesLancamento}> DA SOLICITAÇÃO <{Solicitacao} - {DesSolicitacao}>.";
                        strResumida = "ALTERAÇÃO DE VALOR UNITÁRIO DE PEÇA";
                        break;
                }
            }

            // Types E, R and D, from either origin, use the short form without value columns. For
            // example, Tipo "E" yields the INSERT that ends at DES_RESUMIDA.
            if (Tipo != "E" && Tipo != "R" && Tipo != "D") {
                strSQL += "INSERT INTO GER_LOG_LANCAMENTO " +
                            $@" (SEQUENCIA, 
                                        EMPRESA, 
                                        REVENDA, 
                                        CONTATO, 
                                        USUARIO, 
                                        DTA_ALTERACAO, 
                                        DES_ALTERACAO, 
                                        DES_RESUMIDA, ";
                // The NRO_OS column is added only when an order number is given. The matching
                // value is appended at the same point in the VALUES list further down, so both
                // checks must change together or columns and values misalign.
                if (!string.IsNullOrEmpty(NroOS))
                {
                    strSQL += "NRO_OS, ";
                }
                // SEQUENCIA is computed inside the INSERT as the highest existing value plus one
                // for this company, branch and contact; the first row gets 1. Contato must be
                // numeric, or NumeroSql throws before any SQL is returned. The timestamp literal
                // comes from DataHoraPSql, formatted for the database kind reported by the
                // connection data.
                strSQL += $@"
                               VAL_ANTERIOR,
                               VAL_ATUAL)
                             VALUES (
                                (SELECT COALESCE(MAX(SEQUENCIA),0) + 1 FROM GER_LOG_LANCAMENTO where EMPRESA = {Empresa} and REVENDA = {Revenda} and CONTATO = {NumeroSql(Contato)}),
                                {Empresa},
                                {Revenda},
                                {NumeroSql(Contato)},
                                {UsuarioLogado},
                                {CNPUtils.DataHoraPSql(DateTime.Now, MelveLinDbContextBuilder.ObterConexaoDat().BancoDados)},
                                '{EscaparSql(strAlteracao)}',
                                '{EscaparSql(strResumida)}',";
                if (!string.IsNullOrEmpty(NroOS))
                {
                    // The order number passes through NumeroSql, so a non-numeric NroOS throws
                    // instead of being spliced in.
                    strSQL = strSQL + NumeroSql(NroOS) + ", ";
                }
                // Both values are quoted and escaped. A null value becomes the empty literal ''
                // rather than SQL NULL.
                strSQL += $@"
                                '{EscaparSql(ValorAnterior)}',
                                '{EscaparSql(ValorAtual)}' )";
            }
            else {
                // Short form. Here NRO_OS sits before DTA_ALTERACAO, unlike in the long form, and
                // the VALUES list follows that same order.
                strSQL += "INSERT INTO GER_LOG_LANCAMENTO " +
                            $@" (SEQUENCIA, 
                                        EMPRESA, 
                                        REVENDA, 
                                        CONTATO, 
                                        USUARIO, ";
                if (!string.IsNullOrEmpty(NroOS))
                {
                    strSQL += "NRO_OS, ";
                }
                strSQL += $@"DTA_ALTERACAO, 
                             DES_ALTERACAO, 
                             DES_RESUMIDA)         
                             VALUES (
                                (SELECT COALESCE(MAX(SEQUENCIA),0) + 1 FROM GER_LOG_LANCAMENTO where EMPRESA = {Empresa} and REVENDA = {Revenda} and CONTATO = {NumeroSql(Contato)}),
                                {Empresa},
                                {Revenda},
                                {NumeroSql(Contato)},
                                {UsuarioLogado},";
                                // This check pairs with the column check above it; the order
                                // number must come before the timestamp to match the column list.
                                if (!string.IsNullOrEmpty(NroOS))
                                {
                                    strSQL = strSQL + NumeroSql(NroOS) + ", ";
                                }
                                strSQL += $@" { CNPUtils.DataHoraPSql(DateTime.Now, MelveLinDbContextBuilder.ObterConexaoDat().BancoDados)},
                               '{EscaparSql(strAlteracao)}',
                               '{EscaparSql(strResumida)}')";
            }
            // Holds exactly one INSERT, built by one of the two branches.
            return strSQL;
        }

        /// <summary>
        /// Returns true both after a successful POST and when no URL is configured. False means the
        /// endpoint was configured but the call failed or reported failure.
        /// </summary>
        public bool EnviaConversaoOsOssGM(int Empresa, int Revenda, Int64 Contato, int NroOS, string DataEmissao, IDbTransaction dbTransaction = null) {

            // The target URL is read per company and branch within the caller's transaction. An
            // empty or missing value skips the whole call.
            string strURLGM = DbContext.ExecuteScalar<string>(@"select URL_OSS_APOLLO from GMC_PARAMETRO
                                                                where EMPRESA = :Empresa and REVENDA = :Revenda",
                                                                new { Empresa, Revenda }, dbTransaction);

            if (!string.IsNullOrEmpty(strURLGM)) {
                var client = new RestClient(strURLGM);
                // With -1 as the timeout, the request has no client-side time limit, so a stalled
                // endpoint can block the caller.
                client.Timeout = -1;
                var request = new RestRequest(Method.POST);

                // The request body is this model serialized with Newtonsoft.Json, carrying the
                // company, branch, contact, order number and issue date as given.
                OssGMModel objOss = new OssGMModel();
                objOss.Empresa = Empresa;
                objOss.Revenda = Revenda;
                objOss.Contato = Contato;
                objOss.NumeroOS = NroOS;
                objOss.DataEmissao = DataEmissao;

                request.AddParameter("application/json", JsonConvert.SerializeObject(objOss), ParameterType.RequestBody);

                var response = client.Execute(request);
                // Failure is a transport or HTTP error, or the marker text in the response body.
                // Any other successful response, including one with an empty body, counts as
                // success.
                if (!response.IsSuccessful || response.Content.IndexOf("BODFailureMessage") > -1)
                    return false;
                else
                    return true;

            }
            // With no URL configured, the caller is told the step succeeded so its flow continues.
            return true;
        }
    }
}
