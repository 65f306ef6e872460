/*
 * Loads one active purchase note of vehicles (status 'A') and its vehicles from
 * FAT_MOVIMENTO_CAPA, FAT_MOVIMENTO_VEICULO, VEI_VEICULO and OFI_FICHA_SEGUIMENTO, and turns them
 * into the screen model used to receive those vehicles into stock.
 * ConsultaPrincipalEntradaVeiculos drives the main path: ConsultaNotaFiscalRecebimentoVeiculos
 * reads one note header, the key it returns feeds ConsultaInformacoesVeiculoRecebimentoVeiculos,
 * and both results go to RetornaInformacoesRecebimentoVeiculos. That method normalizes tax totals,
 * loads branch parameters and builds one VeiculosNota per vehicle, with optionals, special needs,
 * expenses and a generated description. The other public methods are small helpers that the screen
 * calls on their own: fixed combo lists, tab visibility rules, used-vehicle defaults and a vehicle
 * search. SQL is built by string concatenation with :name placeholders bound from anonymous
 * objects, and dates are inlined through DataHoraPSql in the syntax of the connected database.
 */
using System;
using System.Collections.Generic;
using MelveLin.DTO.Interfaces;
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.DTO.Interfaces.Veiculos;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.Veiculo;
using System.Linq;
using MelveLin.DTO.Enum;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Fabrica.GM.Modulo;
using MelveLin.Fabrica.Drabetix.Modulo;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Fabrica.VW.Modulo;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Extensions;
using MelveLin.Veiculos.Modulos;
using MelveLin.Infra.Modulos;
using Dapper;

namespace MelveLin.Veiculo.Modulo
{
    /// <summary>
    /// Extends BaseModulo, whose DbContext runs every query here. The class declares no fields of
    /// its own, so each method creates the helper modules it needs for the duration of the call.
    /// </summary>
    public class VeiRecebimentoVeiculosModulo : BaseModulo
    {
        #region Aba de Manutenção Entrada

        /// <summary>
        /// Lists the active notes of one empresa and revenda that have at least one vehicle with a
        /// follow-up record, for a quick pick list, and attaches a short vehicle list to each note.
        /// The first query returns one row per distinct note key. The loop then runs one more query
        /// per note, so the number of round trips grows with the number of notes matched.
        /// </summary>
        public List<ConsultaSimplificadaRecebimentoVeiculosResult> ConsultaSimplificadaNotasParaRecebimentoDeVeiculos(
            ParametrosConsultaNotaFiscalRecebimentoVeiculos parametros)
        {
            // DataHoraPSql receives this label so that date literals are written in the syntax of
            // the connected database. Any database that is not Oracle gets the SQL Server form.
            var connectionType = DbContext.IsOracle() ? "ORACLE" : "SQLSERVER";

            var retorno = new List<ConsultaSimplificadaRecebimentoVeiculosResult>();
            // DISTINCT collapses the join back to one row per note, because the vehicle joins
            // produce one row per vehicle on the note. The CAC_CONTATO outer join adds no selected
            // column here, and being a LEFT join it never removes a note that has no contact.
            var sqlBase = @" SELECT DISTINCT 
                                MC.EMPRESA AS Empresa,
                                MC.REVENDA AS Revenda,
                                MC.NUMERO_NOTA_FISCAL AS NumeroNotaFiscal,
                                MC.SERIE_NOTA_FISCAL AS SerieNotaFiscal,
                                MC.TIPO_TRANSACAO AS TipoTransacao,
                                MC.DTA_DOCUMENTO AS DtaDocumento,
                                MC.CONTADOR AS Contador
                                FROM FAT_MOVIMENTO_CAPA MC 
             INNER JOIN FAT_MOVIMENTO_VEICULO MV 
               ON (MC.EMPRESA = MV.EMPRESA AND 
                   MC.REVENDA = MV.REVENDA AND 
                   MC.TIPO_TRANSACAO = MV.TIPO_TRANSACAO AND 
                   MC.NUMERO_NOTA_FISCAL = MV.NUMERO_NOTA_FISCAL AND 
                   MC.SERIE_NOTA_FISCAL = MV.SERIE_NOTA_FISCAL AND 
                   MC.CONTADOR = MV.CONTADOR) 
             INNER JOIN VEI_VEICULO VE 
               ON (MV.EMPRESA = VE.EMPRESA AND 
                   MV.VEICULO = VE.VEICULO) 
             INNER JOIN OFI_FICHA_SEGUIMENTO FS 
               ON (VE.CHASSI = FS.CHASSI) 
             LEFT OUTER JOIN (SELECT EMPRESA, 
                                     REVENDA, 
                                     CONTATO, 
                                     REFERE_OUTRA_NF, 
                                     CONTATO_CANCEL_INDEVIDA 
                                FROM CAC_CONTATO) CC 
               ON (CC.EMPRESA = MC.EMPRESA AND 
                   CC.REVENDA = MC.REVENDA AND 
                   CC.CONTATO = MC.CONTATO) 
             WHERE MC.EMPRESA =  :Empresa
               AND MC.REVENDA =  :Revenda
               AND MC.STATUS = 'A'";

            // Each optional filter is appended only when its parameter is set. With all of them
            // empty, the query returns every active note of the empresa and revenda.
            if (parametros.NumeroNotaFiscal != null)
            {
                sqlBase += " AND MC.NUMERO_NOTA_FISCAL = :NumeroNotaFiscal";
            }
            if (parametros.DataFaturamento != null)
            {
                // The billing date is inlined as a literal through DataHoraPSql instead of being
                // bound as a parameter, and it is compared with equality.
                sqlBase += " AND MC.DTA_DOCUMENTO = " + parametros.DataFaturamento.DataHoraPSql(connectionType);
            }
            // The entry-date range applies only when both ends are given. A start date without an
            // end date is ignored rather than treated as open-ended, and BETWEEN includes both
            // ends.
            if (parametros.DataEntradaInicio != null)
            {
                if (parametros.DataEntradaFinal != null)
                {
                    sqlBase += " AND MC.DTA_ENTRADA_SAIDA BETWEEN " + parametros.DataEntradaInicio.DataHoraPSql(connectionType) + " AND " + parametros.DataEntradaFinal.DataHoraPSql(connectionType);
                }
            }

            // The anonymous object must supply every placeholder that can appear in the text:
            // Empresa, Revenda and NumeroNotaFiscal. NumeroNotaFiscal is passed whether or not its
            // filter was appended.
            retorno = DbContext.ObterLista<ConsultaSimplificadaRecebimentoVeiculosResult>(sqlBase, new { parametros.Empresa, parametros.Revenda, parametros.NumeroNotaFiscal });


            // sqlBase is reused for the per-note vehicle query, so the note query text is gone
            // after this point. Each note gets its own VeiculosDaNota list.
            foreach (var item in retorno)
            {
                // Filters on the full note key (number, series, transaction type and counter), so
                // vehicles from a note with the same number but a different series or counter are
                // not mixed in. The INNER JOIN to VEI_MODELO drops a vehicle whose model is
                // missing for the empresa. The LEFT JOIN to VEI_COR keeps a vehicle without a
                // registered color and leaves DesCor null.
                sqlBase = @"  SELECT 
                                VE.VEICULO AS Veiculo, 
                                VE.CHASSI AS Chassi, 
                                VE.MODELO AS Modelo, 
                                VM.DES_MODELO AS DesModelo,
                                VC.DES_COR AS DesCor
              FROM FAT_MOVIMENTO_VEICULO MV 
                   INNER JOIN VEI_VEICULO VE
                      ON (MV.EMPRESA = VE.EMPRESA AND
                          MV.VEICULO = VE.VEICULO)
                   INNER JOIN OFI_FICHA_SEGUIMENTO FS
                      ON (FS.CHASSI = VE.CHASSI)
                   LEFT OUTER JOIN GMC_SIGA_VEICULO SV
                      ON (SV.EMPRESA = VE.EMPRESA AND
                          SV.VEICULO = VE.VEICULO)
                   INNER JOIN VEI_MODELO VM ON (VM.EMPRESA = VE.EMPRESA 
                                            AND VM.MODELO = VE.MODELO)  
                   LEFT JOIN VEI_COR VC on (VC.COR = VE.COR and VC.EMPRESA = VE.EMPRESA)
             WHERE MV.EMPRESA = :Empresa
               AND MV.REVENDA = :Revenda
               AND MV.NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
               AND MV.SERIE_NOTA_FISCAL = :SerieNotaFiscal
               AND MV.TIPO_TRANSACAO = :TipoTransacao
               AND MV.CONTADOR = :Contador
               AND MV.VEICULO = VE.VEICULO";

                // Empresa and Revenda come from the request and the rest of the key from the note
                // row. The two agree because the first query filtered on the same empresa and
                // revenda.
                item.VeiculosDaNota = DbContext.ObterLista<InfoVeiculosDaNotaSimplificada>(sqlBase, new
                {
                    parametros.Empresa,
                    parametros.Revenda,
                    item.NumeroNotaFiscal,
                    item.SerieNotaFiscal,
                    item.TipoTransacao,
                    item.Contador
                });
            }

            return retorno;
        }

        /// <summary>
        /// Entry point for the main receiving tab. It reads one note with the request filters and
        /// reads that note's vehicles by the note's own key. It then hands both, together with the
        /// request's empresa, revenda and RevendaCompromisso flag, to
        /// RetornaInformacoesRecebimentoVeiculos. The three module interfaces are passed through
        /// unchanged and are used there for factory order numbers, special needs and fiscal
        /// classification.
        /// </summary>
        public InformacoesSaidaVeiculosResult ConsultaPrincipalEntradaVeiculos(ParametrosAbaManutencaoRecebimentoVeiculos parametros,
            IVeiPedidoModulo veiPedidoModulo, IOfiNecessidadeEspecialModulo necessidadeEspecialModulo, IPecClassFiscalModulo pecClassFiscalModulo)
        {
            var notaFiscal = ConsultaNotaFiscalRecebimentoVeiculos(parametros);

            // The vehicle query is keyed by values read back from the note row, so a note found
            // without a note number in the request still supplies its own number to the vehicle
            // query.
            var modelParametrosVeiculos = new ParametrosConsultaVeiculoRecebimentoVeiculos
            {
                Empresa = parametros.Empresa,
                Revenda = parametros.Revenda,
                NumeroNotaFiscal = notaFiscal.NumeroNotaFiscal,
                SerieNotaFiscal = notaFiscal.SerieNotaFiscal,
                TipoTransacao = notaFiscal.TipoTransacao,
                Contador = notaFiscal.Contador
            };

            var infoVeiculosNota = ConsultaInformacoesVeiculoRecebimentoVeiculos(modelParametrosVeiculos);

            // RevendaCompromisso is copied from the request so the builder knows whether the note
            // query selected that column.
            var result = new RetornaInformacoesSaidaVeiculosModel()
            {
                Empresa = parametros.Empresa,
                Revenda = parametros.Revenda,
                RevendaCompromisso = parametros.RevendaCompromisso,
                InfoNotaFiscal = notaFiscal,
                InfoVeiculosNota = infoVeiculosNota
            };

            return RetornaInformacoesRecebimentoVeiculos(result, veiPedidoModulo, necessidadeEspecialModulo,
                pecClassFiscalModulo);
        }

