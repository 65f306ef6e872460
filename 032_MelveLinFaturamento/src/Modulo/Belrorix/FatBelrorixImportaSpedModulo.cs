/*
 * Imports a parsed SPED export payload (InfSped) into two tables: one header row per export
 * declaration in FAT_INF_EXPORTACAO_CAPA and one item row per document in FAT_INF_EXPORTACAO_ITEM.
 * CarregarSpedEL is the entry point. For each ide block it maps CNPJ_FILIAL to an empresa/revenda
 * pair, checks the whole payload, and builds header models with their detail models nested inside.
 * It then passes the list to GravarRegistros, which skips declarations already in the database and
 * inserts each remaining header followed by its items. Each header inserted is recorded in
 * capasInseridas, instance state cleared at the start of every CarregarSpedEL call, and
 * EstornarInsert deletes by key the declarations listed there when a run fails or writes no items.
 */
#region

using System;
using System.Text;
using System.Collections.Generic;
using MelveLin.ExceptionManager;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral.Cadastro;
using MelveLin.DTO.Models.Sped.Fiscal;
using MelveLin.Infra.Modulos;
using MelveLin.Faturamento.Models.Belrorix;

#endregion

namespace MelveLin.Faturamento.Modulo.Belrorix
{
    /// <summary>
    /// Every SQL statement in this class runs through DbContext, inherited from BaseModulo, with
    /// the same trailing arguments null, true, false.
    /// </summary>
    public class FatBelrorixImportaSpedModulo : BaseModulo
    {
        /// <summary>
        /// These three fields are written only by the payload check. For a failure found inside a
        /// declaration, they still hold that declaration's CNPJ and number after the check returns.
        /// </summary>
        private string numeroDeclaracaoLog;
        private string cnpjLog;
        /// <summary>
        /// Assigned a format template whose placeholders are the tag name, the file name and the
        /// ide item number, in that order.
        /// </summary>
        private string erroLog;

        private readonly FatBelrorixLogModulo moduloLog;

        /// <summary>
        /// Headers this instance inserted during the current CarregarSpedEL run. This list, not the
        /// list built from the payload, is what rollback deletes, so rows for declarations that
        /// were already imported are never touched.
        /// </summary>
        private readonly List<FatInfExportacaoCapaModel> capasInseridas = new List<FatInfExportacaoCapaModel>();

        public FatBelrorixImportaSpedModulo()
        {
            moduloLog = new FatBelrorixLogModulo();
        }

        #region Verificação e Tratamento

