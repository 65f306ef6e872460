/*
 * Reads and writes rows of GMC_SG_ITEM, each identified by the six-column key EMPRESA, REVENDA,
 * NRO_OS, NUMERO_DN, LANCAMENTO and SEQUENCIA, through the inherited DbContext; most methods
 * accept an optional transaction. Model objects are passed straight as parameter sources, so their
 * property names must match the named placeholders. Create, alter and delete return status
 * messages built from the affected-row count. Alter and delete also wrap database errors in
 * BeltaroException with the PreconditionFailed code. ObterGmcConSgItem first checks its filter
 * through the static ValidaParametros and the message constants, then joins items to
 * PEC_ITEM_ESTOQUE for prices.
 */
using MelveLin.DTO.Models.Fabrica.GM;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.Fabrica.GM.Modulo
{
    public class GmcSgItemModulo : BaseModulo
    {
        #region Variáveis

        /// <summary>
        /// Messages for the PreconditionFailed exceptions thrown by ValidaParametros and
        /// ObterGmcConSgItem; each names the missing filter field.
        /// </summary>
        private const string strEmpresa = "Nenhuma empresa informada!";
        private const string strRevenda = "Nenhuma revenda informada!";
        private const string strNroOs = "Nenhum número de ordem de serviço informado!";
        private const string strNumeroDn = "Nenhum número do concessionário na fábrica informado!";
        private const string strLancamento = "Nenhum número do lançamento informado!";

        #endregion Variáveis

        public GmcSgItemModulo() : this(null)
        {
        }

        public GmcSgItemModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        /// <summary>
        /// ObterListaGmcSgItem - Obtém uma lista de registros de GMC_SG_ITEM.
        /// </summary>
        public List<GmcSgItemModel> ObterListaGmcSgItem(int empresa, int revenda, IDbTransaction transaction = null)
        {
            // Returns every item of the empresa and revenda pair across all service orders, with
            // aliases mapping each row onto GmcSgItemModel.
            const string cmd = @"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						NRO_OS NroOs,
						NUMERO_DN NumeroDn,
						LANCAMENTO Lancamento,
						SEQUENCIA Sequencia,
						COM_ENGENHARIA ComEngenharia,
						LCTO_PS LctoPs,
						VAL_LANCAMENTO ValLancamento,
						QUANTIDADE Quantidade,
						ITEM_ESTOQUE ItemEstoque,
						SERVICO Servico
					FROM GMC_SG_ITEM
						 WHERE EMPRESA = :empresa AND REVENDA = :revenda ";

            return DbContext.ObterLista<GmcSgItemModel>(cmd, new { empresa, revenda }, transaction);
        }

        /// <summary>
        /// ObterRegistroGmcSgItem - Obtém um registro do objeto GMC_SG_ITEM (GmcSgItemModel).
        /// </summary>
        public GmcSgItemModel ObterRegistroGmcSgItem(GmcSgItemBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            const string cmd = @"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						NRO_OS NroOs,
						NUMERO_DN NumeroDn,
						LANCAMENTO Lancamento,
						SEQUENCIA Sequencia,
						COM_ENGENHARIA ComEngenharia,
						LCTO_PS LctoPs,
						VAL_LANCAMENTO ValLancamento,
						QUANTIDADE Quantidade,
						ITEM_ESTOQUE ItemEstoque,
						SERVICO Servico
					FROM GMC_SG_ITEM 
					WHERE 
						EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND NRO_OS = :NroOs
					AND NUMERO_DN = :NumeroDn
					AND LANCAMENTO = :Lancamento
					AND SEQUENCIA = :Sequencia";

            // identificadorRegistro is the parameter source, so it must supply Empresa, Revenda,
            // NroOs, NumeroDn, Lancamento and Sequencia for the six key placeholders.
            return DbContext.Obter<GmcSgItemModel>(cmd, identificadorRegistro, transaction);
        }

        /// <summary>
        /// CriaRegistroGmcSgItem - Inclui um registro do objeto GMC_SG_ITEM (GmcSgItemModel).
        /// </summary>
        public string CriaRegistroGmcSgItem(GmcSgItemModel registro, IDbTransaction transaction = null)
        {
            const string cmd = @"INSERT INTO GMC_SG_ITEM (
					EMPRESA,
					REVENDA,
					NRO_OS,
					NUMERO_DN,
					LANCAMENTO,
					SEQUENCIA,
					COM_ENGENHARIA,
					LCTO_PS,
					VAL_LANCAMENTO,
					QUANTIDADE,
					ITEM_ESTOQUE,
					SERVICO)
					VALUES (
					:Empresa,
					:Revenda,
					:NroOs,
					:NumeroDn,
					:Lancamento,
					:Sequencia,
					:ComEngenharia,
					:LctoPs,
					:ValLancamento,
					:Quantidade,
					:ItemEstoque,
					:Servico)";

            // The affected-row count becomes a status message rather than a bool. A database error
            // is not caught here and reaches the caller.
            if (DbContext.Execute(cmd, registro, transaction) > 0)
                return "Registro gravado com sucesso";

            return "Nenhum registro foi gravado";
        }

        /// <summary>
        /// AlteraRegistroGmcSgItem - Altera um registro na entidade GMC_SG_ITEM (GmcSgItem).
        /// </summary>
        public string AlteraRegistroGmcSgItem(GmcSgItemModel registro, GmcSgItemBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            // The SET list also rewrites the six key columns, so a record can move to a new key.
            // New values come from registro, and the WHERE clause matches on the Original-prefixed
            // key values, which GmcSgItemUpdateModel combines with registro into one parameter
            // object.
            const string cmd = @"UPDATE GMC_SG_ITEM SET 
						EMPRESA = :Empresa,
						REVENDA = :Revenda,
						NRO_OS = :NroOs,
						NUMERO_DN = :NumeroDn,
						LANCAMENTO = :Lancamento,
						SEQUENCIA = :Sequencia,
						COM_ENGENHARIA = :ComEngenharia,
						LCTO_PS = :LctoPs,
						VAL_LANCAMENTO = :ValLancamento,
						QUANTIDADE = :Quantidade,
						ITEM_ESTOQUE = :ItemEstoque,
						SERVICO = :Servico
					WHERE
						EMPRESA = :OriginalEmpresa
					AND REVENDA = :OriginalRevenda
					AND NRO_OS = :OriginalNroOs
					AND NUMERO_DN = :OriginalNumeroDn
					AND LANCAMENTO = :OriginalLancamento
					AND SEQUENCIA = :OriginalSequencia";

            try
            {
                if (DbContext.Execute(cmd, new GmcSgItemUpdateModel(registro, identificadorRegistro), transaction) > 0)
                    return "Registro atualizado com sucesso";

                return "Nenhum registro foi atualizado";
            }
            catch (System.Exception ex)
            {
                // Any failure is rethrown as BeltaroException with PreconditionFailed, with the
                // full text of the original exception appended to the message.
                throw new BeltaroException("Erro ao atualizar registro na tabela 'GMC_SG_ITEM'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString(), "", null, (int)eExceptionCodes.PreconditionFailed);
            }
        }

        /// <summary>
        /// ExcluiRegistroGmcSgItem - Exclui um registro da entidade GMC_SG_ITEM (GmcSgItem).
        /// </summary>
        public string ExcluiRegistroGmcSgItem(int empresa, int revenda, int nroOs, string numeroDn, int lancamento, int sequencia, IDbTransaction transaction = null)
        {
            const string cmd = @"DELETE FROM GMC_SG_ITEM WHERE EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND NRO_OS = :NroOs
					AND NUMERO_DN = :NumeroDn
					AND LANCAMENTO = :Lancamento
					AND SEQUENCIA = :Sequencia";
            try
            {
                // The GmcSgItemModel only carries the six key values to the placeholders; the
                // DELETE uses none of its other properties.
                var retorno = DbContext.Execute(cmd, new GmcSgItemModel
                {
                    Empresa = empresa,
                    Revenda = revenda,
                    NroOs = nroOs,
                    NumeroDn = numeroDn,
                    Lancamento = lancamento,
                    Sequencia = sequencia
                }, transaction);

                if (retorno > 0)
                    return retorno.ToString() + " registro(s) excluído(s) com sucesso";

                return "Nenhum registro foi excluído.";
            }
            catch (System.Exception ex)
            {
                throw new BeltaroException("Erro ao excluir registro na tabela 'GMC_SG_ITEM'." + ex.ToString(), null, (int)eExceptionCodes.PreconditionFailed);
            }
        }

        public List<ObterGmcConSgItemResponseModel> ObterGmcConSgItem(ObterGmcConSgItemRequestModel pFiltro, IDbTransaction transaction = null)
        {
            // Checks run in order: empresa, revenda and nroOs through ValidaParametros, then
            // NumeroDn must hold non-whitespace text, then Lancamento must be non-zero. The first
            // failure throws before any query runs.
            ValidaParametros(new ValidaParametrosRequestModel()
            {
                Empresa = pFiltro.Empresa,
                Revenda = pFiltro.Revenda,
                NroOs = pFiltro.NroOs
            });

            if (string.IsNullOrWhiteSpace(pFiltro.NumeroDn))
                throw new BeltaroException(strNumeroDn, null, (int)eExceptionCodes.PreconditionFailed);

            if (pFiltro.Lancamento == 0)
                throw new BeltaroException(strLancamento, null, (int)eExceptionCodes.PreconditionFailed);

            // SEQUENCIA is not filtered, so every sequence of the launch is returned. The implicit
            // inner join on EMPRESA and ITEM_ESTOQUE drops items with no PEC_ITEM_ESTOQUE row and
            // adds the three price columns.
            const string cmd = @"SELECT SGI.ITEM_ESTOQUE
							,SGI.QUANTIDADE
							,IE.PRECO_PUBLICO_ATUAL
							,IE.PRECO_GARANTIA
							,IE.PRECO_A_VISTA
						FROM GMC_SG_ITEM SGI
							,PEC_ITEM_ESTOQUE IE
						WHERE SGI.EMPRESA = :Empresa
							AND SGI.REVENDA = :Revenda
							AND SGI.NRO_OS = :NroOs
							AND SGI.NUMERO_DN = :NumeroDn
							AND SGI.LANCAMENTO = :Lancamento
							AND IE.EMPRESA = SGI.EMPRESA
							AND IE.ITEM_ESTOQUE = SGI.ITEM_ESTOQUE";

            // pFiltro itself is the parameter source, so its Empresa, Revenda, NroOs, NumeroDn and
            // Lancamento values bind by name.
            return DbContext.ObterLista<ObterGmcConSgItemResponseModel>(cmd, pFiltro, transaction);
        }

        /// <summary>
        /// A null field is skipped and only zero is rejected, so negative values pass. For example,
        /// Empresa null, Revenda 5 and NroOs 0 passes the first two checks and throws strNroOs.
        /// </summary>
        public static void ValidaParametros(ValidaParametrosRequestModel pFiltro)
        {
            if (pFiltro.Empresa != null && pFiltro.Empresa == 0)
                throw new BeltaroException(strEmpresa, null, (int)eExceptionCodes.PreconditionFailed);

            if (pFiltro.Revenda != null && pFiltro.Revenda == 0)
                throw new BeltaroException(strRevenda, null, (int)eExceptionCodes.PreconditionFailed);

            if (pFiltro.NroOs != null && pFiltro.NroOs == 0)
                throw new BeltaroException(strNroOs, null, (int)eExceptionCodes.PreconditionFailed);
        }

        public void AlteraServicoQuantidade(int empresa, int revenda, int nroOs, int? servico, int? novoServico, double quantidade)
        {
            // Changes service and quantity on every row of the service order whose SERVICO equals
            // servico, not on a single sequence. A null servico matches no row, because SQL
            // equality with NULL is never true.
            const string cmd = @"Update GMC_SG_ITEM set SERVICO = :novoServico,
                                         QUANTIDADE = :quantidade
                                         where EMPRESA = :empresa
                                           and REVENDA = :revenda
                                           and NRO_OS  = :nroOs
                                           and SERVICO = :servico ";

            var parametros = new
            {
                empresa,
                revenda,
                nroOs,
                servico,
                novoServico,
                quantidade
            };

            // Takes no transaction argument and discards the affected-row count, so the caller
            // cannot tell whether any row changed.
            DbContext.Execute(cmd, parametros);
        }
    }
}
