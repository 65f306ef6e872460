/*
 * Maintains rows of VEI_MODELO_POLITICA_PRECO, each linking an Empresa, a Revenda, a Modelo and a
 * PoliticaPreco code. DuplicarPoliticaPrecoMO copies one model's rows to models listed with
 * semicolons. SalvarPoliticasPrecos makes one Empresa/Revenda/Modelo's stored codes match a
 * comma-separated list by inserting and deleting rows. Both open a transaction on DbContext, pass
 * it to the private query helpers, roll back and rethrow on any exception, and commit only after
 * all writes finish. The helpers check their inputs with 412 BeltaroExceptions and return status
 * text from the affected-row count; callers look for the words "salvo", "alterado" or "excluído"
 * in that text.
 */
#region ‣ Using
using MelveLin.DTO.Models.Veiculo.Cadastro;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
#endregion

namespace MelveLin.Veiculo.Modulo
{
    /// <summary>
    /// Reads and writes go through DbContext. Writes only happen inside a caller-supplied
    /// transaction or one opened by the public entry points.
    /// </summary>
    public class VeiModeloPoliticaPrecoModulo : BaseModulo
    {
        #region ‣ Variaveis
        /// <summary>
        /// Thrown by SalvarPoliticasPrecos when the requested list already equals the stored one,
        /// so nothing was inserted or deleted.
        /// </summary>
        private const string strPoliticaExiste = "Todos as políticas de preços enviado já existe no Modelo.";
        #endregion

        #region ‣ Metodos

