/*
 * Loads the part lines of a service order, and a client's legal-entity tax flags, through
 * DbContext inside the shared DbTransaction, using instance fields such as Empresa, Revenda,
 * NroOs, Contato, TipoServicoOs and TransacaoNF as query parameters. ObterPecasOs fills PecasOs
 * from the grouped OFI_PECA_OS lines with their tax columns. ObterPecasSolicitadas also fills
 * PecasOs, but from requested parts merged in memory, so whichever of the two runs last sets the
 * list. The two ParaUpdate methods return ungrouped rows, one per line. ObterItensOs builds the
 * item list with part items first, then service items.
 */
using System.Collections.Generic;
using System.Linq;
using MelveLin.DTO.Interfaces;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;

namespace MelveLin.Application.Oficina.Modulo
{
    public partial class ProcessaFechamentoOsModulo : BaseModulo, IProcessaFechamentoOsModulo
    {
        /// <summary>
        /// Returns the FAT_PESSOA_JURIDICA row for the given client code, mapped onto
        /// FechaOsDadosPessoaJuridicaModel through the column aliases. The row holds the PIS,
        /// COFINS and CSLL incidence flags, the PCC base value, the public-body flag and whether
        /// PCC is calculated on parts.
        /// </summary>
        private FechaOsDadosPessoaJuridicaModel ObterDadosPessoaJuridica(int Cliente)
        {
            // The aliases must match the model's property names so that DbContext can map each
            // column.
            string SQL = @"select FPJ.CLIENTE as Cliente,
                                  FPJ.INCIDE_PIS_ST as IncidePisSt,
                                  FPJ.INCIDE_COFINS_ST as IncideCofinsSt,
                                  FPJ.INCIDE_CSLL as IncideCsll,
                                  FPJ.VAL_BASE_PCC as ValBasePcc,
                                  FPJ.EH_ORGAO_PUBLICO as EhOrgaoPublico,
                                  FPJ.CALCULA_PCC_PECAS as CalculaPccPecas
                             from FAT_PESSOA_JURIDICA FPJ
                            where FPJ.CLIENTE = :Cliente ";

            // The anonymous object supplies the :Cliente bind parameter. Obter maps a single model
            // rather than a list.
            return DbContext.Obter<FechaOsDadosPessoaJuridicaModel>(SQL, new { Cliente }, DbTransaction);
        }

