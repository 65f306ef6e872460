/*
 * Reads and writes product lines of a guarantee in the sca_dados_garantia_produtos table, and
 * builds candidate service and part lines from the service order linked to a guarantee. Every
 * method runs one SQL statement through the inherited DbContext, using colon-prefixed named
 * parameters filled from the properties of the object passed in. An optional transaction is passed
 * straight through, so callers can group an insert, an update and a quantity deduction into one
 * unit of work. Write methods return Portuguese status strings instead of counts, and update or
 * delete failures are rethrown as BeltaroException with status 412.
 */
using MelveLin.DTO.Requests.Fabrica.Scania;
using System;
using System.Collections.Generic;
using System.Linq;
using MelveLin.Infra.Modulos;
using MelveLin.ExceptionManager;
using System.Data;
using MelveLin.DTO.Models;
using MelveLin.Infra.Interfaces;
using MelveLin.Geral;
using MelveLin.DTO.Results.Fabrica.Ixrano;
using MelveLin.DTO.Results.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Models.Fabrica.Scania;

namespace MelveLin.Fabrica.Ixrano.Modulos
{
    /// <summary>
    /// The only state is the helper used to generate keys; every other value comes from parameters
    /// or the database.
    /// </summary>
    public class ScaDadosGarantiaProdutosModulo : BaseModulo
    {
        /// <summary>
        /// Used only by CriaRegistroScaDadosGarantiaProdutos to get the next ID_GARANTIA_PRODUTO
        /// value.
        /// </summary>
        private readonly FuncoesGerais funcoesGerais;
    	/// <summary>
    	/// Chains to the other constructor with a null context, so funcoesGerais is created on this
    	/// path as well.
    	/// </summary>
    	public ScaDadosGarantiaProdutosModulo() : this(null) { }

        public ScaDadosGarantiaProdutosModulo(IMelveLinDbContext dbContext) : base(dbContext) 
        {
            funcoesGerais = new FuncoesGerais();
        }
        public List<ScaDadosGarantiaProdutosModel> ObterListaScaDadosGarantiaProdutos(IDbTransaction transaction = null)
        {
            // Reads every row with no filter, so the result grows with the whole table. Column
            // aliases match the model's property names.
            string sql = @$"SELECT 
						ID_GARANTIA_PRODUTO IdGarantiaProduto,
						ID_GARANTIA IdGarantia,
						SEQUENCIA Sequencia,
						EMPRESA Empresa,
						ITEM Item,
						QTD_OS QtdOs,
						QTD_RR QtdRr,
						NRO_SOLICITACAO NroSolicitacao,
						VLR_UNITARIO VlrUnitario,
                        TIPO Tipo
					FROM sca_dados_garantia_produtos";

			// An empty anonymous object is passed because the query has no parameters.
			return DbContext.ObterLista<ScaDadosGarantiaProdutosModel>(sql, new { }, transaction: transaction);
        }

        public ScaDadosGarantiaProdutosResult ObterRegistroScaDadosGarantiaProdutos(ScaDadosGarantiaProdutosBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            // Selects the same columns as the list query, filtered by the primary key.
            string sql = @$"SELECT 
						ID_GARANTIA_PRODUTO IdGarantiaProduto,
						ID_GARANTIA IdGarantia,
						SEQUENCIA Sequencia,
						EMPRESA Empresa,
						ITEM Item,
						QTD_OS QtdOs,
						QTD_RR QtdRr,
						NRO_SOLICITACAO NroSolicitacao,
						VLR_UNITARIO VlrUnitario,
						TIPO Tipo
					FROM sca_dados_garantia_produtos 
					WHERE 
						ID_GARANTIA_PRODUTO = :IdGarantiaProduto";

			// Only IdGarantiaProduto from the identifier model is referenced by the SQL.
			return DbContext.Obter<ScaDadosGarantiaProdutosResult>(sql, identificadorRegistro, transaction);
        }

