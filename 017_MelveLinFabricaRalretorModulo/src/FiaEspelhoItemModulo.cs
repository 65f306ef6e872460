/*
 * Reads and writes rows of FIA_ESPELHO_ITEM, each identified by six key columns: EMPRESA, REVENDA,
 * COD_ESPELHO, ITEM_ESTOQUE, COD_SG and ID_ITEM_SG. Every method builds one SQL statement with
 * colon-prefixed placeholders and passes it, with a parameter object and an optional transaction,
 * to the DbContext inherited from BaseModulo. Passing the same transaction to several calls lets
 * them share one unit of work. Insert and update first run a private check that rejects a missing
 * ICMS base, ICMS value or item letter before any SQL runs. Update and delete wrap database errors
 * in BeltaroException with code 412, while insert lets them propagate unchanged.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using MelveLin.DTO.Models.Fabrica.Ralretor;
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;

namespace MelveLin.Fabrica.Ralretor.Modulo
{
    /// <summary>
    /// Declares no fields of its own; every call goes through the inherited DbContext, so one
    /// instance can serve many calls.
    /// </summary>
    public class FiaEspelhoItemModulo : BaseModulo
    {
        /// <summary>
        /// Chains to the other constructor with a null context, so what the instance then uses for
        /// database access is left to BaseModulo.
        /// </summary>
        public FiaEspelhoItemModulo() : this(null) { }

        public FiaEspelhoItemModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        /// <summary>
        /// Each column is aliased to the model property it fills. The query has no ORDER BY, so
        /// rows come back in whatever order the database returns them.
        /// </summary>
        public List<FiaEspelhoItemModel> ObterListaFiaEspelhoItem(int empresa, int revenda, IDbTransaction transaction = null)
        {  
			var sqlGenerico = @"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						COD_ESPELHO CodEspelho,
						ITEM_ESTOQUE ItemEstoque,
						COD_SG CodSg,
						ID_ITEM_SG IdItemSg,
						TIPO_PECA TipoPeca,
						ID_ESPELHO IdEspelho,
						COD_PECA CodPeca,
						COD_MARCA CodMarca,
						CHASSI_SIMP_REMESSA ChassiSimpRemessa,
						VLR_UNITARIO VlrUnitario,
						VLR_BASE_ICMS VlrBaseIcms,
						VLR_IMPOSTO_ICMS VlrImpostoIcms,
						QTD_ITEM QtdItem,
						COD_CLASSIFICACAO CodClassificacao,
						ID_PECA_SIMP_REMESSA IdPecaSimpRemessa,
						STATUS Status,
						ESPELHO_ZERADO EspelhoZerado,
						CONTATO_E ContatoE,
						NUMERO_NOTA_FISCAL_E NumeroNotaFiscalE,
						DTA_EMISSAO_E DtaEmissaoE,
						CONTATO_S ContatoS,
						NUMERO_NOTA_FISCAL_S NumeroNotaFiscalS,
						DTA_EMISSAO_S DtaEmissaoS,
						ALIQ_ICMS AliqIcms,
						REVP Revp,
						CANAL Canal,
						AUTORIZ Autoriz,
						DTA_AUTORIZ DtaAutoriz,
						KM Km,
						DTA_VENDA DtaVenda,
						INCONVENIENTE Inconveniente
					FROM FIA_ESPELHO_ITEM
						 WHERE EMPRESA = :empresa AND REVENDA = :revenda ";
			
			return DbContext.ObterLista<FiaEspelhoItemModel>(sqlGenerico, new { empresa, revenda }, transaction);
		}

		/// <summary>
		/// Looks up one row by the full six-column key. The placeholders take their values from the
		/// properties of identificadorRegistro that have the same names, so every key property must
		/// be set for a match.
		/// </summary>
		public FiaEspelhoItemModel ObterRegistroFiaEspelhoItem(FiaEspelhoItemBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
			var sqlGenerico = @"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						COD_ESPELHO CodEspelho,
						ITEM_ESTOQUE ItemEstoque,
						COD_SG CodSg,
						ID_ITEM_SG IdItemSg,
						TIPO_PECA TipoPeca,
						ID_ESPELHO IdEspelho,
						COD_PECA CodPeca,
						COD_MARCA CodMarca,
						CHASSI_SIMP_REMESSA ChassiSimpRemessa,
						VLR_UNITARIO VlrUnitario,
						VLR_BASE_ICMS VlrBaseIcms,
						VLR_IMPOSTO_ICMS VlrImpostoIcms,
						QTD_ITEM QtdItem,
						COD_CLASSIFICACAO CodClassificacao,
						ID_PECA_SIMP_REMESSA IdPecaSimpRemessa,
						STATUS Status,
						ESPELHO_ZERADO EspelhoZerado,
						CONTATO_E ContatoE,
						NUMERO_NOTA_FISCAL_E NumeroNotaFiscalE,
						DTA_EMISSAO_E DtaEmissaoE,
						CONTATO_S ContatoS,
						NUMERO_NOTA_FISCAL_S NumeroNotaFiscalS,
						DTA_EMISSAO_S DtaEmissaoS,
						ALIQ_ICMS AliqIcms,
						REVP Revp,
						CANAL Canal,
						AUTORIZ Autoriz,
						DTA_AUTORIZ DtaAutoriz,
						KM Km,
						DTA_VENDA DtaVenda,
						INCONVENIENTE Inconveniente
					FROM FIA_ESPELHO_ITEM 
					WHERE 
					EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND COD_ESPELHO = :CodEspelho
					AND ITEM_ESTOQUE = :ItemEstoque
					AND COD_SG = :CodSg
					AND ID_ITEM_SG = :IdItemSg";

			return DbContext.Obter<FiaEspelhoItemModel>(sqlGenerico, identificadorRegistro, transaction);
		}

		/// <summary>
		/// Validates the item first, then inserts every column from registro. The result is a
		/// message rather than the row count, and a duplicate key or any other database error is
		/// not caught here.
		/// </summary>
		public string CriaRegistroFiaEspelhoItem(EspelhoItemModel registro, IDbTransaction transaction = null)
        {
			ValidaParamentroFiaEspelhoItem(new ValidaParamentroFiaEspelhoItemRequestModel()
            {
                IdItemSg = registro.IdItemSg,
                VlrBaseIcms = registro.VlrBaseIcms,
                VlrImpostoIcms = registro.VlrImpostoIcms

            });

			var sqlGenerico = @"INSERT INTO FIA_ESPELHO_ITEM (
					EMPRESA,
					REVENDA,
					COD_ESPELHO,
					ITEM_ESTOQUE,
					COD_SG,
					ID_ITEM_SG,
					TIPO_PECA,
					ID_ESPELHO,
					COD_PECA,
					COD_MARCA,
					CHASSI_SIMP_REMESSA,
					VLR_UNITARIO,
					VLR_BASE_ICMS,
					VLR_IMPOSTO_ICMS,
					QTD_ITEM,
					COD_CLASSIFICACAO,
					ID_PECA_SIMP_REMESSA,
					STATUS,
					ESPELHO_ZERADO,
					CONTATO_E,
					NUMERO_NOTA_FISCAL_E,
					DTA_EMISSAO_E,
					CONTATO_S,
					NUMERO_NOTA_FISCAL_S,
					DTA_EMISSAO_S,
					ALIQ_ICMS,
					REVP,
					CANAL,
					AUTORIZ,
					DTA_AUTORIZ,
					KM,
					DTA_VENDA,
					INCONVENIENTE)
					VALUES (
					:Empresa,
					:Revenda,
					:CodEspelho,
					:ItemEstoque,
					:CodSg,
					:IdItemSg,
					:TipoPeca,
					:IdEspelho,
					:CodPeca,
					:CodMarca,
					:ChassiSimpRemessa,
					:VlrUnitario,
					:VlrBaseIcms,
					:VlrImpostoIcms,
					:QtdItem,
					:CodClassificacao,
					:IdPecaSimpRemessa,
					:Status,
					:EspelhoZerado,
					:ContatoE,
					:NumeroNotaFiscalE,
					:DtaEmissaoE,
					:ContatoS,
					:NumeroNotaFiscalS,
					:DtaEmissaoS,
					:AliqIcms,
					:Revp,
					:Canal,
					:Autoriz,
					:DtaAutoriz,
					:Km,
					:DtaVenda,
					:Inconveniente)";

			// Any affected row count above zero is reported as success.
			if (DbContext.Execute(sqlGenerico, registro, transaction) > 0)
				return "Registro gravado com sucesso";
			else
				return "Nenhum registro foi gravado";

		}

		/// <summary>
		/// registro supplies the new values, which may include changed key columns, while
		/// identificadorRegistro locates the row as it was before. FiaEspelhoItemUpdateModel
		/// combines both, so the SET placeholders and the Original* placeholders bind from a single
		/// object.
		/// </summary>
		public string AlteraRegistroFiaEspelhoItem(EspelhoItemModel registro, FiaEspelhoItemBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            ValidaParamentroFiaEspelhoItem(new ValidaParamentroFiaEspelhoItemRequestModel()
            {
                IdItemSg = registro.IdItemSg,
                VlrBaseIcms = registro.VlrBaseIcms,
                VlrImpostoIcms = registro.VlrImpostoIcms

            });

            // The WHERE clause matches on all six Original* key columns, so only the identified
            // row is updated.
            var sqlGenerico = @"UPDATE FIA_ESPELHO_ITEM SET 
						EMPRESA = :Empresa,
						REVENDA = :Revenda,
						COD_ESPELHO = :CodEspelho,
						ITEM_ESTOQUE = :ItemEstoque,
						COD_SG = :CodSg,
						ID_ITEM_SG = :IdItemSg,
						TIPO_PECA = :TipoPeca,
						ID_ESPELHO = :IdEspelho,
						COD_PECA = :CodPeca,
						COD_MARCA = :CodMarca,
						CHASSI_SIMP_REMESSA = :ChassiSimpRemessa,
						VLR_UNITARIO = :VlrUnitario,
						VLR_BASE_ICMS = :VlrBaseIcms,
						VLR_IMPOSTO_ICMS = :VlrImpostoIcms,
						QTD_ITEM = :QtdItem,
						COD_CLASSIFICACAO = :CodClassificacao,
						ID_PECA_SIMP_REMESSA = :IdPecaSimpRemessa,
						STATUS = :Status,
						ESPELHO_ZERADO = :EspelhoZerado,
						CONTATO_E = :ContatoE,
						NUMERO_NOTA_FISCAL_E = :NumeroNotaFiscalE,
						DTA_EMISSAO_E = :DtaEmissaoE,
						CONTATO_S = :ContatoS,
						NUMERO_NOTA_FISCAL_S = :NumeroNotaFiscalS,
						DTA_EMISSAO_S = :DtaEmissaoS,
						ALIQ_ICMS = :AliqIcms,
						REVP = :Revp,
						CANAL = :Canal,
						AUTORIZ = :Autoriz,
						DTA_AUTORIZ = :DtaAutoriz,
						KM = :Km,
						DTA_VENDA = :DtaVenda,
						INCONVENIENTE = :Inconveniente
					WHERE
					EMPRESA = :OriginalEmpresa
					AND REVENDA = :OriginalRevenda
					AND COD_ESPELHO = :OriginalCodEspelho
					AND ITEM_ESTOQUE = :OriginalItemEstoque
					AND COD_SG = :OriginalCodSg
					AND ID_ITEM_SG = :OriginalIdItemSg";

			try {
				if (DbContext.Execute(sqlGenerico, new FiaEspelhoItemUpdateModel(registro, identificadorRegistro), transaction) > 0)
					return "Registro atualizado com sucesso";
				else
					return "Nenhum registro foi atualizado";
			}
			catch (Exception ex) {
				// Any database failure is rethrown as BeltaroException with code 412, and the
				// inner exception text is appended to the message.
				throw new BeltaroException(
					"Erro ao atualizar registro na tabela '" + "FIA_ESPELHO_ITEM" +
					"'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString(),
					"", (StackTrace)null, 412, "", null
				);
			}
		}

		/// <summary>
		/// Deletes by six key values passed one by one; they are wrapped in a FiaEspelhoItemModel
		/// only to fill the named placeholders. For example, two matching rows would return "2
		/// registro(s) excluído(s) com sucesso".
		/// </summary>
		public string ExcluiRegistroFiaEspelhoItem(int empresa, int revenda, int codEspelho, int itemEstoque, int codSg, char idItemSg, IDbTransaction transaction = null)
        {
            var sqlGenerico = @"DELETE FROM FIA_ESPELHO_ITEM WHERE EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND COD_ESPELHO = :CodEspelho
					AND ITEM_ESTOQUE = :ItemEstoque
					AND COD_SG = :CodSg
					AND ID_ITEM_SG = :IdItemSg";

			try {
				int rowAffected = DbContext.Execute(sqlGenerico, new FiaEspelhoItemModel { Empresa = empresa, Revenda = revenda, CodEspelho = codEspelho, ItemEstoque = itemEstoque, CodSg = codSg, IdItemSg = idItemSg }, transaction);
				if (rowAffected > 0)
					return rowAffected + " registro(s) excluído(s) com sucesso";
				else
					return "Nenhum registro foi excluído.";
			}
			catch (Exception ex) {
				// Wraps the error with code 412 and appends the inner exception text, as the
				// update path does, but without its hint about the table being in use or a linked
				// foreign key.
				throw new BeltaroException("Erro ao excluir registro na tabela '" + "FIA_ESPELHO_ITEM" + "'." + ex.ToString(), (StackTrace)null, 412, "", null);
			}
		}

        /// <summary>
        /// Fetches the status, ICMS base, ICMS value and item letter for an item of a given
        /// company, dealership and COD_SG. A row matches when its ITEM_ESTOQUE equals the requested
        /// code directly. It also matches when PEC_ITEM_RELACAO, within the same company, maps the
        /// requested code as ITEM_PUBLICO to that row's ITEM_ESTOQUE, so a public code still finds
        /// the row.
        /// </summary>
        public ObterFiaEspelhoItemImportadoResponseModel ObterFiaEspelhoItemImportado(ObterFiaEspelhoItemImportadoRequestModel pFiltro, IDbTransaction transaction = null)
        {
            var sqlGenerico = @"SELECT STATUS
									,VLR_BASE_ICMS
									,VLR_IMPOSTO_ICMS
									,ID_ITEM_SG
								FROM FIA_ESPELHO_ITEM FEI
								WHERE EMPRESA = :Empresa
									AND REVENDA = :Revenda
									AND COD_SG = :CodSg
									AND (
										ITEM_ESTOQUE = :ItemEstoque
										OR (
											SELECT PR.ITEM_ESTOQUE
											FROM PEC_ITEM_RELACAO PR
											WHERE PR.EMPRESA = FEI.EMPRESA
												AND PR.ITEM_PUBLICO = :ItemEstoque
											) = FEI.ITEM_ESTOQUE)";

			return DbContext.Obter<ObterFiaEspelhoItemImportadoResponseModel>(sqlGenerico, pFiltro, transaction);
		}

        /// <summary>
        /// The checks run in order and stop at the first failure: Base ICMS, then Valor ICMS, then
        /// Letra Item. Each throws BeltaroException with code 412 and a message naming the missing
        /// field.
        /// </summary>
        private void ValidaParamentroFiaEspelhoItem(ValidaParamentroFiaEspelhoItemRequestModel pFiltro) 
        {
            if (!pFiltro.VlrBaseIcms.HasValue)
            {
                throw new BeltaroException(String.Format("O campo {0} deve ser preenchido.", "Base ICMS"), (StackTrace)null, 412, "", null);
            }
            else if (!pFiltro.VlrImpostoIcms.HasValue)
            {
                throw new BeltaroException(String.Format("O campo {0} deve ser preenchido.", "Valor ICMS"), (StackTrace)null, 412, "", null);
            }
            else if (String.IsNullOrEmpty(pFiltro.IdItemSg.ToString()))
            {
                throw new BeltaroException(String.Format("O campo {0} deve ser preenchido.", "Letra Item"), (StackTrace)null, 412, "", null);
            }
        }

        /// <summary>
        /// Only reads, writing nothing: it returns VLR_UNITARIO for the item matched by company,
        /// dealership, COD_PECA and COD_SG. The inner join keeps only items that also exist in
        /// PEC_ITEM_ESTOQUE for the same company.
        /// </summary>
        public decimal AtualizaDadoFiaUnitario(AtualizaDadoUnitarioFiaRequestModel pFiltro, IDbTransaction transaction = null)
        {
            var sqlGenerico = @"SELECT 
							EIT.VLR_UNITARIO
						FROM FIA_ESPELHO_ITEM EIT
						INNER JOIN (
							SELECT EMPRESA
								,ITEM_ESTOQUE
								,DES_ITEM_ESTOQUE
								,CODIGO_TRIBUTACAO_S
							FROM PEC_ITEM_ESTOQUE
							) PIE ON (
								PIE.EMPRESA = EIT.EMPRESA
								AND PIE.ITEM_ESTOQUE = EIT.ITEM_ESTOQUE
								)
						WHERE EIT.EMPRESA = :Empresa
							AND EIT.REVENDA = :Revenda
							AND EIT.COD_PECA = :CodPeca
							AND EIT.COD_SG = :CodSg";

			return DbContext.ExecuteScalar<decimal>(sqlGenerico, pFiltro, transaction);
		}

	}
}