        #region ● DuplicarPoliticaPrecoMO
        /// <summary>
        /// metodo para duplicar políticas de preço do Modelo
        /// </summary>
        /// <param name="pFiltro">Parametros da fução</param>
        /// <returns></returns>
        public string DuplicarPoliticaPrecoMO(DuplicarPoliticaPrecoMORequestModel pFiltro)
        {
            // Collects helper messages during the loop. After the commit it is replaced by one of
            // three fixed messages.
            string strRetorno = "";
            // These checks run before a transaction is opened, so a failure here leaves nothing to
            // roll back.
            if (pFiltro.Empresa == 0)
            {
                throw new BeltaroException("Nenhuma empresa informada!", null, 412);
            }

            if (String.IsNullOrWhiteSpace(pFiltro.Modelo))
            {
                throw new BeltaroException("Nenhum modelo informado!", null, 412);
            }

            if (String.IsNullOrWhiteSpace(pFiltro.ModeloSelecionado))
            {
                throw new BeltaroException("Nenhum modelo selecionado informada!", null, 412);
            }

            // Split is neither trimmed nor filtered. "A;;B" yields an empty entry, which makes
            // ObterListaPoliticaPreco throw "Nenhum modelo informado!" and rolls back the whole
            // duplication.
            List<String> lModelos = pFiltro.ModeloSelecionado.Split(";").ToList();

            // Every read and insert below shares this transaction, so either all target models
            // receive their copies or none do.
            var transaction = DbContext.BeginTrasaction();
            List<ObterListaPoliticaPrecoResponseModel> lListaPolitica = null;
            try
            {
                // The source model's rows, across all Revendas, are read once and reused for every
                // target.
                lListaPolitica = ObterListaPoliticaPreco(
                new ObterListaPoliticaPrecoRequestModel()
                {
                    Empresa = pFiltro.Empresa,
                    Modelo = pFiltro.Modelo
                }, transaction);

                foreach (var item in lModelos)
                {
                    // Target rows are re-read inside the transaction for each entry. With "B;B",
                    // the second pass sees the rows inserted by the first and inserts nothing
                    // more.
                    List<ObterListaPoliticaPrecoResponseModel> lListaPoliticaApt = ObterListaPoliticaPreco(new ObterListaPoliticaPrecoRequestModel()
                    {
                        Empresa = pFiltro.Empresa,
                        Modelo = item
                    }, transaction);

                    // Empresa always equals pFiltro.Empresa here because both queries filter on
                    // it. The match therefore effectively turns on Revenda and PoliticaPreco.
                    foreach (var itemPolitica in lListaPolitica)
                    {
                        // A source row is copied only when the target has no row with the same
                        // Empresa, Revenda and PoliticaPreco. Rows the target already has are
                        // skipped, and the target's own extra rows are left as they are.
                        if (lListaPoliticaApt.Where(x => x.PoliticaPreco == itemPolitica.PoliticaPreco
                        && x.Empresa == itemPolitica.Empresa
                        && x.Revenda == itemPolitica.Revenda
                        ).Any() == false)
                        {
                            string Falso = InsertPoliticaPreco(new InsertPoliticaPrecoMORequestModel()
                            {
                                Empresa = itemPolitica.Empresa,
                                Revenda = itemPolitica.Revenda,
                                Modelo = item,
                                PoliticaPreco = itemPolitica.PoliticaPreco

                            }, transaction);

                            // The first helper message is stored as it is. Later messages are
                            // appended only when they lack "salvo", so repeated success texts are
                            // not stacked.
                            if (String.IsNullOrEmpty(strRetorno))
                            {
                                strRetorno = Falso;
                            }
                            else if (!Falso.Contains("salvo"))
                            {
                                strRetorno += Falso;
                            }
                        }
                        else if (lListaPoliticaApt.Where(x => x.PoliticaPreco != itemPolitica.PoliticaPreco
                        && x.Empresa == itemPolitica.Empresa
                        && x.Revenda == itemPolitica.Revenda
                        ).Any() == true
                        && lListaPoliticaApt.Where(x => x.PoliticaPreco == itemPolitica.PoliticaPreco
                        && x.Empresa == itemPolitica.Empresa
                        && x.Revenda == itemPolitica.Revenda
                        ).Any() == false)
                        {
                            string Verdade = UpdatePoliticaPreco(new UpdatePoliticaPrecoMORequestModel()
                            {
                                Empresa = itemPolitica.Empresa,
                                Revenda = itemPolitica.Revenda,
                                Modelo = item,
                                PoliticaPreco = itemPolitica.PoliticaPreco
                            }, transaction);

                            if (String.IsNullOrEmpty(strRetorno))
                            {
                                strRetorno = Verdade;
                            }
                            else if (!Verdade.Contains("alterado"))
                            {
                                strRetorno += Verdade;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Rolls back every insert made for every target before the exception leaves the
                // method.
                DbContext.RollbackTransaction(transaction);
                // Messages already in BeltaroException form are rethrown unchanged. Anything else
                // is wrapped with a summary and the full text.
                if (ex is BeltaroException)
                    throw ex;
                else
                    throw new BeltaroException(ex, BeltaroException.MensagemResumida(ex.ToString()), ex.ToString(), new System.Diagnostics.StackTrace(true));
            }
            // Reached only when the loop completes without an exception.
            DbContext.CommitTransaction(transaction);
            // The collected text only picks the final message. "alterado" or "salvo" anywhere
            // means success. An empty source list means the model had no policies. Anything else
            // is reported as existing or unchanged.
            if (strRetorno.Contains("alterado") || strRetorno.Contains("salvo"))
                strRetorno = "Política de Preço M.O. Duplicada com Sucesso.";
            else if (lListaPolitica != null && lListaPolitica.Count == 0)
                strRetorno = "Política de Preço M.O. do modelo informado não encontrado.";
            else
                strRetorno = "Erro para duplicação Política de Preço M.O. Política existente ou sem modificação de dados.";

            return strRetorno;
        }
        #endregion

        #region ● ObterListaPoliticaPreco
        /// <summary>
        /// método responsável por obter a lista de Política de Preço
        /// </summary>
        /// <param name="pFiltro">Filtro</param>
        /// <returns>Lista de Política de Preço</returns>
        private List<ObterListaPoliticaPrecoResponseModel> ObterListaPoliticaPreco(ObterListaPoliticaPrecoRequestModel pFiltro, IDbTransaction transaction = null)
        {

            // Both checks guard the bind values. An empty model would otherwise run the query with
            // a blank filter instead of failing with 412.
            if (pFiltro.Empresa == 0)
            {
                throw new BeltaroException("Nenhuma empresa informada!", null, 412);
            }

            if (String.IsNullOrWhiteSpace(pFiltro.Modelo))
            {
                throw new BeltaroException("Nenhum modelo informado!", null, 412);
            }
            // The request object itself supplies the bind values: its Empresa and Modelo
            // properties fill :Empresa and :Modelo.
            var parametros = pFiltro;

            // Column aliases match the response model's property names so ObterLista can map each
            // row. No Revenda filter is applied, so rows for every Revenda of the model are
            // returned.
            string QUERY = $@"SELECT EMPRESA Empresa
	                            ,MODELO Modelo
	                            ,REVENDA Revenda
	                            ,POLITICA_PRECO PoliticaPreco
                            FROM VEI_MODELO_POLITICA_PRECO
                            WHERE EMPRESA = :Empresa 
                                AND MODELO = :Modelo";

            // Passing the transaction lets this read see rows already inserted earlier in the same
            // unit of work.
            return DbContext.ObterLista<ObterListaPoliticaPrecoResponseModel>(QUERY, parametros, transaction);
        }
        #endregion

        #region ● ObterListaPoliticaPrecoByRevenda
        /// <summary>
        /// método responsável por obter a lista de Política de Preço de uma Revenda
        /// </summary>
        /// <param name="pFiltro">Filtro</param>
        /// <returns>Lista de Política de Preço</returns>
        private List<ObterListaPoliticaPrecoByRevendaResponseModel> ObterListaPoliticaPrecoByRevenda(ObterListaPoliticaPrecoByRevendaRequestModel pFiltro, IDbTransaction transaction = null)
        {

            // Revenda is not checked here, although the query filters on it.
            // SalvarPoliticasPrecos, the caller, rejects a zero Revenda before calling.
            if (pFiltro.Empresa == 0)
            {
                throw new BeltaroException("Nenhuma empresa informada!", null, 412);
            }

            if (String.IsNullOrWhiteSpace(pFiltro.Modelo))
            {
                throw new BeltaroException("Nenhum modelo informado!", null, 412);
            }
            var parametros = pFiltro;

            // Same shape as ObterListaPoliticaPreco, narrowed by REVENDA. It returns the codes
            // currently linked to one Empresa/Revenda/Modelo.
            string QUERY = $@"SELECT EMPRESA Empresa
	                            ,MODELO Modelo
	                            ,REVENDA Revenda
	                            ,POLITICA_PRECO PoliticaPreco
                            FROM VEI_MODELO_POLITICA_PRECO
                            WHERE EMPRESA = :Empresa 
                                AND REVENDA = :Revenda
                                AND MODELO = :Modelo";

            return DbContext.ObterLista<ObterListaPoliticaPrecoByRevendaResponseModel>(QUERY, parametros, transaction);
        }
        #endregion

        #region ● InsertPoliticaPreco
        /// <summary>
        /// método responsável por criar relacionamento para a política de preço MO do Modelo
        /// </summary>
        /// <param name="pFiltro">Parâmetros da função</param>
        /// <param name="transaction">Transaction para inserir em transaction</param>
        /// <returns>Mensagem de sucesso ou Exception</returns>
        private String InsertPoliticaPreco(InsertPoliticaPrecoMORequestModel pFiltro, IDbTransaction transaction = null)
        {
            // Empresa, Revenda and Modelo are required. PoliticaPreco is not checked, so a 0 code
            // is written as given.
            if (pFiltro.Empresa == 0)
            {
                throw new BeltaroException("Nenhuma empresa informada!", null, 412);
            }

            if (pFiltro.Revenda == 0)
            {
                throw new BeltaroException("Nenhuma revenda informada!", null, 412);
            }

            if (string.IsNullOrWhiteSpace(pFiltro.Modelo))
            {
                throw new BeltaroException("Nenhum modelo informado!", null, 412);
            }

            var parametros = pFiltro;

            string QUERY = $@"INSERT INTO VEI_MODELO_POLITICA_PRECO (
	                            EMPRESA
	                            ,REVENDA
	                            ,MODELO
	                            ,POLITICA_PRECO)
                            VALUES (
	                            :Empresa
	                            ,:Revenda
	                            ,:Modelo
	                            ,:PoliticaPreco)";

            // The returned text depends only on this count. Both callers search it for "salvo" to
            // decide what to report.
            int QuantidadeLinhasInseridas = DbContext.Execute(QUERY, parametros, transaction: transaction);

            if (QuantidadeLinhasInseridas > 0)
            {
                return "Registro salvo com sucesso.";
            }
            else
            {
                return "Nenhum registro foi salvo.";
            }
        }
        #endregion

        #region ● UpdatePoliticaPreco
        /// <summary>
        /// método responsável por atualizar relacionamento para a política de preço MO de uma Revenda do Modelo
        /// </summary>
        /// <param name="pFiltro">Parâmetros da função</param>
        /// <param name="transaction">Transaction para inserir em transaction</param>
        /// <returns>Mensagem de sucesso ou Exception</returns>
        private String UpdatePoliticaPreco(UpdatePoliticaPrecoMORequestModel pFiltro, IDbTransaction transaction = null)
        {
            // Same input rules as InsertPoliticaPreco. The UPDATE has no POLITICA_PRECO condition,
            // so every row of that Empresa/Revenda/Modelo receives the new code.
            if (pFiltro.Empresa == 0)
            {
                throw new BeltaroException("Nenhuma empresa informada!", null, 412);
            }

            if (pFiltro.Revenda == 0)
            {
                throw new BeltaroException("Nenhuma revenda informada!", null, 412);
            }

            if (string.IsNullOrWhiteSpace(pFiltro.Modelo))
            {
                throw new BeltaroException("Nenhum modelo informado!", null, 412);
            }

            var parametros = pFiltro;

            string QUERY = $@"UPDATE VEI_MODELO_POLITICA_PRECO
                                SET POLITICA_PRECO = :PoliticaPreco
                                WHERE EMPRESA = :Empresa
	                                AND REVENDA = :Revenda
	                                AND MODELO = :Modelo";

            // A count of zero means no row matched the three keys. That case gives the "Nenhum"
            // message rather than an exception.
            int QuantidadeLinhasInseridas = DbContext.Execute(QUERY, parametros, transaction: transaction);

            if (QuantidadeLinhasInseridas > 0)
            {
                return "Registro alterado com sucesso.";
            }
            else
            {
                return "Nenhum registro foi alterado.";
            }
        }
        #endregion

        #region ● SalvarPoliticasPrecos
        /// <summary>
        /// método responsável por salvar as Políticas de Preços MO de uma Revenda do Modelo
        /// </summary>
        /// <param name="pFiltro">Parâmetros para a função</param>
        /// <returns>Mensagem de sucesso ou Exception</returns>
        public String SalvarPoliticasPrecos(SalvarPoliticasPrecosRequestModel pFiltro)
        {
            // All four inputs are required before the transaction opens. An empty list is refused
            // here rather than treated as "remove all".
            if (pFiltro.Empresa == 0)
            {
                throw new BeltaroException("Nenhuma empresa informada!", null, 412);
            }

            if (pFiltro.Revenda == 0)
            {
                throw new BeltaroException("Nenhuma revenda informada!", null, 412);
            }

            if (string.IsNullOrWhiteSpace(pFiltro.Modelo))
            {
                throw new BeltaroException("Nenhum modelo informado!", null, 412);
            }

            if (string.IsNullOrWhiteSpace(pFiltro.PoliticasPrecos))
            {
                throw new BeltaroException("Nenhuma Políticas Preços informada!", null, 412);
            }

            string RetorornoMensagem = string.Empty;

            // Inserts and deletes share this transaction, so a failure in either loop undoes both.
            IDbTransaction transaction = DbContext.BeginTrasaction();

            try
            {
                List<string> listaPoliticasPrecos = new List<string>();

                if (!string.IsNullOrEmpty(pFiltro.PoliticasPrecos))
                {
                    // Codes are trimmed and then compared as exact text with the stored values, so
                    // "1, 2" works like "1,2".
                    listaPoliticasPrecos = pFiltro.PoliticasPrecos.Split(",").Select(s => s.Trim()).ToList();
                }

                // The current codes for this exact Empresa/Revenda/Modelo are the baseline the
                // requested list is compared against.
                List<ObterListaPoliticaPrecoByRevendaResponseModel> lListaPolitica = ObterListaPoliticaPrecoByRevenda(new ObterListaPoliticaPrecoByRevendaRequestModel()
                {
                    Empresa = pFiltro.Empresa,
                    Modelo = pFiltro.Modelo,
                    Revenda = pFiltro.Revenda
                }, transaction);

                // Codes stored but not requested are deleted. Example: stored {5,7} and requested
                // "7, 9" give ["7","9"]; listInBanco is ["5"]. Comparison is on text, stored ints
                // converted with ToString.
                List<string> listInBanco = lListaPolitica.Select(a => a.PoliticaPreco.ToString()).Except(listaPoliticasPrecos).ToList();
                // Codes requested but not stored are inserted. With the same example, listInView
                // is ["9"]. Except also drops duplicates, so "9,9" inserts 9 once.
                List<string> listInView = listaPoliticasPrecos.Except(lListaPolitica.Select(a => a.PoliticaPreco.ToString())).ToList();
                // Becomes true as soon as any insert or delete runs. If it stays false, the lists
                // already matched.
                bool booValidaPolitica = false;

                StringBuilder RetornoInsert = new StringBuilder();
                foreach (var item in listInView)
                {
                    booValidaPolitica = true;
                    string resultado = InsertPoliticaPreco(new InsertPoliticaPrecoMORequestModel()
                    {
                        Empresa = pFiltro.Empresa,
                        Revenda = pFiltro.Revenda,
                        Modelo = pFiltro.Modelo,
                        PoliticaPreco = Int32.Parse(item)
                    }, transaction);
                    // RetorornoMensagem is not changed inside this loop, so each insert message is
                    // appended directly after the previous one with no separator.
                    if (!RetorornoMensagem.Contains("inserido"))
                    {
                        RetornoInsert.Append(resultado);
                    }
                }
                RetorornoMensagem += RetornoInsert.ToString();

                StringBuilder RetornoDelete = new StringBuilder();
                foreach (var item in listInBanco)
                {
                    booValidaPolitica = true;
                    string resultado = DeletePoliticaPrecoRevenda(pFiltro.Modelo, pFiltro.Empresa, pFiltro.Revenda, Int32.Parse(item), transaction);
                    // Separators depend on RetorornoMensagem, which is fixed during this loop.
                    // With no earlier insert text, delete messages are joined directly. Otherwise
                    // each one starts with a line break.
                    if (string.IsNullOrEmpty(RetorornoMensagem) && !RetorornoMensagem.Contains("excluído"))
                    {
                        RetornoDelete.Append(resultado);
                    }
                    else if (!RetorornoMensagem.Contains("excluído"))
                    {
                        RetornoDelete.Append("\r\n" + resultado);
                    }
                }
                RetorornoMensagem += RetornoDelete.ToString();

                // Thrown inside the try, so the rollback runs, although nothing was written, and
                // the 412 exception reaches the caller unchanged.
                if (!booValidaPolitica)
                {
                    throw new BeltaroException(strPoliticaExiste, null, 412);
                }
            }
            catch (Exception ex)
            {
                // Undoes every insert and delete from this call before rethrowing.
                DbContext.RollbackTransaction(transaction);
                if (ex is BeltaroException)
                    throw ex;
                else
                    throw new BeltaroException(ex, BeltaroException.MensagemResumida(ex.ToString()), ex.ToString(), new System.Diagnostics.StackTrace(true));
            }
            DbContext.CommitTransaction(transaction);

            // Returns the joined insert and delete messages, not a single summary.
            return RetorornoMensagem;
        }
        #endregion

        #region ● DeletePoliticaPrecoRevenda
        /// <summary>
        /// método responsável por excluir relacionamento da política de preço MO da Revenda do Modelo
        /// </summary>
        /// <param name="Modelo">Modelo para ser excluído o relacionamento da política</param>
        /// <param name="Empresa">Empresa vinculada ao Modelo</param>
        /// <param name="Revenda">Revenda vinculada ao Modelo</param>
        /// <param name="Codigo">Código da política de preço que será excluída do Modelo</param>
        /// <param name="transaction">Transaction para inserir em transaction</param>
        /// <returns>Mensagem de sucesso ou Exception</returns>
        public String DeletePoliticaPrecoRevenda(string Modelo, int Empresa, int Revenda, int Codigo, IDbTransaction transaction = null)
        {
            // This method never commits or rolls back. When a transaction is passed, it remains
            // the caller's to finish, as SalvarPoliticasPrecos does.
            try
            {
                if (Empresa == 0)
                {
                    throw new BeltaroException("Nenhuma empresa informada!", null, 412);
                }

                if (Revenda == 0)
                {
                    throw new BeltaroException("Nenhuma revenda informada!", null, 412);
                }

                if (string.IsNullOrWhiteSpace(Modelo))
                {
                    throw new BeltaroException("Nenhum modelo informado!", null, 412);
                }

                // Property names match the bind names. Codigo supplies :Codigo, which filters
                // POLITICA_PRECO.
                var parametros = new { Modelo = Modelo, Empresa = Empresa, Revenda = Revenda, Codigo = Codigo };

                string QUERY = $@"DELETE FROM VEI_MODELO_POLITICA_PRECO 
                                    WHERE EMPRESA = :Empresa
	                                AND REVENDA = :Revenda
	                                AND MODELO = :Modelo
                                    AND POLITICA_PRECO = :Codigo";

                // More than one row is removed only if duplicate rows with the same four keys
                // exist. Zero rows returns the "Nenhum" message instead of throwing.
                int QuantidadeLinhasExcluida = DbContext.Execute(QUERY, parametros, transaction: transaction);

                if (QuantidadeLinhasExcluida > 0)
                {
                    return "Registro excluído com sucesso.";
                }
                else
                {
                    return "Nenhum registro foi excluído.";
                }
            }
            catch (Exception ex)
            {
                // Validation errors keep their 412 form. Database errors are wrapped, and the
                // caller's catch then rolls back.
                if (ex is BeltaroException)
                    throw ex;
                else
                    throw new BeltaroException(ex, BeltaroException.MensagemResumida(ex.ToString()), ex.ToString(), new System.Diagnostics.StackTrace(true));
            }
        }
        #endregion

        #endregion
    }
}