        public List<ScaDadosGarantiaProdutosIDGarantiaResult> ObterRegistroScaDadosGarantiaProdutosIDGarantia(ScaDadosGarantiaProdutosIDGarantiaModel identificadorRegistro, IDbTransaction transaction = null)
        {
            // Lists the lines of one guarantee and adds a code and description for each. For TIPO
            // 'P' they come from PEC_ITEM_ESTOQUE. For any other TIPO they come from labor:
            // OFI_SERVICO leads to OFI_MAODEOBRA. ITEM is joined against both the stock item and
            // the service key, and the CASE picks which side to show. For example, TIPO 'P' with
            // ITEM 10 shows the stock item 10 of the same EMPRESA, even if service 10 also exists.
            // Both joins are LEFT joins, so a line with no match is still returned, with null
            // CodItem and DescItem.
            string sql = @$"SELECT
						sgp.ID_GARANTIA_PRODUTO IdGarantiaProduto,
						sgp.ID_GARANTIA IdGarantia,
						sgp.SEQUENCIA Sequencia,
						sgp.EMPRESA Empresa,
						sgp.ITEM Item,
						sgp.QTD_OS QtdOs,
						sgp.QTD_RR QtdRr,
						sgp.NRO_SOLICITACAO NroSolicitacao,
						sgp.VLR_UNITARIO VlrUnitario,
						sgp.TIPO Tipo,
						CASE  when(sgp.TIPO = 'P')  then
						  	  pie.DES_ITEM_ESTOQUE
						else
				              om.DES_RESUMIDA
             		    end  DescItem,
   		 			        CASE when(sgp.TIPO = 'P')  then
						 	 pie.ITEM_ESTOQUE_PUB
						else
				             om.MAODEOBRA
		                end  CodItem
	                 FROM sca_dados_garantia_produtos sgp
		 	   left join(
							  select pie.EMPRESA, pie.ITEM_ESTOQUE, pie.DES_ITEM_ESTOQUE, pie.ITEM_ESTOQUE_PUB
								 from PEC_ITEM_ESTOQUE pie
					   ) pie
							  on pie.EMPRESA = sgp.EMPRESA and pie.ITEM_ESTOQUE = sgp.ITEM
					   left join(
							  select om.EMPRESA, os.SERVICO, om.MAODEOBRA, om.DES_RESUMIDA
								 from OFI_SERVICO os
										  left join OFI_MAODEOBRA om
												   on (om.EMPRESA = os.EMPRESA and om.MAODEOBRA = os.MAODEOBRA)
                       ) om
							 on om.EMPRESA = sgp.EMPRESA and om.SERVICO = sgp.ITEM
					WHERE 	
						   ID_GARANTIA = :IdGarantia";

            // The WHERE filters only on ID_GARANTIA, so every line of that guarantee is returned.
            return DbContext.ObterLista<ScaDadosGarantiaProdutosIDGarantiaResult>(sql, identificadorRegistro, transaction);
        }