        /// <summary>
        /// Verificar Se os dados a serem importados estão todos conforme as descrições do layout
        /// </summary>
        /// <param name="sped"></param>
        /// <param name="empresaRevenda"></param>
        /// <param name="arquivo"></param>
        /// <returns></returns>
        private string VerificarSeXmlPossuiTodosOsDados(InfSped sped, EmpresaRevendaModel empresaRevenda, string arquivo)
        {
            // Returns the first problem found as a message, or an empty string when every check
            // passes. Checking stops at the first missing field, so a payload with several gaps
            // reports only one of them.
            if (sped == null)
                return "Arquivo [" + arquivo + "] vazio.";

            // The third argument is the ide item number. Checks made above item level pass an
            // empty string, so a missing ide reads "[ide nItem=]".
            erroLog = "Não preenchida a tag [{0}] do arquivo [{1}] do item [ide nItem={2}].";

            if (sped.ide == null)
                return string.Format(erroLog, "ide", arquivo, "");
            if (empresaRevenda == null)
                return "Empresa.Revenda não encontrada para integrar com BELRORIX";

            // Walks every ide block in the payload, not only the branch the caller is handling. A
            // gap in any block therefore fails the check for all of them.
            foreach (InfSpedIde ide in sped.ide)
            {
                if (ide.regExp == null)
                    return string.Format(erroLog, "regExp", arquivo, "");

                foreach (InfSpedIdeRegExp regExp in ide.regExp)
                {
#pragma warning disable IDE0071
                    // Concatenating with an empty string turns nItem into text, and a null value
                    // becomes an empty string instead of throwing.
                    string numeroItemLog = ide.nItem + "";
#pragma warning restore IDE0071

                    // Refreshed for each declaration before its checks run, so the fields describe
                    // the declaration being examined.
                    cnpjLog = ide.CNPJ_FILIAL;
                    numeroDeclaracaoLog = regExp.nroDE;

                    if (string.IsNullOrWhiteSpace(cnpjLog))
                        return string.Format(erroLog, "CNPJ_FILIAL", arquivo, numeroItemLog);
                    if (string.IsNullOrWhiteSpace(numeroDeclaracaoLog))
                        return string.Format(erroLog, "nroDe", arquivo, numeroItemLog);
                    // indDoc, natExp and tpCHC accept zero and reject only null or negative
                    // values, while nroRE, PAIS and numDoc must be above zero. For example, natExp
                    // = 0 passes, but nroRE = 0 returns the nroRE message.
                    if (regExp.indDoc == null || regExp.indDoc < 0)
                        return string.Format(erroLog, "indDoc", arquivo, numeroItemLog);
                    if (string.IsNullOrEmpty(regExp.dtDE))
                        return string.Format(erroLog, "dtDE", arquivo, numeroItemLog);
                    if (regExp.natExp == null || regExp.natExp < 0)
                        return string.Format(erroLog, "natExp", arquivo, numeroItemLog);
                    if (regExp.nroRE == null || regExp.nroRE <= 0)
                        return string.Format(erroLog, "nroRE", arquivo, numeroItemLog);
                    // dtRE, dtCHC and dtAVB are checked only for null, not for blank text. Their
                    // text is parsed later with DateTime.Parse in CarregarSpedEL, so a value that
                    // does not parse surfaces there as an exception rather than as a message here.
                    if (regExp.dtRE == null)
                        return string.Format(erroLog, "dtRE", arquivo, numeroItemLog);
                    if (string.IsNullOrWhiteSpace(regExp.chcEMB))
                        return string.Format(erroLog, "chcEMB", arquivo, numeroItemLog);
                    if (regExp.dtCHC == null)
                        return string.Format(erroLog, "dtCHC", arquivo, numeroItemLog);
                    if (regExp.dtAVB == null)
                        return string.Format(erroLog, "dtAVB", arquivo, numeroItemLog);
                    if (regExp.tpCHC == null || regExp.tpCHC < 0)
                        return string.Format(erroLog, "tpCHC", arquivo, numeroItemLog);
                    if (regExp.PAIS == null || regExp.PAIS <= 0)
                        return string.Format(erroLog, "PAIS", arquivo, numeroItemLog);

                    // This message is fixed text and carries neither the file name nor the item
                    // number.
                    if (regExp.detExp == null)
                        return "Não existe conteúdo 1105 para a tag <detReg>.";

                    // Every detail entry must have all six fields. numDoc must be above zero, and
                    // the date text is only checked for being non-blank.
                    foreach (InfSpedIdeRegExpDetExp detReg in regExp.detExp)
                    {
                        if (string.IsNullOrWhiteSpace(detReg.codMod))
                            return string.Format(erroLog, "codMod", arquivo, numeroItemLog);
                        if (string.IsNullOrWhiteSpace(detReg.serie))
                            return string.Format(erroLog, "serie", arquivo, numeroItemLog);
                        if (detReg.numDoc == null || detReg.numDoc <= 0)
                            return string.Format(erroLog, "numDoc", arquivo, numeroItemLog);
                        if (string.IsNullOrWhiteSpace(detReg.chvNFe))
                            return string.Format(erroLog, "chvNFe", arquivo, numeroItemLog);
                        if (string.IsNullOrWhiteSpace(detReg.dtDoc))
                            return string.Format(erroLog, "dtDoc", arquivo, numeroItemLog);
                        if (string.IsNullOrWhiteSpace(detReg.codItem))
                            return string.Format(erroLog, "codItem", arquivo, numeroItemLog);
                    }
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Turns a declaration's detail array into item models that share the declaration's key,
        /// numbering them by array position. A null array gives null and an empty array gives an
        /// empty list.
        /// </summary>
        private List<FatInfExportacaoDetalheModel> ObterExportacaoDetlhadaSPedBelrorix(InfSpedIdeRegExpDetExp[] det, string nroDeclaracao, int empresa, int revenda)
        {
            if (det == null)
                return null;

            // Restarts at 1 for each declaration, so Ordem is unique only within one declaration.
            // Three entries get Ordem 1, 2 and 3 in array order.
            int incrementa = 1;
            List<FatInfExportacaoDetalheModel> listFatInfExportacaoDetalheModel = new List<FatInfExportacaoDetalheModel>();

            foreach (InfSpedIdeRegExpDetExp det10 in det)
            {
                listFatInfExportacaoDetalheModel.Add
                (
                    new FatInfExportacaoDetalheModel()
                    {
                        Empresa = empresa,
                        Revenda = revenda,
                        Ordem = incrementa++,
                        Serie = det10.serie,
                        NumDoc = det10.numDoc,
                        NroDeclaracao = nroDeclaracao,
                        CodMod = det10.codMod,
                        ChvNfe = det10.chvNFe,
                        DtaDocExportacao = DateTime.Parse(det10.dtDoc),
                        CodItem = det10.codItem.Truncate(20)
                    });
            }
            return listFatInfExportacaoDetalheModel;
        }

        /// <summary>
        /// Busca a empresa e a revenda correspondente ao 
        /// CNPJ informado pela BELRORIX.
        /// </summary>
        /// <param name="empresasRevendas"></param>
        /// <param name="cnpj"></param>
        /// <returns></returns>
        private EmpresaRevendaModel ObterEmpresaRevenda(List<FatDiretorioELModel> empresasRevendas, string cnpj)
        {
            // Linear scan in which the first directory entry whose Cnpj matches exactly wins. The
            // comparison is a plain string Equals with no formatting normalisation.
            EmpresaRevendaModel empresaRevenda = new EmpresaRevendaModel();

            foreach (FatDiretorioELModel diretorioEL in empresasRevendas)
            {
                if (diretorioEL.Cnpj.Equals(cnpj))
                {
                    empresaRevenda.Empresa = diretorioEL.Empresa;
                    empresaRevenda.Revenda = diretorioEL.Revenda;
                    break;
                }
            }
            // With no match, the new model keeps its default Empresa and Revenda, so both are zero
            // and null is returned. A match is rejected only when both values are zero or below,
            // so Empresa 0 with Revenda 5 is kept.
            if (empresaRevenda == null || (empresaRevenda.Empresa <= 0 && empresaRevenda.Revenda <= 0))
                return null;

            return empresaRevenda;
        }

        #endregion Verificação e Tratamento

        #region Métodos públicos

        /// <summary>
        /// Returns true only when at least one item row was written. It returns false when nothing
        /// new was written and the list was non-null, and throws a BeltaroException on a failed
        /// check or any other error.
        /// </summary>
        public bool CarregarSpedEL(InfSped sped, List<FatDiretorioELModel> empresasRevendas, string arquivo)
        {
            // Starts empty. It is set to null only to signal that the payload check failed for a
            // matched branch.
            List<FatInfExportacaoCapaModel> listCapaModel = new List<FatInfExportacaoCapaModel>();
            // Cleared so that rollback in this call deletes only declarations inserted by this
            // call.
            capasInseridas.Clear();

            try
            {
                // These throws land in this method's own catch, where rollback runs over an empty
                // list and the message is wrapped again.
                if (sped == null || sped.ide == null)
                    throw new BeltaroException($"O conteúdo do arquivo [{arquivo}] está vazio!");
                if (empresasRevendas == null || empresasRevendas.Count == 0)
                    throw new BeltaroException("Não encontrou Empresa.Revenda que tenha integração com a BELRORIX.");

                foreach (InfSpedIde ide in sped.ide)
                {
                    // An ide block whose CNPJ matches no configured branch is skipped and
                    // contributes nothing.
                    EmpresaRevendaModel empresaRevenda = ObterEmpresaRevenda(empresasRevendas, ide.CNPJ_FILIAL);

                    if (empresaRevenda != null)
                    {
                        // Only the blankness of the check's result is used, and its message is
                        // discarded. On failure the list is nulled and the loop stops, so headers
                        // already built for earlier ide blocks are dropped too and nothing reaches
                        // the database.
                        if (!string.IsNullOrWhiteSpace(VerificarSeXmlPossuiTodosOsDados(sped, empresaRevenda, "")) || ide.regExp == null)
                        {
                            listCapaModel = null;
                            break;
                        }

                        // Builds one header per declaration, using DateTime.Parse on the current
                        // culture for all four dates. Its DetExp is built with the same nroDE,
                        // empresa and revenda, so its items carry the header's key.
                        foreach (InfSpedIdeRegExp regExp in ide.regExp)
                        {
                            listCapaModel.Add(
                                    new FatInfExportacaoCapaModel()
                                    {
                                        Empresa = empresaRevenda.Empresa,
                                        Revenda = empresaRevenda.Revenda,
                                        NroDeclaracao = regExp.nroDE,
                                        TipoDocumento = regExp.indDoc,
                                        DtaDeclaracao = DateTime.Parse(regExp.dtDE),
                                        NaturazaExportacao = regExp.natExp,
                                        NroRegistroExportacao = regExp.nroRE,
                                        DtaRegistroExportacao = DateTime.Parse(regExp.dtRE),
                                        NroConhecimentoExportacao = regExp.chcEMB,
                                        DtaConhecimentoExportacao = DateTime.Parse(regExp.dtCHC),
                                        DtaAverbacao = DateTime.Parse(regExp.dtAVB),
                                        TipoConhecimentoEmbarque = regExp.tpCHC,
                                        Pais = regExp.PAIS,
                                        DetExp = ObterExportacaoDetlhadaSPedBelrorix(regExp.detExp, regExp.nroDE, empresaRevenda.Empresa, empresaRevenda.Revenda)
                                    });
                        }
                    }
                }

                // Both paths that skip the inserts, a null list and an empty one, make
                // GravarRegistros return false. So a null list only means validation failed for
                // some matched branch, and an empty list means no branch tax ID matched. A list
                // whose declarations were all already imported also returns false and goes on to
                // EstornarInsert, which deletes only the declarations this run inserted.
                if (GravarRegistros(listCapaModel))
                    return true;

                // The message thrown here is caught by the catch below, which rolls back and
                // throws a new BeltaroException with the same message.
                if (listCapaModel == null)
                    throw new BeltaroException($"Não encontrou Empresa.Revenda que tenha integração com a BELRORIX ou o conteúdo do arquivo está vazio ou arquivo já importado. Arquivo: [{arquivo}]");
                else
                    EstornarInsert(capasInseridas);
                return false;
            }
            catch (Exception ex)
            {
                // Any exception, including one from validation or date parsing before anything was
                // written, reaches here. The cleanup deletes by key only the declarations this run
                // inserted.
                EstornarInsert(capasInseridas);
                // Only the message carries over, and the original exception is not attached as an
                // inner exception.
                throw new BeltaroException(ex.Message);
            }
        }

        #endregion Métodos públicos

        #region Métodos privados

        /// <summary>
        /// GravarRegistros treats a result above zero as "already imported" and skips the
        /// declaration. Because of the left join, a header with no items still yields a row, and
        /// the filter applies only to header columns.
        /// </summary>
        private int VerificarSeDeclaracoesJaImportada(string nroDeclaracao, int empresa, int revenda)
        {
            string sqlSelect;
            try
            {
                // verifica se tem documento na tabela de itens
                sqlSelect = @"select
	                        fiec.NRO_DECLARACAO as NroDeclaracao
                        from
	                        FAT_INF_EXPORTACAO_CAPA fiec
                        left join FAT_INF_EXPORTACAO_ITEM fiei
                        on
	                        (fiec.EMPRESA = fiei.EMPRESA
		                        and fiec.REVENDA = fiei.REVENDA
		                        and fiec.NRO_DECLARACAO = fiei.NRO_DECLARACAO)
	                        where fiec.EMPRESA = :empresa
	                        and fiec.REVENDA = :revenda
	                        and fiec.NRO_DECLARACAO = :nroDeclaracao";

                // The anonymous object's member names bind to the :empresa, :revenda and
                // :nroDeclaracao parameters.
                return DbContext.Execute(sqlSelect, new { empresa, revenda, nroDeclaracao }, null, true, false);
            }
            catch (Exception ex)
            {
                throw new BeltaroException(ex.Message);
            }
        }

        /// <summary>
        /// Monta os registros e insere no banco de dados
        /// </summary>
        /// <param name="model"></param>
        private bool GravarRegistros(List<FatInfExportacaoCapaModel> model)
        {
            // A null or empty list returns false without touching the database. CarregarSpedEL
            // relies on this for its no-match and failed-check cases.
            if (model == null || model.Count == 0)
                return false;

            // Counts item rows inserted across all declarations, and true requires at least one.
            // If every declaration was already imported, the count stays 0, nothing is inserted,
            // and the result is false.
            int contaItens = 0;
            // The doubled braces inside the interpolated string leave literal {0} and {1} for the
            // later string.Format. For example, the format call gives "...registro [Empresa: 1,
            // ...] na tabela [FAT_INF_EXPORTACAO_ITEM]."
            string msgLog = $"Não foi possível inserir o registro [{{0}}] na tabela [{{1}}].";
            string objetoLog = string.Empty;

            try
            {
                foreach (FatInfExportacaoCapaModel fatSpedInvoiceModel in model)
                {
                    // Only declarations with no existing header for the same empresa, revenda and
                    // number are written. Existing ones are neither updated nor counted.
                    if (VerificarSeDeclaracoesJaImportada(fatSpedInvoiceModel.NroDeclaracao, fatSpedInvoiceModel.Empresa, fatSpedInvoiceModel.Revenda) <= 0)
                    {
                        // A result of zero or below counts as a failed header insert and throws
                        // with a dump of the header fields.
                        if (CriarRegistrosCapa(fatSpedInvoiceModel) > 0)
                        {
                            capasInseridas.Add(fatSpedInvoiceModel);
                            // At this point the capa row has already been inserted. Returning
                            // false here leaves it in place until the caller runs EstornarInsert
                            // over the capas this run inserted.
                            if (fatSpedInvoiceModel.DetExp == null || fatSpedInvoiceModel.DetExp.Count == 0)
                                return false;

                            // Items are inserted in list order. Because the header is already in
                            // capasInseridas, rollback also removes any items written before a
                            // failing one.
                            foreach (FatInfExportacaoDetalheModel fatInfExportacaoItemModel in fatSpedInvoiceModel.DetExp)
                            {
                                if (CriarRegistrosDetalhe(fatInfExportacaoItemModel) <= 0)
                                {
                                    objetoLog = ImprimirObjeto(fatSpedInvoiceModel, fatInfExportacaoItemModel);
                                    throw new BeltaroException(string.Format(msgLog, objetoLog, "FAT_INF_EXPORTACAO_ITEM"));
                                }
                                contaItens++;
                            }
                        }
                        else
                        {
                            objetoLog = ImprimirObjeto(fatSpedInvoiceModel, null);
                            throw new BeltaroException(string.Format(msgLog, objetoLog, "FAT_INF_EXPORTACAO_CAPA"));
                        }
                    }
                }
                // Reached only when no exception occurred, so all new headers and their items are
                // in place. With zero items the caller still rolls back whatever headers were
                // added.
                if (contaItens <= 0)
                    return false;                
                return true;
            }
            catch (Exception ex)
            {
#pragma warning disable CA2200 // Rethrow to preserve stack details
                // Every exception from the loop, including the two thrown above, is rewrapped here
                // with the same message and the extra arguments "", null and 412.
                throw new BeltaroException(ex.Message, "", null, 412);
#pragma warning restore CA2200 // Rethrow to preserve stack details
            }
        }

        /// <summary>
        /// Inserir nos registros que são referentes a capa dos ifnormes de declaração antecipada 
        /// </summary>
        /// <param name="registro"></param>
        /// <returns></returns>
        private int CriarRegistrosCapa(FatInfExportacaoCapaModel registro)
        {
            // Returns 0 for a null model, which GravarRegistros treats as a failed insert.
            if (registro == null)
                return 0;
            try
            {
                /// Insere os regitros correspondentes a capa do XML 
                string sqlInsertFAT_SPED_INVOICE = @"insert into FAT_INF_EXPORTACAO_CAPA (EMPRESA,
                                                                 REVENDA,
                                                                 NRO_DECLARACAO,
                                                                 TIPO_DOCUMENTO,
                                                                 DTA_DECLARACAO,
                                                                 NATUREZA_EXPORTACAO,
                                                                 NRO_REGISTRO_EXPORTACAO,
                                                                 DTA_REGISTRO_EXPORTACAO,
                                                                 NRO_CONHECIMENTO_EMBARQUE,
                                                                 DTA_CONHECIMENTO_EMBARQUE,
                                                                 DTA_AVERBACAO,
                                                                 TIPO_CONHECIMENTO_EMBARQUE,
                                                                 PAIS)
                                                         values (:Empresa,
                                                                 :Revenda,
                                                                 :NroDeclaracao,
                                                                 :TipoDocumento,
                                                                 :DtaDeclaracao,
                                                                 :NaturazaExportacao,
                                                                 :NroRegistroExportacao,
                                                                 :DtaRegistroExportacao,
                                                                 :NroConhecimentoExportacao,
                                                                 :DtaConhecimentoExportacao,
                                                                 :DtaAverbacao,
                                                                 :TipoConhecimentoEmbarque,
                                                                 :Pais)";

                // Parameters bind by model property name, so :NaturazaExportacao must keep the
                // model's spelling. Renaming a property without the matching placeholder breaks
                // the insert.
                return DbContext.Execute(sqlInsertFAT_SPED_INVOICE, registro, null, true, false);
            }
            catch (Exception ex)
            {
                throw new BeltaroException(ex.Message);
            }
        }

        private int CriarRegistrosDetalhe(FatInfExportacaoDetalheModel registro)
        {
            // Returns 0 for a null model, which GravarRegistros reports as a failed item insert.
            if (registro == null)
                return 0;
            try
            {
                /// Insere os regitros correspondentes aos itens do XML 
                string sqlInsertFAT_SPED_INVOICE = @"insert into FAT_INF_EXPORTACAO_ITEM (EMPRESA,
                                                                 REVENDA,
                                                                 ORDEM,
                                                                 SERIE,
                                                                 NUM_DOC,
                                                                 NRO_DECLARACAO,
                                                                 COD_MOD,
                                                                 CHV_NFE,
                                                                 DTA_DOC_EXPORTACAO,
                                                                 COD_ITEM)
                                                         values (:Empresa,
                                                                 :Revenda,
                                                                 :Ordem,
                                                                 :Serie,
                                                                 :NumDoc,
                                                                 :NroDeclaracao,
                                                                 :CodMod,
                                                                 :ChvNfe,
                                                                 :DtaDocExportacao,
                                                                 :CodItem)";

                // As with the header insert, each placeholder must match a property name of the
                // detail model.
                return DbContext.Execute(sqlInsertFAT_SPED_INVOICE, registro, null, true, false);
            }
            catch (Exception ex)
            {
                throw new BeltaroException(ex.Message);
            }
        }

        /// <summary>
        /// Desfaz a operação de inserir os dados
        /// </summary>
        /// <param name="model"></param>
        private void EstornarInsert(List<FatInfExportacaoCapaModel> model)
        {
            // A null or empty list deletes nothing.
            if (model == null)
                return;

            foreach (FatInfExportacaoCapaModel fatSpedInvoiceModel in model)
            {
                // Items are deleted before the capa so that item rows never outlive their header.
                // The delete runs by key, so callers pass only declarations this import inserted.
                DeletarRegistrosDetalhe(fatSpedInvoiceModel.NroDeclaracao, fatSpedInvoiceModel.Empresa, fatSpedInvoiceModel.Revenda);
                DeletarRegistrosCapa(fatSpedInvoiceModel.NroDeclaracao, fatSpedInvoiceModel.Empresa, fatSpedInvoiceModel.Revenda);
            }
        }

        /// <summary>
        /// Removes every item row under the declaration key, not only one by Ordem. Rollback calls
        /// it before the header delete.
        /// </summary>
        private int DeletarRegistrosDetalhe(string nroDeclaracao, int empresa, int revenda)
        {
            try
            {
                string sqlDelete = @"delete
                            from
	                            FAT_INF_EXPORTACAO_ITEM
                            where
	                            EMPRESA = :empresa
	                            and REVENDA = :revenda
	                            and NRO_DECLARACAO = :nroDeclaracao";

                return DbContext.Execute(sqlDelete, new { empresa, revenda, nroDeclaracao }, null, true, false);
            }
            catch (Exception ex)
            {
                throw new BeltaroException(ex.Message);
            }
        }

        /// <summary>
        /// Removes the header row for the declaration key. Rollback calls it only after that
        /// declaration's items are gone.
        /// </summary>
        private int DeletarRegistrosCapa(string nroDeclaracao, int empresa, int revenda)
        {
            try
            {
                string sqlDelete = @"delete
                            from
	                            FAT_INF_EXPORTACAO_CAPA
                            where
	                            EMPRESA = :empresa
	                            and REVENDA = :revenda
	                            and NRO_DECLARACAO = :nroDeclaracao";

                return DbContext.Execute(sqlDelete, new { empresa, revenda, nroDeclaracao }, null, true, false);
            }
            catch (Exception ex)
            {
                throw new BeltaroException(ex.Message);
            }
        }

        /// <summary>
        /// Builds a one-line text dump used only in insert failure messages. The header must not be
        /// null because its fields are read unconditionally.
        /// </summary>
        private string ImprimirObjeto(FatInfExportacaoCapaModel capa, FatInfExportacaoDetalheModel detalhe)
        {
            StringBuilder sb = new StringBuilder();

            sb.Append($"Empresa: {capa.Empresa}, ");
            sb.Append($"Revenda: {capa.Revenda} ");
            sb.Append($"NroDeclaracao: {capa.NroDeclaracao}, ");
            sb.Append($"TipoDocumento: {capa.TipoDocumento}, ");
            sb.Append($"DtaDeclaracao: {capa.DtaDeclaracao}, ");
            sb.Append($"NaturazaExportacao: {capa.NaturazaExportacao}, ");
            sb.Append($"NroRegistroExportacao: {capa.NroRegistroExportacao}, ");
            sb.Append($"DtaRegistroExportacao: {capa.DtaRegistroExportacao}, ");
            sb.Append($"NroConhecimentoExportacao: {capa.NroConhecimentoExportacao}, ");
            sb.Append($"DtaConhecimentoExportacao: {capa.DtaConhecimentoExportacao}, ");
            sb.Append($"DtaAverbacao: {capa.DtaAverbacao}, ");
            sb.Append($"TipoConhecimentoEmbarque: {capa.TipoConhecimentoEmbarque}, ");
            sb.Append($"Pais: {capa.Pais}, ");

            // Item fields are appended only when an item insert failed. A header failure passes
            // null and gets the header fields alone.
            if (detalhe != null)
            {
                sb.Append($"Empresa: {detalhe.Empresa}, ");
                sb.Append($"Revenda: {detalhe.Revenda} ");
                sb.Append($"Ordem: {detalhe.Ordem}, ");
                sb.Append($"Serie: {detalhe.Serie}, ");
                sb.Append($"NumDoc: {detalhe.NumDoc}, ");
                sb.Append($"NroDeclaracao: {detalhe.NroDeclaracao}, ");
                sb.Append($"CodMod: {detalhe.CodMod}, ");
                sb.Append($"ChvNfe: {detalhe.ChvNfe}, ");
                sb.Append($"DtaDocExportacao: {detalhe.DtaDocExportacao}, ");
                sb.Append($"CodItem: {detalhe.CodItem}, ");
            }
            return sb.ToString();
        }

        #endregion Métodos privados

    }
}
