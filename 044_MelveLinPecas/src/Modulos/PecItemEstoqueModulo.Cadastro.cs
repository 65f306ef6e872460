/*
 * Inserts new stock item rows into PEC_ITEM_ESTOQUE, and reads or sets one replacement flag on
 * existing rows, all through Dapper calls on DbContext. The insert path checks the incoming record
 * and gets a prepared copy from ValidaRegistroSalvarGeralPecItemEstoque. It then inserts that copy
 * and writes a change-log entry. An optional transaction is passed to every step of that path, so
 * the duplicate check, insert and log can commit or roll back together. The two flag methods act
 * on a single row keyed by company and item code and run without a transaction.
 */
using Dapper;
using MelveLin.DTO.Interfaces.Pecas;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Geral.Compartilhado;
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using System.Data;
using System.Diagnostics;

namespace MelveLin.Pecas.Modulos
{
    public partial class PecItemEstoqueModulo : BaseModulo, IPecItemEstoqueModulo
    {
        /// <summary>
        /// Registers one stock item. Each rejection raises BeltaroException with status 412, and
        /// nothing is written before all three checks pass. The caller owns the transaction, so
        /// commit or rollback stays with the caller, and a null transaction runs each statement on
        /// its own.
        /// </summary>
        private void CadastrarPecItemEstoque(PecItemEstoqueCompletoModel registro,
                                             int revenda,
                                             int usuario,
                                             IDbTransaction transaction = null)
        {
            // A company of 0 means the key is unset. Every later query and the log key depend on
            // it, so the check comes first.
            if (registro.Empresa == 0)
                throw new BeltaroException(EMPRESA_NAO_INFORMADA, statusCode: 412);

            // Null, empty and whitespace-only public codes are all rejected here, before any
            // database round trip.
            if (string.IsNullOrWhiteSpace(registro.ItemEstoquePub))
                throw new BeltaroException("Nenhum Item Estoque Público informado!", statusCode: 412);

            // The duplicate check looks up the company plus the public code, not the internal
            // ItemEstoque. It runs inside the same transaction so that rows inserted earlier in
            // that transaction are seen.
            if (this.PecItemJaCadastrado(registro.Empresa, registro.ItemEstoquePub, transaction))
                throw new BeltaroException("Item já cadastrado", string.Empty, new StackTrace(true), 412);

            // Passing "I" marks this as an insert for the shared validation routine. The object it
            // returns, not the caller's registro, supplies every value bound into the INSERT
            // below.
            var registroFix = this.ValidaRegistroSalvarGeralPecItemEstoque(registro, new IdentificadorBaseAtendimentoModel
            {
                Empresa = registro.Empresa,
                Revenda = revenda,
                Usuario = usuario
            }, "I", transaction: transaction);

            // Dapper binds each :Name placeholder to the property of the same name on registroFix,
            // so a column added here needs a matching placeholder in the VALUES list, in the same
            // position, and a property with that exact name. Columns and placeholders currently
            // line up one to one in order.
            string query = @"INSERT INTO PEC_ITEM_ESTOQUE 
							   (EMPRESA,
								ITEM_ESTOQUE,
								MARCA,
								GRUPO,
								GRUPO_DESCONTO,
								ITEM_ESTOQUE_PUB,
                                CODIGO_INVERTIDO,
								DES_ITEM_ESTOQUE,
								PRECO_PUBLICO_ATUAL,
								PRECO_GARANTIA,
								ALIQUOTA_IPI,
								QTD_EMBALAGEM,
								PESO_ITEM,
								PRECO_CUSTO,
								CODIGO_TRIBUTACAO_E,
								CODIGO_TRIBUTACAO_S,
                                CODIGO_TRIBUTACAO_BONIF,
								UNIDADE_MEDIDA,
								CATEGORIA,
								EXCECAO,
								USUARIO_EXCECAO,
								DTA_EXCECAO,
								UTILIZACAO_ITEM,
								DTA_PRECO_ATUAL,
								CODIGO_ITEM_FILIAL,
								PRECO_ALTERNATIVO,
								INDICE_DE_PRECO,
								PRECO_A_VISTA,
								PRECO_PUBLICO_ANTER,
								DTA_PRECO_ANTER,
								POSICAO_FISCAL,
								PESO_EMBALAGEM,
								BASE_PIS,
								BASE_COFINS,
								SIST_CODIFICACAO_MB,
								SAZONAL,
								DTA_DO_CADASTRO,
								IPI_VENDA,
								SITUACAO,
								CANCELADO_FABRICA,
								STATUS_GMB,
								AUTOGIRO_GMB,
								DEMANDA_DIARIA_GMB,
                                ITEM_EDICAO,
								ITEM_ESTOQUE_ANTERIOR,
								ITEM_ESTOQUE_SUBSTITUTO,
								ACRESCIMO_DESCONTO,
								ITEM_DE_FABRICA,
								FORNECEDOR,
								CODIGO_REFERENCIA_FABRICA,
								LOTE_ECONOMICO,
								PRECO_BASE_GARANTIA,
								PRECO_GARANTIA_BALCAO,
								PECA_DSH,
								COD_REFERENCIA_RENNOTIA,
								CANCEL_DISTRIB,
								DTA_CANCEL_DISTRIB,
								PRECO_EMERGENCIAL_IXVIVAN,
								STATUS_IXVIVAN,
								PCT_PIS_IMPORTA,
								PCT_COFINS_IMPORTA,
								COD_PRODUTO_ANP,
								COD_CARACTERISTICA_ANP,
								COD_AFERICAO_ANP,
								COD_UNID_MED_CARACT_ANP,
								VAL_CARACTERISTICA_ANP,
								MASSA_ESPECIFICA,
								PRECO_MARKUP,
								DATA_PRECO_MARKUP,
								ARREDONDA_TRUNCA,
								MANUFATURA_PROPRIA_TERCEIROS,
								DEPOSITO_PREF_ATEND_FORD,
								CLASSE_FABRICA,
								COD_EAN_GTIN,
								COD_EAN_TRIB_GTIN,
								PECA_SPRINTER,
								ORIGEM_PECA,
								IMPOSTO_IMPORTACAO,
								ALIQ_MAJORACAO_COFINS,
								TIPO_INDUSTRIALIZACAO,
								ICMS_FIASA,
								ICMS_CONCESS,
								PIS_COFINS_FIASA,
								PIS_COFINS_CONCESS,
								SUBSTITUIDO_VNR_RALRETOR,
								DES_ITEM_ESTOQUE_ANP,
								CODIGO_SPEEDER,
								SUBSTITUIDO_CITROEN_TORDAVIK,
								CODIGO_EXTARIFARIO,
								CEST,
								UNIDADE_MEDIDA_CONVERSAO,
								PRE_SEL_INVENTARIO,
								COD_MKT,
								ENVIADO_DATALAKE,
								DTA_ENVIADO_DATALAKE,
								QTDE_REPOS_AUTOPART_VW,
								BASE_DA_TROCA,
								CALCULA_PIS_COFINS_ST_MONOFASE,
								COD_SEGMENTO_NCM,
								ITEM_RAIZ_AGRUPADO,
								FRANCHISE,
								LOTE_COMPRA,
								ALTURA_ITEM,
								LARGURA_ITEM,
								COMPRIMENTO_ITEM,
								DTA_PROCESSAMENTO,
								SUB_GRUPO,
								DIVCOD_RENNOTIA,
								INDICE_LINXCOMMERCE,
								ITEM_RECON,
								ITEM_VENDIDO_RECON,
								PERC_DESCONTO_AUTO_BUSCA,
								REDUCAO_BASE_ICMS,
								NAO_CONSIDERA_ADRCST,
								COR_ITEM,
								TAMANHO_ITEM,
								DESCR_LONGA,
								PREFIXO_VOLVO,
								PARTNUMBER_VOLVO,
								PRECO_DEALER_NET_RS_VOLVO,
								PRECO_DEALER_NET_SC_VOLVO,
								PRECO_DEALER_NET_PR_VOLVO,
								DRT_RENNOTIA,
								CODIGO_FABRICANTE,
								DIAS_PREPARACAO_ENVIO,
								DES_TITULO_ECOMMERCE,
								DTA_ALTER_PRECO_ECOMMERCE,
								COD_BARRA,
								COD_BARRA_TRIB,
                                COD_BARRA_CAIXA,
								CODIGO_TOPMOTIVE,
								PERC_DESCONTO_SCA,
								ICMS_NAO_CONTRIBUINTE,
								ICMS_COMPRA,
								MARGEM_CONTRIBUICAO,
                                IGNORAR_TRIGGER,
                                DTA_ALTER_ECOMMERCE, 
                                CALCULA_PIS_COFINS_ST_NAOMONOF,
                                CODIGO_CAI,
                                COMMERCE_GARANTIA, 
                                COMMERCE_SOMENTE_SKU, 
                                SUB_CATEGORIA,
                                PCT_LUCRO_ITEM,
                                SCA_PECA_ENVIO_DSM,
                                DTA_INATIVACAO,
                                ITEM_CORINGA,
                                BLOQUEAR_COMPRA)
									VALUES 
									   (:Empresa,
										:ItemEstoque,
										:Marca,
										:Grupo,
										:GrupoDesconto,
										:ItemEstoquePub,
										:CodigoInvertido,
										:DesItemEstoque,
										:PrecoPublicoAtual,
										:PrecoGarantia,
										:AliquotaIpi,
										:QtdEmbalagem,
										:PesoItem,
										:PrecoCusto,
										:CodigoTributacaoE,
										:CodigoTributacaoS,
                                        :CodigoTributacaoBonif,
										:UnidadeMedida,
										:Categoria,
										:Excecao,
										:UsuarioExcecao,
										:DtaExcecao,
										:UtilizacaoItem,
										:DtaPrecoAtual,
										:CodigoItemFilial,
										:PrecoAlternativo,
										:IndiceDePreco,
										:PrecoAVista,
										:PrecoPublicoAnter,
										:DtaPrecoAnter,
										:PosicaoFiscal,
										:PesoEmbalagem,
										:BasePis,
										:BaseCofins,
										:SistCodificacaoMb,
										:Sazonal,
										:DtaDoCadastro,
										:IpiVenda,
										:Situacao,
										:CanceladoFabrica,
										:StatusGmb,
										:AutogiroGmb,
										:DemandaDiariaGmb,
										:ItemEdicao,
										:ItemEstoqueAnterior,
										:ItemEstoqueSubstituto,
										:AcrescimoDesconto,
										:ItemDeFabrica,
										:Fornecedor,
										:CodigoReferenciaFabrica,
										:LoteEconomico,
										:PrecoBaseGarantia,
										:PrecoGarantiaBalcao,
										:PecaDsh,
										:CodReferenciaRennotia,
										:CancelDistrib,
										:DtaCancelDistrib,
										:PrecoEmergencialIxvivan,
										:StatusIxvivan,
										:PctPisImporta,
										:PctCofinsImporta,
										:CodProdutoAnp,
										:CodCaracteristicaAnp,
										:CodAfericaoAnp,
										:CodUnidMedCaractAnp,
										:ValCaracteristicaAnp,
										:MassaEspecifica,
										:PrecoMarkup,
										:DataPrecoMarkup,
										:ArredondaTrunca,
										:ManufaturaPropriaTerceiros,
										:DepositoPrefAtendFord,
										:ClasseFabrica,
										:CodEanGtin,
										:CodEanTribGtin,
										:PecaSprinter,
										:OrigemPeca,
										:ImpostoImportacao,
										:AliqMajoracaoCofins,
										:TipoIndustrializacao,
										:IcmsFiasa,
										:IcmsConcess,
										:PisCofinsFiasa,
										:PisCofinsConcess,
										:SubstituidoVnrRalretor,
										:DesItemEstoqueAnp,
										:CodigoSpeeder,
										:SubstituidoCitroenTordavik,
										:CodigoExtarifario,
										:Cest,
										:UnidadeMedidaConversao,
										:PreSelInventario,
										:CodMkt,
										:EnviadoDatalake,
										:DtaEnviadoDatalake,
										:QtdeReposAutopartVw,
										:BaseDaTroca,
										:CalculaPisCofinsStMonofase,
										:CodSegmentoNcm,
										:ItemRaizAgrupado,
										:Franchise,
										:LoteCompra,
										:AlturaItem,
										:LarguraItem,
										:ComprimentoItem,
										:DtaProcessamento,
										:SubGrupo,
										:DivcodRennotia,
										:IndiceLinxcommerce,
										:ItemRecon,
										:ItemVendidoRecon,
										:PercDescontoAutoBusca,
										:ReducaoBaseIcms,
										:NaoConsideraAdrcst,
										:CorItem,
										:TamanhoItem,
										:DescrLonga,
										:PrefixoVolvo,
										:PartnumberVolvo,
										:PrecoDealerNetRsVolvo,
										:PrecoDealerNetScVolvo,
										:PrecoDealerNetPrVolvo,
										:DrtRennotia,
										:CodigoFabricante,
										:DiasPreparacaoEnvio,
										:DesTituloEcommerce,
										:DtaAlterPrecoEcommerce,
										:CodBarra,
										:CodBarraTrib,
                                        :CodBarraCaixa,
										:CodigoTopmotive,
										:PercDescontoSca,
										:IcmsNaoContribuinte,
										:IcmsCompra,
										:MargemContribuicao,
                                        :IgnorarTrigger,
                                        :DtaAlterEcommerce,
                                        :CalculaPisCofinsStNaoMonof,
                                        :CodigoCai,
                                        :CommerceGarantia,
                                        :CommerceSomenteSku,
                                        :SubCategoria,
                                        :PctLucroItem,
                                        :ScaPecaEnvioDsm,
                                        :DtaInativacao,
                                        :ItemCoringa,
                                        :BloquearCompra)";
            // Execute returns the affected-row count. A single-row INSERT gives 1 on success, so
            // any value above zero leads to logging and zero leads to the exception below.
            if (DbContext.Execute(query, registroFix, transaction) > 0)
            {
                // The log records an empty model as the previous state and the submitted registro
                // as the new state, under the key "empresa-itemEstoque". For company 3 and item
                // 150 the key is "3-150". It shares the insert's transaction, so a rollback undoes
                // both.
                this.funcoesGerais.GravaLogAlteracao(registro.Empresa, 1, "I", PEC_ITEM_ESTOQUE, $"{registro.Empresa}-{registro.ItemEstoque}", new PecItemEstoqueCompletoModel(), registro, transaction);
            }
            else
            {
                // This is reached only when the statement reported no affected rows, so the caller
                // gets the same 412 status as the validation failures.
                throw new BeltaroException(NENHUM_REG_ATUALIZADO, statusCode: 412);
            }
        }

