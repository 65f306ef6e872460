/*
 * Reads and maintains printer records in GER_IMPRESSORA, keyed by EMPRESA, REVENDA and IMPRESSORA.
 * Reads go through FuncoesGerais.BuscaParametros and return a DataSet; writes go through the
 * Conexao instance. For insert and update, numeric fields arrive as untyped objects and are turned
 * into SQL literals by LiteralNumerico. Text fields are bound as named parameters built by
 * ParametrosTexto.
 */
using MelveLin.Utils;
using MelveLin.Utils.Geral;
using System;
using System.Data;
using System.Globalization;

namespace MelveLin.Modulos
{
    public class ManutencaoImpressoraModulo
    {
        /// <summary>
        /// Returns the ten stored columns of one printer. The filter is built by joining the three
        /// integer arguments into the where text.
        /// </summary>
        public DataSet GetImpressora(int empresa, int revenda, int impressora)
        {
            MelveLin.Geral.FuncoesGerais _funcoesGerais = new MelveLin.Geral.FuncoesGerais();

            DataSet ds = _funcoesGerais.BuscaParametros(new string[]{   "EMPRESA",
                                                                        "REVENDA",
                                                                        "IMPRESSORA", 
                                                                        "DES_IMPRESSORA",
                                                                        "COMANDO",
                                                                        "IMPRESSORA_ETIQUETA",
                                                                        "COMANDO_CORTE",
                                                                        "NRO_VIAS_ROMANEIO",
                                                                        "PORTA_COMUNICACAO",
                                                                        "QUALIDADE_IMPRESSAO"
                                                                                            },
                                                "GER_IMPRESSORA",
                                                new string[]{ " EMPRESA = " + empresa + " and REVENDA = " + revenda + " and IMPRESSORA = " + impressora });
            return ds;
        }
        /// <summary>
        /// Returns only code and description for all printers of the empresa and revenda, which
        /// suits a selection list.
        /// </summary>
        public DataSet GetListaImpressora(int empresa, int revenda)
        {
            MelveLin.Geral.FuncoesGerais _funcoesGerais = new MelveLin.Geral.FuncoesGerais();
            DataSet ds = _funcoesGerais.BuscaParametros(new string[]{   "IMPRESSORA", "DES_IMPRESSORA"}, 
                                                                    "GER_IMPRESSORA",
                                                                     new string[]{ " EMPRESA = " + empresa + " and REVENDA = " + revenda});
            return ds;
        }
        /// <summary>
        /// The parameter named descricaoEmpresa fills DES_IMPRESSORA. The five numeric fields are
        /// written into the SQL text, and the remaining text fields are bound by name.
        /// </summary>
        public void PostImpressora(object empresa, 
                                                     object revenda,
                                                     object impressora,
                                                     object descricaoEmpresa,
                                                     object comando,
                                                     object impressoraEtiqueta,
                                                     object comandoCorte,
                                                     object numeroViasRomaneio,
                                                     object portaComunicacao,
                                                     object qualidadeImpressao)
        {
            string sql = $"insert into GER_IMPRESSORA (EMPRESA, REVENDA, IMPRESSORA, DES_IMPRESSORA, COMANDO," +
                         $"IMPRESSORA_ETIQUETA, COMANDO_CORTE, NRO_VIAS_ROMANEIO," +
                         $"PORTA_COMUNICACAO, QUALIDADE_IMPRESSAO) " +
                         $"values({LiteralNumerico(empresa)}," +
                         $"{LiteralNumerico(revenda)}," +
                         $"{LiteralNumerico(impressora)}," +
                         $":descricaoEmpresa," +
                         $":comando," +
                         $":impressoraEtiqueta," +
                         $":comandoCorte," +
                         $"{LiteralNumerico(numeroViasRomaneio)}," +
                         $":portaComunicacao," +
                         $"{LiteralNumerico(qualidadeImpressao)})";
            // GravaDefault runs the statement with the text parameters built from the same
            // arguments.
            Conexao.GetInstance().GravaDefault(sql, ParametrosTexto(descricaoEmpresa, comando, impressoraEtiqueta, comandoCorte, portaComunicacao));
        }
        /// <summary>
        /// IMPRESSORA is set to the same value the where clause matches, so an update never moves a
        /// printer to another code. Empresa, revenda and impressora only identify the row.
        /// </summary>
        public void PutImpressora(object empresa,
                                                    object revenda,
                                                    object impressora,
                                                    object descricaoEmpresa,
                                                    object comando,
                                                    object impressoraEtiqueta,
                                                    object comandoCorte,
                                                    object numeroViasRomaneio,
                                                    object portaComunicacao,
                                                    object qualidadeImpressao)
        {
            string sql = $"update GER_IMPRESSORA set " +
                $"IMPRESSORA ={LiteralNumerico(impressora)}," +
                $"DES_IMPRESSORA =:descricaoEmpresa," +
                $"COMANDO =:comando," +
                $"IMPRESSORA_ETIQUETA =:impressoraEtiqueta," +
                $"COMANDO_CORTE =:comandoCorte," +
                $"NRO_VIAS_ROMANEIO ={LiteralNumerico(numeroViasRomaneio)}," +
                $"PORTA_COMUNICACAO =:portaComunicacao," +
                $"QUALIDADE_IMPRESSAO ={LiteralNumerico(qualidadeImpressao)} where EMPRESA ={LiteralNumerico(empresa)} and REVENDA ={LiteralNumerico(revenda)} and IMPRESSORA ={LiteralNumerico(impressora)}";
            Conexao.GetInstance().GravaDefault(sql, ParametrosTexto(descricaoEmpresa, comando, impressoraEtiqueta, comandoCorte, portaComunicacao));
        }
        /// <summary>
        /// The description and the text fields (quoted as SQL text, 'S') of the insert and the update,
        /// bound in the order the statements name them.
        /// </summary>
        private static object ParametrosTexto(object descricaoEmpresa, object comando, object impressoraEtiqueta, object comandoCorte, object portaComunicacao) =>
            new { descricaoEmpresa = descricaoEmpresa?.ToString(), comando = GeralUtils.StringToValue(comando), impressoraEtiqueta = GeralUtils.StringToValue(impressoraEtiqueta), comandoCorte = GeralUtils.StringToValue(comandoCorte), portaComunicacao = GeralUtils.StringToValue(portaComunicacao) };
        /// <summary>
        /// Turns a numeric printer field into SQL text: null, DBNull, blank text or the word "null" in any
        /// case become the SQL keyword null. Anything else must parse as a decimal under the
        /// invariant culture, so "1,5" is rejected and "2.0" becomes 2.0. Text that does not parse
        /// throws FormatException before any SQL reaches the database.
        /// </summary>
        private static string LiteralNumerico(object valor)
        {
            // Null and DBNull are handled before conversion, so they map straight to the keyword
            // null.
            if (valor == null || valor is DBNull)
                return "null";
            // Converting under the invariant culture means a decimal 2.5 gives "2.5" and not "2,5"
            // under a culture with a comma separator.
            string texto = Convert.ToString(valor, CultureInfo.InvariantCulture)?.Trim();
            if (string.IsNullOrEmpty(texto) || string.Equals(texto, "null", StringComparison.OrdinalIgnoreCase))
                return "null";
            // NumberStyles.Float accepts a sign, a decimal point and an exponent but no thousands
            // separator, so "1e3" becomes 1000. The parsed value is written back out, so only the
            // normalized number reaches the SQL text.
            return decimal.Parse(texto, NumberStyles.Float, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
        }
        /// <summary>
        /// The key arguments come in the order impressora, empresa, revenda, unlike the other
        /// methods. The statement is built only from integers and runs through ManipulasiData with
        /// no bound parameters.
        /// </summary>
        public void DeleteImpressora(int impressora, int empresa, int revenda)
        {
            string sql = "delete from GER_IMPRESSORA where EMPRESA = " + empresa + " and REVENDA =" + revenda + " and IMPRESSORA = " + impressora;
            Conexao.GetInstance().ManipulasiData(sql);
        }
    }
}