        public List<ScaDadosGarantiaProdutosPecasServicoResult> ObterRegistroScaDadosGarantiaProdutosServicos(ScaDadosGarantiaProdutosIDGarantiaModel identificadorRegistro, IDbTransaction transaction = null)
        {
            // Builds service lines ('S') from the service order behind a guarantee. QtdOs and
            // QtdRr are fixed at 1, and the unit value comes from OFI_SERVICO_SOLICITADO. The
            // service order, guarantee type and solicitation are INNER joins, so a guarantee
            // missing any of them returns nothing. The solicitation is matched through the order's
            // CONTATO and the NRO_SOLICITACAO stored on the guarantee. Because the WHERE tests
            // ots.TIPO_SERVICO_OS, rows whose service type is missing or not 'G' or 'C' are
            // dropped, even though ots is LEFT joined.
            string sql = @$"SELECT 'S' Tipo,
                               sdg.ID_GARANTIA IdGarantia,
                               sdg.EMPRESA Empresa,
                               sdg.REVENDA Revenda,
                               sdg.NRO_OS NroOs,
                               sdg.ID_TIPO_GARANTIA IdTipoGarantia,
                               om.MAODEOBRA  CodItem,
                               om.DES_RESUMIDA DescItem,
                               sots.GOOD_WILL GoodWill,
                               oss.NRO_LANCAMENTO NroLancamento,
                               os.NRO_SOLICITACAO NroSolicitacao,
                               os.DES_SOLICITACAO DesSolicitacao,
                               oss.VAL_UNITARIO VlrUnitario,
                               1 QtdOs,
                               1 QtdRr,
                               sctg.DESCRICAO DescricaoTipo,
                               ots.TIPO_SERVICO_OS TipoServicoOs,
                               oss.SERVICO CodServicoItem,
                               sdg.ID_MANUTENCAO IdManutencao,
                               scmf2.DESCRICAO DescricaoManutencao,
                               os.TIPO_SERVICO TipoServico,
                               ots.DES_TIPO_SERVICO DesTipoServico,
                               ots.SCA_CONTRATO_MANUTENCAO ScaContratoManutencao,
                               oss.NRO_SOLICITACAO NroSolicitacaoServico
                          from SCA_DADOS_GARANTIA sdg
                         inner join OFI_ORDEM_SERVICO oos on (oos.EMPRESA  = sdg.EMPRESA
                                                          and oos.REVENDA  = sdg.REVENDA
                                                          and oos.NRO_OS   = sdg.NRO_OS)
                         inner join SCA_CAD_TIPO_GARANTIA sctg on (sctg.ID_TIPO_GARANTIA = sdg.ID_TIPO_GARANTIA)
                         inner join OFI_SOLICITACAO os on (os.EMPRESA = oos.EMPRESA
                                                       and os.REVENDA = oos.REVENDA
                                                       and os.CONTATO = oos.CONTATO
                                                       and os.NRO_SOLICITACAO = sdg.NRO_SOLICITACAO)
                          left join OFI_SERVICO_SOLICITADO oss on (oss.EMPRESA = os.EMPRESA
                                                               and oss.REVENDA = os.REVENDA
                                                               and oss.CONTATO = os.CONTATO
                                                               and oss.NRO_SOLICITACAO = os.NRO_SOLICITACAO)
                          left join OFI_TIPO_SERVICO ots on (ots.EMPRESA = os.EMPRESA
                                                         and ots.REVENDA = os.REVENDA
                                                         and ots.TIPO_SERVICO = os.TIPO_SERVICO)
                          left join SCA_OFI_TIPO_SERVICO sots on (sots.EMPRESA = ots.EMPRESA
                                                              and sots.REVENDA = ots.REVENDA
                                                              and sots.TIPO_SERVICO = ots.TIPO_SERVICO)
                          left join OFI_SERVICO os2 on (os2.EMPRESA = sdg.EMPRESA
                                                    and os2.SERVICO = oss.SERVICO)
                          left join OFI_MAODEOBRA om on (om.EMPRESA = os2.EMPRESA
                                                     and om.MAODEOBRA = os2.MAODEOBRA)
                          left join SCA_CAD_MANUTENCAO_FLEXIBLE scmf2 on (scmf2.ID_MANUTENCAO = sdg.ID_MANUTENCAO)
                         where ots.TIPO_SERVICO_OS in ('G','C')
                           and sdg.ID_GARANTIA  = :IdGarantia";

            // Returns the same result type as the parts query, so callers can combine service and
            // part lines in one list.
            return DbContext.ObterLista<ScaDadosGarantiaProdutosPecasServicoResult>(sql, identificadorRegistro, transaction);
        }