        #endregion
        /// <summary>
        /// Reads the full header of one active note, plus a few fields taken from its vehicle and
        /// follow-up rows. Series, transaction type and counter are always required, while the
        /// number and the dates are optional filters. DISTINCT removes only exact duplicates, and
        /// vehicle-level columns can differ per vehicle, so a note with several vehicles can
        /// produce several rows while the method returns a single model.
        /// </summary>
        public ConsultaNotaFiscalRecebimentoVeiculosModel ConsultaNotaFiscalRecebimentoVeiculos(ParametrosAbaManutencaoRecebimentoVeiculos parametros)
        {
            // This is the same database-type label used in the quick search; it selects the
            // date-literal syntax that DataHoraPSql produces.
            var tipoConexao = DbContext.IsOracle() ? "ORACLE" : "SQLSERVER";
            // The select list ends without a FROM so the optional REVENDA_COMPROMISSO column can
            // be appended before the FROM clause. ICMSDESONERADO_DESCONTADONOTA is coalesced to
            // 'N', so a null column reads as "not deducted" in the later switch that maps 'S' to
            // true.
            var sql = @" SELECT DISTINCT 
                                MC.EMPRESA AS Empresa,
                                MC.REVENDA AS Revenda,
                                MC.NUMERO_NOTA_FISCAL AS NumeroNotaFiscal,
                                MC.SERIE_NOTA_FISCAL AS SerieNotaFiscal,
                                MC.TIPO_TRANSACAO AS TipoTransacao,
                                MC.CONTADOR AS Contador,
                                MC.STATUS AS Status,
                                MC.CONTATO AS Contato,
                                MC.CLIENTE AS Cliente,
                                MC.DTA_DOCUMENTO AS DtaDocumento,
                                MC.DTA_ENTRADA_SAIDA AS DtaEntradaSaida,
                                MC.FATOPERACAO AS FatoOperacao,
                                MC.DEPARTAMENTO AS Departamento,
                                MC.VIA_TRANSPORTE AS ViaTransporte,
                                MC.MOTIVO AS Motivo,
                                MC.OPERACAO AS Operacao,
                                MC.MODALIDADE AS Modalidade,
                                MC.TOT_NOTA_FISCAL AS TotNotaFiscal,
                                MC.VAL_BASE_IPI AS ValBaseIpi,
                                MC.TOT_IPI AS TotIpi,
                                MC.VALDESCONTO AS ValDesconto,
                                MC.VAL_SEGURO AS ValSeguro,
                                MC.VAL_FRETE AS ValFrete,
                                MC.BASE_ICMS_FSEE AS BaseIcmsFsee,
                                MC.VAL_ICM_FRETE_SEGURO AS ValIcmFreteSeguro,
                                MC.VAL_ISENTO_FSEE AS ValIsentoFsee,
                                MC.VAL_OUTROS_FSEE AS ValOutrosFsee,
                                MC.DIFER_ICMS_REDUZ_FSEE AS DiferIcmsReduzFsee,
                                MC.VAL_ENCARGOS_FINANCEIROS AS ValEncargosFinanceiros,
                                MC.PLANO_CAPITALIZACAO AS PlanoCapitalizacao,
                                MC.BC_OPER_PROPRIA AS BcOperPropria,
                                MC.VAL_CONTRIBUICAO AS ValContribuicao,
                                MC.VAL_FLOOR_PLAN AS ValFloorPlan,
                                MC.VAL_HOLDBACK AS ValHoldback,
                                MC.BASE_ICMS_FRETE AS BaseIcmsFrete,
                                MC.VAL_ICMS_FRETE AS ValIcmsFrete,
                                MC.BASE_ICMS_SEGURO AS BaseIcmsSeguro,
                                MC.VAL_ICMS_SEGURO AS ValIcmsSeguro,
                                MC.VAL_BASE_ICMS AS ValBaseIcms,
                                MC.VAL_ICMS AS ValIcms,
                                MC.VAL_BASE_ICM_RETIDO AS ValBaseIcmRetido,
                                MC.VAL_ICMS_RETIDO AS ValIcmsRetido,
                                MC.VAL_BC_FCP AS ValBcFcp,
                                MC.VAL_FCP_ST AS ValFcpSt,
                                MC.VAL_BCFCP_ST AS ValBcfcpSt,
                                MC.VAL_BCICMS_UF_DEST AS ValBcicmsUfDest,
                                MC.VAL_ICMS_PARTIL_UF_DEST AS ValIcmsPartilUfDest,
                                MC.VAL_ICMS_PARTIL_UF_REM AS ValIcmsPartilUfRem,
                                MC.VAL_ICMS_COMB_POBREZA AS ValIcmsCombPobreza,
                                MC.VAL_BASE_PIS_SUBTRIBUTA AS ValBasePisSubtributa,
                                MC.VAL_PIS_SUBST_TRIBUTARIA AS ValPisSubstTributaria,
                                MC.VAL_BASE_COFINS_SUBTRIBUTA AS ValBaseCofinsSubtributa,
                                MC.VAL_COFINS_SUBST_TRIBUTA AS ValCofinsSubstTributa,
                                MC.TOT_MERCADORIA AS TotMercadoria,
                                VE.PEDIDO AS Pedido,
                                VE.VENDEDOR_VEICULO AS VendedorVeiculo,
                                FS.TIPO_PINTURA AS TipoPintura,
                                FS.PACOTE AS Pacote,
                                MC.VAL_BONIFICACAO_VEICULO AS ValBonificacaoVeiculo,
                                MC.NFE_CHAVE_ACESSO AS NfeChaveAcesso,
                                MC.USADO_CR_EMPRESA AS UsadoCrEmpresa,
                                MC.USADO_CR_REVENDA AS UsadoCrRevenda,
                                FS.PAIS_ORIGEM AS PaisOrigem,
                                FS.DTA_GARANTIA_USADO AS DtaGarantiaUsado,
                                MC.USADO_CR_TITULO AS UsadoCrTitulo,
                                MC.USADO_CR_DUPLICATA AS UsadoCrDuplicata,
                                FS.CHASSI_PAIS_ORIGEM AS ChassiPaisOrigem,
                                MC.USADO_CR_CLIENTE AS UsadoCrCliente,
                                MC.USADO_CR_TIPO AS UsadoCrTipo,
                                MC.TIPO_INDUSTRIALIZACAO AS TipoIndustrializacao,
                                MC.SOMA_ICMS_NORMAL AS SomaIcmsNormal,
                                MC.NOTA_PRODUTO_IMPORTADO AS NotaProdutoImportado,
                                VE.CODIGO_FCI AS CodigoFci,
                                VE.PRECO_ECOMMERCE AS PrecoEcommerce,
                                VE.DISPONIVEL_ECOMMERCE AS DisponivelEcommerce,
                                MC.IMPOSTO_IMPORTACAO AS ImpostoImportacao,
                                MC.VAL_DESP_ADUANEIRA AS ValDespAduaneira,
                                MC.VAL_SERVICO_COMANDER AS ValServicoComander,
                                MC.VAL_BASE_PIS AS ValBasePis,
                                MC.VAL_PIS AS ValPis,
                                MC.VAL_BASE_COFINS AS ValBaseCofins,
                                MC.VAL_COFINS AS ValCofins,
                                MC.COD_MODELO_NF_USOFISCAL AS CodModeloNfUsofiscal,
                                MC.SOMAR_II_TOTAL_NF AS SomarIiTotalNf,
                                MC.BASE_ICMS_AUX_OUTROS AS BaseIcmsAuxOutros,
                                MC.VALOR_ICMS_AUX_OUTROS AS ValorIcmsAuxOutros,
                                MV.ALIQ_ICMS_AUX_OUTROS AS AliqIcmsAuxOutros,
                                MV.CODTRIBUTACAO_VEICULO AS CodtributacaoVeiculo,
                                MC.VAL_BASE_MAJORACAO_COFINS AS ValBaseMajoracaoCofins,
                                MC.VAL_MAJORACAO_COFINS AS ValMajoracaoCofins,
                                MC.VAL_AFRMM AS ValAfrmm,
                                MV.VAL_TOTAL ValTotal,
                                MC.ICMS_DESONERADO AS IcmsDesonerado,
                                MC.MOTIVO_DESONERACAO AS MotivoDesoneracao,
                                COALESCE(MC.ICMSDESONERADO_DESCONTADONOTA, 'N') AS IcmsdesoneradoDescontadonota,
                                MC.NOME_ARQ_DANFE AS NomeArqDanfe,
                                CC.REFERE_OUTRA_NF AS RefereOutraNf,
                                CC.CONTATO_CANCEL_INDEVIDA AS ContatoCancelIndevida,
                                VE.COD_EAN_GTIN AS CodEanGtin,
                                VE.COD_EAN_TRIB_GTIN AS CodEanTribGtin,
                                MC.ORIGEM_BIRCAR_RENAULT AS OrigemBircarRenault,
                                MC.BASE_ICMSRET_ARECOLHER AS BaseIcmsretARecolher,
                                MC.VALOR_ICMSRET_ARECOLHER AS ValorIcmsretARecolher,
                                MC.VAL_DESC_INCONDICIONAL AS ValDescIncondicional,
                                MC.VAL_FUNDO_RESERVA AS ValFundoReserva,
                                MC.NFE_REFERENCIAL_CHAVE_ACESSO AS NfeReferencialChaveAcesso";


            // The column is added only on request, and RetornaInformacoesRecebimentoVeiculos reads
            // InfoNotaFiscal.RevendaCompromisso under the same flag, so both checks must change
            // together. Comparing with true also treats a null flag as false.
            if (parametros.RevendaCompromisso == true)
            {
                sql += ", MC.REVENDA_COMPROMISSO RevendaCompromisso";
            }

            // This clause must come after every optional select column and before the optional
            // filters. The join chain matches the quick search, so a note is found only when at
            // least one of its vehicles has a VEI_VEICULO row for the same empresa and a follow-up
            // record for its chassis.
            sql += @" FROM FAT_MOVIMENTO_CAPA MC 
             INNER JOIN FAT_MOVIMENTO_VEICULO MV 
               ON (MC.EMPRESA = MV.EMPRESA AND 
                   MC.REVENDA = MV.REVENDA AND 
                   MC.TIPO_TRANSACAO = MV.TIPO_TRANSACAO AND 
                   MC.NUMERO_NOTA_FISCAL = MV.NUMERO_NOTA_FISCAL AND 
                   MC.SERIE_NOTA_FISCAL = MV.SERIE_NOTA_FISCAL AND 
                   MC.CONTADOR = MV.CONTADOR) 
             INNER JOIN VEI_VEICULO VE 
               ON (MV.EMPRESA = VE.EMPRESA AND 
                   MV.VEICULO = VE.VEICULO) 
             INNER JOIN OFI_FICHA_SEGUIMENTO FS 
               ON (VE.CHASSI = FS.CHASSI) 
             LEFT OUTER JOIN (SELECT EMPRESA, 
                                     REVENDA, 
                                     CONTATO, 
                                     REFERE_OUTRA_NF, 
                                     CONTATO_CANCEL_INDEVIDA 
                                FROM CAC_CONTATO) CC 
               ON (CC.EMPRESA = MC.EMPRESA AND 
                   CC.REVENDA = MC.REVENDA AND 
                   CC.CONTATO = MC.CONTATO) 
             WHERE MC.EMPRESA =  :Empresa
               AND MC.REVENDA =  :Revenda
               AND MC.SERIE_NOTA_FISCAL = :SerieNotaFiscal
               AND MC.TIPO_TRANSACAO = :TipoTransacao
               AND MC.CONTADOR = :Contador
               AND MC.STATUS = 'A' ";

            // The optional filters mirror the quick search: the number only when given, the
            // document date by equality, and the entry dates only when both ends are set.
            if (parametros.NumeroNotaFiscal != null)
            {
                sql += " AND MC.NUMERO_NOTA_FISCAL = :NumeroNotaFiscal";
            }

            if (parametros.DataFaturamento != null)
            {
                sql += " AND MC.DTA_DOCUMENTO = " + parametros.DataFaturamento.DataHoraPSql(tipoConexao);
            }

            if (parametros.DataEntradaInicio != null)
            {
                if (parametros.DataEntradaFinal != null)
                {
                    sql += " AND MC.DTA_ENTRADA_SAIDA BETWEEN " + parametros.DataEntradaInicio.DataHoraPSql(tipoConexao) + " AND " + parametros.DataEntradaFinal.DataHoraPSql(tipoConexao);
                }
            }

            // Supplies every placeholder that may appear. Empresa, revenda, series, transaction
            // type and counter are always used, and the number is passed whether or not its filter
            // was added.
            return DbContext.Obter<ConsultaNotaFiscalRecebimentoVeiculosModel>(sql, new
            {
                parametros.Empresa,
                parametros.Revenda,
                parametros.NumeroNotaFiscal,
                parametros.SerieNotaFiscal,
                parametros.TipoTransacao,
                parametros.Contador
            });
        }

        /// <summary>
        /// Lists the vehicles of one note, keyed by the full note key, with the fields that the
        /// receiving screen shows and edits per vehicle. RetornaInformacoesRecebimentoVeiculos
        /// consumes these rows and copies most columns one by one into VeiculosNota.
        /// </summary>
        public List<ConsultaVeiculoRecebimentoVeiculosModel> ConsultaInformacoesVeiculoRecebimentoVeiculos(
            ParametrosConsultaVeiculoRecebimentoVeiculos parametros)
        {
            // The three RENAVAM columns share one rule, and all three test FS.MODELO_RENAVAM. When
            // it is null, values come from the vehicle model: the import variant is used when the
            // chassis does not start with 9B and that variant is non-zero, otherwise the plain
            // model value. When it is set, all three come from the follow-up record. Example:
            // MODELO_RENAVAM null, a chassis starting with 3A and TIPO_RENAVAM_IMPORT 7 give
            // TipoRenavam 7. PosicaoFiscal prefers the model's value over the vehicle's.
            var sqlBase = @" SELECT 
                                VE.VEICULO AS Veiculo, 
                                VE.CHASSI AS Chassi, 
                                VE.MODELO AS Modelo, 
                                VE.DTA_INICIO_CORRECAO AS DtaInicioCorrecao, 
                                VE.DTA_FIM_CORRECAO AS DtaFimCorrecao, 
                                VE.DTA_COMPRA_FABRICA AS DtaCompraFabrica, 
                                VE.PEDIDO AS Pedido, 
                                VE.COR AS Cor, 
                                VE.FORMULA AS Formula, 
                                VE.TIPO_COMERCIALIZACAO AS TipoComercializacao, 
                                VE.QUILOMETRAGEM AS Quilometragem,
                                VE.NOVO_USADO AS NovoUsado, 
                                VE.TIPO_VEICULO AS TipoVeiculo, 
                                VE.VAL_COMPRA AS ValCompra, 
                                VE.TRIBUTA_VEICULO AS TributaVeiculo, 
                                VE.TRIBUTA_FRETE AS TributaFrete, 
                                VE.TRIBUTA_SEGURO AS TributaSeguro,
                                VE.TRIBUTA_OPCIONAIS AS TributaOpcionais, 
                                VE.DES_VEICULO AS DesVeiculo, 
                                VM.DESCRICAO_PADRAO AS DescricaoPadrao,
                                VE.VENDEDOR_VEICULO AS VendedorVeiculo, 
                                FS.PLACA AS Placa, 
                                FS.RENAVAM AS Renavam, 
                                FS.OBSERVACAO AS Observacao, 
                                FS.MOTORIZACAO AS Motorizacao, 
                                FS.IDENTIFICACAO AS Identificacao, 
                                FS.PORTAS AS Portas, 
                                FS.PACOTE AS Pacote, 
                                FS.CODIGO_SEMI_CLARO AS CodigoSemiClaro, 
                                FS.ANO_FABRICACAO AS AnoFabricacao, 
                                FS.ANO_MODELO AS AnoModelo, 
                                FS.DTA_GARANTIA_USADO AS DtaGarantiaUsado, 
                                FS.ACABAMENTO AS Acabamento, 
                                FS.MOTOR AS Motor, 
                                FS.CABINA AS Cabina, 
                                FS.CAMBIO AS Cambio, 
                                FS.CEP_PLACA AS CepPlaca, 
                                FS.VERSAO AS Versao, 
                                FS.DIFERENCIAL AS Diferencial, 
                                FS.COD_CHAVE AS CodChave, 
                                VE.CATEGORIA_VEICULO AS CategoriaVeiculo, 
                                FS.CILINDRADA AS Cilindrada,
                                FS.COMBUSTIVEL AS Combustivel, 
                                MV.ALIQUOTA_ICMS AS AliquotaIcms, 
                                MV.CODFISCAL_OPERACAO AS CodfiscalOperacao, 
                                MV.VAL_TOTAL AS ValTotal,
                                MV.VAL_OPCIONAIS AS ValOpcionais,
                                MV.VAL_BASE_ICMS_RETIDO ValBaseIcmsRetido,
                                MV.VAL_ICMS_RETIDO ValIcmsRetido,
                                SV.ORIGEM_CAPTACAO AS OrigemCaptacao, 
                                SV.STATUS AS Status, 
                                SV.LOCALIZACAO AS Localizacao, 
                                SV.DTA_GARANTIA_FABRICA AS DtaGarantiaFabrica, 
                                FS.GUIA_IMPORTACAO AS GuiaImportacao, 
                                FS.DTA_GUIA_IMPORTACAO AS DtaGuiaImportacao, 
                                FS.DOC_IMPORTACAO AS DocImportacao,
                                FS.DTA_IMPORTACAO AS DtaImportacao, 
                                VE.FP_JUROS1 AS FpJuros1,
                                FS.TIPO_PINTURA AS TipoPintura,
                                VE.FP_DIAS1 AS FpDias1, 
                                VE.FP_JUROS2 AS FpJuros2, 
                                VE.LOCALIZACAO AS LocalizacaoVeiculo, 
                                VE.FP_DIAS2 AS FpDias2, 
                                VE.FP_JUROS3 AS FpJuros3, 
                                VE.FP_DIAS3 AS FpDias3, 
                                VE.FP_JUROS4 AS FpJuros4, 
                                FS.PAIS_ORIGEM AS PaisOrigem, 
                                VE.FP_DIAS4 AS FpDias4, 
                                VE.FP_JUROS5 AS FpJuros5, 
                                VE.FP_DIAS5 AS FpDias5, 
                                VE.RESERVADO as Reservado,
                                FS.RODADO_TRASEIRO AS RodadoTraseiro, 
                                FS.CHASSI_PAIS_ORIGEM AS ChassiPaisOrigem, 
                                VE.ALIQ_MAJORACAO_COFINS AS AliqMajoracaoCofins, 
                                FS.RODADO_DIANTEIRO AS RodadoDianteiro, 
                                FS.SERIE_EIXO_DIANTEIRO AS SerieEixoDianteiro, 
                                FS.SERIE_EIXO_TRASEIRO AS SerieEixoTraseiro, 
                                FS.SERIE_EIXO_TRANSMISSAO AS SerieEixoTransmissao, 
                                FS.TIPO_TRACAO AS TipoTracao, 
                                FS.EDICAO AS Edicao, 
                                MV.VAL_BASE_PIS AS ValBasePis,  
                                FS.MUNICIPIO_DESEMBARACO AS MunicipioDesembaraco, 
                                FS.UF_DESEMBARACO AS UfDesembaraco, 
                                FS.COD_EXPORTADOR AS CodExportador, 
                                FS.NFE_SEQ_ADICAO AS NfeSeqAdicao, 
                                FS.NFE_NUMERO_ADICAO AS NfeNumeroAdicao, 
                                MV.CODTRIBUTACAO_VEICULO AS CodtributacaoVeiculo,
                                CASE 
                                    WHEN FS.MODELO_RENAVAM IS NULL THEN 
                                        CASE 
                                            WHEN VE.CHASSI NOT LIKE '9B%' AND COALESCE(VM.ESPECIE_RENAVAM_IMPORT,0)<>0 THEN VM.ESPECIE_RENAVAM_IMPORT 
                                            ELSE VM.ESPECIE_RENAVAM 
                                        END 
                                    ELSE FS.ESPECIE_RENAVAM 
                                END AS EspecieRenavam, 
                                CASE 
                                    WHEN FS.MODELO_RENAVAM IS NULL THEN 
                                        CASE 
                                            WHEN VE.CHASSI NOT LIKE '9B%' AND COALESCE(VM.TIPO_RENAVAM_IMPORT,0)<>0 THEN VM.TIPO_RENAVAM_IMPORT 
                                            ELSE VM.TIPO_RENAVAM 
                                        END 
                                    ELSE FS.TIPO_RENAVAM 
                                END AS TipoRenavam, 
                                CASE 
                                    WHEN FS.MODELO_RENAVAM IS NULL THEN 
                                        CASE 
                                            WHEN VE.CHASSI NOT LIKE '9B%' AND COALESCE(VM.MODELO_RENAVAM_IMPORT,0)<>0 THEN VM.MODELO_RENAVAM_IMPORT 
                                            ELSE VM.MODELO_RENAVAM 
                                        END 
                                    ELSE FS.MODELO_RENAVAM 
                                END AS ModeloRenavam,
                                VM.DES_MODELO AS DesModelo,
                                VC.DES_COR AS DesCor,
                                MV.VAL_BASE_PIS_SUBTRIBUTARIA AS ValBasePisSubtributaria, 
                                MV.VAL_PIS_SUBTRIBUTARIA AS ValPisSubtributaria,        
                                COALESCE(VM.POSICAO_FISCAL, VE.POSICAO_FISCAL) AS PosicaoFiscal,   
                                MV.VAL_BASE_COFINS_SUBTRIBUTARIA AS ValBaseCofinsSubtributaria, 
                                MV.VAL_COFINS_SUBTRIBUTARIA AS ValCofinsSubtributaria, 
                                FS.POTENCIA_MOTOR AS PotenciaMotor, 
                                MV.IMPOSTO_IMPORTACAO AS ImpostoImportacao, 
                                MV.VALOR_ICMS_AUX_OUTROS AS ValorIcmsAuxOutros, 
                                MV.BASE_ICMS_AUX_OUTROS AS BaseIcmsAuxOutros, 
                                MV.ALIQ_ICMS_AUX_OUTROS AS AliqIcmsAuxOutros, 
                                MV.VAL_BASE_MAJORACAO_COFINS AS ValBaseMajoracaoCofins, 
                                MV.VAL_MAJORACAO_COFINS AS ValMajoracaoCofins, 
                                MV.ICMS_DESONERADO AS IcmsDesonerado, 
                                MV.PCT_COFINS PctCofins,
                                FS.EQ_CONTROLADOR AS EqControlador, 
                                FS.EQ_TRANSFERENCIA AS EqTransferencia, 
                                FS.EQ_TURBO AS EqTurbo, 
                                FS.EQ_POTENCIA_RPM AS EqPotenciaRpm, 
                                FS.EQ_BOMBA_INJETORA AS EqBombaInjetora, 
                                FS.EQ_SO_CPL AS EqSoCpl, 
                                FS.EQ_SERIE_GERADOR AS EqSerieGerador, 
                                FS.EQ_POTENCIA_TENSAO AS EqPotenciaTensao, 
                                FS.EQ_REGIME_OPERACAO AS EqRegimeOperacao, 
                                FS.EQ_GARANTIA AS EqGarantia, 
                                FS.EQ_FILTRO_AR AS EqFiltroAr, 
                                FS.EQ_FILTRO_LUBRIFICANTE AS EqFiltroLubrificante, 
                                FS.EQ_FILTRO_COMBUSTIVEL AS EqFiltroCombustivel, 
                                FS.EQ_FILTRO_DAGUA AS EqFiltroDagua, 
                                FS.EQ_ENTREGA_STARTUP AS EqEntregaStartup, 
                                FS.EQ_SERIE_MODELO AS EqSerieModelo, 
                                FS.EQ_MOTOR AS EqMotor, 
                                FS.EQ_STARTUP AS EqStartup, 
                                MV.VAL_BC_FCP AS ValBcFcp, 
                                MV.ALIQ_ICMS_COMB_POBRE AS AliqIcmsCombPobre, 
                                MV.VAL_ICMS_COMB_POBREZA AS ValIcmsCombPobreza, 
                                MV.VAL_BCFCP_ST AS ValBcfcpSt, 
                                MV.ALIQ_FCP_ST AS AliqFcpSt, 
                                MV.VAL_FCP_ST AS ValFcpSt, 
                                MV.VAL_BCICMS_UF_DEST AS ValBcicmsUfDest,      
                                MV.ALIQ_ICMS_UF_DESTINO AS AliqIcmsUfDestino, 
                                MV.VAL_ICMS_PARTIL_UF_DEST AS ValIcmsPartilUfDest,  
                                MV.ALIQ_ICMS_UF_ENVOLVI AS AliqIcmsUfEnvolvi,  
                                MV.VAL_ICMS_PARTIL_UF_REM AS ValIcmsPartilUfRem,  
                                FS.DTA_PRODUCAO AS DtaProducao, 
                                VE.COM_AVALIAS AS ComAvalias, 
                                VE.DES_AVALIAS AS DesAvalias, 
                                VE.COD_EAN_GTIN AS CodEanGtin, 
                                VE.COD_EAN_TRIB_GTIN AS CodEanTribGtin, 
                                VE.CODIGO_FCI AS CodigoFci, 
                                VE.PRECO_ECOMMERCE AS PrecoEcommerce, 
                                VE.DISPONIVEL_ECOMMERCE AS DisponivelEcommerce, 
                                MV.PCT_PIS AS PctPis, 
                                MV.PCT_COFINS AS PctCofins, 
                                MV.BASE_ICMS_FSEE AS BaseIcmsFsee,
                                MV.VAL_ICMS_FRETE_SEGURO AS ValIcmsFreteSeguro,
                                MV.VAL_ISENTO_FSEE AS ValIsentoFsee,
                                MV.VAL_OUTROS_FSEE AS ValOutrosFsee,
                                MV.VAL_ENCARGOS_FINANCEIROS AS ValEncargosFinanceiros,
                                MV.BASE_ICMS_RET_ULT_COMPRA AS BaseIcmsRetUltCompra, 
                                MV.VAL_ICMS_RET_ULT_COMPRA AS ValIcmsRetUltCompra, 
                                MV.ALIQ_ICMS_RET_ULT_COMPRA AS AliqIcmsRetUltCompra, 
                                MV.BASE_ICMS_ULT_COMPRA AS BaseIcmsUltCompra, 
                                MV.VAL_ICMS_ULT_COMPRA AS ValIcmsUltCompra, 
                                MV.ALIQ_ICMS_ULT_COMPRA AS AliqIcmsUltCompra, 
                                MV.EMPRESA AS Empresa, 
                                MV.VAL_ICMS_DIFERIDO ValIcmsDiferido,
                                MV.REVENDA AS Revenda, 
                                VE.COR_INTERNA AS CorInterna
              FROM FAT_MOVIMENTO_VEICULO MV 
                   INNER JOIN VEI_VEICULO VE
                      ON (MV.EMPRESA = VE.EMPRESA AND
                          MV.VEICULO = VE.VEICULO)
                   INNER JOIN OFI_FICHA_SEGUIMENTO FS
                      ON (FS.CHASSI = VE.CHASSI)
                   LEFT OUTER JOIN GMC_SIGA_VEICULO SV
                      ON (SV.EMPRESA = VE.EMPRESA AND
                          SV.VEICULO = VE.VEICULO)
                   INNER JOIN VEI_MODELO VM ON (VM.EMPRESA = VE.EMPRESA 
                                            AND VM.MODELO = VE.MODELO)  
                   LEFT JOIN VEI_COR VC on (VC.COR = VE.COR and VC.EMPRESA = VE.EMPRESA)
             WHERE MV.EMPRESA =  :Empresa
               AND MV.REVENDA =  :Revenda
               AND MV.NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
               AND MV.SERIE_NOTA_FISCAL = :SerieNotaFiscal
               AND MV.TIPO_TRANSACAO = :TipoTransacao
               AND MV.CONTADOR = :Contador
               AND MV.VEICULO = VE.VEICULO";

            // Returns one row per vehicle on the note. A note with no matching follow-up record or
            // model gives an empty list, and the builder then produces an empty VeiculosNota list.
            return DbContext.ObterLista<ConsultaVeiculoRecebimentoVeiculosModel>(sqlBase, new
            {
                parametros.Empresa,
                parametros.Revenda,
                parametros.NumeroNotaFiscal,
                parametros.SerieNotaFiscal,
                parametros.TipoTransacao,
                parametros.Contador
            });

        }

