/*
 * Stores and reads binary template files in the TOY_ARQUIVO_TEMPLATE table, keyed by NOME_ARQUIVO,
 * through the shared Utils.Conexao instance. Every name placed in SQL is uppercased and trimmed,
 * and its single quotes are doubled. This lets a name written by insert be matched again by
 * lookup, update, delete and count, whatever its case or surrounding spaces. Post and Put copy a
 * ToyArquivoCaminhoTemplate into a ToyArquivoTemplateModel, then pass it to insert or update.
 * VerificarArquivo reports whether a name already has a row. File bytes come from disk through
 * TransformaArquivoEmByte, and the list of expected names comes from the ToyTemplate enum rather
 * than from the table.
 */
using MelveLin.DTO.Interfaces.Fabrica.Selrozo;
using MelveLin.DTO.Models.Fabrica.Selrozo;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Linq;

namespace MelveLin.Fabrica.Selrozo.Modulos
{
    public class ToyArquivoTemplateModulo
    {
        /// <summary>
        /// Builds one entry per returned row. The query has no order by, so the order is whatever
        /// the database returns. An empty table gives an empty array, not null.
        /// </summary>
        public SelListaArquivoTemplate[] SelecaoArquivoTemplate()
        {
            var selecaoArquivoTemplate = Utils.Conexao.GetInstance().GetData(@"select NOME_ARQUIVO from TOY_ARQUIVO_TEMPLATE", null);
            SelListaArquivoTemplate[] arquivosTemplates = new SelListaArquivoTemplate[selecaoArquivoTemplate.Tables[0].Rows.Count];
            for (int i = 0; i < selecaoArquivoTemplate.Tables[0].Rows.Count; i++)
            {
                arquivosTemplates[i] = new SelListaArquivoTemplate();
                arquivosTemplates[i].nomeArquivo = selecaoArquivoTemplate.Tables[0].Rows[i]["NOME_ARQUIVO"].ToString();
            }
            return arquivosTemplates;
        }

        /// <summary>
        /// Reads Rows[0] directly, so a name with no row throws instead of returning null. A null
        /// name throws at ToUpper before any query runs.
        /// </summary>
        public byte[] GetToyArquivoTemplate(string nomeArquivo)
        {
            var stream = Utils.Conexao.GetInstance().GetData(@"select TEMPLATE from TOY_ARQUIVO_TEMPLATE where NOME_ARQUIVO = '" + nomeArquivo.ToUpper().Trim().Replace("'", "''") + @"'", null);
            return (byte[])stream.Tables[0].Rows[0]["TEMPLATE"];
        }

        public void PostToyArquivoTemplate(ToyArquivoCaminhoTemplate caminhoTemplate)
        {
            ToyArquivoTemplateModel ToyArquivoTemplateModel = new ToyArquivoTemplateModel();
            ToyArquivoTemplateModel.nomeArquivo = caminhoTemplate.nomeArquivo;
            ToyArquivoTemplateModel.template = caminhoTemplate.arquivoTemplate;

            InsertToyArquivoTemplate(ToyArquivoTemplateModel);
        }

        /// <summary>
        /// Opens the file read-only while still allowing other readers. It sizes the buffer from
        /// stream.Length and fills it with a single Read call.
        /// </summary>
        public byte[] TransformaArquivoEmByte(string caminhoArquivo)
        {
            byte[] conteudoDoArquivo = null;
            using (FileStream stream = new FileStream(caminhoArquivo, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                conteudoDoArquivo = new byte[stream.Length];
                stream.Read(conteudoDoArquivo, 0, (int)stream.Length);
            }
            return conteudoDoArquivo;
        }

        /// <summary>
        /// The template bytes go through the :template bind parameter via PutBlob, while the
        /// normalized name is written inline.
        /// </summary>
        public void InsertToyArquivoTemplate(ToyArquivoTemplateModel toyArquivoTemplateModel)
        {               
            Utils.Conexao.GetInstance().PutBlob(toyArquivoTemplateModel.template, @"insert into TOY_ARQUIVO_TEMPLATE (NOME_ARQUIVO,TEMPLATE) values ('" + toyArquivoTemplateModel.nomeArquivo.ToUpper().Trim().Replace("'", "''") + @"', :template)", "template");
        }

        /// <summary>
        /// Only TEMPLATE changes. If no row has the normalized name, the update matches zero rows
        /// and nothing is stored.
        /// </summary>
        public void UpdateToyArquivoTemplate(ToyArquivoTemplateModel toyArquivoTemplateModel)
        {
            Utils.Conexao.GetInstance().PutBlob(toyArquivoTemplateModel.template, @"update TOY_ARQUIVO_TEMPLATE set TEMPLATE = :template where NOME_ARQUIVO = '" + toyArquivoTemplateModel.nomeArquivo.ToUpper().Trim().Replace("'", "''") + @"' ", "template");
        }

        public void PutToyArquivoTemplate(ToyArquivoCaminhoTemplate CaminhoTemplate)
        {
            ToyArquivoTemplateModel toyArquivoTemplateModel = new ToyArquivoTemplateModel();
            toyArquivoTemplateModel.nomeArquivo = CaminhoTemplate.nomeArquivo;
            toyArquivoTemplateModel.template = CaminhoTemplate.arquivoTemplate;

            UpdateToyArquivoTemplate(toyArquivoTemplateModel);
        }

        /// <summary>
        /// Removes every row whose NOME_ARQUIVO equals the normalized name.
        /// </summary>
        public void DeleteToyArquivoTemplate(string ArquivoTemplate)
        {
            Utils.Conexao.GetInstance().ManipulasiData(@"delete from TOY_ARQUIVO_TEMPLATE where  NOME_ARQUIVO = '" + ArquivoTemplate.ToUpper().Trim().Replace("'", "''") + @"'");
        }

        /// <summary>
        /// Parses the count returned as text. Any count above zero, including duplicates, gives
        /// true.
        /// </summary>
        public bool VerificarArquivo(string nomeArquivo)
        {
            return (int.Parse(Utils.Conexao.GetInstance().GetData(@"select count(NOME_ARQUIVO) as QUANTIDADE from TOY_ARQUIVO_TEMPLATE where NOME_ARQUIVO = '" + nomeArquivo.ToUpper().Trim().Replace("'", "''") + @"'", null).Tables[0].Rows[0]["QUANTIDADE"].ToString()) > 0);
        }

        /// <summary>
        /// Names come from the ToyTemplate enum in declaration order, not from the table, so the
        /// list is the same even when the table is empty.
        /// </summary>
        public List<string> ObterListaNomeArquivos()
        {
            return Enum.GetValues(typeof(ToyTemplate)).Cast<ToyTemplate>().Select(v => v.ToString()).ToList();

        }
    }
}
