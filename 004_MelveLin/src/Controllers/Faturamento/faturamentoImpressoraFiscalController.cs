/*
 * Serves the fiscal printer records stored in table fat_impressora_fiscal over HTTP, with list,
 * insert, update and delete actions under the Cadastro route. Each action builds one SQL string by
 * interpolating the request values, and hands it to Conexao.GetInstance(): GetData for the read
 * and ManipulasiData for writes. The read turns every returned row into a
 * faturamentoImpressoraFiscalModels, parsing optional columns into nullable fields. The write
 * actions format nulls and text with NumberToString and EscapeSql, and turn any exception into a
 * 400 response holding the messages from RetornaMensagemUsuario.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace MelveLin.Controllers.Faturamento
{
    /// <summary>
    /// The class-level route prefixes every action, so the list action answers at
    /// Cadastro/faturamentoImpressora/{Empresa}.
    /// </summary>
    [Route("Cadastro")]
    [ApiController]
    public class faturamentoImpressoraFiscalController : ControllerBase
    {
        /// <summary>
        /// Holds the result of the last Get call; the write actions never read it.
        /// </summary>
        public DataSet dataSet { get; private set; }

        [HttpGet]
        [Route("faturamentoImpressora/{Empresa}")]
        public faturamentoImpressoraFiscalModels[] Get(int Empresa)
        {

            // Rows come back sorted by printer number, and the returned array keeps that order.
            string SQL = $@"select * from fat_impressora_fiscal where empresa = {Empresa} order by impressora";


            dataSet = Conexao.GetInstance().GetData(SQL);

            // These out variables are reused by every TryParse in the loop; each one is read right
            // after its own parse, so the reuse carries no value from one column into the next.
            int outInt;
            DateTime outData;
            char outChar;

            // The array is sized from the first table's row count, so a company with no printers
            // yields an empty array rather than null.
            faturamentoImpressoraFiscalModels[] retorno = new faturamentoImpressoraFiscalModels[dataSet.Tables[0].Rows.Count];

            for (int i = 0; i < dataSet.Tables[0].Rows.Count; i++)
            {
                retorno[i] = new faturamentoImpressoraFiscalModels();
                // The required columns go through int.Parse, so a null (DBNull gives an empty
                // string) or non-numeric value throws; Get has no catch, so the error leaves the
                // action unhandled.
                retorno[i].empresa = int.Parse(dataSet.Tables[0].Rows[i]["empresa"].ToString());
                retorno[i].revenda = int.Parse(dataSet.Tables[0].Rows[i]["revenda"].ToString());
                retorno[i].impressora = int.Parse(dataSet.Tables[0].Rows[i]["impressora"].ToString());
                retorno[i].descricaoImpressora = dataSet.Tables[0].Rows[i]["des_impressora"].ToString();
                retorno[i].loja = int.Parse(dataSet.Tables[0].Rows[i]["loja"].ToString());
                retorno[i].numeroSerie = dataSet.Tables[0].Rows[i]["numero_serie"].ToString();

                // Optional columns use TryParse and fall back to null, so a DBNull cell (empty
                // string) becomes null instead of an error.
                retorno[i].codFiscalOperacaoIsento = int.TryParse(dataSet.Tables[0].Rows[i]["codfiscal_operacao_isento"].ToString(), out outInt) ? outInt : default(Int32?);
                retorno[i].codFiscalOperacaoSubTrib = int.TryParse(dataSet.Tables[0].Rows[i]["codfiscal_operacao_subtrib"].ToString(), out outInt) ? outInt : default(Int32?);
                retorno[i].modeloImpressora = dataSet.Tables[0].Rows[i]["modelo_impressora"].ToString();
                retorno[i].marcaImpressora = dataSet.Tables[0].Rows[i]["marca_impressora"].ToString();
                retorno[i].codNacionalIdentificacaoECF = dataSet.Tables[0].Rows[i]["cod_nacional_identif_ecf"].ToString();
                retorno[i].tipoECF = dataSet.Tables[0].Rows[i]["tipo_ecf"].ToString();
                retorno[i].versaoSoftwareBasicoECF = dataSet.Tables[0].Rows[i]["versao_software_basico_ecf"].ToString();
                // The date is parsed from its string form with the current culture's rules; text
                // that does not parse becomes null.
                retorno[i].dataHoraSBECF = DateTime.TryParse(dataSet.Tables[0].Rows[i]["data_hora_sbecf"].ToString(), out outData) ? outData : default(DateTime?);
                // char.TryParse succeeds only on a string of exactly one character, so "A" gives
                // 'A', while an empty cell or "AB" gives null.
                retorno[i].letraMFAdicional = char.TryParse(dataSet.Tables[0].Rows[i]["letra_mf_adicional"].ToString(), out outChar) ? outChar : default(Char?);
                // Parsed as an int, so a stored value with a fractional part such as "12.50" fails
                // TryParse and becomes null.
                retorno[i].valGrandeTotalECF = int.TryParse(dataSet.Tables[0].Rows[i]["val_grande_total_ecf"].ToString(), out outInt) ? outInt : default(Int32?);
                retorno[i].numeroCRO = int.TryParse(dataSet.Tables[0].Rows[i]["num_cro"].ToString(), out outInt) ? outInt : default(Int32?);
                retorno[i].creducoesZ = int.TryParse(dataSet.Tables[0].Rows[i]["creducoes_z"].ToString(), out outInt) ? outInt : default(Int32?);
                retorno[i].vendaBruta = int.TryParse(dataSet.Tables[0].Rows[i]["venda_bruta"].ToString(), out outInt) ? outInt : default(Int32?);
            }
            return retorno;
        }

        /// <summary>
        /// Writes null as the bare word null, so a missing value is inserted as SQL NULL rather
        /// than a quoted or empty value; for example a null numeroCRO yields "num_cro = null" in
        /// the update.
        /// </summary>
        [HttpGet]
        public string NumberToString(Object parametro)
        {
            if (parametro == null)
            {
                return "null";
            }
            return parametro.ToString();
        }

        /// <summary>
        /// Doubles each single quote so a value like O'Brien becomes O''Brien and stays inside its
        /// quoted literal; a null input returns null, which interpolates as an empty string, so the
        /// column gets '' rather than NULL.
        /// </summary>
        private static string EscapeSql(string valor)
        {
            return valor?.Replace("'", "''");
        }

        [HttpPost]
        [Route("faturamentoImpressora")]
        public ActionResult Post([FromBody] faturamentoImpressoraFiscalModels faturamentoImpressora)
        {
            try
            {
                // Values must stay in the same order as the column list; text fields are quoted
                // and escaped, and numeric fields go through NumberToString. A null
                // letraMFAdicional prints as an empty string, so it is stored as '' rather than
                // NULL.
                string SQL = "insert into fat_impressora_fiscal (empresa, revenda, impressora, des_impressora, loja, " +
                    $"numero_serie, codfiscal_operacao_isento, codfiscal_operacao_subtrib, modelo_impressora, marca_impressora, " +
                    $"cod_nacional_identif_ecf, tipo_ecf, versao_software_basico_ecf, data_hora_sbecf, letra_mf_adicional, " +
                    $"val_grande_total_ecf, num_cro, creducoes_z, venda_bruta) " +
                    $"values ({faturamentoImpressora.empresa}," +
                    $"{faturamentoImpressora.revenda}," +
                    $"{faturamentoImpressora.impressora}," +
                    $"'{EscapeSql(faturamentoImpressora.descricaoImpressora)}'," +
                    $"{faturamentoImpressora.loja}," +
                    $"'{EscapeSql(faturamentoImpressora.numeroSerie)}'," +
                    $"{NumberToString(faturamentoImpressora.codFiscalOperacaoIsento)}," +
                    $"{NumberToString(faturamentoImpressora.codFiscalOperacaoSubTrib)}," +
                    $"'{EscapeSql(faturamentoImpressora.modeloImpressora)}'," +
                    $"'{EscapeSql(faturamentoImpressora.marcaImpressora)}'," +
                    $"'{EscapeSql(faturamentoImpressora.codNacionalIdentificacaoECF)}'," +
                    $"'{EscapeSql(faturamentoImpressora.tipoECF)}'," +
                    $"'{EscapeSql(faturamentoImpressora.versaoSoftwareBasicoECF)}'," +
                    $"{faturamentoImpressora.dataHoraSBECF.DataHoraPSql(Conexao.BancoDados())}," +
                    $"'{EscapeSql(faturamentoImpressora.letraMFAdicional.ToString())}'," +
                    $"{NumberToString(faturamentoImpressora.valGrandeTotalECF)}," +
                    $"{NumberToString(faturamentoImpressora.numeroCRO)}," +
                    $"{NumberToString(faturamentoImpressora.creducoesZ)}," +
                    $"{NumberToString(faturamentoImpressora.vendaBruta)})";

                Conexao.GetInstance().ManipulasiData(SQL);

                return Ok($"{"Impressora Fiscal"} inserido(a) com sucesso!");
            }
            catch (Exception ex)
            {
                // Any failure, from the SQL or from formatting the values, is turned into a list
                // of user messages and returned with status 400.
                List<string> mensagem = Conexao.GetInstance().RetornaMensagemUsuario(ex);

                return StatusCode(400, mensagem);
            }
        }

        [HttpPut]
        [Route("faturamentoImpressora")]
        public ActionResult Put([FromBody] faturamentoImpressoraFiscalModels faturamentoImpressora)
        {
            try
            {

                // The row is found by empresa, revenda and impressora, and IMPRESSORA is set to
                // the same value it is matched on, so this call cannot change a printer's number;
                // empresa and revenda are never in the set list. Null handling for each field
                // matches the insert.
                string SQL = $@"update fat_impressora_fiscal set " +

                    $"IMPRESSORA ={faturamentoImpressora.impressora}," +
                    $"DES_IMPRESSORA = '{EscapeSql(faturamentoImpressora.descricaoImpressora)}'," +
                    $"LOJA ={faturamentoImpressora.loja}," +
                    $"NUMERO_SERIE ='{EscapeSql(faturamentoImpressora.numeroSerie)}'," +
                    $"CODFISCAL_OPERACAO_ISENTO ={NumberToString(faturamentoImpressora.codFiscalOperacaoIsento)}," +
                    $"CODFISCAL_OPERACAO_SUBTRIB ={NumberToString(faturamentoImpressora.codFiscalOperacaoSubTrib)}," +
                    $"MODELO_IMPRESSORA ='{EscapeSql(faturamentoImpressora.modeloImpressora)}'," +
                    $"MARCA_IMPRESSORA ='{EscapeSql(faturamentoImpressora.marcaImpressora)}'," +
                    $"COD_NACIONAL_IDENTIF_ECF ='{EscapeSql(faturamentoImpressora.codNacionalIdentificacaoECF)}'," +
                    $"TIPO_ECF ='{EscapeSql(faturamentoImpressora.tipoECF)}'," +
                    $"VERSAO_SOFTWARE_BASICO_ECF ='{EscapeSql(faturamentoImpressora.versaoSoftwareBasicoECF)}'," +
                    $"DATA_HORA_SBECF = {faturamentoImpressora.dataHoraSBECF.DataHoraPSql(Conexao.BancoDados())}," +
                    $"LETRA_MF_ADICIONAL ='{EscapeSql(faturamentoImpressora.letraMFAdicional.ToString())}'," +
                    $"VAL_GRANDE_TOTAL_ECF ={NumberToString(faturamentoImpressora.valGrandeTotalECF)}," +
                    $"NUM_CRO ={NumberToString(faturamentoImpressora.numeroCRO)}," +
                    $"CREDUCOES_Z ={NumberToString(faturamentoImpressora.creducoesZ)}," +
                    $"VENDA_BRUTA ={NumberToString(faturamentoImpressora.vendaBruta)}" +

                     " where empresa = " + faturamentoImpressora.empresa +
                     " and revenda = " + faturamentoImpressora.revenda +
                     " and impressora = " + faturamentoImpressora.impressora;

                Conexao.GetInstance().ManipulasiData(SQL);

                return Ok($"{"Impressora Fiscal"} alterado com sucesso!");
            }
            catch (Exception ex)
            {
                List<string> mensagem = Conexao.GetInstance().RetornaMensagemUsuario(ex);

                return StatusCode(400, mensagem);
            }
        }


        /// <summary>
        /// All three key parts come from the route, so a call such as DELETE
        /// Cadastro/faturamentoImpressora/1/2/3 targets only printer 3 of revenda 2 in empresa 1.
        /// </summary>
        [AcceptVerbs("DELETE")]
        [Route("faturamentoImpressora/{empresa}/{revenda}/{impressora}")]
        public ActionResult ExcluirFaturamentoImpressora(int empresa, int revenda, int impressora)
        {

            try
            {
                string SQL = $@"delete from fat_impressora_fiscal
                   where empresa = {empresa}" +
                    $" and revenda = {revenda}" +
                    $" and impressora = {impressora}";

                // The result of ManipulasiData is not checked, so the success message is returned
                // even when no row matched.
                Conexao.GetInstance().ManipulasiData(SQL);

                return Ok($"{"Impressora Fiscal"} excluído(s) com sucesso!");

            }
            catch (Exception ex)
            {
                // Errors are reported the same way as in the insert and update actions: messages
                // from RetornaMensagemUsuario with status 400.
                List<string> mensagem = Conexao.GetInstance().RetornaMensagemUsuario(ex);

                return StatusCode(400, mensagem);
            }
        }
    }
}