        /// <summary>
        /// Fills PecasOs with one aggregated row per distinct combination of the GROUP BY columns
        /// for the current order. Quantities, discounts and the tax amounts are summed, and the
        /// rates and percentages keep their maximum. Lines with SITUACAO 'B' and groups whose
        /// quantity nets to zero are left out.
        /// </summary>
        private void ObterPecasOs()
        {
            string SQL = $@"select PECAOS.EMPRESA as Empresa,
                                   PECAOS.REVENDA as Revenda,
                                   PECAOS.NRO_OS as NroOs,
                                   PECAOS.ITEM_ESTOQUE as ItemEstoque,
                                   PECAOS.VAL_UNITARIO as ValUnitario,
                                   PECA.ITEM_ESTOQUE_PUB as ItemEstoquePub,
                                   PECAOS.ITEM_ESTOQUE_PUB_PAF as ItemEstoquePubPaf,
                                   PECA.DES_ITEM_ESTOQUE as DesItemEstoque,
                                   PECA.POSICAO_FISCAL as PosicaoFiscal,
                                   PECAOS.KIT as Kit,
                                   SUM(COALESCE(PECAOS.VAL_FRETE,0)) ValFrete,
                                   SUM(COALESCE(PECAOS.VAL_SEGURO,0)) ValSeguro,
                                   SUM(COALESCE(PECAOS.VAL_EMBALAGEM,0)) ValEmbalagem,
                                   SUM(COALESCE(PECAOS.VAL_ENCARGOS_FINANCEIROS,0)) ValEncargosFinanceiros,
                                   COALESCE(TP.TRIBUTA_PISST_COFINSST_CSLL,'S') TributaPisstCofinsstCsll,
                                   PECA.ACRESCIMO_DESCONTO as AcrescimoDesconto,
                                   PECA.ALIQUOTA_IPI as AliquotaIpi,
                                   PECA.IPI_VENDA as IpiVenda,
                                   PECA.PCT_PIS_IMPORTA as PctPisImporta,
                                   PECA.PCT_COFINS_IMPORTA as PctCofinsImporta,
                                   PECA.BASE_PIS as BasePis,
                                   PECA.BASE_COFINS as BaseCofins,
                                   PECAOS.TIPO_SERVICO as TipoServico,
                                   PECAOS.SECAO_OFICINA as SecaoOficina,
                                   SOL.TIPO_SERVICO_OS as TipoServicoOs,
                                   SOL.POLITICA_PRECO_PECA as PoliticaPrecoPeca,
                                   SUM(PECAOS.VAL_ICMS_COMO_DESCONTO) ValIcmsComoDesconto,
                                   SUM(PECAOS.QUANTIDADE) Quantidade,
                                   SUM(PECAOS.VAL_DESCONTO) ValDesconto,
                                   MAX(PECAOS.PER_DESCONTO) PerDesconto,
                                   TRANS_REF.TIPO_PEDIDO_RENAULT as TipoPedidoRenault,
                                   COALESCE(COD_TRIB.CODIGO_TRIBUTACAO_S,PECA.CODIGO_TRIBUTACAO_S) CodigoTributacaoS,
                                   CASE WHEN COD_TRIB.CODIGO_TRIBUTACAO_S IS NOT NULL
                                      THEN (SELECT CASE SUBSTITUICAO WHEN 'S'
                                                      then 'ST'
                                                      else 'PN'
                                                   END SUBSTITUICAO
                                              FROM GER_CODIGO_TRIBUTACAO
                                             WHERE EMPRESA = PECAOS.EMPRESA
                                               AND CODIGO_TRIBUTACAO = COD_TRIB.CODIGO_TRIBUTACAO_S
                                           )
                                      ELSE (SELECT CASE SUBSTITUICAO WHEN 'S'
                                                      then 'ST'
                                                      ELSE 'PN'
                                                   END SUBSTITUICAO
                                              FROM GER_CODIGO_TRIBUTACAO
                                             WHERE EMPRESA = PECAOS.EMPRESA
                                               AND CODIGO_TRIBUTACAO = PECA.CODIGO_TRIBUTACAO_S
                                           )
                                   END Substituicao,
                                   SUM(COALESCE(PECAOS.VAL_BCFCP_ST,0)) ValBcfcpSt,
                                   MAX(COALESCE(PECAOS.ALIQ_FCP_ST,0)) AliqFcpSt,
                                   SUM(COALESCE(PECAOS.VAL_FCP_ST,0)) ValFcpSt,
                                   PECA.CALCULA_PIS_COFINS_ST_MONOFASE as CalculaPisCofinsStMonofase,
                                   PECA.CALCULA_PIS_COFINS_ST_NAOMONOF as CalculaPisCofinsStNaoMonof,
                                   SUM(COALESCE(PECAOS.VAL_BC_FCP,0)) ValBcFcp,
                                   MAX(COALESCE(PECAOS.ALIQ_ICMS_COMB_POBRE,0)) AliqIcmsCombPobre,
                                   SUM(COALESCE(PECAOS.VAL_ICMS_COMB_POBREZA,0)) ValIcmsCombPobreza,
                                   PEC.IDENTIFICACAO as Identificacao,
                                   PCF.TIPO_CATEGORIA as TipoCategoria,
                                   SUM(COALESCE(PECAOS.VAL_DESCONTO_FRANQUIA,0)) ValDescontoFranquia,
                                   SUM(COALESCE(PECAOS.VAL_DESCONTO_IRRF,0)) ValDescontoIrrf,
                                   SUM(COALESCE(PECAOS.VAL_UNITARIO_IMP,0)) ValUnitarioImp,
                                   SUM(COALESCE(PECAOS.VAL_BASE_PCC,0)) ValBasePcc,
                                   SUM(COALESCE(PECAOS.VAL_CSLL,0)) ValCsll,
                                   SUM(COALESCE(PECAOS.VAL_BASE_PIS_ST,0)) ValBasePisSt,
                                   SUM(COALESCE(PECAOS.VAL_PIS_ST,0)) ValPisSt,
                                   SUM(COALESCE(PECAOS.VAL_BASE_COFINS_ST,0)) ValBaseCofinsSt,
                                   SUM(COALESCE(PECAOS.VAL_COFINS_ST,0)) ValCofinsSt,
                                   SUM(COALESCE(PECAOS.VAL_IPI,0)) ValIpi,
                                   SUM(COALESCE(PECAOS.BASE_ICMS_RETIDO,0)) BaseIcmsRetido,
                                   SUM(COALESCE(PECAOS.VALOR_ICMS_RETIDO,0)) ValorIcmsRetido
                              FROM OFI_PECA_OS PECAOS
                             INNER JOIN OFI_TIPO_SERVICO tp ON (TP.EMPRESA = PECAOS.EMPRESA AND TP.REVENDA = PECAOS.REVENDA AND TP.TIPO_SERVICO = PECAOS.TIPO_SERVICO)
                             INNER JOIN PEC_ITEM_ESTOQUE PECA ON (PECA.EMPRESA = PECAOS.EMPRESA and PECA.ITEM_ESTOQUE = PECAOS.ITEM_ESTOQUE)
                             INNER JOIN  PEC_CATEGORIA PEC on (PEC.EMPRESA  = PECA.EMPRESA and PECA.CATEGORIA = PEC.CATEGORIA )
                              LEFT OUTER JOIN PEC_CLASS_FISCAL PCF on (PCF.CLASSIFICACAO = PECA.POSICAO_FISCAL and PCF.COD_SEGMENTO_NCM = PECA.COD_SEGMENTO_NCM)
                             INNER JOIN OFI_SOLICITACAO SOL ON (SOL.EMPRESA = PECAOS.EMPRESA AND SOL.REVENDA = PECAOS.REVENDA AND SOL.CONTATO = PECAOS.CONTATO AND SOL.NRO_SOLICITACAO = PECAOS.NRO_SOLICITACAO)
                              LEFT OUTER JOIN (SELECT OPS.TIPO_PEDIDO_RENAULT,
                                                      RP.EMPRESA,
                                                      RP.REVENDA,
                                                      OPS.CONTATO,
                                                      OPS.NRO_SOLICITACAO,
                                                      OPS.NRO_LANCAMENTO,
                                                      CASE WHEN (OPS.TIPO_PEDIDO_RENAULT = 450) OR (OPS.TIPO_PEDIDO_RENAULT = 480)
                                                         THEN COALESCE(TRANSACAO_REPOSICAO,:TransacaoNF)
                                                         ELSE CASE WHEN OPS.TIPO_PEDIDO_RENAULT = 490
                                                                 THEN COALESCE(TRANSACAO_REEMBOLSO,:TransacaoNF)
                                                                 ELSE :TransacaoNF
                                                              END
                                                      END TRANSACAO_REF
                                                 FROM REN_PARAMETRO RP,OFI_PECA_SOLICITADA OPS
                                                WHERE RP.EMPRESA = OPS.EMPRESA
                                                  AND RP.REVENDA = OPS.REVENDA
                                              ) TRANS_REF ON (TRANS_REF.EMPRESA = PECAOS.EMPRESA AND TRANS_REF.REVENDA = PECAOS.REVENDA AND TRANS_REF.CONTATO = PECAOS.CONTATO AND TRANS_REF.NRO_SOLICITACAO = PECAOS.NRO_SOLICITACAO AND TRANS_REF.NRO_LANCAMENTO = PECAOS.NRO_LANCAMENTO_SOL)
                              LEFT OUTER JOIN (select FRCT.EMPRESA,
                                                      FRCT.REVENDA,
                                                      FRCT.TIPO_TRANSACAO TRANSACAO,
                                                      FRCT.CODIGO_TRIBUTACAO,
                                                      FRCT.CODTRIBUTACAO_ITEM CODIGO_TRIBUTACAO_S
                                                 FROM FAT_REF_CODIGO_TRIBUTACAO FRCT
                                              ) COD_TRIB ON (COD_TRIB.EMPRESA = PECAOS.EMPRESA AND COD_TRIB.REVENDA = PECAOS.REVENDA AND COD_TRIB.CODIGO_TRIBUTACAO = PECA.CODIGO_TRIBUTACAO_S AND COD_TRIB.TRANSACAO = TRANS_REF.TRANSACAO_REF)
                             WHERE PECAOS.EMPRESA = :Empresa
                               AND PECAOS.REVENDA = :Revenda
                               AND PECAOS.NRO_OS = :NroOs
                               AND PECAOS.SITUACAO <> 'B'
                               AND SOL.TIPO_SERVICO_OS = :TipoServicoOs
                               {RetornaCondicaoSolPmsScania("SOL.")}
                             GROUP BY PECAOS.EMPRESA,
                                      PECAOS.REVENDA,
                                      PECAOS.NRO_OS,
                                      PECAOS.ITEM_ESTOQUE,
                                      PECAOS.VAL_UNITARIO,
                                      PECA.ITEM_ESTOQUE_PUB,
                                      PECA.DES_ITEM_ESTOQUE,
                                      PECA.POSICAO_FISCAL,
                                      PECAOS.KIT,
                                      PECA.ACRESCIMO_DESCONTO,
                                      PECA.ALIQUOTA_IPI,
                                      PECA.IPI_VENDA,
                                      PECA.BASE_PIS,
                                      PECA.BASE_COFINS,
                                      PECA.PCT_PIS_IMPORTA,
                                      PECA.PCT_COFINS_IMPORTA,
                                      PECAOS.TIPO_SERVICO,
                                      PECAOS.SECAO_OFICINA,
                                      SOL.TIPO_SERVICO_OS,
                                      SOL.POLITICA_PRECO_PECA,
                                      PECA.CODIGO_TRIBUTACAO_S,
                                      PECAOS.EMPRESA,
                                      TRANS_REF.TIPO_PEDIDO_RENAULT,
                                      COD_TRIB.CODIGO_TRIBUTACAO_S,
                                      PECA.CALCULA_PIS_COFINS_ST_MONOFASE,
                                      PECA.CALCULA_PIS_COFINS_ST_NAOMONOF,
                                      TP.TRIBUTA_PISST_COFINSST_CSLL,
                                      PECAOS.ITEM_ESTOQUE_PUB_PAF,
                                      PEC.IDENTIFICACAO,
                                      PCF.TIPO_CATEGORIA
                                      having SUM(PECAOS.QUANTIDADE) <> 0 ";

            // Replaces PecasOs outright. The query has no ORDER BY, so the list keeps whatever
            // order the database returns.
            PecasOs = DbContext.ObterLista<FechaOsPecasOsModel>(SQL, new { Empresa, Revenda, NroOs, TipoServicoOs, TransacaoNF }, DbTransaction);
        }