        public List<ScaDadosGarantiaProdutosPecasServicoResult> ObterRegistroScaDadosGarantiaProdutosPecas(ScaDadosGarantiaProdutosIDGarantiaModel identificadorRegistro, IDbTransaction transaction = null)
        {
            // Builds part lines ('P') for the same guarantee, using the same joins and the same
            // 'G'/'C' filter as the services query. OFI_PECA_SOLICITADA is INNER joined, so a
            // solicitation with no requested parts yields no rows. Its QUANTIDADE fills both QtdOs
            // and QtdRr. CodServicoItem holds the internal ITEM_ESTOQUE, while CodItem holds the
            // public code from PEC_ITEM_ESTOQUE.
            string sql = @$"SELECT 'P' Tipo,
                               sdg.ID_GARANTIA IdGarantia,
                               sdg.EMPRESA Empresa,
                               sdg.REVENDA Revenda,
                               sdg.NRO_OS NroOs,
                               sdg.ID_TIPO_GARANTIA IdTipoGarantia,
                               pie.ITEM_ESTOQUE_PUB CodItem,
                               pie.DES_ITEM_ESTOQUE  DescItem,
                               sots.GOOD_WILL GoodWill,
                               opo.NRO_LANCAMENTO NroLancamento,
                               opo.NRO_SOLICITACAO NroSolicitacao,
                               os.DES_SOLICITACAO DesSolicitacao,
                               opo.VAL_UNITARIO VlrUnitario,
                               opo.QUANTIDADE QtdOs,
                               opo.QUANTIDADE QtdRr,
                               sctg.DESCRICAO DescricaoTipo,
                               ots.TIPO_SERVICO_OS TipoServicoOs,
                               opo.ITEM_ESTOQUE CodServicoItem,
                               sdg.ID_MANUTENCAO IdManutencao,
                               scmf2.DESCRICAO DescricaoManutencao,
                               os.TIPO_SERVICO TipoServico,
                               ots.DES_TIPO_SERVICO DesTipoServico,
                               ots.SCA_CONTRATO_MANUTENCAO ScaContratoManutencao,
                               os.NRO_SOLICITACAO NroSolicitacaoServico
                          from SCA_DADOS_GARANTIA sdg
                         inner join OFI_ORDEM_SERVICO oos on (oos.EMPRESA  = sdg.EMPRESA
                                                          and oos.REVENDA  = sdg.REVENDA
                                                          and oos.NRO_OS   = sdg.NRO_OS)
                         inner join SCA_CAD_TIPO_GARANTIA sctg on (sctg.ID_TIPO_GARANTIA = sdg.ID_TIPO_GARANTIA)
                         inner join OFI_SOLICITACAO os on (os.EMPRESA = oos.EMPRESA
                                                       and os.REVENDA = oos.REVENDA
                                                       and os.CONTATO = oos.CONTATO
                                                       and os.NRO_SOLICITACAO = sdg.NRO_SOLICITACAO)
                         inner join OFI_PECA_SOLICITADA opo on (opo.EMPRESA = os.EMPRESA
                                                            and opo.REVENDA = os.REVENDA
                                                            and opo.CONTATO = os.CONTATO
                                                            and opo.NRO_SOLICITACAO  = os.NRO_SOLICITACAO)
                          left join OFI_TIPO_SERVICO ots on (ots.EMPRESA = os.EMPRESA
                                                         and ots.REVENDA = os.REVENDA
                                                         and ots.TIPO_SERVICO = os.TIPO_SERVICO)
                          left join SCA_OFI_TIPO_SERVICO sots on (sots.EMPRESA = ots.EMPRESA
                                                              and sots.REVENDA = ots.REVENDA
                                                              and sots.TIPO_SERVICO = ots.TIPO_SERVICO)
                          left join PEC_ITEM_ESTOQUE pie on (pie.EMPRESA = sdg.EMPRESA
                                                         and pie.ITEM_ESTOQUE = opo.ITEM_ESTOQUE)
                          left join SCA_CAD_MANUTENCAO_FLEXIBLE scmf2 on (scmf2.ID_MANUTENCAO = sdg.ID_MANUTENCAO)
                         where ots.TIPO_SERVICO_OS in ('G','C')
                           and sdg.ID_GARANTIA  = :IdGarantia";

            // A part with no stock record still appears, with null CodItem and DescItem, because
            // PEC_ITEM_ESTOQUE is LEFT joined.
            return DbContext.ObterLista<ScaDadosGarantiaProdutosPecasServicoResult>(sql, identificadorRegistro, transaction);
        }

        public string CriaRegistroScaDadosGarantiaProdutos(ScaDadosGarantiaProdutosModel registro, IDbTransaction transaction = null)
        {
			// All ten columns are inserted from the model, including the key assigned just below.
			string sql = @$"INSERT INTO sca_dados_garantia_produtos (
							ID_GARANTIA_PRODUTO,
							ID_GARANTIA,
							SEQUENCIA,
							EMPRESA,
							ITEM,
							QTD_OS,
							QTD_RR,
							NRO_SOLICITACAO,
							VLR_UNITARIO,
							TIPO)
						VALUES (
							:IdGarantiaProduto,
							:IdGarantia,
							:Sequencia,
							:Empresa,
							:Item,
							:QtdOs,
							:QtdRr,
							:NroSolicitacao,
							:VlrUnitario,
							:Tipo)";

            // The key is generated and assigned before Execute, so any IdGarantiaProduto set by
            // the caller is replaced. The generator call does not receive the transaction
            // argument.
            registro.IdGarantiaProduto = funcoesGerais.BuscaProximoNumero("SCA_DADOS_GARANTIA_PRODUTOS", "ID_GARANTIA_PRODUTO", 1, "", 0);

