/*
 * Builds read queries over the stock-item table that return every column as
 * PecItemEstoqueCompletoModel. RetornaSqlPecItemEstoqueCompletoModel supplies one shared SELECT
 * with no filter. The list method and the two single-row overloads each append their own WHERE
 * clause, then pass the SQL, an anonymous parameter object and the optional transaction to
 * DbContext. The filter values are bound as named parameters rather than written into the SQL
 * text.
 */
using MelveLin.DTO.Interfaces.Pecas;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Infra.Modulos;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.Pecas.Modulos
{
    public partial class PecItemEstoqueModulo : BaseModulo, IPecItemEstoqueModulo
    {
        /// <summary>
        /// Returns only the SELECT and FROM parts, so a caller must append a clause that begins
        /// with WHERE. Without one, the query reads rows from every company.
        /// </summary>
        public string RetornaSqlPecItemEstoqueCompletoModel()
        {
            // Each column gets a PascalCase alias, so the result set carries the alias names
            // rather than the table's column names. Renaming or dropping an alias changes what
            // DbContext receives for that field. The trailing spaces after the table name, and the
            // leading spaces of each appended WHERE, keep the two pieces from running together
            // when joined.
            return @"SELECT 
								EMPRESA Empresa,
								ITEM_ESTOQUE ItemEstoque,
								MARCA Marca,
								GRUPO Grupo,
								GRUPO_DESCONTO GrupoDesconto,
								ITEM_ESTOQUE_PUB ItemEstoquePub,
								CODIGO_INVERTIDO CodigoInvertido,
								DES_ITEM_ESTOQUE DesItemEstoque,
								PRECO_PUBLICO_ATUAL PrecoPublicoAtual,
								PRECO_GARANTIA PrecoGarantia,
								ALIQUOTA_IPI AliquotaIpi,
								QTD_EMBALAGEM QtdEmbalagem,
								PESO_ITEM PesoItem,
								PRECO_CUSTO PrecoCusto,
								CODIGO_TRIBUTACAO_E CodigoTributacaoE,
								CODIGO_TRIBUTACAO_S CodigoTributacaoS,
								UNIDADE_MEDIDA UnidadeMedida,
								CATEGORIA Categoria,
								EXCECAO Excecao,
								USUARIO_EXCECAO UsuarioExcecao,
								DTA_EXCECAO DtaExcecao,
								UTILIZACAO_ITEM UtilizacaoItem,
								DTA_PRECO_ATUAL DtaPrecoAtual,
								CODIGO_ITEM_FILIAL CodigoItemFilial,
								PRECO_ALTERNATIVO PrecoAlternativo,
								INDICE_DE_PRECO IndiceDePreco,
								PRECO_A_VISTA PrecoAVista,
								PRECO_PUBLICO_ANTER PrecoPublicoAnter,
								DTA_PRECO_ANTER DtaPrecoAnter,
								POSICAO_FISCAL PosicaoFiscal,
								PESO_EMBALAGEM PesoEmbalagem,
								BASE_PIS BasePis,
								BASE_COFINS BaseCofins,
								SIST_CODIFICACAO_MB SistCodificacaoMb,
								SAZONAL Sazonal,
								DTA_DO_CADASTRO DtaDoCadastro,
								IPI_VENDA IpiVenda,
								SITUACAO Situacao,
								CANCELADO_FABRICA CanceladoFabrica,
								STATUS_GMB StatusGmb,
								AUTOGIRO_GMB AutogiroGmb,
								DEMANDA_DIARIA_GMB DemandaDiariaGmb,
								ITEM_EDICAO ItemEdicao,
								ITEM_ESTOQUE_ANTERIOR ItemEstoqueAnterior,
								ITEM_ESTOQUE_SUBSTITUTO ItemEstoqueSubstituto,
								ACRESCIMO_DESCONTO AcrescimoDesconto,
								ITEM_DE_FABRICA ItemDeFabrica,
								FORNECEDOR Fornecedor,
								CODIGO_REFERENCIA_FABRICA CodigoReferenciaFabrica,
								LOTE_ECONOMICO LoteEconomico,
								PRECO_BASE_GARANTIA PrecoBaseGarantia,
								PRECO_GARANTIA_BALCAO PrecoGarantiaBalcao,
								PECA_DSH PecaDsh,
								COD_REFERENCIA_RENNOTIA CodReferenciaRennotia,
								CANCEL_DISTRIB CancelDistrib,
								DTA_CANCEL_DISTRIB DtaCancelDistrib,
								PRECO_EMERGENCIAL_IXVIVAN PrecoEmergencialIxvivan,
								STATUS_IXVIVAN StatusIxvivan,
								PCT_PIS_IMPORTA PctPisImporta,
								PCT_COFINS_IMPORTA PctCofinsImporta,
								COD_PRODUTO_ANP CodProdutoAnp,
								COD_CARACTERISTICA_ANP CodCaracteristicaAnp,
								COD_AFERICAO_ANP CodAfericaoAnp,
								COD_UNID_MED_CARACT_ANP CodUnidMedCaractAnp,
								VAL_CARACTERISTICA_ANP ValCaracteristicaAnp,
								MASSA_ESPECIFICA MassaEspecifica,
								PRECO_MARKUP PrecoMarkup,
								DATA_PRECO_MARKUP DataPrecoMarkup,
								ARREDONDA_TRUNCA ArredondaTrunca,
								MANUFATURA_PROPRIA_TERCEIROS ManufaturaPropriaTerceiros,
								DEPOSITO_PREF_ATEND_FORD DepositoPrefAtendFord,
								CLASSE_FABRICA ClasseFabrica,
								COD_EAN_GTIN CodEanGtin,
								COD_EAN_TRIB_GTIN CodEanTribGtin,
								PECA_SPRINTER PecaSprinter,
								ORIGEM_PECA OrigemPeca,
								IMPOSTO_IMPORTACAO ImpostoImportacao,
								ALIQ_MAJORACAO_COFINS AliqMajoracaoCofins,
								TIPO_INDUSTRIALIZACAO TipoIndustrializacao,
								ICMS_FIASA IcmsFiasa,
								ICMS_CONCESS IcmsConcess,
								PIS_COFINS_FIASA PisCofinsFiasa,
								PIS_COFINS_CONCESS PisCofinsConcess,
								SUBSTITUIDO_VNR_RALRETOR SubstituidoVnrRalretor,
								DES_ITEM_ESTOQUE_ANP DesItemEstoqueAnp,
								CODIGO_SPEEDER CodigoSpeeder,
								SUBSTITUIDO_CITROEN_TORDAVIK SubstituidoCitroenTordavik,
								CODIGO_EXTARIFARIO CodigoExtarifario,
								CEST Cest,
								UNIDADE_MEDIDA_CONVERSAO UnidadeMedidaConversao,
								PRE_SEL_INVENTARIO PreSelInventario,
								COD_MKT CodMkt,
								ENVIADO_DATALAKE EnviadoDatalake,
								DTA_ENVIADO_DATALAKE DtaEnviadoDatalake,
								QTDE_REPOS_AUTOPART_VW QtdeReposAutopartVw,
								BASE_DA_TROCA BaseDaTroca,
								CALCULA_PIS_COFINS_ST_MONOFASE CalculaPisCofinsStMonofase,
								COD_SEGMENTO_NCM CodSegmentoNcm,
								ITEM_RAIZ_AGRUPADO ItemRaizAgrupado,
								FRANCHISE Franchise,
								LOTE_COMPRA LoteCompra,
								ALTURA_ITEM AlturaItem,
								LARGURA_ITEM LarguraItem,
								COMPRIMENTO_ITEM ComprimentoItem,
								DTA_PROCESSAMENTO DtaProcessamento,
								SUB_GRUPO SubGrupo,
								DIVCOD_RENNOTIA DivcodRennotia,
								INDICE_LINXCOMMERCE IndiceLinxcommerce,
								ITEM_RECON ItemRecon,
								ITEM_VENDIDO_RECON ItemVendidoRecon,
								PERC_DESCONTO_AUTO_BUSCA PercDescontoAutoBusca,
								REDUCAO_BASE_ICMS ReducaoBaseIcms,
								NAO_CONSIDERA_ADRCST NaoConsideraAdrcst,
								COR_ITEM CorItem,
								TAMANHO_ITEM TamanhoItem,
								DESCR_LONGA DescrLonga,
								PREFIXO_VOLVO PrefixoVolvo,
								PARTNUMBER_VOLVO PartnumberVolvo,
								PRECO_DEALER_NET_RS_VOLVO PrecoDealerNetRsVolvo,
								PRECO_DEALER_NET_SC_VOLVO PrecoDealerNetScVolvo,
								PRECO_DEALER_NET_PR_VOLVO PrecoDealerNetPrVolvo,
								DRT_RENNOTIA DrtRennotia,
								CODIGO_FABRICANTE CodigoFabricante,
								DIAS_PREPARACAO_ENVIO DiasPreparacaoEnvio,
								DES_TITULO_ECOMMERCE DesTituloEcommerce,
								DTA_ALTER_ECOMMERCE DtaAlterEcommerce,
								DTA_ALTER_PRECO_ECOMMERCE DtaAlterPrecoEcommerce,
								COD_BARRA CodBarra,
								COD_BARRA_TRIB CodBarraTrib,
                                COD_BARRA_CAIXA CodBarraCaixa,
								CODIGO_TOPMOTIVE CodigoTopmotive,
								PERC_DESCONTO_SCA PercDescontoSca,
								ICMS_NAO_CONTRIBUINTE IcmsNaoContribuinte,
								ICMS_COMPRA IcmsCompra,
								MARGEM_CONTRIBUICAO MargemContribuicao,
                                IGNORAR_TRIGGER IgnorarTrigger
				           FROM "+ PEC_ITEM_ESTOQUE + @"  ";
        }

        /// <summary>
        /// Reads every stock item for one company. For example, empresa = 5 produces the shared
        /// SELECT followed by WHERE EMPRESA = :empresa, with 5 bound to that parameter.
        /// </summary>
        public List<PecItemEstoqueCompletoModel> RetornaListaPecItemEstoque(int empresa, IDbTransaction? transaction = null)
        {
            var sql = RetornaSqlPecItemEstoqueCompletoModel();

            // The anonymous object below supplies the value for this placeholder by its member
            // name, so the name here must stay equal to the parameter name empresa.
            sql += @"     WHERE EMPRESA = :empresa";

            // The transaction is passed on as given. When it is null, the method does not tie the
            // query to any caller's transaction.
            return DbContext.ObterLista<PecItemEstoqueCompletoModel>(sql, new { empresa }, transaction);
        }

        /// <summary>
        /// Looks up one item by its public code string. The overload that takes an int matches on
        /// the internal ITEM_ESTOQUE column instead. Which overload runs depends only on the type
        /// of the second argument.
        /// </summary>
        public PecItemEstoqueCompletoModel GetPecItemEstoque(int empresa, string ItemEstoquePub, IDbTransaction? transaction = null)
        {
            var sql = RetornaSqlPecItemEstoqueCompletoModel();

            // Filtering on both EMPRESA and ITEM_ESTOQUE_PUB keeps the match within one company.
            // The same public code can then appear under another company without being picked up.
            sql += @"     WHERE EMPRESA = :empresa AND
								ITEM_ESTOQUE_PUB = :ItemEstoquePub";

            // The placeholders :empresa and :ItemEstoquePub take their values from the anonymous
            // object members of the same names. Renaming the method parameter ItemEstoquePub
            // breaks that match unless the SQL placeholder changes with it.
            return DbContext.Obter<PecItemEstoqueCompletoModel>(sql, new { empresa, ItemEstoquePub }, transaction);
        }

        /// <summary>
        /// Looks up one item by its integer ITEM_ESTOQUE code within a company.
        /// </summary>
        public PecItemEstoqueCompletoModel GetPecItemEstoque(int empresa, int ItemEstoque, IDbTransaction? transaction = null)
        {
            var sql = RetornaSqlPecItemEstoqueCompletoModel();

            // This filter uses ITEM_ESTOQUE, not ITEM_ESTOQUE_PUB, so the value passed must be the
            // internal number rather than the public code.
            sql += @"     WHERE EMPRESA = :empresa AND
								ITEM_ESTOQUE = :ItemEstoque";

            // The member names empresa and ItemEstoque must match the :empresa and :ItemEstoque
            // placeholders above. The transaction is forwarded unchanged, the same way as in the
            // list method.
            return DbContext.Obter<PecItemEstoqueCompletoModel>(sql, new { empresa, ItemEstoque }, transaction);
        }
    }
}