        /// <summary>
        /// Builds PecasOs from requested parts instead of order lines. It merges the rows that
        /// share company, branch, order, item, public item code, kit, service type, order service
        /// type, workshop section, unit price and the markup/discount flag. Quantity and discount
        /// value are summed and the highest discount percentage is kept. Every tax, freight and
        /// fiscal field is set to zero, an empty string, a blank char or null. For example, two
        /// rows of one item at the same price, with quantities 1 and 3, discounts 5 and 2, and
        /// percentages 10 and 15, become one row with quantity 4, discount 7 and percentage 15.
        /// </summary>
        private void ObterPecasSolicitadas()
        {
            // The call passes no item, so ObterPecasSolicitadaParaUpdate filters by TipoServicoOs
            // rather than by item. Groups are ordered by item code. The query is deferred until
            // ToList below.
            var PecaOs = ObterPecasSolicitadaParaUpdate()
                         .GroupBy(Peca => new { Peca.Empresa, Peca.Revenda, Peca.NroOs, Peca.ItemEstoque, Peca.ItemEstoquePub, Peca.Kit, Peca.TipoServico, Peca.TipoServicoOs, Peca.SecaoOficina, Peca.ValUnitario, Peca.AcrescimoDesconto })
                         .OrderBy(PecaGroup => PecaGroup.Key.ItemEstoque).Select(
                            PecaGroup => new FechaOsPecasOsModel
                            {
                                Empresa = PecaGroup.Key.Empresa,
                                Revenda = PecaGroup.Key.Revenda,
                                NroOs = PecaGroup.Key.NroOs,
                                ItemEstoque = PecaGroup.Key.ItemEstoque,
                                ValUnitario = PecaGroup.Key.ValUnitario,
                                ItemEstoquePub = PecaGroup.Key.ItemEstoquePub,
                                ItemEstoquePubPaf = "",
                                DesItemEstoque = "",
                                PosicaoFiscal = null,
                                Kit = PecaGroup.Key.Kit,
                                ValFrete = 0m,
                                ValSeguro = 0m,
                                ValEmbalagem = 0m,
                                ValEncargosFinanceiros = 0m,
                                TributaPisstCofinsstCsll = "",
                                AcrescimoDesconto = PecaGroup.Key.AcrescimoDesconto,
                                AliquotaIpi = 0m,
                                IpiVenda = null,
                                PctPisImporta = 0m,
                                PctCofinsImporta = 0m,
                                BasePis = 0m,
                                BaseCofins = 0m,
                                TipoServico = PecaGroup.Key.TipoServico,
                                SecaoOficina = PecaGroup.Key.SecaoOficina,
                                TipoServicoOs = PecaGroup.Key.TipoServicoOs,
                                PoliticaPrecoPeca = 0,
                                ValIcmsComoDesconto = 0m,
                                Quantidade = PecaGroup.Sum(x => x.Quantidade),
                                ValDesconto = PecaGroup.Sum(x => x.ValDesconto),
                                PerDesconto = PecaGroup.Max(x => x.PerDesconto),
                                TipoPedidoRenault = 0,
                                CodigoTributacaoS = 0,
                                Substituicao = "",
                                ValBcfcpSt = 0m,
                                AliqFcpSt = 0m,
                                ValFcpSt = 0m,
                                CalculaPisCofinsStMonofase = "",
                                CalculaPisCofinsStNaoMonof = ' ',
                                ValBcFcp = 0m,
                                AliqIcmsCombPobre = 0m,
                                ValIcmsCombPobreza = 0m,
                                Identificacao = ' ',
                                TipoCategoria = null
                            });

            // Materialises the grouped query here, and replaces PecasOs as ObterPecasOs does.
            PecasOs = PecaOs.ToList();
        }
        /// <summary>
        /// Returns one row per OFI_PECA_OS line of the current order, without grouping, with the
        /// discount, tax and freight amounts needed to update each line. When ItemEstoque has a
        /// value, only that item's lines are returned. Only lines whose quantity exceeds the
        /// returned quantity are kept, with a null returned quantity counted as 0.
        /// </summary>
        private List<FechaOsPecasOsParaUpdateModel> ObterPecasOsParaUpdate(int? ItemEstoque = null)
        {
            // The item filter is written into the SQL text as a literal. The anonymous parameter
            // object still carries ItemEstoque, but the SQL has no :ItemEstoque placeholder. The
            // quantity condition keeps a line of 3 with 1 returned and drops a line of 3 with 3
            // returned. Tipo uses the fiscal class's category when the left join finds one and
            // otherwise the stock category's identification.
            string SQL = $@"select PECAOS.EMPRESA as Empresa,
                                   PECAOS.REVENDA as Revenda,
                                   PECAOS.NRO_OS as NroOs,
                                   PECAOS.NRO_LANCAMENTO as NroLancamento,
                                   PECAOS.ITEM_ESTOQUE as ItemEstoque,
                                   PECAOS.QUANTIDADE as Quantidade,
                                   PECAOS.QTD_DEVOLVIDA as QtdDevolvida,
                                   PECAOS.KIT as Kit,
                                   PECAOS.TIPO_SERVICO as TipoServico,
                                   SOL.TIPO_SERVICO_OS as TipoServicoOs,
                                   PECAOS.SECAO_OFICINA as SecaoOficina,
                                   PECAOS.TIPO_DESCONTO as TipoDesconto,
                                   PECAOS.TIPO_LANCAMENTO as TipoLancamento,
                                   PECAOS.VAL_UNITARIO as ValUnitario,
                                   PECAOS.PER_DESCONTO as PerDesconto,
                                   PECAOS.VAL_DESCONTO as ValDesconto,
                                   PECAOS.VAL_DESCONTO_FRANQUIA as ValDescontoFranquia,
                                   PECAOS.VAL_ICMS_COMO_DESCONTO as ValIcmsComoDesconto,
                                   PECAOS.VAL_DESCONTO_IRRF as ValDescontoIrrf,
                                   PECAOS.CONTATO as Contato,
                                   PECAOS.NRO_SOLICITACAO as NroSolicitacao,
                                   PIE.ACRESCIMO_DESCONTO as AcrescimoDesconto,
                                   PECAOS.NRO_LANCAMENTO_SOL as NroLancamentoSol,
                                   PECAOS.VAL_BCFCP_ST as ValBcFcpSt,
                                   PECAOS.ALIQ_FCP_ST as AliqFcpSt,
                                   PECAOS.VAL_FCP_ST as ValFcpSt,
                                   PECAOS.VAL_UNITARIO_IMP as ValUnitarioImp,
                                   PECAOS.VAL_BASE_PCC as ValBasePcc,
                                   PECAOS.VALOR_ICMS_RETIDO as ValorIcmsRetido,
                                   PECAOS.VAL_CSLL as ValCsll,
                                   PIE.BASE_PIS as BasePis,
                                   PECAOS.VAL_BASE_PIS_ST as ValBasePisSt,
                                   PECAOS.VAL_PIS_ST as ValPisSt,
                                   PIE.BASE_COFINS as BaseCofins,
                                   PECAOS.VAL_BASE_COFINS_ST as ValBaseCofinsSt,
                                   PECAOS.VAL_COFINS_ST as ValCofinsSt,
                                   PECAOS.VAL_FRETE as ValFrete,
                                   PECAOS.VAL_SEGURO as ValSeguro,
                                   PECAOS.VAL_EMBALAGEM as ValEmbalagem,
                                   PECAOS.VAL_ENCARGOS_FINANCEIROS as ValEncargosFinanceiros,
                                   PECAOS.VAL_IPI as ValIpi,
                                   PECAOS.BASE_ICMS_RETIDO as BaseIcmsRetido,
                                   PECAOS.SOMA_ICMS_RETIDO as SomaIcmsRetido,
                                   PECAOS.CALC_ICMS_RETIDO_SEM_SOMARNF as CalcIcmsRetidoSemSomarNf,
                                   PECAOS.VAL_BC_FCP as ValBcFcp,
                                   PECAOS.ALIQ_ICMS_COMB_POBRE as AliqIcmsCombPobre,
                                   PECAOS.VAL_ICMS_COMB_POBREZA as ValIcmsCombPobreza,
                                   COALESCE(PCF.TIPO_CATEGORIA,PEC.IDENTIFICACAO) as Tipo
                              FROM OFI_PECA_OS PECAOS
                             INNER JOIN OFI_SOLICITACAO SOL ON (SOL.EMPRESA = PECAOS.EMPRESA AND SOL.REVENDA = PECAOS.REVENDA AND SOL.CONTATO = PECAOS.CONTATO AND SOL.NRO_SOLICITACAO = PECAOS.NRO_SOLICITACAO)
                             INNER JOIN PEC_ITEM_ESTOQUE PIE on (PIE.EMPRESA = PECAOS.EMPRESA and PIE.ITEM_ESTOQUE = PECAOS.ITEM_ESTOQUE)
                             INNER JOIN PEC_CATEGORIA PEC ON (PEC.EMPRESA = PIE.EMPRESA AND PIE.CATEGORIA = PEC.CATEGORIA)
                              LEFT OUTER JOIN PEC_CLASS_FISCAL PCF ON (PCF.CLASSIFICACAO = PIE.POSICAO_FISCAL AND PCF.COD_SEGMENTO_NCM = PIE.COD_SEGMENTO_NCM) 
                             WHERE PECAOS.EMPRESA = :Empresa
                               AND PECAOS.REVENDA = :Revenda
                               AND PECAOS.NRO_OS = :NroOs
                               {(ItemEstoque.HasValue ? $"AND PECAOS.ITEM_ESTOQUE = {ItemEstoque}" : "")}
                               AND PECAOS.QUANTIDADE > COALESCE(PECAOS.QTD_DEVOLVIDA,0)
                               {RetornaCondicaoSolPmsScania("SOL.")} ";

            // Bind parameters for the placeholders in the WHERE clause. Rows are read within
            // DbTransaction.
            return DbContext.ObterLista<FechaOsPecasOsParaUpdateModel>(SQL, new { Empresa, Revenda, NroOs, ItemEstoque }, DbTransaction);
        }