            // Success is judged only by the affected-row count. An insert failure is not caught
            // here and propagates as thrown.
            if (DbContext.Execute(sql, registro, transaction: transaction) > 0)
            {
                return "Registro gravado com sucesso";
            }

            return "Nenhum registro foi gravado";
        }

        /// <summary>
        /// Updates every column except the key, finding the row by the identifier's original key.
        /// </summary>
        public string AlteraRegistroScaDadosGarantiaProdutos(ScaDadosGarantiaProdutosBaseModel identificadorRegistro, ScaDadosGarantiaProdutosModel registro, IDbTransaction transaction = null)
        {
            // ID_GARANTIA_PRODUTO is not in the SET list, so this update cannot change a row's
            // key.
            string sql = @$"UPDATE sca_dados_garantia_produtos SET 
						ID_GARANTIA = :IdGarantia,
						SEQUENCIA = :Sequencia,
						EMPRESA = :Empresa,
						ITEM = :Item,
						QTD_OS = :QtdOs,
						QTD_RR = :QtdRr,
						NRO_SOLICITACAO = :NroSolicitacao,
						VLR_UNITARIO = :VlrUnitario,
                        TIPO  = :Tipo
					WHERE
						ID_GARANTIA_PRODUTO = :OriginalIdGarantiaProduto";

            try
            {
                // The combined update model supplies both the new values and
                // OriginalIdGarantiaProduto for the WHERE clause.
                if (DbContext.Execute(sql, new ScaDadosGarantiaProdutosUpdateModel(identificadorRegistro, registro), transaction: transaction) > 0)
                {
                    return "Registro atualizado com sucesso";
                }

                // A count of zero means no row had that original key. It is reported as text, not
                // thrown.
                return "Nenhum registro foi atualizado";
            }
            catch (Exception ex)
            {
                // Any database error is rethrown as BeltaroException with status 412. The inner
                // exception's full text is appended to the message.
                throw new BeltaroException("Erro ao atualizar registro na tabela 'sca_dados_garantia_produtos'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString(), "", null, 412, "", null);
            }
        }

        /// <summary>
        /// Deletes a single line by its primary key.
        /// </summary>
        public string ExcluiRegistroScaDadosGarantiaProdutos(long IdGarantiaProduto, IDbTransaction transaction = null)
        {
            string sql = "DELETE FROM sca_dados_garantia_produtos WHERE ID_GARANTIA_PRODUTO = :IdGarantiaProduto";

            try
            {
                // Only IdGarantiaProduto is set on the parameter model, since it is the only value
                // the statement references.
                int registrosExcluidos = DbContext.Execute(sql, new ScaDadosGarantiaProdutosModel() { IdGarantiaProduto = IdGarantiaProduto }, transaction: transaction);
                if (registrosExcluidos > 0)
                {
                    // The message includes the deleted count, for example "1 registro(s)
                    // excluído(s) com sucesso".
                    return registrosExcluidos.ToString() + " registro(s) excluído(s) com sucesso";
                }

                return "Nenhum registro foi excluído.";
            }
            catch (Exception ex)
            {
                // Uses a shorter BeltaroException argument list than the update methods, but still
                // status 412. The inner exception text is appended to the message.
                throw new BeltaroException("Erro ao excluir registro na tabela 'sca_dados_garantia_produtos'." + ex.ToString(), null, 412, "", null);
            }
        }

        /// <summary>
        /// Deletes every product line of one guarantee in a single statement. The count in the
        /// message can be any number of rows.
        /// </summary>
        public string ExcluiRegistroScaDadosGarantiaProdutosIdGarantia(long IdGarantia, IDbTransaction transaction = null)
        {
            string sql = "DELETE FROM sca_dados_garantia_produtos WHERE ID_GARANTIA = :IdGarantia";

            try
            {
                // Only IdGarantia is set on the parameter model; the other properties are not
                // referenced by the SQL.
                int registrosExcluidos = DbContext.Execute(sql, new ScaDadosGarantiaProdutosModel() { IdGarantia = IdGarantia }, transaction: transaction);
                if (registrosExcluidos > 0)
                {
                    return registrosExcluidos.ToString() + " registro(s) excluído(s) com sucesso";
                }

                return "Nenhum registro foi excluído.";
            }
            catch (Exception ex)
            {
                // Same wrapping as the single-row delete: status 412 with the inner exception text
                // appended.
                throw new BeltaroException("Erro ao excluir registro na tabela 'sca_dados_garantia_produtos'." + ex.ToString(), null, 412, "", null);
            }
        }

        /// <summary>
        /// Subtracts a split quantity from QTD_RR of one line.
        /// </summary>
        public string AbaterQtdeDesmembradaScaDadosGarantiaProdutos(long idGarantiaProduto, double qtdeDesmebrada, IDbTransaction transaction = null)
        {
            // The subtraction runs in the database against the stored value, so no prior read is
            // needed. For example, QTD_RR 5 with qtdeDesmebrada 2 leaves 3. QTD_OS is not changed.
            string sql = @$"UPDATE SCA_DADOS_GARANTIA_PRODUTOS SET QTD_RR = QTD_RR - :QtdeDesmebrada
                         WHERE ID_GARANTIA_PRODUTO = :IdGarantiaProduto";

            try
            {
                // The anonymous object's property names match the :IdGarantiaProduto and
                // :QtdeDesmebrada placeholders.
                if (DbContext.Execute(sql, new { IdGarantiaProduto = idGarantiaProduto, QtdeDesmebrada = qtdeDesmebrada }, transaction: transaction) > 0)
                {
                    return "Registro atualizado com sucesso";
                }

                return "Nenhum registro foi atualizado";
            }
            catch (Exception ex)
            {
                // Reuses the update error text, wrapped with status 412.
                throw new BeltaroException("Erro ao atualizar registro na tabela 'sca_dados_garantia_produtos'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString(), "", null, 412, "", null);
            }
        }

        /// <summary>
        /// Finds a guarantee line by its public code instead of its internal ITEM. The join used
        /// depends on tipo.
        /// </summary>
        public ScaDadosGarantiaProdutosModel ObterRegistroScaDadosGarantiaProdutosPorItem(long idGarantia, char tipo, string codItem, IDbTransaction transaction = null)
        {
            string sql = @$"select sdgp.ID_GARANTIA_PRODUTO IdGarantiaProduto,
                               sdgp.ID_GARANTIA IdGarantia,
                               sdgp.SEQUENCIA Sequencia,
                               sdgp.EMPRESA Empresa,
                               sdgp.ITEM Item,
                               sdgp.QTD_OS QtdOs,
                               sdgp.QTD_RR QtdRr,
                               sdgp.NRO_SOLICITACAO NroSolicitacao,
                               sdgp.VLR_UNITARIO VlrUnitario,
                               sdgp.TIPO Tipo
                          from SCA_DADOS_GARANTIA_PRODUTOS sdgp";
            // For 'P', codItem is compared with the stock item's public code. Any other tipo value
            // takes the else branch and is compared with the service's MAODEOBRA.
            if (tipo == 'P')
            {
                // Although this is a LEFT join, the WHERE test on pie.ITEM_ESTOQUE_PUB drops lines
                // with no matching stock item.
                sql += @$" left join PEC_ITEM_ESTOQUE pie on (sdgp.EMPRESA = pie.EMPRESA
                                                         and sdgp.ITEM = pie.ITEM_ESTOQUE)
                         where sdgp.ID_GARANTIA = :IdGarantia
                           and sdgp.TIPO = :Tipo
                           and pie.ITEM_ESTOQUE_PUB = :CodItem";
            }
            else
            {
                // Same as the parts branch: the WHERE test on os.MAODEOBRA drops lines with no
                // matching service.
                sql += @$" left join OFI_SERVICO os on (sdgp.EMPRESA = os.EMPRESA
                                                   and sdgp.ITEM = os.SERVICO)
                         where sdgp.ID_GARANTIA = :IdGarantia
                           and sdgp.TIPO = :Tipo
                           and os.MAODEOBRA = :CodItem";
            }

            // Tipo is bound from the char parameter and must equal the stored TIPO for the row to
            // match.
            return DbContext.Obter<ScaDadosGarantiaProdutosModel>(sql, new { IdGarantia = idGarantia, Tipo = tipo, CodItem = codItem }, transaction: transaction);
        }

    }
}
