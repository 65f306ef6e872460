/*
 * Maintains PEC_FLAGS_ITEM_REVENDA, which links flags to an item identified by empresa, revenda,
 * TipoCod and código. In IncluiExcluiFlagItemRevenda, a transaction is opened and the item's
 * current flags are read through GetFlagsItemRevendaByCodigo. Those flags are compared as strings
 * with the comma-separated list that was sent, and each difference becomes an insert or a delete
 * within that same transaction. On success the item's e-commerce alteration date is updated via
 * PecAgrupaItensModulo and the transaction is committed; any exception rolls back.
 * ObterListaPecFlagsItemRevenda serves PecFlagItemEstoqueModulo when it checks whether a flag is
 * in use.
 */
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;

namespace MelveLin.Pecas.Modulos
{
    public class PecFlagsItemRevendaModulo : BaseModulo
    {
        /// <summary>
        /// The filter is appended at the very end with no ORDER BY, so callers pass it with a
        /// leading space.
        /// </summary>
        private string SqlFlagsItemRevenda(string sqlConsulta = "")
        {
            return @"SELECT
	                                EMPRESA Empresa,
	                                REVENDA Revenda,
	                                TIPO_COD TipoCod,
	                                CODIGO Codigo,
	                                FLAG Flag
                                FROM
	                                PEC_FLAGS_ITEM_REVENDA" + sqlConsulta;
        }

        public List<PecFlagsItemRevendaBaseModel> ObterListaPecFlagsItemRevenda(int flag)
        {
            string strConsulta = SqlFlagsItemRevenda(" WHERE FLAG = :Flag");
            return DbContext.ObterLista<PecFlagsItemRevendaBaseModel>(strConsulta, new { Flag = flag });
        }

        /// <summary>
        /// Zero Empresa, Revenda or Codigo is rejected with code 412, while TipoCod is not checked.
        /// The request object itself supplies the bound parameters, and the optional transaction
        /// runs the read inside the caller's transaction.
        /// </summary>
        public List<PecFlagItemRevendaModel> GetFlagsItemRevendaByCodigo(GetPecFlagItemRevendaRequestModel request, IDbTransaction? transaction = null)
        {
            if (request.Empresa == 0)
                throw new BeltaroException("Nenhuma empresa informada!", null, 412);

            if (request.Revenda == 0)
                throw new BeltaroException("Nenhuma revenda informada!", null, 412);

            if (request.Codigo == 0)
                throw new BeltaroException("Nenhuma código item informada!", null, 412);

            // The inner join returns only links whose flag row exists, each paired with that
            // flag's name.
            string strSelect = @"SELECT pfir.FLAG AS Id
	                            ,pfie.NOME AS Nome
                            FROM PEC_FLAGS_ITEM_REVENDA pfir
                            INNER JOIN PEC_FLAG_ITEM_ESTOQUE pfie ON(pfir.FLAG=pfie.ID)
                            WHERE EMPRESA = :Empresa
	                            AND REVENDA = :Revenda
	                            AND TIPO_COD = :TipoCod
	                            AND CODIGO = :Codigo";

            return DbContext.ObterLista<PecFlagItemRevendaModel>(strSelect, request, transaction);
        }