        /// <summary>
        /// Returns the requested parts of the current contact, shaped like ObterPecasOsParaUpdate
        /// rows. Columns the query does not read from the requested-parts tables, such as order
        /// number, workshop section and the franchise, ICMS and IRRF discounts, are filled with
        /// constants. When ItemEstoque is greater than zero, only that item is returned and the
        /// service-type filter is not applied. At the default of 0, the rows are limited to the
        /// order's TipoServicoOs.
        /// </summary>
        private List<FechaOsPecasOsParaUpdateModel> ObterPecasSolicitadaParaUpdate(int ItemEstoque = 0)
        {
            // The ternary inserts either a literal item filter or the :TipoServicoOs condition,
            // never both. The helper condition is built for the OS. alias, because in this query
            // the OFI_SOLICITACAO alias is OS, not SOL. ItemEstoquePub is selected here and
            // becomes part of the grouping key in ObterPecasSolicitadas.
            string SQL = $@"select OPS.EMPRESA as Empresa,
                                   OPS.REVENDA as Revenda,
                                   0 as NroOs,
                                   OPS.NRO_LANCAMENTO as NroLancamento,
                                   OPS.ITEM_ESTOQUE as ItemEstoque,
                                   OPS.QUANTIDADE as Quantidade,
                                   OPS.KIT as Kit,
                                   OS.TIPO_SERVICO as TipoServico,
                                   OS.TIPO_SERVICO_OS as TipoServicoOs,
                                   0 as SecaoOficina,
                                   OPS.TIPO_DESCONTO as TipoDesconto,
                                   1 as TipoLancamento,
                                   OPS.VAL_UNITARIO as ValUnitario,
                                   OPS.PER_DESCONTO as PerDesconto,
                                   OPS.VAL_DESCONTO as ValDesconto,
                                   0 as ValDescontoFranquia,
                                   0 as ValIcmsComoDesconto,
                                   0 as ValDescontoIrrf,
                                   OPS.CONTATO as Contato,
                                   OPS.NRO_SOLICITACAO as NroSolicitacao,
                                   PIE.ACRESCIMO_DESCONTO as AcrescimoDesconto,
                                   PIE.ITEM_ESTOQUE_PUB ItemEstoquePub,
                                   OPS.NRO_LANCAMENTO as NroLancamentoSol
                              FROM OFI_PECA_SOLICITADA OPS
                              INNER JOIN OFI_SOLICITACAO OS on (OS.EMPRESA = OPS.EMPRESA and OS.REVENDA = OPS.REVENDA and OS.CONTATO = OPS.CONTATO and OS.NRO_SOLICITACAO = OPS.NRO_SOLICITACAO)
                              INNER JOIN PEC_ITEM_ESTOQUE PIE on (PIE.EMPRESA = OPS.EMPRESA and PIE.ITEM_ESTOQUE = OPS.ITEM_ESTOQUE)
                             WHERE OPS.EMPRESA = :Empresa
                               AND OPS.REVENDA = :Revenda
                               AND OPS.CONTATO = :Contato 
                               {(ItemEstoque > 0 ? $" AND OPS.ITEM_ESTOQUE = {ItemEstoque}" : " AND OS.TIPO_SERVICO_OS = :TipoServicoOs ")}
                               {RetornaCondicaoSolPmsScania("OS.")}";


            // TipoServicoOs is always supplied, even when the item filter leaves the SQL without a
            // :TipoServicoOs placeholder.
            return DbContext.ObterLista<FechaOsPecasOsParaUpdateModel>(SQL, new { Empresa, Revenda, Contato, TipoServicoOs }, DbTransaction);
        }

        /// <summary>
        /// Combines part items and service items into one list for closing the order.
        /// ProcessaSolicitados and PerDesconto are passed on to the part builder, and
        /// ProcessaSolicitados also goes to the service builder.
        /// </summary>
        private List<FechaOsItensOsModel> ObterItensOs(bool ProcessaSolicitados = false, decimal PerDesconto = 0)
        {
            var ItensOs = new List<FechaOsItensOsModel>();
            // Part items must be added first, because the next line reads the list's count.
            ItensOs.AddRange(ObterItensOsPecas(ProcessaSolicitados, PerDesconto));
            // Passes the number of part items already in the list to the service builder. The
            // services are then appended after the parts.
            ItensOs.AddRange(ObterItensOsServicos(ItensOs.Count, ProcessaSolicitados));
            // The returned list holds the part items followed by the service items.
            return ItensOs;
        }
    }
}