        /// <summary>
        /// Builds the whole screen result from the header row and the vehicle rows. It first loads
        /// branch context (brand, revenda helper, vehicle parameters, UF and supplier) and checks
        /// that the note belongs to the requesting branch. It then maps header flags and tax
        /// totals, walks the vehicles and enriches each one with lookups, and finally overlays
        /// per-vehicle PIS/COFINS sums onto the header. Several result fields are written more than
        /// once, so the order of the blocks decides which value wins.
        /// </summary>
        public InformacoesSaidaVeiculosResult RetornaInformacoesRecebimentoVeiculos(RetornaInformacoesSaidaVeiculosModel model,
            IVeiPedidoModulo veiPedidoModulo, IOfiNecessidadeEspecialModulo necessidadeEspecialModulo, IPecClassFiscalModulo pecClassFiscalModulo)
        {
            // fatorDivisaoFatorICMS is used only as the default volume count of 1. fatorDivisao
            // turns ratios into percentages, and mesesICMSCalculo is the multiplier in the SP
            // ICMS-others estimate below.
            const int fatorDivisaoFatorICMS = 1;
            const int fatorDivisao = 100;
            const int mesesICMSCalculo = 12;
            char? cancela1 = 'N';
            long? contatoCancelamento = null;
            long? contatoNFCancel = null;
            // sequencia starts at 0 and is incremented before each use, so the first vehicle gets
            // Sequencia 1 and the second gets 2.
            int? sequencia = 0;
            // The accumulators start at 0 rather than null so the first += yields a number. With
            // lifted decimal? addition, a total becomes null as soon as one vehicle contributes
            // null, and a null total fails the > 0 tests after the loop.
            decimal? valBasePIS = 0;
            decimal? valPISSUBTS = 0;
            decimal? valBaseCOFINS = 0;
            decimal? valCOFINSSUBTS = 0;

            // The brand code is compared later with literal codes (HOND, TOYO, NISS) to switch
            // brand-specific behavior. campoAuxiliar supplies TipoMarca. parametros supplies
            // Fonte, ObrigarLotacao, CopiarDespesas and BloquearDtaDocumento. ufs holds the branch
            // state and is compared with "SP".
            var marca = GerMarcaModulo.ObterMarca(model.Empresa, model.Revenda);
            var campoAuxiliar = new GerRevendaModulo(model.Empresa, model.Revenda);
            var parametros = new VeiParametroModulo().ObterVeiParametro(model.Empresa, model.Revenda);
            var ufs = GerRevendaModulo.GetUF(model.Empresa, model.Revenda);

            // The note's customer is the supplier of the vehicles. Cliente must be set, because
            // .Value on a null nullable throws InvalidOperationException. The customer's UfEntrega
            // selects the fiscal operation below.
            var cliente = new FatClienteModulo().GetFatCliente(model.InfoNotaFiscal.Cliente!.Value);

            // ChamaImportaNota starts true and is set again by the RefereOutraNf switch.
            var result = new InformacoesSaidaVeiculosResult
            {
                ChamaImportaNota = true
            };


            // Rejects a note from another branch with a PreconditionFailed error that names the
            // note's empresa.revenda, so the entry is made where the note belongs. Nothing has
            // been written at this point.
            if ((model.InfoNotaFiscal.Empresa != 0 && model.InfoNotaFiscal.Revenda != 0) && model.InfoNotaFiscal.Empresa != model.Empresa || model.InfoNotaFiscal.Revenda != model.Revenda)
            {
                throw new BeltaroException($"Esta nota pertence a filial [ {model.InfoNotaFiscal.Empresa}.{model.InfoNotaFiscal.Revenda} ] \r\n Efetue a entrada na revenda de origem.", statusCode: (int)HttpStatusCodes.PreconditionFailed);
            }

            // The operation list is per branch. The first entry that matches the note's
            // transaction type and the supplier's delivery UF becomes InfoOperacao. Its
            // SubtipoTransacao is read later without a check (retained ICMS, expenses and the
            // subtype fields), so the code expects such an operation to be configured.
            var fillOperacao =
                new FatRefCodigoFiscalModulo().RetornaOperacaoRecebimentoVeiculoLista(model.Empresa, model.Revenda);

            result.InfoOperacao = fillOperacao.FirstOrDefault(op => op.TipoTransacao == model.InfoNotaFiscal.TipoTransacao && op.Uf == cliente.UfEntrega);

            // A note whose number equals its contact and whose status is 'A' is flagged Cancelar
            // 'C'. Its number, series and counter are exposed only when TipoIndustrializacao is
            // set and are cleared otherwise. Any other note always exposes its key and copies
            // Operacao and FatoOperacao when they are present.
            if (model.InfoNotaFiscal.NumeroNotaFiscal == model.InfoNotaFiscal.Contato && model.InfoNotaFiscal.Status == 'A')
            {
                result.Cancelar = 'C';
                result.Contato = model.InfoNotaFiscal.Contato!.Value;

                if (model.InfoNotaFiscal.TipoIndustrializacao != null)
                {
                    result.NotaFiscal = model.InfoNotaFiscal.NumeroNotaFiscal;
                    result.SerieNotafiscal = model.InfoNotaFiscal.SerieNotaFiscal;
                    result.Contador = model.InfoNotaFiscal.Contador;
                }
                else
                {
                    result.NotaFiscal = null;
                    result.SerieNotafiscal = null;
                    result.Contador = null;
                }
            }
            else
            {
                result.NotaFiscal = model.InfoNotaFiscal.NumeroNotaFiscal;
                result.SerieNotafiscal = model.InfoNotaFiscal.SerieNotaFiscal;
                result.Contador = model.InfoNotaFiscal.Contador;

                if (model.InfoNotaFiscal.Operacao != null)
                    result.Operacao = model.InfoNotaFiscal.Operacao;
                if (model.InfoNotaFiscal.FatoOperacao != null)
                    result.FatOperacao = model.InfoNotaFiscal.FatoOperacao;
            }

            // The column is read only when the note query selected it under the same flag.
            if (model.RevendaCompromisso == true)
            {
                result.RevendaCompromisso = model.InfoNotaFiscal.RevendaCompromisso;
            }

            // A note that refers to another note ('S') turns off importing and carries its
            // improper-cancellation contact. Any other value, null included, turns importing back
            // on and clears both contact fields.
            switch (model.InfoNotaFiscal.RefereOutraNf)
            {
                case 'S':
                    {
                        result.ChamaImportaNota = false;
                        result.ContatoCancelIndevida = model.InfoNotaFiscal.ContatoCancelIndevida;
                        result.NfRefNotaCancel = true;
                        result.ContatoNFCancel = contatoNFCancel;
                        break;
                    }
                default:
                    {
                        result.NfRefNotaCancel = false;
                        result.ChamaImportaNota = true;
                        result.ContatoCancelIndevida = null;
                        result.ContatoNFCancel = null;
                        break;
                    }
            }

            // When the customer record exists, its code becomes the supplier shown on the screen
            // and the note-number field is disabled.
            if (cliente != null)
            {
                result.Fornecedor = cliente.Cliente;

                result.HabilitaCampoNotaFiscal = false;
                result.HabilitaCampoNotaFiscal = false;
            }

            // Overwrites the Contato set in the cancellation branch above; a null contact becomes
            // 0.
            result.Contato = model.InfoNotaFiscal.Contato.GetValueOrDefault();
            result.origemBIRCAR = model.InfoNotaFiscal.OrigemBircarRenault;
            result.ValFundoReserva = model.InfoNotaFiscal.ValFundoReserva;
            result.ValDescIncondicional = model.InfoNotaFiscal.ValDescIncondicional;
            result.EmpresaNota = model.InfoNotaFiscal.Empresa;
            result.RevendaNota = model.InfoNotaFiscal.Revenda;
            result.TipoTransacao = model.InfoNotaFiscal.TipoTransacao;
            result.IndicadorPresenca = 0;
            result.DataDocumento = model.InfoNotaFiscal.DtaDocumento;
            // The entry date is today's date from the server clock, without a time part.
            // RetornaDescricaoRecebimentoVeiculo later uses it for the <DATA-ENTRADA> tag.
            result.DataEntrada = DateTime.Now.Date;
            result.Departamento = model.InfoNotaFiscal.Departamento;
            result.ViaTransporte = model.InfoNotaFiscal.ViaTransporte;
            result.Motivo = model.InfoNotaFiscal.Motivo;
            result.UsadoEmp = model.InfoNotaFiscal.UsadoCrEmpresa;
            result.UsadoRev = model.InfoNotaFiscal.UsadoCrRevenda;
            result.UsadoTitulo = model.InfoNotaFiscal.UsadoCrTitulo;
            result.UsadoDup = model.InfoNotaFiscal.UsadoCrDuplicata;
            result.UsadoCliente = model.InfoNotaFiscal.UsadoCrCliente;
            result.UsadoTipo = model.InfoNotaFiscal.UsadoCrTipo;
            result.ModeloNF = model.InfoNotaFiscal.CodModeloNfUsofiscal;
            result.RefChaveAcesso = model.InfoNotaFiscal.NfeReferencialChaveAcesso;
            result.NomeArqDanf = model.InfoNotaFiscal.NomeArqDanfe;
            result.FonteFornecedor = parametros.Fonte;
            // Volumes defaults to 1 and is replaced by QtdVolumes when additional note data exists
            // for the contact.
            result.Volumes = fatorDivisaoFatorICMS;
            

            // A null or non-positive reason maps to -1, because a lifted comparison with null is
            // false.
            if (model.InfoNotaFiscal.MotivoDesoneracao > 0)
            {
                result.MotivoICMSDesonerado = model.InfoNotaFiscal.MotivoDesoneracao;
            }
            else
            {
                result.MotivoICMSDesonerado = -1;
            }

            // The 'S' switches below share one rule: only the exact character 'S' gives true,
            // while 'N', any other character and null give false.
            switch (model.InfoNotaFiscal.IcmsdesoneradoDescontadonota)
            {
                case 'S':
                    { result.DescontarValorICMSDesoneradoNota = true; }
                    break;
                default:
                    { result.DescontarValorICMSDesoneradoNota = false; }
                    break;
            }

            result.ValICMSDesonerado = model.InfoNotaFiscal.IcmsDesonerado;

            switch (model.InfoNotaFiscal.SomarIiTotalNf)
            {
                case 'S':
                    { result.SomaIITotalNota = true; }
                    break;
                default:
                    { result.SomaIITotalNota = false; }
                    break;
            }

            switch (model.InfoNotaFiscal.SomaIcmsNormal)
            {
                case 'S':
                    { result.SomaICMSNormalNota = true; }
                    break;
                default:
                    { result.SomaICMSNormalNota = false; }
                    break;
            }

            switch (model.InfoNotaFiscal.NotaProdutoImportado)
            {
                case 'S':
                    { result.NotaProdutoImportado = true; }
                    break;
                default:
                    { result.NotaProdutoImportado = false; }
                    break;
            }

            // A null access key becomes an empty string, so the check here and later consumers
            // always get a string. A note with an access key but no model code gets the model
            // "55".
            result.ChaveAcesso = model.InfoNotaFiscal.NfeChaveAcesso ?? "";
            if (string.IsNullOrWhiteSpace(result.ModeloNF) && !string.IsNullOrWhiteSpace(result.ChaveAcesso))
            {
                result.ModeloNF = "55";
            }

            // Maps the stored modality letter to the screen index: 'A' gives 1, 'C' gives 2, 'V'
            // gives 0, and anything else, null included, gives -1. ComboBoxModalidadeClick treats
            // index 2 specially.
            switch (model.InfoNotaFiscal.Modalidade)
            {
                case 'A':
                    {
                        result.Modalidade = 1;
                        break;
                    }
                case 'C':
                    {
                        result.Modalidade = 2;
                        break;
                    }
                case 'V':
                    {
                        result.Modalidade = 0;
                        break;
                    }
                default:
                    {
                        result.Modalidade = -1;
                        break;
                    }
            }

            // These header values are copied only when present and positive. Otherwise the result
            // keeps whatever default the property has.
            if (model.InfoNotaFiscal.TotMercadoria != null && model.InfoNotaFiscal.TotMercadoria > 0)
            {
                result.ValCompra = model.InfoNotaFiscal.TotMercadoria;
            }

            if (model.InfoNotaFiscal.ValBaseIpi != null && model.InfoNotaFiscal.ValBaseIpi > 0)
            {
                result.BaseIpi = model.InfoNotaFiscal.ValBaseIpi;
            }

            if (model.InfoNotaFiscal.TotIpi != null && model.InfoNotaFiscal.TotIpi > 0)
            {
                result.ValorIpi = model.InfoNotaFiscal.TotIpi;
            }

            if (model.InfoNotaFiscal.ValDesconto != null && model.InfoNotaFiscal.ValDesconto > 0)
            {
                result.ValorDesconto = model.InfoNotaFiscal.ValDesconto;
            }

            if (model.InfoNotaFiscal.ValFrete != null && model.InfoNotaFiscal.ValFrete > 0)
            {
                result.ValorFrete = model.InfoNotaFiscal.ValFrete;
            }

            if (model.InfoNotaFiscal.ValSeguro != null && model.InfoNotaFiscal.ValSeguro > 0)
            {
                result.ValorSeguro = model.InfoNotaFiscal.ValSeguro;
            }

            // These fields are always written, and null, zero or negative values become 0.
            // Example: BaseIcmsFsee null gives 0, -5 gives 0 and 120.50 stays 120.50.
            // BasePisCofinsRed is always reset to 0.
            result.BaseIcmsFsee = model.InfoNotaFiscal.BaseIcmsFsee > 0 ? model.InfoNotaFiscal.BaseIcmsFsee : 0;
            result.ValIcmFreteSeguro = model.InfoNotaFiscal.ValIcmFreteSeguro > 0 ? model.InfoNotaFiscal.ValIcmFreteSeguro : 0;
            result.ValIsentoFsee = model.InfoNotaFiscal.ValIsentoFsee > 0 ? model.InfoNotaFiscal.ValIsentoFsee : 0;
            result.ValOutrosFsee = model.InfoNotaFiscal.ValOutrosFsee > 0 ? model.InfoNotaFiscal.ValOutrosFsee : 0;
            result.DiferIcmsReduzFsee = model.InfoNotaFiscal.DiferIcmsReduzFsee > 0 ? model.InfoNotaFiscal.DiferIcmsReduzFsee : 0;
            result.EncFinanceiros = model.InfoNotaFiscal.ValEncargosFinanceiros > 0 ? model.InfoNotaFiscal.ValEncargosFinanceiros : 0;
            result.BasePisCofinsRed = 0;
            result.PlanoCapitalizacao = model.InfoNotaFiscal.PlanoCapitalizacao > 0 ? model.InfoNotaFiscal.PlanoCapitalizacao : 0;
            // BCOperProp may be replaced below by the product ICMS base when the note carries
            // retained ICMS.
            result.BCOperProp = model.InfoNotaFiscal.BcOperPropria > 0 ? model.InfoNotaFiscal.BcOperPropria : 0;
            result.Contribuicao = model.InfoNotaFiscal.ValContribuicao > 0 ? model.InfoNotaFiscal.ValContribuicao : 0;
            result.FloorPlan = model.InfoNotaFiscal.ValFloorPlan > 0 ? model.InfoNotaFiscal.ValFloorPlan : 0;
            result.HoldBack = model.InfoNotaFiscal.ValHoldback > 0 ? model.InfoNotaFiscal.ValHoldback : 0;
            result.ValorBonificacao = model.InfoNotaFiscal.ValBonificacaoVeiculo > 0 ? model.InfoNotaFiscal.ValBonificacaoVeiculo : 0;
            result.BaseFECOP = model.InfoNotaFiscal.ValBcFcp > 0 ? model.InfoNotaFiscal.ValBcFcp : 0;
            result.ValorFECOP = model.InfoNotaFiscal.ValIcmsCombPobreza > 0 ? model.InfoNotaFiscal.ValIcmsCombPobreza : 0;
            result.BaseFCPST = model.InfoNotaFiscal.ValBcfcpSt > 0 ? model.InfoNotaFiscal.ValBcfcpSt : 0;
            result.ValorFCPST = model.InfoNotaFiscal.ValFcpSt > 0 ? model.InfoNotaFiscal.ValFcpSt : 0;
            result.BaseICMSUFDest = model.InfoNotaFiscal.ValBcicmsUfDest > 0 ? model.InfoNotaFiscal.ValBcicmsUfDest : 0;
            result.ValorICMSUFDest = model.InfoNotaFiscal.ValIcmsPartilUfDest > 0 ? model.InfoNotaFiscal.ValIcmsPartilUfDest : 0;
            result.ValorICMSUFRem = model.InfoNotaFiscal.ValIcmsPartilUfRem > 0 ? model.InfoNotaFiscal.ValIcmsPartilUfRem : 0;
            result.DespesasAduaneiras = model.InfoNotaFiscal.ValDespAduaneira > 0 ? model.InfoNotaFiscal.ValDespAduaneira : 0;
            result.ServicosComander = model.InfoNotaFiscal.ValServicoComander > 0 ? model.InfoNotaFiscal.ValServicoComander : 0;
            result.AFRMM = model.InfoNotaFiscal.ValAfrmm > 0 ? model.InfoNotaFiscal.ValAfrmm : 0;
            result.ImpostoImportacao = model.InfoNotaFiscal.ImpostoImportacao > 0 ? model.InfoNotaFiscal.ImpostoImportacao : 0;
            result.BaseMajorCOFINSTotal = model.InfoNotaFiscal.ValBaseMajoracaoCofins > 0 ? model.InfoNotaFiscal.ValBaseMajoracaoCofins : 0;
            result.ValMajorCOFINSTotal = model.InfoNotaFiscal.ValMajoracaoCofins > 0 ? model.InfoNotaFiscal.ValMajoracaoCofins : 0;
            // Only imported-product notes fill the import PIS/COFINS bases and values and set
            // UsarEstesVlrsPisCofins. Other notes get bases, rates and values zeroed. In the
            // imported case the rates are left unset.
            switch (model.InfoNotaFiscal.NotaProdutoImportado)
            {
                case 'S':
                    {
                        result.UsarEstesVlrsPisCofins = true;
                        result.BasePisImp = model.InfoNotaFiscal.ValBasePis > 0 ? model.InfoNotaFiscal.ValBasePis : 0;
                        result.ValorPISImp = model.InfoNotaFiscal.ValPis > 0 ? model.InfoNotaFiscal.ValPis : 0;
                        result.BaseCofinsImp = model.InfoNotaFiscal.ValBaseCofins > 0 ? model.InfoNotaFiscal.ValBaseCofins : 0;
                        result.ValorCOFINSImp = model.InfoNotaFiscal.ValCofins > 0 ? model.InfoNotaFiscal.ValCofins : 0;
                        break;
                    }
                default:
                    {
                        result.BasePisImp = 0;
                        result.AliquotaPisImp = 0;
                        result.ValorPISImp = 0;
                        result.BaseCofinsImp = 0;
                        result.AliquotaCofinsImp = 0;
                        result.ValorCOFINSImp = 0;
                        break;
                    }
            }

            // Runs when any ICMS base is positive. Without retained ICMS, the rate is the combined
            // value over the combined base, times 100. Example: bases 10000 + 500 + 0 and values
            // 1800 + 90 + 0 give 1890 / 10500 * 100 = 18. When retained ICMS is non-zero or null,
            // only BCOperProp takes the product base, and the rate, base and value stay unset.
            if (model.InfoNotaFiscal.ValBaseIcms > 0 || model.InfoNotaFiscal.BaseIcmsFrete > 0 || model.InfoNotaFiscal.BaseIcmsSeguro > 0)
            {
                if (model.InfoNotaFiscal.ValIcmsRetido == 0)
                {
                    result.PercIcms = (model.InfoNotaFiscal.ValIcms + model.InfoNotaFiscal.ValIcmsFrete + model.InfoNotaFiscal.ValIcmsSeguro) / (model.InfoNotaFiscal.ValBaseIcms + model.InfoNotaFiscal.BaseIcmsFrete + model.InfoNotaFiscal.BaseIcmsSeguro) * fatorDivisao;
                    result.BaseIcms = model.InfoNotaFiscal.ValBaseIcms + model.InfoNotaFiscal.BaseIcmsFrete + model.InfoNotaFiscal.BaseIcmsSeguro;
                    result.ValorIcms = model.InfoNotaFiscal.ValIcms + model.InfoNotaFiscal.ValIcmsFrete + model.InfoNotaFiscal.ValIcmsSeguro;
                }
                else
                {
                    result.BCOperProp = model.InfoNotaFiscal.ValBaseIcms;
                }
            }

            // Retained ICMS base and value are skipped for operations of subtype 'D'. For other
            // subtypes each is copied only when positive.
            if (result.InfoOperacao.SubtipoTransacao != 'D')
            {
                if (model.InfoNotaFiscal.ValBaseIcmRetido > 0)
                {
                    result.BaseIcmsRetido = model.InfoNotaFiscal.ValBaseIcmRetido;
                }
                if (model.InfoNotaFiscal.ValIcmsRetido > 0)
                {
                    result.ValorIcmsRetido = model.InfoNotaFiscal.ValIcmsRetido;
                }
            }

            if (model.InfoNotaFiscal.BaseIcmsretARecolher > 0)
            {
                result.BaseIcmsRetidoARecolher = model.InfoNotaFiscal.BaseIcmsretARecolher;
            }
            if (model.InfoNotaFiscal.ValorIcmsretARecolher > 0)
            {
                result.ValorIcmsRetidoARecolher = model.InfoNotaFiscal.ValorIcmsretARecolher;
            }
            // These header-level substitution PIS/COFINS values are provisional. After the loop,
            // each per-vehicle sum that is positive replaces BasePis, ValorPis, BaseCofins or
            // ValorCofins.
            if (model.InfoNotaFiscal.ValBasePisSubtributa > 0)
            {
                result.BasePis = model.InfoNotaFiscal.ValBasePisSubtributa;
            }
            if (model.InfoNotaFiscal.ValPisSubstTributaria > 0)
            {
                result.ValorPis = model.InfoNotaFiscal.ValPisSubstTributaria;
            }
            if (model.InfoNotaFiscal.ValBaseCofinsSubtributa > 0)
            {
                result.BaseCofins = model.InfoNotaFiscal.ValBaseCofinsSubtributa;
            }
            if (model.InfoNotaFiscal.ValCofinsSubstTributa > 0)
            {
                result.ValorCofins = model.InfoNotaFiscal.ValCofinsSubstTributa;
            }
            if (model.InfoNotaFiscal.BaseIcmsAuxOutros > 0)
            {
                result.BaseICMSOutros = model.InfoNotaFiscal.BaseIcmsAuxOutros;
            }
            if (model.InfoNotaFiscal.ValorIcmsAuxOutros > 0)
            {
                result.ValorICMSOutros = model.InfoNotaFiscal.ValorIcmsAuxOutros;
            }
            // A positive auxiliary ICMS rate is used as it is.
            if (model.InfoNotaFiscal.AliqIcmsAuxOutros > 0)
            {
                result.PercIcmsOutros = (decimal)model.InfoNotaFiscal.AliqIcmsAuxOutros!.Value;
            }
            // For an SP branch whose note has an auxiliary rate of exactly zero, the rate is
            // estimated from retained ICMS when the product base is positive, which also keeps the
            // division away from zero. Example: retained base 1000, retained ICMS 100 and product
            // base 1000 give 1000 * 12 = 12000, then / 100 = 120, then - 100 = 20, then / 1000 =
            // 0.02, then * 100 = 2. The result is rounded by CNPUtils.RoundToCNP and stored only
            // when positive. A null auxiliary rate skips the estimate.
            if (ufs == "SP" && model.InfoNotaFiscal.AliqIcmsAuxOutros != null && model.InfoNotaFiscal.AliqIcmsAuxOutros.Value.IsEqual(0))
            {
                if (model.InfoNotaFiscal.ValBaseIcms > 0)
                {
                    var base1 = model.InfoNotaFiscal.ValBaseIcmRetido * mesesICMSCalculo;
                    var base2 = base1 / fatorDivisao;
                    var base3 = base2 - model.InfoNotaFiscal.ValIcmsRetido;
                    var base4 = base3 / model.InfoNotaFiscal.ValBaseIcms;
                    var base0 = CNPUtils.RoundToCNP((double)base4.Value * 100);

                    if (base0 > 0)
                    {
                        result.PercIcmsOutros = (decimal)base0;
                    }
                }
            }
            // Observation texts, carrier, volume data and freight mode come from the
            // additional-data record for the note's contact. Without a contact or a record, these
            // fields stay unset and Volumes stays 1.
            if (model.InfoNotaFiscal.Contato != null)
            {
                var oFatDadoAdicionalModulo = new FatDadoAdicionalModulo();

                var dadoAdicional = oFatDadoAdicionalModulo.RetornaInformacoesRecebimentoVeiculos(
                    model.Empresa, model.Revenda, model.InfoNotaFiscal.Contato.Value);
                if (dadoAdicional != null)
                {
                    result.ObsPadrao = dadoAdicional.ObservacaoPadrao;
                    result.ObsAlterada = dadoAdicional.ObservacaoAlterada;
                    result.Observacao = dadoAdicional.ObservacaoCapaNota;
                    result.ObsDanfe = dadoAdicional.ObservacaoDanfe;
                    result.ComboBoxObsPadrao = dadoAdicional.ObservacaoPadrao;
                    result.Transportador = dadoAdicional.Transportador;
                    result.PlacaTransportador = dadoAdicional.PlacaTransportador;
                    result.Marca = dadoAdicional.Marca;
                    result.Especie = dadoAdicional.EspecieVolume;
                    result.Numero = dadoAdicional.Numero;
                    result.PesoLiquido = dadoAdicional.PesoLiquido;
                    result.PesoBruto = dadoAdicional.PesoBruto;
                    result.Volumes = dadoAdicional.QtdVolumes;

                    // Freight mode 'E' selects index 0, 'D' selects index 1, and any other value
                    // selects -1.
                    switch (dadoAdicional.FretePorConta)
                    {
                        case 'E':
                            {
                                result.ComboBoxTipoFrete = 0;
                                break;
                            }
                        default:
                            {
                                switch (dadoAdicional.FretePorConta)
                                {
                                    case 'D':
                                        result.ComboBoxTipoFrete = 1;
                                        break;
                                    default:
                                        result.ComboBoxTipoFrete = -1;
                                        break;
                                }

                                break;
                            }
                    }

                }
            }
            // Guarantees a list even when the note has no vehicles.
            if (result.VeiculosNota == null)
            {
                result.VeiculosNota = new List<VeiculosNota>();
            }

            // Builds one VeiculosNota per vehicle row, in query order. The correction dates, the
            // factory purchase date and the salesperson are written on the shared result inside
            // the loop, so with several vehicles the last vehicle wins (for the salesperson, the
            // last non-zero one).
            foreach (var veiculosNota in model.InfoVeiculosNota)
            {
                var veiculo = new VeiculosNota();

                result.DataInicio = veiculosNota.DtaInicioCorrecao;
                result.DataFim = veiculosNota.DtaFimCorrecao;
                result.DataCompra = veiculosNota.DtaCompraFabrica;
                veiculo.BaseFECOPVeiculo = veiculosNota.ValBcFcp;
                veiculo.AliqFECOPVeiculo = veiculosNota.AliqIcmsCombPobre;
                veiculo.ValorFECOPVeiculo = veiculosNota.ValIcmsCombPobreza;
                veiculo.BaseFCPSTVeiculo = veiculosNota.ValBcfcpSt;
                veiculo.AliqFCPSTVeiculo = veiculosNota.AliqFcpSt;
                veiculo.ValorFCPSTVeiculo = veiculosNota.ValFcpSt;
                veiculo.BaseICMSUFDestVeic = veiculosNota.ValBcicmsUfDest;
                veiculo.AliqIntUFDestVeic = veiculosNota.AliqIcmsUfDestino;
                veiculo.ValorIntUFDestVeic = veiculosNota.ValIcmsPartilUfDest;
                veiculo.AliqIntUFEnvVeic = veiculosNota.AliqIcmsUfEnvolvi;
                veiculo.ValorIntUFRemVeic = veiculosNota.ValIcmsPartilUfRem;
                veiculo.BaseIcmsFseeVeic = veiculosNota.BaseIcmsFsee;
                veiculo.ValIcmsFreteSeguroVeic = veiculosNota.ValIcmsFreteSeguro;
                veiculo.ValIsentoFseeVeic = veiculosNota.ValIsentoFsee;
                veiculo.ValOutrosFseeVeic = veiculosNota.ValOutrosFsee;
                veiculo.EncFinanceirosVeic = veiculosNota.ValEncargosFinanceiros;

                // The factory order number is stored only when the vehicle has an order and the
                // order module returns a non-empty number. The order, note number and series
                // filled alongside it come from the note header, not from this vehicle row.
                if (veiculosNota.Pedido != null)
                {
                    var numeroPedidoFabrica =
                        veiPedidoModulo.ObterPedidoFabrica(model.Empresa, veiculosNota.Pedido.Value);
                    if (!string.IsNullOrEmpty(numeroPedidoFabrica))
                    {
                        veiculo.PedidoFabricaVeiculo = numeroPedidoFabrica;
                        veiculo.PedidoVeiculo = model.InfoNotaFiscal.Pedido;
                        veiculo.NumeroNotaFiscalVeiculo = model.InfoNotaFiscal.NumeroNotaFiscal;
                        veiculo.SerieNotafiscalVeiculo = model.InfoNotaFiscal.SerieNotaFiscal;
                    }
                }

                veiculo.CodTributacaoVeiculo = veiculosNota.CodtributacaoVeiculo;
                veiculo.Reservado = veiculosNota.Reservado;
                // A null deferred ICMS is stored as 0.
                veiculo.ValIcmsDiferido = veiculosNota.ValIcmsDiferido ?? 0;
                veiculo.EmpresaVeiculo = veiculosNota.Empresa;
                veiculo.RevendaVeiculo = veiculosNota.Revenda;
                veiculo.Veiculo = veiculosNota.Veiculo;
                veiculo.ChassiVeiculo = veiculosNota.Chassi;
                veiculo.ModeloVeiculo = veiculosNota.Modelo;
                veiculo.AnoFabricacaoVeiculo = veiculosNota.AnoFabricacao;
                veiculo.AnoModeloVeiculo = veiculosNota.AnoModelo;
                veiculo.ValBaseIcmsRetido = veiculosNota.ValBaseIcmsRetido;
                veiculo.ValIcmsRetido = veiculosNota.ValIcmsretido;

                // The parameter is read once per vehicle. The code is copied only when the branch
                // uses Drabetix DI and the vehicle has a non-empty code.
                if (new NisParametroModulo().UtilizaDrabetixDi(model.Empresa, model.Revenda) && !string.IsNullOrEmpty(veiculosNota.CodigoSemiClaro))
                {
                    veiculo.CodigoSemiClaroVeiculo = veiculosNota.CodigoSemiClaro;
                }

                veiculo.EdicaoVeiculo = veiculosNota.Edicao;
                veiculo.CorVeiculo = veiculosNota.Cor;
                veiculo.AcabamentoVeiculo = veiculosNota.Acabamento;
                veiculo.RenavamVeiculo = veiculosNota.Renavam;

                // The model record supplies fallbacks for RENAVAM and Molicar when the vehicle
                // lacks them. Its description, family and lotação also feed the description
                // builder below. A missing model record skips both fallbacks.
                var veiModelo = new VeiModeloModulo().ObterRegistroVeiModelo(model.Empresa, veiculo.ModeloVeiculo);

                if (string.IsNullOrEmpty(veiculo.RenavamVeiculo) && veiModelo != null &&
                    !string.IsNullOrEmpty(veiModelo.Renavam))
                {
                    veiculo.RenavamVeiculo = veiModelo.Renavam;
                }
                if (string.IsNullOrEmpty(veiculo.Molicar) && veiModelo != null &&
                    !string.IsNullOrEmpty(veiModelo.Molicar))
                {
                    veiculo.Molicar = veiModelo.Molicar;
                }

                veiculo.ObservacaoVeiculo = veiculosNota.Observacao;
                veiculo.IdentificacaoVeiculo = veiculosNota.Identificacao;
                veiculo.QuilometragemVeiculo = veiculosNota.Quilometragem;
                veiculo.PotenciaMotorVeiculo = veiculosNota.PotenciaMotor;
                veiculo.PlacaVeiculo = veiculosNota.Placa;
                veiculo.CepPlacaVeiculo = veiculosNota.CepPlaca;
                veiculo.MotorVeiculo = veiculosNota.Motor;
                veiculo.PortasVeiculo = veiculosNota.Portas;
                veiculo.CilindradaVeiculo = veiculosNota.Cilindrada;
                veiculo.CabinaVeiculo = veiculosNota.Cabina;
                veiculo.CambioVeiculo = veiculosNota.Cambio;
                veiculo.DiferencialVeiculo = veiculosNota.Diferencial;
                veiculo.CodChaveVeiculo = veiculosNota.CodChave;
                veiculo.PacoteVeiculo = veiculosNota.Pacote;
                veiculo.CategoriaVeiculo = veiculosNota.CategoriaVeiculo;
                veiculo.CombustivelVeiculo = veiculosNota.Combustivel;
                veiculo.FormulaVeiculo = veiculosNota.Formula;
                veiculo.TipoComercializacaoVeiculo = veiculosNota.TipoComercializacao;
                veiculo.PctCofins = veiculosNota.PctCofins;
                // The NCM segment comes from the fiscal classification of the vehicle's fiscal
                // position. A missing position or a segment of 0 falls back to 25.
                if (veiculosNota.PosicaoFiscal != null)
                {
                    var classFiscal =
                        pecClassFiscalModulo.RetornaClassificacaoFiscalVeiculo(veiculosNota.PosicaoFiscal.Value);
                    if (classFiscal.CodSegmentoNcm != 0)
                    {
                        veiculo.SegmentoNCM = classFiscal.CodSegmentoNcm;
                    }
                    else
                    {
                        veiculo.SegmentoNCM = 25;
                    }
                }
                else
                {
                    veiculo.SegmentoNCM = 25;
                }

                if (veiculo.TipoPinturaVeiculo == null)
                {
                    veiculo.TipoPinturaVeiculo = veiculosNota.TipoPintura;
                }

                veiculo.NovoUsadoVeiculo = veiculosNota.NovoUsado;
                veiculo.OrigemCaptacaoVeiculo = veiculosNota.OrigemCaptacao;
                veiculo.StatusVeiculo = veiculosNota.Status;
                veiculo.Localizacao = veiculosNota.Localizacao;
                veiculo.LocalizacaoVeiculo = veiculosNota.LocalizacaoVeiculo;
                veiculo.DtaGarantiaFabricaVeiculo = veiculosNota.DtaGarantiaFabrica;
                veiculo.TipoVeiculo = veiculosNota.TipoVeiculo;
                veiculo.MotorizacaoVeiculo = veiculosNota.Motorizacao;
                veiculo.VersaoVeiculo = veiculosNota.Versao;
                // ValBaseVeiculo starts at 0 and is replaced only in the HOND branch below.
                veiculo.ValBaseVeiculo = 0;
                veiculo.CodTributacaoVeiculo = veiculosNota.CodtributacaoVeiculo;
                veiculo.EqControlador = veiculosNota.EqControlador;
                veiculo.EqTransferencia = veiculosNota.EqTransferencia;
                veiculo.EqTurbo = veiculosNota.EqTurbo;
                veiculo.EqPotenciaRpm = veiculosNota.EqPotenciaRpm;
                veiculo.EqBombaInjetora = veiculosNota.EqBombaInjetora;
                veiculo.EqSoCpl = veiculosNota.EqSoCpl;
                veiculo.EqSerieGerador = veiculosNota.EqSerieGerador;
                veiculo.EqPotenciaTensao = veiculosNota.EqPotenciaTensao;
                veiculo.EqRegimeOperacao = veiculosNota.EqRegimeOperacao;
                veiculo.EqGarantia = veiculosNota.EqGarantia;
                veiculo.EqStartup = veiculosNota.EqStartup;
                veiculo.EqFiltroAr = veiculosNota.EqFiltroAr;
                veiculo.EqFiltroLubrificante = veiculosNota.EqFiltroLubrificante;
                veiculo.EqFiltroCombustivel = veiculosNota.EqFiltroCombustivel;
                veiculo.EqFiltroDagua = veiculosNota.EqFiltroDagua;
                veiculo.EqEntregaStartup = veiculosNota.EqEntregaStartup;
                veiculo.EqSerieModelo = veiculosNota.EqSerieModelo;
                veiculo.EqMotor = veiculosNota.EqMotor;
                veiculo.ValBcFcp = veiculosNota.ValBcFcp;
                veiculo.AliqIcmsCombPobre = veiculosNota.AliqIcmsCombPobre;
                veiculo.ValIcmsCombPobreza = veiculosNota.ValIcmsCombPobreza;
                veiculo.ValBcfcpSt = veiculosNota.ValBcfcpSt;
                veiculo.AliqFcpSt = veiculosNota.AliqFcpSt;
                veiculo.ValFcpSt = veiculosNota.ValFcpSt;
                veiculo.ValBcicmsUfDest = veiculosNota.ValBcicmsUfDest;
                veiculo.AliqIcmsUfDestino = veiculosNota.AliqIcmsUfDestino;
                veiculo.ValIcmsPartilUfDest = veiculosNota.ValIcmsPartilUfDest;
                veiculo.AliqIcmsUfEnvolvi = veiculosNota.AliqIcmsUfEnvolvi;
                veiculo.ValIcmsPartilUfRem = veiculosNota.ValIcmsPartilUfRem;
                // Every vehicle starts with ComAvalias "N" and a null DesAvalias, whatever the
                // vehicle row holds.
                veiculo.ComAvalias = "N";
                veiculo.DesAvalias = null;
                veiculo.CodEanGtin = veiculosNota.CodEanGtin;
                veiculo.CodEanTribGtin = veiculosNota.CodEanTribGtin;
                // Null or empty GTIN codes are replaced with the literal "SEM GTIN".
                if (string.IsNullOrEmpty(veiculo.CodEanGtin))
                {
                    veiculo.CodEanGtin = "SEM GTIN";
                }
                if (string.IsNullOrEmpty(veiculo.CodEanTribGtin))
                {
                    veiculo.CodEanTribGtin = "SEM GTIN";
                }

                // When the branch has TipoMarca "M", marca HOND and cancela1 'S', the PIS base
                // becomes the vehicle base and the vehicle's own purchase value is used. In every
                // other case the purchase value is the movement's line total.
                if (campoAuxiliar.TipoMarca == "M" && cancela1 == 'S' && marca == "HOND")
                {
                    veiculo.ValBaseVeiculo = veiculosNota.ValBasePis;
                    veiculo.ValCompraVeiculo = veiculosNota.ValCompra;
                }
                else
                {
                    veiculo.ValCompraVeiculo = veiculosNota.ValTotal;
                }

                veiculo.PctPisVeiculo = veiculosNota.PctPis;
                veiculo.AliqCofins = veiculosNota.PctCofins;
                veiculo.IcmsDesoneradoVeiculo = veiculosNota.IcmsDesonerado;
                veiculo.TributaVeiculo = veiculosNota.TributaVeiculo;
                veiculo.TributaFreteVeiculo = veiculosNota.TributaFrete;
                veiculo.TributaSeguroVeiculo = veiculosNota.TributaSeguro;
                veiculo.TributaOpcionaisVeiculo = veiculosNota.TributaOpcionais;
                veiculo.DesVeiculo = veiculosNota.DesVeiculo;
                // DesVeiculo is regenerated from the template only for vehicles whose model has a
                // default description. The warning returned through the out parameter is
                // discarded. The call reads DataEntrada and DataDocumento from the result through
                // .Value, so both must be set before the loop.
                if (!string.IsNullOrEmpty(veiculosNota.DescricaoPadrao))
                {
                    string mensagemAvisoUsuario = null;
                    veiculo.DescricaoPadrao = veiculosNota.DescricaoPadrao;

                    veiculo.DesVeiculo = RetornaDescricaoRecebimentoVeiculo(model.Empresa, veiculo, veiModelo.DesModelo, veiModelo.Familia, parametros.ObrigarLotacao ?? 'N', model.InfoNotaFiscal.NumeroNotaFiscal, veiModelo.Lotacao, result.DataEntrada!.Value, result.DataDocumento!.Value, marca, out mensagemAvisoUsuario);
                }
                veiculo.GuiaImportacao = veiculosNota.GuiaImportacao;
                veiculo.DtaGuiaImportacao = veiculosNota.DtaGuiaImportacao;
                veiculo.PaisOrigem = veiculosNota.PaisOrigem;
                veiculo.ChassiPaisOrigem = veiculosNota.ChassiPaisOrigem;
                veiculo.DocImportacao = veiculosNota.DocImportacao;
                veiculo.DtaImportacao = veiculosNota.DtaImportacao;
                veiculo.FpJuros1 = veiculosNota.FpJuros1;
                veiculo.FpDias1 = veiculosNota.FpDias1;
                veiculo.FpJuros2 = veiculosNota.FpJuros2;
                veiculo.FpDias2 = veiculosNota.FpDias2;
                veiculo.FpJuros3 = veiculosNota.FpJuros3;
                veiculo.FpDias3 = veiculosNota.FpDias3;
                veiculo.FpJuros4 = veiculosNota.FpJuros4;
                veiculo.FpDias4 = veiculosNota.FpDias4;
                veiculo.FpJuros5 = veiculosNota.FpJuros5;
                veiculo.FpDias5 = veiculosNota.FpDias5;
                veiculo.RodadoTraseiro = veiculosNota.RodadoTraseiro;
                veiculo.RodadoDianteiro = veiculosNota.RodadoDianteiro;
                veiculo.SerieEixoDianteiro = veiculosNota.SerieEixoDianteiro;
                veiculo.SerieEixoTraseiro = veiculosNota.SerieEixoTraseiro;
                veiculo.SerieEixoTransmissao = veiculosNota.SerieEixoTransmissao;
                veiculo.TipoTracao = veiculosNota.TipoTracao;
                veiculo.ImpostoImportacaoVeiculo = veiculosNota.ImpostoImportacao;
                veiculo.MunicipioDesembaraco = veiculosNota.MunicipioDesembaraco;
                veiculo.UfDesembaraco = veiculosNota.UfDesembaraco;
                veiculo.CodExportador = veiculosNota.CodExportador;
                veiculo.NfeNumeroAdicao = veiculosNota.NfeNumeroAdicao;
                veiculo.NfeSeqAdicao = veiculosNota.NfeSeqAdicao;
                veiculo.TipoRenavam = veiculosNota.TipoRenavam;
                veiculo.EspecieRenavam = veiculosNota.EspecieRenavam;
                veiculo.ModeloRenavam = veiculosNota.ModeloRenavam;

                // Per-vehicle substitution PIS/COFINS values are summed into the accumulators for
                // the overlay after the loop.
                valBasePIS += veiculosNota.ValBasePisSubtributaria;
                valPISSUBTS += veiculosNota.ValPisSubtributaria;
                valBaseCOFINS += veiculosNota.ValBaseCofinsSubtributaria;
                valCOFINSSUBTS += veiculosNota.ValCofinsSubtributaria;

                if (veiculosNota.VendedorVeiculo != 0)
                {
                    result.ComboBoxVendedor = veiculosNota.VendedorVeiculo;
                }

                // A plate CEP fills the vehicle's UF and city from the CEP lookup.
                if (veiculo.CepPlacaVeiculo != null)
                {
                    var oFatCepModulo = new FatCepModulo();
                    var cep = oFatCepModulo.GetCEP(veiculo.CepPlacaVeiculo.Value);
                    veiculo.Uf = cep.UF;
                    veiculo.Cidade = cep.Cidade;
                }
                // A CEP of 0 is stored as null.
                if (veiculo.CepPlaca == 0)
                {
                    veiculo.CepPlaca = null;
                }
                // When an NCM is already present, it is replaced by the classification code, and
                // the classification's segment overrides the one chosen above.
                if (veiculo.Ncm != null)
                {
                    var clFiscalVei = pecClassFiscalModulo.RetornaClassificacaoFiscalVeiculo(veiculo.Ncm.Value);
                    veiculo.SegmentoNCM = clFiscalVei.CodSegmentoNcm;
                    veiculo.Ncm = clFiscalVei.Classificacao;
                }

                veiculo.CodigoFci = veiculosNota.CodigoFci;
                veiculo.ValBaseMajoracaoCofins = veiculosNota.ValBaseMajoracaoCofins;
                veiculo.AliqMajoracaoCofins = veiculosNota.AliqMajoracaoCofins;
                veiculo.ValMajoracaoCofins = veiculosNota.ValMajoracaoCofins;
                veiculo.DtaProducao = veiculosNota.DtaProducao;
                veiculo.BaseIcmsRetUltCompra = veiculosNota.BaseIcmsRetUltCompra;
                veiculo.ValIcmsRetUltCompra = veiculosNota.ValIcmsRetUltCompra;
                veiculo.AliqIcmsRetUltCompra = veiculosNota.AliqIcmsRetUltCompra;

                // The per-vehicle PIS/COFINS calculation flag is 'S' or 'N' depending on
                // result.CalcPisCofins at this point.
                if (result.CalcPisCofins)
                {
                    veiculo.CalcPisCofinsVeiculo = 'S';
                }
                else
                {
                    veiculo.CalcPisCofinsVeiculo = 'N';
                }

                // The IPI calculation flag and the alienado flag start as 'S' for every vehicle.
                veiculo.CalIpi = 'S';
                veiculo.Alienado = 'S';
                veiculo.BaseIcmsUltCompra = veiculosNota.BaseIcmsUltCompra;
                veiculo.ValIcmsUltCompra = veiculosNota.ValIcmsUltCompra;
                veiculo.AliqIcmsUltCompra = veiculosNota.AliqIcmsUltCompra;

                // The FIPE lookup runs once per vehicle, and only whether it returns something is
                // kept.
                veiculo.HabilitaCampoSomenteModeloComCodigoFipe = new VeiFipeModulo().BuscaCodigoFipe() != null;

                // The interior color is copied only for TOYO branches and only when it is
                // non-empty.
                if (marca == "TOYO" && !string.IsNullOrEmpty(veiculosNota.CorInterna))
                {
                    veiculo.CorInterna = veiculosNota.CorInterna;
                }
                if (marca == "NISS")
                {
                    // Drabetix e-commerce pricing is read per vehicle, and only when the branch uses
                    // e-commerce.
                    var utilizaECommerce = new NisParametroModulo().UtilizaEcommerce(model.Empresa, model.Revenda);
                    // Only the value 'S' enables the e-commerce price fields. When it does, the
                    // price is read through VeiVeiculoModulo and the vehicle is marked available.
                    if (utilizaECommerce == 'S')
                    {
                        veiculo.LblPrecoEcommerceDrabetix = true;
                        veiculo.EdtPrecoEcommerceDrabetix = true;
                        veiculo.PrecoEcommerce = new VeiVeiculoModulo().GetPrecoECommerceVeiculo(model.Empresa, veiculosNota.Veiculo);
                        veiculo.DisponivelEcommerce = 'S';
                    }
                }

                // Gives 1, 2, 3 and so on in loop order. The same number tags this vehicle's
                // special-need rows.
                sequencia = sequencia + 1;
                veiculo.Sequencia = sequencia;

                if (veiculo.OpcionaisVeiculo == null)
                {
                    veiculo.OpcionaisVeiculo = new List<OpcionalVeiculo>();
                }

                // Optionals are looked up by chassis. SequenciaOpcional restarts at 0 for each
                // vehicle, and each optional takes the vehicle's model code.
                var opcionaisVeiculo = new VeiOpcionalModulo().ObterOpcionaisEntradaVeiculos(veiculo.ChassiVeiculo);
                if (opcionaisVeiculo != null)
                {
                    var i = 0;
                    foreach (var opcional in opcionaisVeiculo)
                    {
                        var opcionalVeiculo = new OpcionalVeiculo
                        {
                            SequenciaOpcional = i,
                            ModeloOpcional = veiculo.ModeloVeiculo,
                            Opcional = opcional.Opcional,
                            OpcionalPub = opcional.OpcionalPub,
                            DesOpcional = opcional.DesOpcional,
                            ValOpcional = opcional.ValOpcional
                        };

                        i += 1;
                        veiculo.OpcionaisVeiculo.Add(opcionalVeiculo);
                    }
                }

                // Special needs are also looked up by chassis, and each row carries the vehicle's
                // Sequencia so it can be tied back to its vehicle.
                var necessidadeEspecial = necessidadeEspecialModulo.RetornaDescricaoNecessidadeVeiculo(veiculosNota.Chassi);
                if (veiculo.NecessidadeEspecialVeiculo == null)
                {
                    veiculo.NecessidadeEspecialVeiculo = new List<NecessidadeEspecialVeiculo>();
                }

                if (necessidadeEspecial != null)
                {
                    foreach (var item in necessidadeEspecial)
                    {
                        var necessidadeveiculo = new NecessidadeEspecialVeiculo
                        {
                            Sequencia = veiculo.Sequencia,
                            NecessidadeEspecial = item.NecessidadeEspecial,
                            DesNecessidadeEspecial = item.DesNecessidadeEspecial
                        };

                        veiculo.NecessidadeEspecialVeiculo.Add(necessidadeveiculo);
                    }
                }

                // Expenses from other companies are fetched only when CopiarDespesas is 'S' and
                // the operation subtype is 'S'; otherwise an empty list comes back. Each row is
                // copied field by field into a new object.
                var despesas = BuscaDespesasOutrasEmpresas(parametros.CopiarDespesas == 'S', model.Empresa, veiculo.ChassiVeiculo, result.InfoOperacao.SubtipoTransacao);
                if (veiculo.DespesasVeiculo == null)
                {
                    veiculo.DespesasVeiculo = new List<DespesasRecebimentoVeiculos>();
                }

                if (despesas != null)
                {
                    foreach (var item in despesas)
                    {
                        var despesasveiculo = new DespesasRecebimentoVeiculos
                        {
                            Empresa = item.Empresa,
                            Veiculo = item.Veiculo,
                            Documento = item.Documento,
                            Contador = item.Contador,
                            Despesa = item.Despesa,
                            Tipo = item.Tipo,
                            DtaDespesaVeiculo = item.DtaDespesaVeiculo,
                            ValDespesaVeiculo = item.ValDespesaVeiculo
                        };

                        veiculo.DespesasVeiculo.Add(despesasveiculo);
                    }
                }

                result.VeiculosNota.Add(veiculo);
            }

            // These internal fields keep the note's key for later steps, and both subtype fields
            // hold the operation's subtype.
            result.RaEmpresaInterno = model.Empresa;
            result.RaRevendaInterno = model.Revenda;
            result.RaNotaInterno = model.InfoNotaFiscal.NumeroNotaFiscal;
            result.RaSerieInterno = model.InfoNotaFiscal.SerieNotaFiscal;
            result.RaTipoTransacaoInterno = model.InfoNotaFiscal.TipoTransacao;
            result.RaContadorInterno = model.InfoNotaFiscal.Contador;
            result.SubTipoTransacaoInterno = result.InfoOperacao.SubtipoTransacao;
            result.Subtipo = result.InfoOperacao.SubtipoTransacao;

            // Replaces a header value only when the per-vehicle sum is positive. A zero or null
            // sum keeps the header value set earlier.
            if (valPISSUBTS > 0)
            {
                result.ValorPis = valPISSUBTS;
            }
            if (valBasePIS > 0)
            {
                result.BasePis = valBasePIS;
            }
            if (valCOFINSSUBTS > 0)
            {
                result.ValorCofins = valCOFINSSUBTS;
            }
            if (valBaseCOFINS > 0)
            {
                result.BaseCofins = valBaseCOFINS;
            }
            // Series "EV" always enables the document-date field. For other series the field is
            // enabled when BloquearDtaDocumento is 'S'.
            if (model.InfoNotaFiscal.SerieNotaFiscal == "EV")
            {
                result.HabilitarCampoDataDocumento = true;
            }
            else
            {
                result.HabilitarCampoDataDocumento = parametros.BloquearDtaDocumento == 'S';
            }

            if (contatoCancelamento != null)
            {
                if (contatoCancelamento > 0)
                {
                    var statusCancelamento = new MelveLin.Modulos.ContatosFrenteCaixaModulo().ObtemContatoOrigemRecebimentoVeiculos(model.Empresa, model.Revenda, contatoCancelamento.Value);

                    if (statusCancelamento > 0)
                    {
                        throw new BeltaroException("Contato já enviado para o frente de caixa.", statusCode: (int)HttpStatusCodes.PreconditionFailed);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Fills a description template for one vehicle. The template text comes from the
        /// default-description record, or is empty when there is none. Each &lt;TAG&gt; is then
        /// replaced in turn through VeiVeiculoModulo.MontaDescricao, which takes the tag, a value
        /// and the current text and returns the new text. Brand, color, fuel, category and package
        /// descriptions are looked up by code first. mensagemAvisoDescricaoVeiculo is always
        /// assigned: empty, or a warning when the passenger tag had to be added.
        /// </summary>
        public string RetornaDescricaoRecebimentoVeiculo(int empresa, VeiculosNota veiculo, string desModelo, int familiaDoModelo, char parametroObrigarLotacao, long numeroNotaFiscalEntrada, int? lotacaoModelo, DateTime dataEntrada, DateTime dataDocumento, string marcaRevenda, out string mensagemAvisoDescricaoVeiculo)
        {
            VeiVeiculoModulo oVeiVeiculoModulo = new();
            mensagemAvisoDescricaoVeiculo = string.Empty;

            string retorno;

            // The family record must exist, because its Marca selects the brand name used for
            // <MARCA>.
            var umModelo = new VeiFamiliaModulo().ObterRegistroVeiFamilia(empresa, familiaDoModelo);
            var desMarca = new GerMarcaModulo().ObterNomeMarca(umModelo.Marca);
            var descricaoCodCor = new VeiCorModulo().ObterDesCor(new VeiCorBaseModel
            {
                Empresa = empresa,
                Cor = veiculo.CorVeiculo
            });
            var descricaoCodCor2 = new VeiCorModulo().ObterDesCor(new VeiCorBaseModel
            {
                Empresa = empresa,
                Cor = veiculo.CorInterna
            });
            var clDescricaoPadraoModel = new Veiculos.Modulos.VeiDescricaoPadraoModulo().ObterVeiDescricaoPadrao(empresa, veiculo.DescricaoPadrao);
            if (clDescricaoPadraoModel != null)
            {
                retorno = clDescricaoPadraoModel.TextoPadrao;
            }
            else
            {
                retorno = "";
            }

            var combustivel = new VeiCombustivelModulo().GetDesCombustivel(veiculo.CombustivelVeiculo);
            var categoria = new VeiCategoriaVeiculoModulo().ObterDesCategoriaVeiculo(empresa, veiculo.CategoriaVeiculo);
            var despacote = new VeiPacoteModulo().ObterDescricaoPacote(empresa, veiculo.PacoteVeiculo);

            // When the parameter requires the passenger count and the template lacks the tag, a
            // line with the tag is appended before the replacements, so <N-PASSAGEIROS> below
            // fills it with the model's lotação. The appended line contains "\r\n", so the newline
            // conversion at the end is skipped for such text.
            if (parametroObrigarLotacao == 'S' && !retorno.Contains("<N-PASSAGEIROS>"))
            {
                retorno += " \r\n No PASSAG: <N-PASSAGEIROS>";
                mensagemAvisoDescricaoVeiculo = @"A parametrização de veículos obriga a informar o número de passageiros na descrição, mas esta informação 
          não consta nas tags da 'Descrição Padrão' selecionada, portanto será incluída automaticamente. \r\n Sugerimos que 
          posteriormente altere o arquivo no 'Cadastro de Descrições' para que esta mensagem não volte a aparecer. ";
            }

            // Each call works on the output of the previous one. Dates are formatted with
            // ToString() and so follow the current culture. Null values are passed on as null.
            retorno = oVeiVeiculoModulo.MontaDescricao("<CODIGO-MODELO>", veiculo.ModeloVeiculo, retorno);
            retorno = oVeiVeiculoModulo.MontaDescricao("<MODELO>", desModelo, retorno);
            retorno = oVeiVeiculoModulo.MontaDescricao("<RENAVAM>", veiculo.RenavamVeiculo, retorno);
            retorno = oVeiVeiculoModulo.MontaDescricao("<MOTOR>", veiculo.MotorVeiculo, retorno);
            retorno = oVeiVeiculoModulo.MontaDescricao("<CODIGO-COR>", veiculo.CorVeiculo, retorno);
            retorno = oVeiVeiculoModulo.MontaDescricao("<DESCRICAO-COR>", descricaoCodCor, retorno);
            retorno = oVeiVeiculoModulo.MontaDescricao("<CHASSI>", veiculo.ChassiVeiculo, retorno);
            retorno = oVeiVeiculoModulo.MontaDescricao("<IDENTIFICACAO>", veiculo.IdentificacaoVeiculo, retorno);
            retorno = oVeiVeiculoModulo.MontaDescricao("<ANO-FABRICACAO>", veiculo.AnoFabricacaoVeiculo.ToString(), retorno);
            retorno = oVeiVeiculoModulo.MontaDescricao("<ANO-MODELO>", veiculo.AnoModeloVeiculo.ToString(), retorno);
            retorno = oVeiVeiculoModulo.MontaDescricao("<MARCA>", desMarca, retorno);
            retorno = oVeiVeiculoModulo.MontaDescricao("<ACABAMENTO>", veiculo.AcabamentoVeiculo, retorno);
            retorno = oVeiVeiculoModulo.MontaDescricao("<COMBUSTIVEL>", combustivel, retorno);
            retorno = oVeiVeiculoModulo.MontaDescricao("<CATEGORIA>", categoria, retorno);
            retorno = oVeiVeiculoModulo.MontaDescricao("<GUIA-IMPORTACAO>", veiculo.GuiaImportacao, retorno);
            retorno = oVeiVeiculoModulo.MontaDescricao("<DOC-IMPORTACAO>", veiculo.DocImportacao, retorno);
            retorno = oVeiVeiculoModulo.MontaDescricao("<DATA-IMPORTACAO>", veiculo.DtaImportacao?.ToString(), retorno);
            retorno = oVeiVeiculoModulo.MontaDescricao("<DATA-GUIA-IMPORTACAO>", veiculo.DtaGuiaImportacao?.ToString(), retorno);
            retorno = oVeiVeiculoModulo.MontaDescricao("<PAIS-ORIGEM>", veiculo.PaisOrigem, retorno);
            retorno = oVeiVeiculoModulo.MontaDescricao("<CHASSI-PAIS-ORIGEM>", veiculo.ChassiPaisOrigem, retorno);
            retorno = oVeiVeiculoModulo.MontaDescricao("<OBSERVACAO>", veiculo.ObservacaoVeiculo, retorno);
            retorno = oVeiVeiculoModulo.MontaDescricao("<PLACA>", veiculo.PlacaVeiculo, retorno);
            retorno = oVeiVeiculoModulo.MontaDescricao("<CILINDRADA>", veiculo.CilindradaVeiculo, retorno);
            retorno = oVeiVeiculoModulo.MontaDescricao("<PACOTE>", veiculo.PacoteVeiculo, retorno);
            retorno = oVeiVeiculoModulo.MontaDescricao("<POTENCIA-MOTOR>", veiculo.PotenciaMotorVeiculo, retorno);
            retorno = oVeiVeiculoModulo.MontaDescricao("<DES-PACOTE>", despacote, retorno);
            retorno = oVeiVeiculoModulo.MontaDescricao("<NOTA-ENTRADA>", numeroNotaFiscalEntrada.ToString(), retorno);
            retorno = oVeiVeiculoModulo.MontaDescricao("<DATA-DOCTO>", dataDocumento.ToString(), retorno);
            retorno = oVeiVeiculoModulo.MontaDescricao("<DATA-ENTRADA>", dataEntrada.ToString(), retorno);
            retorno = oVeiVeiculoModulo.MontaDescricao("<NRO-PORTAS>", veiculo.PortasVeiculo == null ? null : veiculo.PortasVeiculo.ToString(), retorno);
            retorno = oVeiVeiculoModulo.MontaDescricao("<RODADO-DIANTEIRO>", veiculo.RodadoDianteiro, retorno);
            retorno = oVeiVeiculoModulo.MontaDescricao("<RODADO-TRASEIRO>", veiculo.RodadoTraseiro, retorno);
            retorno = oVeiVeiculoModulo.MontaDescricao("<SERIE-EIXO-DIANTEIRO>", veiculo.SerieEixoDianteiro, retorno);
            retorno = oVeiVeiculoModulo.MontaDescricao("<SERIE-EIXO-TRASEIRO>", veiculo.SerieEixoTraseiro, retorno);
            retorno = oVeiVeiculoModulo.MontaDescricao("<SERIE-EIXO-TRANSMISSAO>", veiculo.SerieEixoTransmissao, retorno);
            retorno = oVeiVeiculoModulo.MontaDescricao("<TIPO-TRACAO>", veiculo.TipoTracao, retorno);
            retorno = oVeiVeiculoModulo.MontaDescricao("<KM>", veiculo.QuilometragemVeiculo == null ? null : veiculo.QuilometragemVeiculo.ToString(), retorno);
            retorno = oVeiVeiculoModulo.MontaDescricao("<N-PASSAGEIROS>", lotacaoModelo == null ? null : lotacaoModelo.ToString(), retorno);

            // The interior-color tags are filled only for TOYO. For other brands they stay in the
            // text as written.
            if (marcaRevenda == "TOYO")
            {
                retorno = oVeiVeiculoModulo.MontaDescricao("<CODIGO-COR_INTERNA>", veiculo.CorInterna, retorno);
                retorno = oVeiVeiculoModulo.MontaDescricao("<DESCRICAO-COR_INTERNA>", descricaoCodCor2, retorno);
            }
            // Text whose line breaks are only "\n" is converted to "\r\n", while text that already
            // contains any "\r" is left as it is. Example: "A\nB" becomes "A\r\nB".
            if (!retorno.Contains("\r"))
            {
                retorno = retorno.Replace("\n", "\r\n");
            }
            return retorno;
        }

        /// <summary>
        /// Returns expenses recorded for the same chassis under other companies so they can be
        /// copied onto the received vehicle. The query runs only when the flag is true and the
        /// subtype is 'S'; every other call returns an empty list without touching the database.
        /// </summary>
        public List<DespesasRecebimentoVeiculos> BuscaDespesasOutrasEmpresas(bool despesasOutrasEmpresas, int empresa, string chassi, char? subtipoTransacao)
        {
            if (despesasOutrasEmpresas)
            {
                if (subtipoTransacao == 'S')
                {
                    // Selects expense rows for vehicles with this chassis whose situation location
                    // is not 'V'. The NOT EXISTS drops every row whose document and counter
                    // already exist on a vehicle of the target empresa with this chassis. A row of
                    // the target empresa matches itself, so in effect only other companies'
                    // documents not yet copied come back. The scalar subquery returns the expense
                    // code only when the target empresa has that code, and null otherwise.
                    const string sql = @" select dv.documento Documento, dv.contador Contador, dv.tipo Tipo, 
                             dv.dta_despesa_veiculo DtaDespesaVeiculo, dv.val_despesa_veiculo ValDespesaVeiculo, 
                             dv.empresa Empresa, dv.veiculo Veiculo, 
                            (select d.despesa from vei_despesa d 
                              where d.empresa = :empresa
                                and d.despesa = dv.despesa) Despesa 
                        from VEI_DESPESA_VEICULO dv 
                       inner join vei_veiculo vv 
                         on (vv.empresa = dv.empresa and 
                             vv.veiculo = dv.veiculo) 
                       inner join vei_situacao vs 
                         on (vs.empresa = vv.empresa and 
                             vs.situacao = vv.situacao) 
                       where vs.LOCALIZACAO <> 'V' 
                         and vv.chassi= :chassi
                         and not exists (SELECT D1.VEICULO 
                                           FROM VEI_DESPESA_VEICULO D1 
                                          INNER JOIN VEI_VEICULO V1 
                                            ON (V1.EMPRESA = D1.EMPRESA AND 
                                                V1.VEICULO = D1.VEICULO) 
                                          WHERE V1.EMPRESA = :empresa
                      			                 AND V1.CHASSI  = :chassi
                      			                 AND D1.DOCUMENTO = DV.DOCUMENTO 
                      			                 AND D1.CONTADOR = DV.CONTADOR)";

                    return DbContext.ObterLista<DespesasRecebimentoVeiculos>(sql, new { empresa, chassi });
                }
            }

            return new List<DespesasRecebimentoVeiculos>();
        }

        #region Métodos para MVC


        /// <summary>
        /// Fixed list of operation subtypes for the combo. The letters are the ones tested
        /// elsewhere, such as 'D' for retained ICMS and 'S' for copying expenses.
        /// </summary>
        public List<ListaFixaSubTipoTransacao> ListaFixaSubTipoTransacao()
        {
            var lista = new List<ListaFixaSubTipoTransacao>()
            {
                new ListaFixaSubTipoTransacao() {ValorSubTipo = "N", DescricaoSubTipo = "Normal"},
                new ListaFixaSubTipoTransacao() {ValorSubTipo = "T", DescricaoSubTipo = "Transferência"},
                new ListaFixaSubTipoTransacao() {ValorSubTipo = "S", DescricaoSubTipo = "Terceiros"},
                new ListaFixaSubTipoTransacao() {ValorSubTipo = "L", DescricaoSubTipo = "Litígio"},
                new ListaFixaSubTipoTransacao() {ValorSubTipo = "D", DescricaoSubTipo = "Devolução"},
                new ListaFixaSubTipoTransacao() {ValorSubTipo = "A", DescricaoSubTipo = "Ajuste"}
            };

            return lista;
        }

        /// <summary>
        /// Fixed modality list with IDs 1 to 3.
        /// </summary>
        public List<ListaFixaModalidade> ListaFixaModalidade()
        {
            var lista = new List<ListaFixaModalidade>()
            {
                new ListaFixaModalidade() {IdModalidade = 1, DescricaoModalidade = "VAREJO"},
                new ListaFixaModalidade() {IdModalidade = 2, DescricaoModalidade = "ATACADO"},
                new ListaFixaModalidade() {IdModalidade = 3, DescricaoModalidade = "COMPLEMENTAR"}
            };

            return lista;
        }

        /// <summary>
        /// Paint types; ValorTipoPintura holds the stored letter.
        /// </summary>
        public List<ListaFixaTipoPintura> ListaFixaTipoPintura()
        {
            var lista = new List<ListaFixaTipoPintura>()
            {
                new ListaFixaTipoPintura() {IdTipoPintura = 1, DescricaoTipoPintura = "Sólida", ValorTipoPintura = "S"},
                new ListaFixaTipoPintura() {IdTipoPintura = 2, DescricaoTipoPintura = "Metálica", ValorTipoPintura = "M"},
                new ListaFixaTipoPintura() {IdTipoPintura = 3, DescricaoTipoPintura = "Perolizada", ValorTipoPintura = "P"},
                new ListaFixaTipoPintura() {IdTipoPintura = 4, DescricaoTipoPintura = "Especial", ValorTipoPintura = "E"}
            };

            return lista;
        }

        /// <summary>
        /// Traction types, where the stored value equals the description.
        /// </summary>
        public List<ListaFixaTipoTracao> ListaFixaTipoTracao()
        {
            var lista = new List<ListaFixaTipoTracao>()
            {
                new ListaFixaTipoTracao() {IdTipoTracao = 1, DescricaoTipoTracao = "Carraro", ValorTipoTracao = "Carraro"},
                new ListaFixaTipoTracao() {IdTipoTracao = 2, DescricaoTipoTracao = "ZF", ValorTipoTracao = "ZF"}
            };
            return lista;
        }

        /// <summary>
        /// Defaults for a used-vehicle entry, read from the branch's vehicle parameters.
        /// CategoriaUsado and TipoComercializacao must be set, because .Value on null throws
        /// InvalidOperationException. NovoUsadoVeiculo is always 'U'.
        /// </summary>
        public ParametrosUsadosResult RetornaParametrosParaUsados(ParametrosUsadosRequest request)
        {
            var result = new ParametrosUsadosResult();

            var modParv = new VeiParametroModulo().ObterVeiParametro(request.Empresa, request.Revenda);

            result.Departamento = modParv.DepartamentoUsado;
            result.Motivo = modParv.MotivoUsado;
            result.FonteFornecedor = modParv.FonteUsado;
            result.Categoria = modParv.CategoriaUsado!.Value;
            result.Formula = modParv.FormulaUsado;
            result.TipoComercializacao = modParv.TipoComercializacao!.Value;
            result.NovoUsadoVeiculo = 'U';
            return result;
        }

        /// <summary>
        /// Only modality index 2 shows the referential tab and the adjusting-note option. Any other
        /// value, null included, returns the result type's defaults.
        /// </summary>
        public ComboBoxModalidadeClickResult ComboBoxModalidadeClick(int? modalidade)
        {
            var result = new ComboBoxModalidadeClickResult();
            if (modalidade == 2)
            {
                result.VisibilidadeAbaReferencial = true;
                result.VisibilidadeNfAjusta = true;
            }

            return result;
        }

        /// <summary>
        /// The import-tax fields become visible only when SomaIITotalNota is true. Null or false
        /// leave them at their defaults.
        /// </summary>
        public ManipularVisibilidadeAbaImportacaoResult ManipularVisibilidadeAbaImportacao(ManipularVisibilidadeAbaImportacaoRequest request)
        {
            var result = new ManipularVisibilidadeAbaImportacaoResult();

            if (request.SomaIITotalNota != null)
            {
                if (request.SomaIITotalNota == true)
                {
                    result.VisibilidadeImpostoImportacao = true;
                    result.VisibilidadePctIIVei = true;
                    result.VisibilidadeValBaseIIVei = true;
                }
            }
            return result;
        }

        /// <summary>
        /// Only new vehicles ('N') change visibility. For used or unknown vehicles the result keeps
        /// its defaults.
        /// </summary>
        public ManipularVisibilidadeAbaImpostosResult ManipularVisibilidadeAbaImpostos(
            ManipularVisibilidadeAbaImpostosRequest request)
        {
            var result = new ManipularVisibilidadeAbaImpostosResult();

            var PctBasePISCOFINSVeiculo =
                new VeiParametroModulo().RetornaParametroUsaPctBasePiscofinsVeiculo(request.Empresa, request.Revenda);

            if (request.NovoUsadoVeiculo == 'N')
            {
                // With NotaProdutoImportado non-null, "!x == true" holds only when the note is not
                // imported. For a national note with the parameter set, 'S' disables the rate and
                // value fields and titles them "Nacional", and any other value enables them as
                // "Importado". An imported note, a null flag or a null parameter also enables them
                // as "Importado".
                if (request.NotaProdutoImportado != null && !request.NotaProdutoImportado == true &&
                    PctBasePISCOFINSVeiculo != null)
                {
                    switch (PctBasePISCOFINSVeiculo)
                    {
                        case 'S':
                        {
                            result.AliqPis = false;
                            result.AliqCofins = false;
                            result.ValBasePis = false;
                            result.ValPis = false;
                            result.ValBaseCofins = false;
                            result.ValCofins = false;
                            result.ValoresCofinsCaption = "COFINS - Nacional";
                            result.ValoresPisCaption = "PIS - Nacional";
                            break;
                        }
                        default:
                        {
                            result.AliqPis = true;
                            result.AliqCofins = true;
                            result.ValBasePis = true;
                            result.ValPis = true;
                            result.ValBaseCofins = true;
                            result.ValCofins = true;
                            result.ValoresCofinsCaption = "COFINS - Importado";
                            result.ValoresPisCaption = "PIS - Importado";
                            break;
                        }
                    }
                }
                else
                {
                    result.AliqPis = true;
                    result.AliqCofins = true;
                    result.ValBasePis = true;
                    result.ValPis = true;
                    result.ValBaseCofins = true;
                    result.ValCofins = true;
                    result.ValoresCofinsCaption = "COFINS - Importado";
                    result.ValoresPisCaption = "PIS - Importado";
                }
            }

            
            return result;
        }

        public ManipularVisibilidadeAbaNotaFiscalResult ManipularVisibilidadeAbaNotaFiscal(
            ManipularVisibilidadeAbaNotaFiscalRequest request)
        {
            var result = new ManipularVisibilidadeAbaNotaFiscalResult();

            var oFuncoesGerais = new FuncoesGerais();
            // The in-transit option and the NF-e confirm button depend on the user having function
            // permissions 246 and 427.
            if (oFuncoesGerais.PermissaoFuncao(request.Usuario, 246))
            {
                result.VisibilidadeRecVeiTransito = true;
            }
            if (oFuncoesGerais.PermissaoFuncao(request.Usuario, 427))
            {
                result.HabilitaBotaoConfirmaNfe = true;
            }
            // Defaults the model to "55" only when both the model and the access key are empty.
            // The header mapping in RetornaInformacoesRecebimentoVeiculos instead requires an
            // access key to be present.
            if (string.IsNullOrEmpty(request.ModeloNF) && string.IsNullOrEmpty(request.ChaveAcesso))
            {
                result.ModeloNF = "55";
            }
            return result;
        }

        /// <summary>
        /// AFRMM is enabled only when the transport route's DI type is 1 and disabled for other
        /// types. With no route given, the result keeps its default.
        /// </summary>
        public ManipularVisibilidadeAbaMaquinasImportadasMiResult ManipularVisibilidadeAbaMaquinasImportadasMi(
            ManipularVisibilidadeAbaMaquinasImportadasMiRequest request)
        {
            var result = new ManipularVisibilidadeAbaMaquinasImportadasMiResult();

            if (request.ViaTransporte != null)
            {
                if (request.ViaTransporte != null)
                {
                    var oFatViaTransporteModulo = new FatViaTransporteModulo();
                    if (oFatViaTransporteModulo.GetTipoViaTransporteDi(request.ViaTransporte.Value) == 1)
                    {
                        result.HabilitaAFRMM = true;
                    }
                    else
                    {
                        result.HabilitaAFRMM = false;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// The Siga Web panel is enabled only when the branch uses Siga Web ('S'), the subtype is
        /// 'N', the modality index is 2 and the vehicle is used ('U'). Every other combination sets
        /// it to false. The break inside the nested if leaves the switch before the false
        /// assignment runs.
        /// </summary>
        public ManipularVisibilidadeAbaSigaWebResult ManipularVisibilidadeAbaSigaWeb(
            ManipularVisibilidadeAbaSigaWebRequest request)
        {
            var result = new ManipularVisibilidadeAbaSigaWebResult();

            var sigaWeb = new GmcParametroModulo().VerificaUtilizaSigaWeb(request.Empresa, request.Revenda);

            if (sigaWeb == 'S')
            {
                switch (request.Subtipo)
                {
                    case 'N':
                    {
                        if (request.Modalidade != null)
                        {
                            if (request.Modalidade == 2 && request.NovoUsadoVeiculo == 'U')
                            {
                                result.HabilitarPainelSigaWeb = true;
                                break;
                            }
                        }
                        result.HabilitarPainelSigaWeb = false;
                        break;
                    }
                    default:
                    {
                        result.HabilitarPainelSigaWeb = false;
                        break;
                    }
                }
            }
            else
            {
                result.HabilitarPainelSigaWeb = false;
            }

            return result;
        }

        /// <summary>
        /// The Siga Web tab is enabled only for brand "GM" with Siga Web turned on; for other
        /// brands the flag keeps its default. WebMotors follows UtilizaWebmotors == 'S' for every
        /// brand.
        /// </summary>
        public ExibirAbaWebMotorsESigaWebResult ExibirAbaWebMotorsESigaWeb(ExibirAbaWebMotorsESigaWebRequest request)
        {
            var marca = GerMarcaModulo.ObterMarca(request.Empresa, request.Revenda);

            var result = new ExibirAbaWebMotorsESigaWebResult();

            if (marca == "GM")
            {
                result.HabilitarAbaSigaWeb = new GmcParametroModulo().VerificaUtilizaSigaWeb(request.Empresa, request.Revenda) == 'S';
            }

            result.HabilitarAbaWebMotors = new VeiParametroModulo().ObterVeiParametro(request.Empresa, request.Revenda).UtilizaWebmotors == 'S';

            return result;
        }

        /// <summary>
        /// Searches vehicles to pick for receiving, in one of two shapes. Without
        /// BuscaVeiculosFicha, it inner-joins vehicle, follow-up record, model and color, so only
        /// complete vehicles of the empresa come back, with many columns. With BuscaVeiculosFicha,
        /// the follow-up record drives left joins, so every chassis appears, with vehicle columns
        /// null when the empresa has no vehicle for it. Filters and ordering are appended to either
        /// shape.
        /// </summary>
        public List<ImportaVeiculoParaEstornoNotaResult> RetornaVeiculoParaRecebimento(VeiculosParaRecebimentoRequest request)
        {
            var sql = "";
            if (!request.BuscaVeiculosFicha)
            {
                // Uses comma joins with the join conditions in WHERE, so a vehicle without a color
                // in VEI_COR is excluded.
                sql = @" SELECT F.CHASSI Chassi
                    , F.PLACA Placa
                    , F.MODELO Modelo
                    , F.ANO_FABRICACAO AnoFabricacao
                    , F.ANO_MODELO AnoModelo
                    , F.COR Cor
                    , F.TIPO_VEICULO TipoVeiculo
                    , F.COMBUSTIVEL Combustivel
                    , F.KM_MEDIA KmMedia
                    , F.CATEGORIA Categoria
                    , F.EMPRESA Empresa
                    , F.REVENDA Revenda
                    , F.CEP_PLACA CepPlaca
                    , F.VERSAO Versao
                    , F.MOTOR Motor
                    , F.IDENTIFICACAO Identificacao
                    , F.COD_FROTA CodFrota
                    , F.CERTIFICADO Certificado
                    , F.COR_CARRETA CorCarreta
                    , F.DTA_FATURA_FAB DtaFaturaFab
                    , F.DTA_VENDA DtaVenda
                    , F.DTA_ENTREGA DtaEntrega
                    , F.PNEUS Pneus
                    , F.OBSERVACAO Observacao
                    , F.RENAVAM Renavam
                    , F.ACABAMENTO Acabamento
                    , F.GUIA_IMPORTACAO GuiaImportacao
                    , F.DTA_GUIA_IMPORTACAO DtaGuiaImportacao
                    , F.DOC_IMPORTACAO DocImportacao
                    , F.DTA_IMPORTACAO DtaImportacao
                    , F.PAIS_ORIGEM PaisOrigem
                    , F.CHASSI_PAIS_ORIGEM ChassiPaisOrigem
                    , F.MOTORIZACAO Motorizacao
                    , F.PORTAS Portas
                    , F.LISTA_NEGRA ListaNegra
                    , F.PACOTE Pacote
                    , F.CABINA Cabina
                    , F.DIFERENCIAL Diferencial
                    , F.CAMBIO Cambio
                    , F.COD_CHAVE CodChave
                    , F.CILINDRADA Cilindrada
                    , F.TIPO_PINTURA TipoPintura
                    , F.MOLICAR Molicar
                    , F.KM_MEDIA_ANTERIOR KmMediaAnterior
                    , F.NRO_CRV NroCrv
                    , F.DTA_PRIMEIRA_VENDA DtaPrimeiraVenda
                    , F.SEGUIMENTO Seguimento
                    , F.VALOR_ABRIRAZODO ValorAbrirazodo
                    , F.ONUS Onus
                    , F.TIPO_FROTA TipoFrota
                    , F.CAMINHOES_MODELO CaminhoesModelo
                    , F.CAMINHOES_CARGA CaminhoesCarga
                    , F.CAMINHOES_PBT CaminhoesPbt
                    , F.CAMINHOES_CONFIGURACAO CaminhoesConfiguracao
                    , F.CAMINHOES_CARROCERIA CaminhoesCarroceria
                    , F.CAMINHOES_TIPO_CARROCERIA CaminhoesTipoCarroceria
                    , F.PESO_LIQUIDO PesoLiquido
                    , F.PESO_BRUTO PesoBruto
                    , F.NUMERO_SERIE NumeroSerie
                    , F.DIST_EIXO DistEixo
                    , F.COND_VIN CondVin
                    , F.CM3 Cm3
                    , F.EXCLUIDO Excluido
                    , F.NUMERO_DUT NumeroDut
                    , F.VEICULO_TEST_DRIVE VeiculoTestDrive
                    , F.DURACAO_TEST_DRIVE DuracaoTestDrive
                    , F.POTENCIA_MOTOR PotenciaMotor
                    , F.RODADO_TRASEIRO RodadoTraseiro
                    , F.RODADO_DIANTEIRO RodadoDianteiro
                    , F.SERIE_EIXO_DIANTEIRO SerieEixoDianteiro
                    , F.SERIE_EIXO_TRASEIRO SerieEixoTraseiro
                    , F.SERIE_EIXO_TRANSMISSAO SerieEixoTransmissao
                    , F.TIPO_TRACAO TipoTracao
                    , F.MUNICIPIO_DESEMBARACO MunicipioDesembaraco
                    , F.UF_DESEMBARACO UfDesembaraco
                    , F.COD_EXPORTADOR CodExportador
                    , F.EDICAO Edicao
                    , F.DTA_PRODUCAO DtaProducao
                    , F.ALARME Alarme
                    , F.IMOBILIZADOR Imobilizador
                    , F.RADIO Radio
                    , F.DETALHAMENTO_ENGENHARIA DetalhamentoEngenharia
                    , F.DTA_ATUALIZACAO_KM DtaAtualizacaoKm
                    , F.KM_ATUAL KmAtual
                    , F.TIPO_PERIODICO TipoPeriodico
                    , F.GRUPO_MANUTENCAO GrupoManutencao
                    , F.NFE_NUMERO_ADICAO NfeNumeroAdicao
                    , F.NFE_SEQ_ADICAO NfeSeqAdicao
                    , F.TIPO_RENAVAM TipoRenavam
                    , F.ESPECIE_RENAVAM EspecieRenavam
                    , F.MODELO_RENAVAM ModeloRenavam
                    , F.TIPO_USO TipoUso
                    , F.DTA_ULT_AGENDA_PERIODO_TROCA DtaUltAgendaPeriodoTroca
                    , F.EQ_CONTROLADOR EqControlador
                    , F.EQ_TRANSFERENCIA EqTransferencia
                    , F.EQ_TURBO EqTurbo
                    , F.EQ_POTENCIA_RPM EqPotenciaRpm
                    , F.EQ_BOMBA_INJETORA EqBombaInjetora
                    , F.EQ_SO_CPL EqSoCpl
                    , F.EQ_SERIE_GERADOR EqSerieGerador
                    , F.EQ_POTENCIA_TENSAO EqPotenciaTensao
                    , F.EQ_REGIME_OPERACAO EqRegimeOperacao
                    , F.EQ_GARANTIA EqGarantia
                    , F.EQ_STARTUP EqStartup
                    , F.EQ_FILTRO_AR EqFiltroAr
                    , F.EQ_FILTRO_LUBRIFICANTE EqFiltroLubrificante
                    , F.EQ_FILTRO_COMBUSTIVEL EqFiltroCombustivel
                    , F.EQ_FILTRO_DAGUA EqFiltroDagua
                    , F.EQ_ENTREGA_STARTUP EqEntregaStartup
                    , F.EQ_SERIE_MODELO EqSerieModelo
                    , F.EQ_MOTOR EqMotor
                    , F.CMKG Cmkg
                    , F.DTA_FIM_GARANTIA DtaFimGarantia
                    , F.DTA_GARANTIA_USADO DtaGarantiaUsado
                    , F.TIPO_TRANSMISSAO TipoTransmissao
                    , F.DIF_KM_REVISAO DifKmRevisao
                    , F.DTA_ULTIMA_REVISAO DtaUltimaRevisao
                    , F.QTD_MESES_ULTIMA_REVISAO QtdMesesUltimaRevisao
                    , F.ID_CAMBIO_ICARROS IdCambioIcarros
                    , F.REVISAO_ANTECIPADA RevisaoAntecipada
                    , F.OBS_REVISAO_ANTECIPADA ObsRevisaoAntecipada
                    , F.ENVIADO_DATALAKE EnviadoDatalake
                    , F.DTA_ENVIADO_DATALAKE DtaEnviadoDatalake
                    , F.RENAULT_MOTOR RenaultMotor
                    , F.RENAULT_OPCIONAL_REL RenaultOpcionalRel
                    , F.PLACA_ANTERIOR PlacaAnterior
                    , F.SPMC Spmc
                    , F.NUMERO_OPR_PSA NumeroOprPsa
                    , F.VEICULO_BLINDADO VeiculoBlindado
                    , F.VEICULO_MODIFICADO VeiculoModificado
                    , F.DTA_EMPLACAMENTO DtaEmplacamento
                    , F.BIN_VEICULO_ELETRICO BinVeiculoEletrico
                    , F.COR_INTERNA CorInterna
                    , F.CODIGO_SEMI_CLARO CodigoSemiClaro
			            , F.LINK_URL_CAPA LinkUrlCapa
			            , F.RALRETOR_PROFESSIONAL RalretorProfessional
			            , F.TIPO_LOG_LOC_PR TipoLogLocPr
			            , F.LOG_LOC_PREST LogLocPrest
			            , F.NUM_END_LOC_PREST NumEndLocPrest
			            , F.COMPL_END_LOC_PREST ComplEndLocPrest
			            , F.BAIRRO_LOC_PREST BairroLocPrest
			            , F.MUN_LOC_PREST MunLocPrest
			            , F.SIGLA_UF_LOC_PREST SiglaUfLocPrest
			            , F.CEP_END_LOC_PREST CepEndLocPrest
			            , F.TIPO_CRV TipoCrv
			            , F.COD_SEG_CRV CodSegCrv
			            , F.ID_RENAVE IdRenave
			            , F.UF_EMPLACAMENTO UfEmplacamento
			            , F.VAL_DOCUMENTACAO ValDocumentacao
			            , F.VEI_INACABADO VeiInacabado
			            , F.COD_EAN_GTIN CodEanGtin
			            , F.COD_EAN_TRIB_GTIN CodEanTribGtin
			            , F.DTA_ENVIO_SCANIA DtaEnvioScania
			            , F.SCA_TIPO_PRODUTO ScaTipoProduto, 
                        V.VEICULO as Veiculo,
                        V.SITUACAO as Situacao,
                        V.NOVO_USADO as NovoUsado,
                        V.FORMULA as Formula,
                        V.TIPO_COMERCIALIZACAO as TipoComercializacao,
                        M.DES_MODELO as DesModelo,
                        C.DES_COR as DesCor,
                        V.DES_VEICULO as DesVeiculo,
                        V.TRIBUTA_VEICULO as TributaVeiculo,
                        V.TRIBUTA_FRETE as TributaFrete,
                        V.TRIBUTA_SEGURO as TributaSeguro,
                        V.TRIBUTA_OPCIONAIS as TributaOpcionais,
                        V.RESERVADO as Reservado,
                        V.EMPRESA_VENDEDOR_RESERVA as EmpresaVendedorReserva,
                        V.VENDEDOR_RESERVA as VendedorReserva,
                        V.CLIENTE_RESERVA as ClienteReserva,
                        V.REVENDA_VENDEDOR_RESERVA as RevendaVendedorReserva,
                        V.DTA_FIM_RESERVA as DtaFimReserva,
                        V.OBSERVACAO_RESERVA as ObservacaoReserva,
                        V.DTA_COMPRA_FABRICA as DtaCompraFabrica,
                        V.DTA_FAT_FABRICA as DtaFatFabrica,
                        V.POSICAO_FISCAL as PosicaoFiscal,
                        V.DTA_INICIO_CORRECAO as DtaInicioCorrecao,
                        V.DTA_FIM_CORRECAO as DtaFimCorrecao,
                        V.DTA_ENTRADA as DtaEntrada,
                        V.REVENDA_ORIGEM as RevendaOrigem,
                        V.VENDEDOR_VEICULO as VendedorVeiculo,
                        V.QUILOMETRAGEM as Quilometragem,
                        V.FP_JUROS1 as FpJuros1,
                        V.FP_DIAS1 as FpDias1,
                        V.FP_JUROS2 as FpJuros2,
                        V.FP_DIAS2 as FpDias2,
                        V.FP_JUROS3 as FpJuros3,
                        V.FP_DIAS3 as FpDias3,
                        V.FP_JUROS4 as FpJuros4,
                        V.FP_DIAS4 as FpDias4,
                        V.FP_JUROS5 as FpJuros5,
                        V.FP_DIAS5 as FpDias5,
                        V.LOCALIZACAO as Localizacao,
                        V.COD_EAN_GTIN as CodEanGtin,
                        V.COD_EAN_TRIB_GTIN as CodEanTribGtin,
                        V.CODIGO_FCI as CodigoFci,
                        V.COM_AVALIAS as ComAvalias,
                        V.DES_AVALIAS as DesAvalias,
                        V.PRECO_CONCESSIONARIA as PrecoConcessionaria
                      FROM VEI_VEICULO V, OFI_FICHA_SEGUIMENTO F,
                           VEI_MODELO M,  VEI_COR C
                     WHERE V.EMPRESA    = M.EMPRESA
                       AND V.MODELO     = M.MODELO
                       AND V.EMPRESA    = C.EMPRESA
                       AND V.COR        = C.COR
                       AND V.CHASSI     = F.CHASSI
                       AND V.EMPRESA    = :Empresa ";

                // Narrows the result by the vehicle's originating revenda.
                if (request.ConsiderarRevenda)
                {
                    sql += " AND V.REVENDA_ORIGEM = :Revenda ";
                }
            }

            else
            {
                // The empresa and optional revenda conditions sit in the ON clause rather than in
                // WHERE, so a chassis without a matching vehicle is kept with null vehicle
                // columns.
                sql = @" select F.CHASSI Chassi,             
                           V.VEICULO Veiculo,            
                           V.SITUACAO Situacao,           
                           M.DES_MODELO DesModelo,         
                           C.DES_COR DesCor,            
                           V.CODIGO_FCI CodigoFci          
                     from OFI_FICHA_SEGUIMENTO F 
                          left join VEI_VEICULO V 
                                 on (V.CHASSI = F.CHASSI and 
                                     V.EMPRESA = :Empresa";

                if (request.ConsiderarRevenda)
                {
                    sql += " and V.REVENDA_ORIGEM = :Revenda ";
                }

                // Closes the ON clause. The always-true WHERE gives the later filters a clause to
                // append " AND ..." to.
                sql += @") left join VEI_MODELO M 
                                   on (M.EMPRESA = V.EMPRESA and 
                                       M.MODELO  = V.MODELO)     
                            left join VEI_COR C    
                                   on (C.EMPRESA = V.EMPRESA and 
                                       C.COR     = V.COR)        
                      where F.CHASSI = F.CHASSI  ";
            }

            // Veiculo and Chassi are prefix matches built with the || operator. In the
            // follow-up-record shape, the Veiculo and Situacao filters test V columns in WHERE, so
            // rows without a vehicle drop out whenever either filter is given.
            if (!string.IsNullOrEmpty(request.Veiculo))
            {
                sql += " AND V.VEICULO LIKE :Veiculo || '%' ";
            }

            if (request.Chassi != null)
            {
                sql += " AND F.CHASSI LIKE :Chassi || '%' ";
            }

            if (request.Situacao != null)
            {
                sql += " AND V.SITUACAO = :Situacao";
            }

            // In stock means the vehicle's situation has localization 'E' for the empresa and no
            // proposal for the vehicle is in situation '2' or '5'.
            if (request.VeiculoEmEstoque)
            {
                sql += @" AND exists(select 1                                    
                                 from   VEI_SITUACAO vsSub                   
                                 where  vsSub.SITUACAO = v.SITUACAO          
                                 and    vsSub.EMPRESA = :Empresa
                                 and    vsSub.LOCALIZACAO = 'E')           
                      and not exists( select  1                              
                                      from    vei_proposta sub               
                                      where   sub.empresa = v.empresa        
                                      and     sub.veiculo = v.veiculo        
                                      and     sub.situacao in ('2','5'))";
            }

            // Orders by vehicle code, then by chassis.
            sql += " ORDER BY V.VEICULO, V.CHASSI";

            // The request itself is the parameter object, so its Empresa, Revenda, Veiculo, Chassi
            // and Situacao properties bind to the placeholders of the same names.
            return DbContext.ObterLista<ImportaVeiculoParaEstornoNotaResult>(sql, request);
        }
        #endregion
    }
}