        /// <summary>
        /// Marks the item as replaced (or not) in the Citroën catalogue (SUBSTITUIDO_CITROEN_TORDAVIK).
        /// </summary>
        public static void AtualizaItemSubstituidoCitroenTordavik(int empresa, int itemEstoque, string substituido)
        {
            // Only the flag column changes. The WHERE clause matches on company and internal item
            // code, so at most the rows with that exact key are updated.
            const string sql = @"UPDATE PEC_ITEM_ESTOQUE
                                    SET SUBSTITUIDO_CITROEN_TORDAVIK = :substituido
                                  WHERE EMPRESA = :empresa
                                    AND ITEM_ESTOQUE = :itemEstoque";

            // Being static, the method builds a fresh module instance just to reach its DbContext.
            // The update runs outside any transaction, and its row count is ignored, so an unknown
            // item leaves the table unchanged without raising an error.
            new PecItemEstoqueModulo().DbContext.Execute(sql, new { substituido, empresa, itemEstoque });
        }

        /// <summary>
        /// Whether the item was already replaced by SubstituirItemCitroenTordavik
        /// (SUBSTITUIDO_CITROEN_TORDAVIK = 'S').
        /// </summary>
        public bool VerificaBancoSubstituido(int empresa, int itemEstoque)
        {
            // The query reads just the flag column for one company and item key.
            const string sql = @"SELECT SUBSTITUIDO_CITROEN_TORDAVIK
                                   FROM PEC_ITEM_ESTOQUE
                                  WHERE EMPRESA = :empresa
                                    AND ITEM_ESTOQUE = :itemEstoque";

            // Dapper's ExecuteScalar yields null when no row matches. The comparison is exact and
            // case-sensitive, so a missing item, a null column, a lowercase "s" or any other value
            // all return false.
            return DbContext.ExecuteScalar<string>(sql, new { empresa, itemEstoque }) == "S";
        }
    }
}
