/*
 * Data-access module for the CHR_ESPELHO_ITEM table, running hand-written SQL through the
 * DbContext inherited from BaseModulo, with parameters bound by name. Create and update first pass
 * the row's ICMS base, ICMS value and item letter to a private validator, which throws before any
 * SQL runs. Update and delete wrap database errors in a BeltaroException with HTTP 412, while
 * create lets them propagate unchanged. Rows are keyed by six columns (company, dealer, mirror
 * code, stock item, SG code, item letter), and the single-row read, update and delete all filter
 * on that key. Every method takes an optional transaction, so several calls can join one unit of
 * work.
 */
using MelveLin.DTO.Models.Fabrica.Obvavex;
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Extensions;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;
using System.Data;
using System.Net;

namespace MelveLin.Fabrica.Chrysler.Modulo
{
    public class ChrEspelhoItemModulo : BaseModulo
    {
        /// <summary>
        /// Chains to the other constructor with a null context, leaving it to BaseModulo how
        /// DbContext is then obtained.
        /// </summary>
        public ChrEspelhoItemModulo() : this(null) { }
        public ChrEspelhoItemModulo(IMelveLinDbContext dbContext) : base(dbContext) { }
        /// <summary>
        /// Returns every item of one company and dealer. The anonymous object's property names
        /// empresa and revenda are what bind to :empresa and :revenda.
        /// </summary>
        public List<ChrEspelhoItemModel> ObterListaChrEspelhoItem(int empresa, int revenda, IDbTransaction transaction = null)
        {
            var comandoSql = @"SELECT 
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
					FROM CHR_ESPELHO_ITEM
						 WHERE EMPRESA = :empresa AND REVENDA = :revenda ";

            return DbContext.ObterLista<ChrEspelhoItemModel>(comandoSql, new { empresa, revenda }, transaction);
        }

        /// <summary>
        /// Looks up one row by the full six-column key; the properties of identificadorRegistro
        /// must be named Empresa, Revenda, CodEspelho, ItemEstoque, CodSg and IdItemSg to bind to
        /// the placeholders.
        /// </summary>
        public ChrEspelhoItemModel ObterRegistroChrEspelhoItem(ChrEspelhoItemBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            var comandoSql = @"SELECT 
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
					FROM CHR_ESPELHO_ITEM 
					WHERE 
						EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND COD_ESPELHO = :CodEspelho
					AND ITEM_ESTOQUE = :ItemEstoque
					AND COD_SG = :CodSg
					AND ID_ITEM_SG = :IdItemSg";

            return DbContext.Obter<ChrEspelhoItemModel>(comandoSql, identificadorRegistro, transaction);
        }

        /// <summary>
        /// Validation runs first, so a row missing its ICMS values never reaches the INSERT.
        /// </summary>
        public string CriaRegistroChrEspelhoItem(EspelhoItemModel registro, IDbTransaction transaction = null)
        {

            // Only these three fields are checked; all other columns are inserted as given.
            ValidaParamentroChrEspelhoItem(new ValidaParamentroChrEspelhoItemRequestModel()
            {
                IdItemSg = registro.IdItemSg,
                VlrBaseIcms = registro.VlrBaseIcms,
                VlrImpostoIcms = registro.VlrImpostoIcms
            });

            var comandoSql = @"INSERT INTO CHR_ESPELHO_ITEM (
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

            // Execute returns the affected row count, so one inserted row gives the success text.
            // No try/catch here, so database errors reach the caller as thrown.
            if (DbContext.Execute(comandoSql, registro, transaction) > 0)
                return "Registro gravado com sucesso";

            return "Nenhum registro foi gravado";
        }

