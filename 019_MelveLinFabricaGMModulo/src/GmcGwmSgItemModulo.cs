/*
 * Runs CRUD and lookup statements over GMC_GWM_SG_ITEM, whose rows are identified by EMPRESA,
 * REVENDA, NRO_OS, CODIGO_BAC, LANCAMENTO and SEQUENCIA. Each method runs one statement through
 * the inherited DbContext, and all but the last take an optional transaction to join a caller's
 * work. Reads alias columns to model property names so results map directly. Insert, update and
 * delete report the outcome as a Portuguese message instead of a row count. Update and delete
 * rethrow database errors as a BeltaroException with HTTP 412.
 */
using System.Collections.Generic;
using System.Data;
using MelveLin.DTO.Models.Fabrica.GM;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;

namespace MelveLin.Fabrica.GM.Modulo
{
    public class GmcGwmSgItemModulo : BaseModulo
    {
        /// <summary>
        /// Chains to the other constructor with a null context.
        /// </summary>
        public GmcGwmSgItemModulo() : this(null) { }
        public GmcGwmSgItemModulo(IMelveLinDbContext dbContext)
            : base(dbContext) { }
        

        /// <summary>
        /// Returns every item of the company and dealer across all service orders, with no ordering
        /// applied.
        /// </summary>
        public List<GmcGwmSgItemModel> ObterListaGmcGwmSgItem(int empresa, int revenda, IDbTransaction transaction = null)
        {
            var strSQL = @"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						NRO_OS NroOs,
						CODIGO_BAC CodigoBac,
						LANCAMENTO Lancamento,
						SEQUENCIA Sequencia,
						COM_ENGENHARIA ComEngenharia,
						LCTO_PS LctoPs,
						VAL_LANCAMENTO ValLancamento,
						QUANTIDADE Quantidade,
						ITEM_ESTOQUE ItemEstoque,
						SERVICO Servico,
						TIPO_AQUISICAO_PECA TipoAquisicaoPeca,
						DESC_SERVICO DescServico
					FROM GMC_GWM_SG_ITEM
						 WHERE EMPRESA = :empresa AND REVENDA = :revenda ";

            return DbContext.ObterLista<GmcGwmSgItemModel>(strSQL, new { empresa, revenda}, transaction);
        }

        /// <summary>
        /// Looks up one row by the full six-column key, read from the properties of
        /// identificadorRegistro.
        /// </summary>
        public GmcGwmSgItemModel ObterRegistroGmcGwmSgItem(GmcGwmSgItemBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            var strSQL = @"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						NRO_OS NroOs,
						CODIGO_BAC CodigoBac,
						LANCAMENTO Lancamento,
						SEQUENCIA Sequencia,
						COM_ENGENHARIA ComEngenharia,
						LCTO_PS LctoPs,
						VAL_LANCAMENTO ValLancamento,
						QUANTIDADE Quantidade,
						ITEM_ESTOQUE ItemEstoque,
						SERVICO Servico,
						TIPO_AQUISICAO_PECA TipoAquisicaoPeca,
						DESC_SERVICO DescServico
					FROM GMC_GWM_SG_ITEM 
					WHERE 
						EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND NRO_OS = :NroOs
					AND CODIGO_BAC = :CodigoBac
					AND LANCAMENTO = :Lancamento
					AND SEQUENCIA = :Sequencia";

            return DbContext.Obter<GmcGwmSgItemModel>(strSQL, identificadorRegistro, transaction); 
        }

        public string CriaRegistroGmcGwmSgItem(GmcGwmSgItemModel registro, IDbTransaction transaction = null)
        {
            var strSQL = @"INSERT INTO GMC_GWM_SG_ITEM (
					EMPRESA,
					REVENDA,
					NRO_OS,
					CODIGO_BAC,
					LANCAMENTO,
					SEQUENCIA,
					COM_ENGENHARIA,
					LCTO_PS,
					VAL_LANCAMENTO,
					QUANTIDADE,
					ITEM_ESTOQUE,
					SERVICO,
					TIPO_AQUISICAO_PECA,
					DESC_SERVICO)
					VALUES (
					:Empresa,
					:Revenda,
					:NroOs,
					:CodigoBac,
					:Lancamento,
					:Sequencia,
					:ComEngenharia,
					:LctoPs,
					:ValLancamento,
					:Quantidade,
					:ItemEstoque,
					:Servico,
					:TipoAquisicaoPeca,
					:DescServico)";

            // Execute returns the affected row count: any positive count is reported as saved, and
            // zero as nothing written.
            if (DbContext.Execute(strSQL, registro, transaction) > 0)
                return "Registro gravado com sucesso";

            return "Nenhum registro foi gravado";
        }