        public string IncluiExcluiFlagItemRevenda(FiltroDadosEcommerceListaFlagsModel registro)
        {
            string msg = string.Empty;
            // The transaction is ended only by CommitTransaction after the try or by
            // RollbackTransaction in the catch, and it is passed to every read and write below.
            var transaction = DbContext.BeginTrasaction();

            try
            {

                // Revenda is not checked here, but GetFlagsItemRevendaByCodigo rejects zero, so a
                // zero Revenda fails there and is rolled back.
                if (registro.Empresa == 0)
                    throw new BeltaroException("Nenhuma empresa informada!", null, 412);

                if (registro.Codigo == 0)
                    throw new BeltaroException("Nenhum código do item informada!", null, 412);

                var filtroFlag = new List<string>();

                // A null or empty list means no flags, so every existing flag ends up in
                // deleteFlags. Entries are not trimmed, so they must match the ids exactly as
                // written.
                if (!string.IsNullOrEmpty(registro.FlagsItemRevenda))
                    filtroFlag = registro.FlagsItemRevenda.Split(",").ToList();


                var getRequest = new GetPecFlagItemRevendaRequestModel();
                getRequest.Empresa = registro.Empresa;
                getRequest.Codigo = registro.Codigo;
                getRequest.TipoCod = registro.TipoCod;
                getRequest.Revenda = registro.Revenda;

                var flagExistents = GetFlagsItemRevendaByCodigo(getRequest, transaction);

                // Existing {1,2} with "2,3" sent gives deleteFlags ["1"] and insertFlags ["3"];
                // Except also collapses duplicates in the sent list.
                var deleteFlags = flagExistents.Select(a => a.Id.ToString()).Except(filtroFlag).ToList();

                var insertFlags = filtroFlag.Except(flagExistents.Select(a => a.Id.ToString())).ToList();

                var flagInsertDeleteProcessada = false;

                foreach (var flag in insertFlags)
                {
                    flagInsertDeleteProcessada = true;
                    var result = InseriFlagItemRevenda(flag, registro.Empresa, registro.Revenda, registro.Codigo, registro.TipoCod, transaction);

                    // Both possible insert results contain "inserido", so only the first insert's
                    // message is kept.
                    if (!msg.Contains("inserido"))
                        msg += result;
                }

                foreach (var flag in deleteFlags)
                {
                    flagInsertDeleteProcessada = true;
                    var result = DeleteFlagItemRevenda(flag, registro.Empresa, registro.Revenda, registro.Codigo, registro.TipoCod, transaction);

                    // Delete messages follow any insert message on a new line, and because both
                    // delete results contain "excluído", only the first is added.
                    if (string.IsNullOrEmpty(msg))
                        msg += result;
                    else if (!msg.Contains("excluído"))
                        msg += "\r\n" + result;

                }

                // When both differences are empty nothing was written, so the date update is
                // skipped and this fixed text is returned; the transaction is still committed.
                if (!flagInsertDeleteProcessada)
                {
                    msg = "Todos as flags enviado já existe no Kit.";
                }
                else
                {
                    new PecAgrupaItensModulo(DbContext).AtualizaDtaAlterCommerce(registro.Empresa, registro.Revenda, registro.Codigo, transaction);
                }
            }
            catch (Exception ex)
            {
                DbContext.RollbackTransaction();
                // BeltaroException, including the 412 validations above, passes through unchanged;
                // anything else is wrapped with a summary, the full text and a stack trace.
                throw ex is BeltaroException ? ex : new BeltaroException(ex, (BeltaroException.MensagemResumida(ex.ToString())), ex.ToString(), new StackTrace(true));
            }

            DbContext.CommitTransaction();
            return msg;

        }
        /// <summary>
        /// The flag arrives as a string from the sent list and goes through Convert.ToInt32, so a
        /// non-numeric entry throws FormatException. Inside IncluiExcluiFlagItemRevenda, that
        /// exception rolls back the whole change. The returned text depends on whether any row was
        /// affected.
        /// </summary>
        public string DeleteFlagItemRevenda(string flag, int Empresa, int Revenda, int Codigo, char TipoCod, IDbTransaction? transaction = null)
        {
            try
            {
                string strDelete = @"DELETE FROM PEC_FLAGS_ITEM_REVENDA 
									  where EMPRESA =    :Empresa 
										and REVENDA =  :Revenda
										and TIPO_COD = :TipoCod 
										and CODIGO =   :Codigo
                                    and FLAG = :Flag";

                if (DbContext.Execute(strDelete, new { Flag = Convert.ToInt32(flag), Empresa, Revenda, Codigo, TipoCod }, transaction) > 0)
                    return "Registro excluído com sucesso.";

                return "Nenhum registro foi excluído.";
            }
            catch (Exception ex)
            {
                throw ex is BeltaroException ? ex : new BeltaroException(ex, (BeltaroException.MensagemResumida(ex.ToString())), ex.ToString(), new StackTrace(true));
            }
        }

        /// <summary>
        /// Unlike the delete, the flag is bound as the string it arrived as, under the parameter
        /// name CodigoFlag. The returned text depends on the affected row count.
        /// </summary>
        public string InseriFlagItemRevenda(string CodigoFlag, int Empresa, int Revenda, int Codigo, char TipoCod, IDbTransaction? transaction = null)
        {
            try
            {
                string strInsert = @"INSERT INTO PEC_FLAGS_ITEM_REVENDA (EMPRESA,REVENDA,TIPO_COD,CODIGO,FLAG) VALUES (:Empresa,:Revenda,:TipoCod,:Codigo,:CodigoFlag)";

                if (DbContext.Execute(strInsert, new { Empresa, Revenda, TipoCod, Codigo, CodigoFlag }, transaction) > 0)
                    return "Registro inserido com sucesso.";

                return "Nenhum registro foi inserido.";
            }
            catch (Exception ex)
            {
                throw ex is BeltaroException ? ex : new BeltaroException(ex, (BeltaroException.MensagemResumida(ex.ToString())), ex.ToString(), new StackTrace(true));
            }
        }
    }
}