        /// <summary>
        /// The SET list also rewrites the key columns, so a key can be changed. The WHERE clause
        /// locates the row through the Original-prefixed values, which come from
        /// identificadorRegistro, not from registro.
        /// </summary>
        public string AlteraRegistroChrEspelhoItem(EspelhoItemModel registro, ChrEspelhoItemBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            ValidaParamentroChrEspelhoItem(new ValidaParamentroChrEspelhoItemRequestModel()
            {
                IdItemSg = registro.IdItemSg,
                VlrBaseIcms = registro.VlrBaseIcms,
                VlrImpostoIcms = registro.VlrImpostoIcms
            });

            var comandoSql = @"UPDATE CHR_ESPELHO_ITEM SET 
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
            try
            {
                // The SQL needs one parameter object exposing both the new column values and the
                // Original-prefixed key values, which is why the two inputs are combined here.
                var updateRegistro = new ChrEspelhoItemUpdateModel(registro, identificadorRegistro);
                if (DbContext.Execute(comandoSql, updateRegistro, transaction) > 0)
                    return "Registro atualizado com sucesso";

                return "Nenhum registro foi atualizado";
            }
            catch (Exception ex)
            {
                // Any failure inside the try, including one from building the update model,
                // becomes a 412 error whose message carries the full text of the original
                // exception.
                throw new BeltaroException("Erro ao atualizar registro na tabela 'CHR_ESPELHO_ITEM'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString(), statusCode: (int)HttpStatusCode.PreconditionFailed);
            }
        }

        /// <summary>
        /// Takes the key as separate arguments; idItemSg is a single char, matching the item-letter
        /// column.
        /// </summary>
        public string ExcluiRegistroChrEspelhoItem(int empresa, int revenda, int codEspelho, int itemEstoque, int codSg, char idItemSg, IDbTransaction transaction = null)
        {
            var comandoSql = @"DELETE FROM CHR_ESPELHO_ITEM WHERE EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND COD_ESPELHO = :CodEspelho
					AND ITEM_ESTOQUE = :ItemEstoque
					AND COD_SG = :CodSg
					AND ID_ITEM_SG = :IdItemSg";
            try
            {
                // A ChrEspelhoItemModel is built here only to carry the six key values, whose
                // property names match the placeholders.
                var qtdRegistrosExcluido = DbContext.Execute(comandoSql, new ChrEspelhoItemModel { Empresa = empresa, Revenda = revenda, CodEspelho = codEspelho, ItemEstoque = itemEstoque, CodSg = codSg, IdItemSg = idItemSg }, transaction);
                // The returned message reports the count, for example "1 registro(s) excluído(s)
                // com sucesso".
                if (qtdRegistrosExcluido > 0)
                    return $"{qtdRegistrosExcluido} registro(s) excluído(s) com sucesso";

                return "Nenhum registro foi excluído.";

            }
            catch (Exception ex)
            {
                throw new BeltaroException("Erro ao excluir registro na tabela 'CHR_ESPELHO_ITEM'." + ex.ToString(), statusCode: (int)HttpStatusCode.PreconditionFailed);
            }
        }

        /// <summary>
        /// Finds an imported item for a company, dealer and SG code. A row matches when its stock
        /// item equals the requested ItemEstoque, or when PEC_ITEM_RELACAO maps that value, as
        /// ITEM_PUBLICO, to the row's stock item. A public item code thus finds the row stored
        /// under its related stock item.
        /// </summary>
        public ObterChrEspelhoItemImportadoResponseModel ObterChrEspelhoItemImportado(ObterChrEspelhoItemImportadoRequestModel pFiltro, IDbTransaction transaction = null)
        {
            var comandoSql = @"SELECT STATUS
									,VLR_BASE_ICMS
									,VLR_IMPOSTO_ICMS
									,ID_ITEM_SG
								FROM CHR_ESPELHO_ITEM CEI
								WHERE EMPRESA = :Empresa
									AND REVENDA = :Revenda
									AND COD_SG = :CodSg
									AND (
										ITEM_ESTOQUE = :ItemEstoque
										OR (
											SELECT PR.ITEM_ESTOQUE
											FROM PEC_ITEM_RELACAO PR
											WHERE PR.EMPRESA = CEI.EMPRESA
												AND PR.ITEM_PUBLICO = :ItemEstoque
											) = CEI.ITEM_ESTOQUE)";

            return DbContext.Obter<ObterChrEspelhoItemImportadoResponseModel>(comandoSql, pFiltro, transaction);
        }

        /// <summary>
        /// Checks run in order and the first missing value throws, so a row lacking both ICMS
        /// values reports only the base.
        /// </summary>
        private void ValidaParamentroChrEspelhoItem(ValidaParamentroChrEspelhoItemRequestModel pFiltro)
        {
            if (!pFiltro.VlrBaseIcms.HasValue)
            {
                // The interpolated literal only inserts the field label, giving "O campo Base ICMS
                // deve ser preenchido."
                throw new BeltaroException($"O campo {"Base ICMS"} deve ser preenchido.", statusCode: (int)HttpStatusCode.PreconditionFailed);
            }

            if (!pFiltro.VlrImpostoIcms.HasValue)
            {
                throw new BeltaroException($"O campo {"Valor ICMS"} deve ser preenchido.", statusCode: (int)HttpStatusCode.PreconditionFailed);
            }

            // If IdItemSg is a nullable char with no value, ToString yields an empty string and
            // this check throws.
            if (string.IsNullOrEmpty(pFiltro.IdItemSg.ToString()))
            {
                throw new BeltaroException($"O campo {"Letra Item"} deve ser preenchido.", statusCode: (int)HttpStatusCode.PreconditionFailed);
            }
        }
        /// <summary>
        /// Only reads data: it returns the VLR_UNITARIO of the item whose part code and SG code
        /// match, for the given company and dealer. The inner join to PEC_ITEM_ESTOQUE keeps only
        /// items that also exist as stock items of the same company. The joined subquery's extra
        /// columns are not used in the result.
        /// </summary>
        public decimal AtualizaDadoChrUnitario(AtualizaDadoUnitarioChrRequestModel pFiltro, IDbTransaction transaction = null)
        {
            var comandoSql = @"SELECT 
							EIT.VLR_UNITARIO
						FROM CHR_ESPELHO_ITEM EIT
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

            return DbContext.ExecuteScalar<decimal>(comandoSql, pFiltro, transaction);
        }
    }
}