        /// <summary>
        /// The SET clause can rewrite key columns, so new values bind through :Empresa and the
        /// others while the row is located through the :Original parameters. Both sets come from
        /// one updateModel built from registro and identificadorRegistro.
        /// </summary>
        public string AlteraRegistroGmcGwmSgItem(GmcGwmSgItemModel registro, GmcGwmSgItemBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            var strSQL = @"UPDATE GMC_GWM_SG_ITEM SET 
						EMPRESA = :Empresa,
						REVENDA = :Revenda,
						NRO_OS = :NroOs,
						CODIGO_BAC = :CodigoBac,
						LANCAMENTO = :Lancamento,
						SEQUENCIA = :Sequencia,
						COM_ENGENHARIA = :ComEngenharia,
						LCTO_PS = :LctoPs,
						VAL_LANCAMENTO = :ValLancamento,
						QUANTIDADE = :Quantidade,
						ITEM_ESTOQUE = :ItemEstoque,
						SERVICO = :Servico,
						TIPO_AQUISICAO_PECA = :TipoAquisicaoPeca,
						DESC_SERVICO = :DescServico
					WHERE
						EMPRESA = :OriginalEmpresa
					AND REVENDA = :OriginalRevenda
					AND NRO_OS = :OriginalNroOs
					AND CODIGO_BAC = :OriginalCodigoBac
					AND LANCAMENTO = :OriginalLancamento
					AND SEQUENCIA = :OriginalSequencia";

            try
            {
                var updateModel = new GmcGwmSgItemUpdateModel(registro, identificadorRegistro);
                if (DbContext.Execute(strSQL, updateModel, transaction) > 0)
                    return "Registro atualizado com sucesso";

                return "Nenhum registro foi atualizado";
            }
            catch (System.Exception e)
            {
                // Any failure, including one while building updateModel, is rethrown as a
                // BeltaroException with PreconditionFailed (412), and its message carries the full
                // original exception text.
                throw new BeltaroException(@"Erro ao atualizar registro na tabela 'GMC_GWM_SG_ITEM'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + e.ToString(), "", httpStatusCode: System.Net.HttpStatusCode.PreconditionFailed);
            }
        }

        public string ExcluiRegistroGmcGwmSgItem(int empresa, int revenda, int nroOs, string codigoBac, int lancamento, int sequencia, IDbTransaction transaction = null)
        {
            var strSQL = @"DELETE FROM GMC_GWM_SG_ITEM WHERE EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND NRO_OS = :NroOs
					AND CODIGO_BAC = :CodigoBac
					AND LANCAMENTO = :Lancamento
					AND SEQUENCIA = :Sequencia";

            try
            {
                // The model instance only carries the six key values as parameters. Its other
                // properties stay at defaults and are not referenced by the DELETE.
                int erros = DbContext.Execute(strSQL, new GmcGwmSgItemModel()
                {
                    Empresa = empresa,
                    Revenda = revenda,
                    NroOs = nroOs,
                    CodigoBac = codigoBac,
                    Lancamento = lancamento,
                    Sequencia = sequencia
                }, transaction);

                // erros holds the deleted row count, so deleting two rows returns "2 registro(s)
                // excluído(s) com sucesso".
                if (erros > 0)
                    return erros + " registro(s) excluído(s) com sucesso";

                return "Nenhum registro foi excluído.";
            }
            catch (System.Exception ex)
            {
                throw new BeltaroException(@"Erro ao excluir registro na tabela 'GMC_GWM_SG_ITEM'." + ex.ToString(), httpStatusCode: 412);
            }
        }

        /// <summary>
        /// Filters on five key columns without SEQUENCIA, so every sequence of the launch comes
        /// back, each paired with prices from PEC_ITEM_ESTOQUE. Items with no stock row for the
        /// same company drop out of the join.
        /// </summary>
        public List<ObterConSgItemResponseModel> ObterConSgItem(ObterConSgItemRequestModel pFiltro, IDbTransaction transaction = null)
        {
            var strSQL = @"SELECT SGI.ITEM_ESTOQUE
							,SGI.QUANTIDADE
							,IE.PRECO_PUBLICO_ATUAL
							,IE.PRECO_GARANTIA
							,IE.PRECO_A_VISTA
						FROM GMC_GWM_SG_ITEM SGI
							,PEC_ITEM_ESTOQUE IE
						WHERE SGI.EMPRESA = :Empresa
							AND SGI.REVENDA = :Revenda
							AND SGI.NRO_OS = :NroOs
							AND SGI.CODIGO_BAC = :CodigoBac
							AND SGI.LANCAMENTO = :Lancamento
							AND IE.EMPRESA = SGI.EMPRESA
							AND IE.ITEM_ESTOQUE = SGI.ITEM_ESTOQUE";

            return DbContext.ObterLista<ObterConSgItemResponseModel>(strSQL, pFiltro, transaction);
        }

        /// <summary>
        /// Moves every item of the order from servico to novoServico and sets the same quantidade
        /// on each, passing no transaction to Execute. A null servico matches no rows, since SQL
        /// equality with NULL is never true.
        /// </summary>
        public void AlteraServicoQuantidadeGwm(int empresa, int revenda, int nroOs, int? servico, int? novoServico, double quantidade)
        {
            var strSQL = @"Update GMC_GWM_SG_ITEM set SERVICO = :novoServico,
                                         QUANTIDADE = :quantidade
                                         where EMPRESA = :empresa
                                           and REVENDA = :revenda
                                           and NRO_OS  = :nroOs
                                           and SERVICO = :servico ";
            DbContext.Execute(strSQL, new { empresa, revenda, nroOs, servico, novoServico, quantidade }); 
        }
    }
}
