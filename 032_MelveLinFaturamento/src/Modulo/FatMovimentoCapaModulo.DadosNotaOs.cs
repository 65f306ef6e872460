/*
 * Reads and maintains invoice headers in FAT_MOVIMENTO_CAPA through the DbContext inherited from
 * BaseModulo, using SQL with named :placeholders bound from anonymous objects. PegaDadosNota loads
 * one header's fiscal figures into a DadosNotaOS. The SQL already combines several figures, such
 * as the ICMS components, the discount plus withheld ICMS and the three funrural parts.
 * AtualizaCapaInventario goes the other way: it sums the item rows of one invoice and writes those
 * sums over the header's tax and cost columns. The two methods share no state and can be called in
 * either order.
 */
using MelveLin.DTO.Interfaces.Faturamento;
using MelveLin.DTO.Models.Financeiro;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.IntegracaoContabil;
using MelveLin.IntegracaoContabil.Modulo;
using MelveLin.Fabrica.Renault;
using MelveLin.Infra.Modulos;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using System.Linq;
using System.ServiceModel;
using MelveLin.DTO.Enums;
using MelveLin.ExceptionManager;
using MelveLin.DTO.Models.Fabrica.Drabetix;
using Microsoft.AspNetCore.Http.Features;
using MelveLin.DTO.Models.Relatorios;
using MelveLin.Utils;
using MelveLin.Fabrica.VW;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MelveLin.Faturamento.Modulo
{
    public partial class FatMovimentoCapaModulo : BaseModulo, IFatMovimentoCapaModulo
    {
        /// <summary>
        /// This reads the fiscal header figures of an issued invoice for the given company,
        /// dealership and operation, for accounting integration. It returns false, leaving dadosOS
        /// null, when no header with a billing operation exists.
        /// </summary>
        public bool PegaDadosNota(int empresa, int revenda, int operacao, out DadosNotaOS dadosOS)
        {
            // The select also folds some values. With SOMA_ICMS_RETIDO = 'S', VALDESCONTO 100 and
            // DESCONTO_ICMS_RETIDO 15 give ValDesconto 115, and a null DESCONTO_ICMS_RETIDO counts
            // as 0. ValICMS adds six ICMS columns, and FunRural adds three columns, each treating
            // null as 0. Because FIN_PARAMETRO and GER_REVENDA are inner-joined, a company and
            // dealership with no row in either table also yield no header and a false return. The
            // module instance built here is created on every call but is only touched on the
            // not-found path.
            IntegracaoContabilModulo integracaoContabilModulo = new IntegracaoContabilModulo();

            // The select reads only the first header returned for the operation. Headers with a
            // null FATOPERACAO are excluded, and the order by FATOPERACAO, then TOT_SERVICOS,
            // decides which header wins when one operation has several.
            dadosOS = DbContext.Obter<DadosNotaOS>(@"SELECT NUMERO_NOTA_FISCAL NumeroNotaFiscal,
                                                             SERIE_NOTA_FISCAL SerieNotaFiscal,
                                                             FMC.TIPO_TRANSACAO TipoTransacao,
                                                             FMC.SEPARAR_NOTAS_PECAS_ST SepararNotasPecasST,
                                                             REV.MAXIMO_LINHAS_SERVICO_NFSE MaximoLinhasServicoNFSE,
                                                             CONTADOR Contador,
                                                             DEPARTAMENTO Departamento,
                                                             FONTE Fonte,
                                                             DTA_ENTRADA_SAIDA DtaEntradaSaida,
                                                             MODALIDADE Modalidade,
                                                             CONTATO Contato,
                                                             FATOPERACAO FatOperacao,
                                                             TOT_NOTA_FISCAL TotalNotaFiscal,
                                                             (case when SOMA_ICMS_RETIDO = 'S'
                                                                   then VALDESCONTO + coalesce(DESCONTO_ICMS_RETIDO, 0)
                                                                    else VALDESCONTO
                                                             end) ValDesconto,
                                                             VALDESCONTO_MO ValDescontoMO,
                                                             TOT_CUSTO_MEDIO TotCustoMedio,
                                                             TOT_IPI TotIPI,   
                                                             TIPO_OS TipoOS,
                                                             (COALESCE(VAL_ICMS, 0) + 
                                                              COALESCE(VAL_ICMS_FRETE, 0) +
                                                              COALESCE(VAL_ICMS_SEGURO, 0) +
                                                              COALESCE(VAL_ICMS_EMBALAGEM, 0) +
                                                              COALESCE(VAL_ICMS_ENC_FINANCEIRO, 0) +
                                                              COALESCE(VAL_ICM_FRETE_SEGURO, 0)) ValICMS,
                                                             VAL_ISS ValIss,
                                                             VAL_ISS_RETIDO ValIssRetido,
                                                             FMC.VAL_INSS_RETIDO_EMPRESA ValInssRetidoEmpresa,
                                                             VAL_FRETE ValFrete,
                                                             VAL_SEST_SENAT_CTE ValSestSenatCTE,
                                                             VAL_DESCONTO_CTE ValDescontoCTE,
                                                             VAL_PEDAGIO_DESPESA_CTE PedagioDespesaCTE,
                                                             VAL_ANTECIPACAO_CTE ValAntecipacaoCTE,
                                                             VAL_FALTA_MERCADORIA_CTE ValFaltaMercadoriaCTE,
                                                             VAL_SEGURO_CTE ValSeguroCTE,
                                                             VAL_OUTRAS_DESPESAS_CTE ValOutrasDespesasCTE,
                                                             VAL_SEGURO ValSeguro,
                                                             VAL_ICMS_RETIDO ValIcmsRetido,
                                                             VAL_EMBALAGEM ValEmbalagem,
                                                             VAL_ENCARGOS_FINANCEIROS ValEncargosFinanceiros,
                                                             PLANO_CAPITALIZACAO PlanoCapitalizacao,
                                                             PIS_OUTROS PisOutros,
                                                             COFINS_OUTROS CofinsOutros,
                                                             CAIXA Caixa,
                                                             ORIGEM Origem,
                                                             VAL_BASE_ISS ValBaseIss,
                                                             VAL_IMPOSTO_RENDA ValImpostoRenda,
                                                             FMC.CLIENTE Cliente,
                                                             SOMA_ICMS_RETIDO SomaIcmsRetido,
                                                             SOMA_PIS_COFINS SomaPisCofins,
                                                             BASE_ICMS_RETIDO_BRUTO BaseIcmsRetidoBruto,
                                                             VAL_PIS ValPis,
                                                             VAL_COFINS ValCofins,
                                                             VAL_PIS_SUBST_TRIBUTARIA ValPisSubstTributaria,
                                                             VAL_COFINS_SUBST_TRIBUTA ValCofinsSubstTributa,    
                                                             VAL_CSLL ValCsll,
                                                             SUBTIPO_TRANSACAO SubtipoTransacao,
                                                             VAL_BONIFICACAO_VEICULO Bonificacao,
                                                             VALOR_ICMSRET_ARESSARCIR ValorIcmsRetARessarcir,
                                                             VALOR_ICMSRET_ARecolher ValorIcmsRetARecolher,
                                                             VAL_PIS_FPF ValPisFPF,
                                                             VAL_COFINS_FPF ValCofinsFPF,
                                                             DIFERENCA_ICMS_REDUZIDO DiferencaIcmsReduzido,
                                                             DIMINUI_IPI_DO_TOTAL DiminuiIPIDoTotal,
                                                             REFCRUZADA RefCruzada,
                                                             VAL_HOLDBACK ValHoldBack,
                                                             VAL_CONTRIBUICAO ValContribuicao,
                                                             VAL_FLOOR_PLAN ValFloorPlan,
                                                             VAL_ICMS_RETIDO_PF ValIcmsRetidoPF,
                                                             FTT.TIPO Tipo,
                                                             SOMA_ICMS_NORMAL SomaIcmsNormal,
                                                             NOTA_PRODUTO_IMPORTADO NotaProdutoImportado,
                                                             FMC.VAL_MAJORACAO_COFINS ValMajoracaoCofins,
                                                             FMC.NFSE_CHAVE_ACESSO NfseChaveAcesso,
                                                             FPA.INT_CONTABIL_DEV IntContabilDev,
                                                             FMC.SOMAR_II_TOTAL_NF Somar2TotalNf,
                                                             FMC.SOMOU_IMPOSTOS_TOTNF SomouImpostosTotNF,
                                                             DTA_DOCUMENTO DtaDocumento,
                                                             FMC.NF_DESPESA_VAL_LIQUIDO NFDespesaValLiquido,
                                                             FMC.VAL_ICMS_PARTIL_UF_REM ValIcmsPartilUFRem,
                                                             FMC.VAL_ICMS_PARTIL_UF_DEST ValIcmsPartilUFDest,
                                                             FMC.VAL_ICMS_COMB_POBREZA ValIcmsCombPobreza,
                                                             FMC.VAL_SOMA_MEI ValSomaMei,
                                                             FMC.ICMS_DESONERADO IcmsDesonerado,
                                                             FMC.VALOR_ICMS_AUX_OUTROS ValorIcmsAuxOutros,
                                                             coalesce(FMC.ICMSDESONERADO_DESCONTADONOTA, 'N') ICMSDesoneradoDescontadoNota,
                                                             FMC.VAL_CREDITO_ICMS_SIMPLES_NAC ValCreditoIcmsSimplesNac,
                                                             FMC.EH_ADJUDICACAO EhAdjudicacao,
                                                             FMC.NF_REFERENCIAL_NOTA NfReferencialNota,
                                                             FMC.NF_REFERENCIAL_SERIE NfReferencialSerie,
                                                             FMC.NF_REFERENCIAL_TRANSACAO NfReferencialTransacao,
                                                             FMC.NF_REFERENCIAL_CONTADOR NfReferencialContador,
                                                             FMC.VAL_FCP_ST ValFcpST,
                                                             FMC.VAL_ICMS_ANTECIPADO ValIcmsAntecipado,
                                                             FMC.VAL_FRETE_PF ValFretePF,
                                                             FMC.VAL_ICMS_FRETE_PF ValIcmsFretePF,
                                                             FMC.VAL_DIFAL_FCP ValDifalFCP,
                                                             FMC.VAL_FCP_ST_ARECOLHER ValFcpStARecolher,
                                                             (coalesce(FMC.VAL_INSS_FUNRURAL, 0) +
                                                              coalesce(FMC.VAL_RAT_FUNRURAL, 0 ) +
                                                              coalesce(FMC.VAL_SENAR_FUNRURAL, 0)) FunRural
                                                        from FAT_MOVIMENTO_CAPA FMC, FAT_TIPO_TRANSACAO FTT,
                                                             FIN_PARAMETRO FPA, GER_REVENDA REV
                                                       where FMC.TIPO_TRANSACAO = FTT.TIPO_TRANSACAO
                                                         and FPA.EMPRESA = FMC.EMPRESA
                                                         and FPA.REVENDA = FMC.REVENDA
                                                         and FMC.EMPRESA = :empresa
                                                         and FMC.REVENDA = :revenda
                                                         and FMC.OPERACAO = :operacao
                                                         and FMC.FATOPERACAO is not null
                                                         and REV.EMPRESA = :empresa
                                                         and REV.REVENDA = :revenda
                                                       order by FMC.FATOPERACAO, FMC.TOT_SERVICOS", new
            {
                empresa,
                revenda,
                operacao
            });
            // CodigoErroIntegracao is set on a local module instance that is created here and then
            // dropped. The code value never leaves this method; only the false return tells the
            // caller that no header was found.
            if (dadosOS == null)
            {
                integracaoContabilModulo.CodigoErroIntegracao = 1;
            }
            // The result reflects only whether a row was mapped. A header whose totals are all
            // zero still returns true.
            return dadosOS != null;
        }

        /// <summary>
        /// This recomputes an inventory invoice header's ICMS, withheld ICMS, auxiliary-other ICMS,
        /// PIS, COFINS, exempt, other and average-cost totals as the sums of its items. The same
        /// six keys select both the items and the header they roll up into.
        /// </summary>
        public void AtualizaCapaInventario(int empresa, int revenda, string transacao, long nrNota, string serie, string contador)
        {
            // The aggregate query always returns exactly one row, even when no item matches the
            // keys; every sum is then null, not zero, because the coalesce sits inside each sum.
            // An invoice with no items therefore still reaches the update below.
            string sql = @"select sum(coalesce(VAL_TOTAL_REAL_ITEM,0)) VAL_TOTAL_REAL_ITEM,
                          sum(coalesce(VAL_TOTAL_NOTA_ITEM,0)) VAL_TOTAL_NOTA_ITEM,
                          sum(coalesce(BASE_ICMS,0))           BASE_ICMS,
                          sum(coalesce(VAL_ICMS,0))            VAL_ICMS,
                          sum(coalesce(VAL_ISENTO,0))         VAL_ISENTO,
                          sum(coalesce(VAL_OUTROS,0))         VAL_OUTROS,
                          sum(coalesce(VAL_BASE_ICM_RETIDO,0)) VAL_BASE_ICM_RETIDO,
                          sum(coalesce(VAL_ICMS_RETIDO,0))     VAL_ICMS_RETIDO, 
                          sum(coalesce(BASE_ICMS_RETIDO_UNITARIO_AUX,0)) BASE_ICMS_RETIDO_UNITARIO_AUX,
                          sum(coalesce(VAL_ICMS_RETIDO_UNITARIO_AUX,0)) VAL_ICMS_RETIDO_UNITARIO_AUX,
                          sum(coalesce(BASE_ICMS_AUX_OUTROS,0)) BASE_ICMS_AUX_OUTROS,
                          sum(coalesce(VALOR_ICMS_AUX_OUTROS,0)) VALOR_ICMS_AUX_OUTROS,
                          sum(coalesce(BASE_PIS,0)) BASE_PIS,
                          sum(coalesce(VAL_PIS,0)) VAL_PIS,
                          sum(coalesce(BASE_COFINS,0)) BASE_COFINS,
                          sum(coalesce(VAL_COFINS,0)) VAL_COFINS,
                          sum(coalesce(VAL_CUSTO_MEDIO,0)) VAL_CUSTO_MEDIO,
                          sum(coalesce(VAL_CUSTO_MEDIO_SEM_ICMSRET,0)) VAL_CUSTO_MEDIO_SEM_ICMSRET 
                     from FAT_MOVIMENTO_ITEM
                    where EMPRESA = :empresa
                      and REVENDA = :revenda
                      and NUMERO_NOTA_FISCAL = :nrNota
                      and SERIE_NOTA_FISCAL = :serie
                      and TIPO_TRANSACAO = :transacao
                      and CONTADOR = :contador ";

            // Not every summed column is written back. VAL_TOTAL_REAL_ITEM, VAL_TOTAL_NOTA_ITEM
            // and the unit-level withheld-ICMS auxiliary sums are read but never used in the
            // update.
            var movItem = DbContext.Obter<AtualizaCapaInventarioModel>(sql, new { empresa, revenda, nrNota, serie, transacao, contador });

            // This check only guards against the mapper returning nothing. With no matching items
            // the row exists, so the header is overwritten with whatever the mapper produces for
            // null sums.
            if (movItem != null)
            {
                // This overwrites the header's stored totals rather than adding to them, so
                // running it again on unchanged items gives the same result. Only the listed
                // columns change; total note values are left as they are.
                sql = @"update FAT_MOVIMENTO_CAPA 
                         SET 
                             VAL_BASE_ICMS = :BaseIcms,
                             VAL_ICMS = :ValIcms,
                             VAL_ISENTO = :ValIsento,
                             VAL_OUTROS_ICMS = :ValOutros,
                             TOT_CUSTO_MEDIO = :ValCustoMedio,
                             TOT_CUSTO_MEDIO_SEM_ICMSRET = :ValCustoMedioSemIcmsret,
                             VAL_BASE_ICM_RETIDO = :ValBaseIcmRetido,
                             VAL_ICMS_RETIDO = :ValIcmsRetido,
                             BASE_ICMS_AUX_OUTROS = :BaseIcmsAuxOutros,
                             VALOR_ICMS_AUX_OUTROS  = :ValorIcmsAuxOutros,
                             VAL_BASE_PIS = :BasePis,
                             VAL_PIS      = :ValPis,
                             VAL_BASE_COFINS = :BaseCofins,
                             VAL_COFINS      = :ValCofins
                         where  EMPRESA = :empresa
                         and    REVENDA = :revenda
                         and    CONTADOR = :contador
                         and    NUMERO_NOTA_FISCAL = :nrNota
                         and    SERIE_NOTA_FISCAL  = :serie
                         and    TIPO_TRANSACAO = :transacao ";

                // The anonymous object's member names, taken from the movItem properties, must
                // match the bind names in the update text. Renaming a model property without
                // changing the matching placeholder breaks the statement.
                DbContext.Execute(sql, new
                {
                    empresa,
                    revenda,
                    nrNota,
                    serie,
                    transacao,
                    contador,
                    movItem.BaseIcms,
                    movItem.ValIcms,
                    movItem.ValIsento,
                    movItem.ValOutros,
                    movItem.ValCustoMedio,
                    movItem.ValCustoMedioSemIcmsret,
                    movItem.ValBaseIcmRetido,
                    movItem.ValIcmsRetido,
                    movItem.BaseIcmsAuxOutros,
                    movItem.ValorIcmsAuxOutros,
                    movItem.BasePis,
                    movItem.ValPis,
                    movItem.BaseCofins,
                    movItem.ValCofins
                });
            }
        }
    }
}
