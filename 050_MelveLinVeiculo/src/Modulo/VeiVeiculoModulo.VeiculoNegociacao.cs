/*
 * Reads and writes vehicle records in VEI_VEICULO and related workshop, model, color, situation
 * and integration tables for the vehicle module. Each method builds its SQL text and hands it,
 * with named parameters, to the inherited DbContext: Obter for a single row, ObterLista for sets,
 * ExecuteScalar for one value and Execute for writes. Methods that accept an IDbTransaction pass
 * it through so a caller can group several calls; the others pass none. AtualizarDadosReserva and
 * RemoveReservaVeiculo set and clear the same eight reservation columns.
 * AtualizaIntegracaoPortalWebVeiculo writes integration settings that
 * IntegracaoVeiculosConsultaDados later reads back.
 */
using MelveLin.DTO.Models.Veiculo;
using System;
using System.Collections.Generic;
using System.Data;
using MelveLin.Geral;
using MelveLin.DTO;
using MelveLin.DTO.Interfaces.Veiculos;
using MelveLin.Infra.Modulos;
using RestSharp;

namespace MelveLin.Veiculo.Modulo
{
    /// <summary>
    /// Busines associado a tabela VEI_VEICULO
    /// </summary>
    public partial class VeiVeiculoModulo : BaseModulo, IVeiVeiculoModulo
    {

        /// <summary>
        /// Finds service orders tied to a vehicle by matching its chassis to OFI_ATENDIMENTO rows,
        /// then to OFI_ORDEM_SERVICO by EMPRESA, REVENDA and CONTATO, and to the order's category
        /// for BLOQ_VENDA_VEIC_OS_INT. Only orders whose SERVICO_INTERNO is 1 or 8 and whose
        /// SITUACAO_OS is neither 7 nor 9 count. All joins are inner, so a vehicle with no such
        /// order yields no row. A vehicle with several such orders yields several rows, and the SQL
        /// has no ORDER BY to choose among them.
        /// </summary>
        public DadosOrdemServico ObterDadosOrdemServico(int empresa, string veiculo, IDbTransaction transaction = null)
        {
            string query = @"SELECT OOS.SERVICO_INTERNO ServicoInterno, 
                                 OOS.NRO_OS NroOs, 
                                 OFO.BLOQ_VENDA_VEIC_OS_INT BloqVendaVeicOsInt
                            FROM VEI_VEICULO VV, 
                                 OFI_ATENDIMENTO OA, 
                                 OFI_ORDEM_SERVICO OOS, 
                                 OFI_CATEGORIA_OS OFO 
                           WHERE VV.EMPRESA  = :empresa
                             AND VV.VEICULO  = :veiculo
                             AND OA.EMPRESA  = :empresa
                             AND OOS.SERVICO_INTERNO IN (1, 8) 
                             AND OA.CHASSI   = VV.CHASSI 
                             AND OOS.EMPRESA = OA.EMPRESA 
                             AND OOS.REVENDA = OA.REVENDA 
                             AND OOS.CONTATO = OA.CONTATO
                             AND OFO.EMPRESA = OOS.EMPRESA
                             AND OFO.REVENDA = OOS.REVENDA
                             AND OFO.CATEGORIA_OS = OOS.CATEGORIA_OS
                             AND OOS.SITUACAO_OS NOT IN (7, 9)";

            // The single :empresa value restricts both VEI_VEICULO and OFI_ATENDIMENTO, so the
            // attendance must belong to the vehicle's company; the order and category inherit it
            // through their join keys.
            return DbContext.Obter<DadosOrdemServico>(query, new { empresa, veiculo }, transaction);
        }

        /// <summary>
        /// Overwrites all eight reservation columns of one vehicle from the model. Any property
        /// left null or at its default is written as such rather than skipped, so callers must fill
        /// every reservation field, not just the changed ones. RemoveReservaVeiculo clears these
        /// same columns.
        /// </summary>
        public void AtualizarDadosReserva(VeiVeiculoReservaModel model, IDbTransaction transaction = null)
        {
            var query = @"UPDATE VEI_VEICULO 
                                  SET RESERVADO = :Reservado,
                                      CLIENTE_RESERVA = :ClienteReserva,
                                      DTA_RESERVA = :DtaReserva,
                                      OBSERVACAO_RESERVA = :ObservacaoReserva,
                                      DTA_FIM_RESERVA = :DtaFimReserva,
                                      EMPRESA_VENDEDOR_RESERVA = :EmpresaVendedorReserva,
                                      REVENDA_VENDEDOR_RESERVA = :RevendaVendedorReserva,
                                      VENDEDOR_RESERVA = :VendedorReserva
                                WHERE EMPRESA = :Empresa
                                  AND VEICULO = :Veiculo";
            // The placeholders are named after the model's properties, Empresa and Veiculo
            // included, which supply the values. A key that matches no vehicle updates nothing,
            // and nothing signals it because the affected-row count is discarded.
            DbContext.Execute(query, model, transaction);
        }

        /// <summary>
        /// Obtém uma lista de outros veiculos iguais com suas carreterísticas
        /// </summary>
        /// <param name="empresa">Empresa do usuário logado</param>
        /// <param name="veiculo">Número do veículo de referência</param>
        /// <param name="dtaCompraFabrica">Data da compra do veículo</param>
        public IEnumerable<CaracteristicasOutrosVeiculosIguaisModel> ListarOutrosVeiculosIguais(int empresa, int revenda, int proposta, 
            string veiculo, DateTime? dtaCompraFabrica, IDbTransaction transaction = null)
        {

            // Candidates are other vehicles of the same company bought from the factory strictly
            // before the reference date, whose situation has LOCALIZACAO 'E' and whose model has a
            // VEI_MODELO row. The SQL does not restrict by model, color or optionals; those
            // columns are returned with each row. Because the WHERE tests VS.LOCALIZACAO, the left
            // join to VEI_SITUACAO acts as an inner join. A null dtaCompraFabrica makes the date
            // test never true, so the list is then empty.
            string query = @"SELECT V.VEICULO Veiculo, 
                                    V.MODELO Modelo, 
                                    V.COR Cor, 
                                    V.OPCIONAIS Opcionais,
                                    OFS.ANO_FABRICACAO AnoFabricacao, 
                                    OFS.ANO_MODELO AnoModelo, 
                                    OFS.PACOTE Pacote
                               FROM VEI_VEICULO V
                         INNER JOIN VEI_MODELO M ON (M.EMPRESA = V.EMPRESA AND M.MODELO = V.MODELO)
                    LEFT OUTER JOIN OFI_FICHA_SEGUIMENTO OFS  ON (OFS.CHASSI = V.CHASSI) 
                    LEFT OUTER JOIN VEI_SITUACAO VS  ON (V.EMPRESA = VS.EMPRESA and V.SITUACAO = VS.SITUACAO) 
                              WHERE V.EMPRESA = :empresa
                                AND V.VEICULO <> :veiculo 
                                AND V.DTA_COMPRA_FABRICA < :dtaCompraFabrica
                                AND VS.LOCALIZACAO = 'E' 
                                AND NOT EXISTS (SELECT VEICULO 
                                                  FROM VEI_PROPOSTA 
                                                 WHERE EMPRESA = :empresa
                                                   AND REVENDA = :revenda
                                                   AND PROPOSTA <> :proposta
                                                   AND VEICULO = V.VEICULO 
                                                   AND SITUACAO <> '8')";

            // The NOT EXISTS drops any vehicle already in another proposal of the same company and
            // REVENDA whose SITUACAO is not '8'. For example, with proposta 120, a vehicle linked
            // only to proposal 120, or only to proposals in situation '8', stays listed. A vehicle
            // linked to proposal 121 in any other situation is removed. Proposals under a
            // different REVENDA never exclude a vehicle.
            var parametros = new
            {
                empresa = empresa,
                revenda = revenda,
                proposta = proposta,
                veiculo = veiculo,
                dtaCompraFabrica = dtaCompraFabrica,
            };

            // Rows map to the model through the column aliases, such as OFS.ANO_FABRICACAO
            // AnoFabricacao. When a vehicle has no follow-up record, its year and package columns
            // are null.
            return DbContext.ObterLista<CaracteristicasOutrosVeiculosIguaisModel>(query, parametros, transaction: transaction);
        }

        /// <summary>
        /// Reads one vehicle's own minimum selling price next to its model's minimum price,
        /// minimum-price percentage and maximum discount, plus chassis, situation, color, optionals
        /// and purchase date. The model join is inner, so a vehicle whose MODELO has no VEI_MODELO
        /// row for the company returns no row. The follow-up join is left, so missing follow-up
        /// data only nulls AnoFabricacao, AnoModelo and Pacote.
        /// </summary>
        public DadosVeiculoAprovacaoPropostaModel ObterDadosVeiculoAprovacaoProposta(int empresa, string veiculo, IDbTransaction transaction = null)
        {
            string query = @"SELECT V.PRECO_MINIMO_COMERCIALIZACAO PrecoMinimoComercializacao, 
                                    V.REVENDA_ORIGEM RevendaOrigem,
                                    V.CHASSI Chassi,
                                    V.SITUACAO Situacao,
                                    M.PER_PRECO_MINIMO PerPrecoMinimo,
                                    M.PRECO_MINIMO_COMERCIALIZACAO PrecoMinimoModelo,
                                    M.DESCONTO_MAXIMO DescontoMaximo,  
                                    V.NOVO_USADO NovoUsado, 
                                    V.MODELO Modelo, 
                                    V.COR Cor, 
                                    V.OPCIONAIS Opcionais,
                                    OFS.ANO_FABRICACAO AnoFabricacao,  
                                    OFS.ANO_MODELO AnoModelo, 
                                    V.DTA_COMPRA_FABRICA DtaCompraFabrica,
                                    OFS.PACOTE Pacote
                               FROM VEI_VEICULO V
                         INNER JOIN VEI_MODELO M
                                 ON (M.EMPRESA = V.EMPRESA AND
                                     M.MODELO  = V.MODELO)
                    LEFT OUTER JOIN OFI_FICHA_SEGUIMENTO OFS
                                 ON (OFS.CHASSI = V.CHASSI)
                              WHERE V.EMPRESA = :empresa
                                AND V.VEICULO = :veiculo";

            return DbContext.Obter<DadosVeiculoAprovacaoPropostaModel>(query, new { empresa, veiculo }, transaction);
        }

        /// <summary>
        /// Reads only CHASSI and NUMERO_NOTA_NFENTRADA. Because of the ??, callers never receive
        /// null: an unmatched vehicle yields a newly constructed VeiVeiculoModel. Test its Chassi
        /// rather than the reference to detect that case.
        /// </summary>
        public VeiVeiculoModel RetornaChassiENfEntrada(int empresa, string veiculo, IDbTransaction transaction = null)
        {
            var query = @"select CHASSI Chassi,
                                NUMERO_NOTA_NFENTRADA NumeroNotaNfentrada
                           from VEI_VEICULO
                          where EMPRESA = :empresa
                            and VEICULO = :veiculo ";

            return DbContext.Obter<VeiVeiculoModel>(query, new { empresa, veiculo }, transaction) ?? new VeiVeiculoModel();
        }

        /// <summary>
        /// Looks up the vehicle's SITUACAO and returns true only when that situation's LOCALIZACAO
        /// is exactly "V". String == is ordinal and case-sensitive, so "v" or a value padded with
        /// spaces gives false. No transaction is passed to ExecuteScalar.
        /// </summary>
        public bool VeiculoJaVendido(int empresa, string veiculo)
        {
            var query = @"SELECT LOCALIZACAO 
                  FROM VEI_SITUACAO 
                 WHERE EMPRESA = :empresa
                   AND SITUACAO = 
                               (SELECT SITUACAO    
                                  FROM VEI_VEICULO 
                                 WHERE EMPRESA =   :empresa
                                   AND VEICULO =   :veiculo) ";
            // The subquery reuses :empresa, so the situation is read from the vehicle's own
            // company. If no vehicle matches, the subquery yields NULL and the outer query returns
            // no row.
            return DbContext.ExecuteScalar<string>(query, new { empresa, veiculo }) == "V";
        }

        /// <summary>
        /// Carrega os parametros dos opcionais baseados no chassi e retorna outras informações do opcional.
        /// </summary>
        /// <param name="empresa">Empresa do usuário logado</param>
        /// <param name="veiculo">Número do veículo cujos opcionais serão carregados</param>
        public List<ParametrosOpcionaisModel> ObterOpcionaisVeiculo(int empresa, string veiculo)
        {
            // Lists the optionals recorded for the vehicle's chassis in OFI_FICHA_OPCIONAL,
            // limited to those listed for the model in VEI_OPCIONAL_MODELO and described in
            // VEI_OPCIONAL. The value prefers the edition-specific price matched on the follow-up
            // record's ANO_MODELO and EDICAO. For example, an edition value of 5000 and a model
            // value of 4500 give 5000; with no edition row the result falls back to 4500. When the
            // vehicle is not found, the chassis subquery yields NULL and no row matches.
            var query = @"SELECT OM.OPCIONAL_PUB CodigoOpcional,
	                                    OP.DES_OPCIONAL DesOpcional,
	                                    COALESCE (ME.VAL_OPCIONAl, OM.VAL_OPCIONAL) ValorOpcional,
	                                    OM.OPCIONAL Opcional
                                   FROM OFI_FICHA_OPCIONAL FO
                             INNER JOIN OFI_FICHA_SEGUIMENTO FS ON (FS.CHASSI = FO.CHASSI)
                             INNER JOIN VEI_OPCIONAL_MODELO OM ON (OM.EMPRESA = FO.EMPRESA AND OM.MODELO = FO.MODELO AND OM.OPCIONAL = FO.OPCIONAL)
                             INNER JOIN VEI_OPCIONAL OP ON (OP.OPCIONAL = FO.OPCIONAL)
                        LEFT OUTER JOIN VEI_OPCIONAL_MODELO_EDICAO ME ON (ME.EMPRESA = FO.EMPRESA AND ME.MODELO = FO.MODELO AND ME.OPCIONAL = FO.OPCIONAL AND ME.ANO_MODELO = FS.ANO_MODELO AND ME.EDICAO = FS.EDICAO)
                                  WHERE FO.EMPRESA = FS.EMPRESA AND FO.CHASSI = (SELECT CHASSI FROM VEI_VEICULO 
                                                                                  WHERE EMPRESA = :empresa
                                                                                    AND VEICULO = :veiculo )";

            // The :empresa parameter restricts only the chassis lookup. The optional rows are tied
            // to a company through FO.EMPRESA = FS.EMPRESA and the model join, not through
            // :empresa directly. No transaction argument is given.
            return DbContext.ObterLista<ParametrosOpcionaisModel>(query, new { empresa = empresa, veiculo = veiculo });
        }

        /// <summary>
        /// Retorna dados do Veículo Negociação
        /// </summary>
        /// <param name="empresa">Empresa do usuário logado</param>
        /// <param name="veiculo">Número do veículo a ser pesquisado</param>
        public DadosVeiculoNegociacaoModel ProcurarVeiculoNegociacao(int empresa, string veiculo)
        {
            // Uses implicit inner joins, so the vehicle is returned only when its chassis has a
            // follow-up record and its color exists in VEI_COR for the vehicle's company. The
            // color join checks both COR and EMPRESA, so only that company's color row matches.
            // If any join fails, the result is whatever Obter returns for no row.
            var query = @"SELECT 
                    V.EMPRESA AS Empresa,
                    V.VEICULO AS Veiculo,
                    V.COR AS Cor,
                    V.CHASSI AS Chassi,
                    V.TRIBUTA_FRETE AS TributaFrete,
                    V.TRIBUTA_SEGURO AS TributaSeguro,
                    V.TRIBUTA_VEICULO AS TributaVeiculo,
                    V.TRIBUTA_OPCIONAIS AS TributaOpcionais,
                    V.DEPARTAMENTO AS Departamento,
                    V.REVENDA_ORIGEM AS RevendaOrigem,
                    V.FORMULA AS Formula,
                    V.CLIENTE_RESERVA AS ClienteReserva,
                    V.PEDIDO AS Pedido,
                    V.SITUACAO AS Situacao,
                    V.MODELO AS Modelo,
                    V.TIPO_COMERCIALIZACAO AS TipoComercializacao,
                    V.DES_VEICULO AS DesVeiculo,
                    V.NOVO_USADO AS NovoUsado,
                    V.DTA_ENTRADA AS DtaEntrada,
                    V.DTA_FAT_FABRICA AS DtaFatFabrica,
                    V.DTA_INICIO_CORRECAO AS DtaInicioCorrecao,
                    V.VAL_COMPRA AS ValCompra,
                    V.VAL_CUSTO_CONTABIL AS ValCustoContabil,
                    V.ALIQUOTA_IPI AS AliquotaIpi,
                    V.RESERVADO AS Reservado,
                    V.TIPO_VEICULO AS TipoVeiculo,
                    V.DTA_VENDA AS DtaVenda,
                    V.DTA_FIM_CORRECAO AS DtaFimCorrecao,
                    V.DTA_COMPRA_FABRICA AS DtaCompraFabrica,
                    V.PRECO_CONCESSIONARIA AS PrecoConcessionaria,
                    V.NOTIFICACAO_CREDITO AS NotificacaoCredito,
                    V.DTA_NOTIFICACAO_CREDITO AS DtaNotificacaoCredito,
                    V.VAL_COMISSAO_CONCESSIONARIA AS ValComissaoConcessionaria,
                    V.VAL_COMISSAO_VENDEDOR AS ValComissaoVendedor,
                    V.FOTO_FRENTE AS FotoFrente,
                    V.FOTO_TRASEIRA AS FotoTraseira,
                    V.FOTO_LATERAL AS FotoLateral,
                    V.FOTO_INTERNA AS FotoInterna,
                    V.DTA_RECOMPRA AS DtaRecompra,
                    V.PLANO_CAPITALIZACAO AS PlanoCapitalizacao,
                    V.POSICAO_FISCAL AS PosicaoFiscal,
                    V.DTA_RESERVA AS DtaReserva,
                    V.EMPRESA_VENDEDOR_RESERVA AS EmpresaVendedorReserva,
                    V.REVENDA_VENDEDOR_RESERVA AS RevendaVendedorReserva,
                    V.VENDEDOR_RESERVA AS VendedorReserva,
                    V.DTA_FIM_RESERVA AS DtaFimReserva,
                    V.OBSERVACAO_RESERVA AS ObservacaoReserva,
                    V.EMPRESA_VENDEDOR_VEICULO AS EmpresaVendedorVeiculo,
                    V.REVENDA_VENDEDOR_VEICULO AS RevendaVendedorVeiculo,
                    V.VENDEDOR_VEICULO AS VendedorVeiculo,
                    V.EMPRESA_VENDEDOR_VD AS EmpresaVendedorVd,
                    V.REVENDA_VENDEDOR_VD AS RevendaVendedorVd,
                    V.VENDEDOR_VD AS VendedorVd,
                    V.EMPRESA_NFFRETE AS EmpresaNffrete,
                    V.REVENDA_NFFRETE AS RevendaNffrete,
                    V.NUMERO_NOTA_FISCAL_NFFRETE AS NumeroNotaFiscalNffrete,
                    V.SERIE_NOTA_FISCAL_NFFRETE AS SerieNotaFiscalNffrete,
                    V.TIPO_TRANSACAO_NFFRETE AS TipoTransacaoNffrete,
                    V.CONTADOR_NFFRETE AS ContadorNffrete,
                    V.EMPRESA_NFSAIDA AS EmpresaNfsaida,
                    V.REVENDA_NFSAIDA AS RevendaNfsaida,
                    V.NUMERO_NOTA_NFSAIDA AS NumeroNotaNfsaida,
                    V.SERIE_NOTA_FISCAL_NFSAIDA AS SerieNotaFiscalNfsaida,
                    V.TIPO_TRANSACAO_NFSAIDA AS TipoTransacaoNfsaida,
                    V.CONTADOR_NFSAIDA AS ContadorNfsaida,
                    V.NUMERO_PORTAS AS NumeroPortas,
                    V.NUMERO_NOTA_VENDA_DIRETA AS NumeroNotaVendaDireta,
                    V.SERIE_NOTA_FISCAL_VENDA_DIRETA AS SerieNotaFiscalVendaDireta,
                    V.TIPO_TRANSACAO_VENDA_DIRETA AS TipoTransacaoVendaDireta,
                    V.CONTADOR_VENDA_DIRETA AS ContadorVendaDireta,
                    V.EMPRESA_NFENTRADA AS EmpresaNfentrada,
                    V.REVENDA_NFENTRADA AS RevendaNfentrada,
                    V.NUMERO_NOTA_NFENTRADA AS NumeroNotaNfentrada,
                    V.SERIE_NOTA_NFENTRADA AS SerieNotaNfentrada,
                    V.TIPO_TRANSACAO_NFENTRADA AS TipoTransacaoNfentrada,
                    V.CONTADOR_NFENTRADA AS ContadorNfentrada,
                    V.VAL_PRESENTE_VENDA AS ValPresenteVenda,
                    V.QUILOMETRAGEM AS Quilometragem,
                    V.OPCIONAIS AS Opcionais,
                    V.REVENDA_BANCO AS RevendaBanco,
                    V.BANCO AS Banco,
                    V.VALOR_GARANTIA AS ValorGarantia,
                    V.DTA_INCLUSAO_GARANTIA AS DtaInclusaoGarantia,
                    V.DTA_BAIXA_GARANTIA AS DtaBaixaGarantia,
                    V.NUMERO_NOTA_GARANTIA AS NumeroNotaGarantia,
                    V.SITUACAO_AUXILIAR AS SituacaoAuxiliar,
                    V.LOCALIZACAO AS Localizacao,
                    V.FORNECEDOR_VENDADIRETA AS FornecedorVendadireta,
                    V.MODALIDADE_VENDA_LORNEREN AS ModalidadeVendaLorneren,
                    V.IPI_VENDA AS IpiVenda,
                    V.PRECO_MINIMO_COMERCIALIZACAO AS PrecoMinimoComercializacao,
                    V.TIPO_VENDA AS TipoVenda,
                    V.CATEGORIA_VEICULO AS CategoriaVeiculo,
                    V.VAL_HOLDBACK AS ValHoldback,
                    V.VAL_BONUS AS ValBonus,
                    V.VAL_FLOOR_PLAN AS ValFloorPlan,
                    V.VAL_CONTRIBUICAO AS ValContribuicao,
                    V.FORMA_AQUISICAO AS FormaAquisicao,
                    V.FOTO_DOCUMENTO AS FotoDocumento,
                    V.ENVIA_FOTO_FRENTE AS EnviaFotoFrente,
                    V.ENVIA_FOTO_TRASEIRA AS EnviaFotoTraseira,
                    V.ENVIA_FOTO_LATERAL AS EnviaFotoLateral,
                    V.ENVIA_FOTO_INTERNA AS EnviaFotoInterna,
                    V.ENVIA_FOTO_DOCUMENTO AS EnviaFotoDocumento,
                    V.PAGO_FABRICA AS PagoFabrica,
                    V.VD_PAGA_FABRICA AS VdPagaFabrica,
                    V.EMPRESA_AFX AS EmpresaAfx,
                    V.REVENDA_AFX AS RevendaAfx,
                    V.BEM_AFX AS BemAfx,
                    V.AGREGADO_AFX AS AgregadoAfx,
                    V.LOCADO_CONTROLE_LOCACOES AS LocadoControleLocacoes,
                    V.LOC_PROPOSTA_RESERVA AS LocPropostaReserva,
                    V.LOC_CONTRATO_RESERVA AS LocContratoReserva,
                    V.ALIENADO AS Alienado,
                    V.FP_JUROS1 AS FpJuros1,
                    V.FP_DIAS1 AS FpDias1,
                    V.FP_JUROS2 AS FpJuros2,
                    V.FP_DIAS2 AS FpDias2,
                    V.FP_JUROS3 AS FpJuros3,
                    V.FP_DIAS3 AS FpDias3,
                    V.FP_JUROS4 AS FpJuros4,
                    V.FP_DIAS4 AS FpDias4,
                    V.FP_JUROS5 AS FpJuros5,
                    V.FP_DIAS5 AS FpDias5,
                    V.DTA_REVISAO_ENTREGA AS DtaRevisaoEntrega,
                    V.USU_REVISAO_ENTREGA AS UsuRevisaoEntrega,
                    V.ENVIADO_H3S AS EnviadoH3s,
                    V.EXIBE_ESTOQUEVEIC_MMC AS ExibeEstoqueveicMmc,
                    V.PCT_PIS_IMPORTA AS PctPisImporta,
                    V.PCT_COFINS_IMPORTA AS PctCofinsImporta,
                    V.PCT_BASE_PIS AS PctBasePis,
                    V.PCT_BASE_COFINS AS PctBaseCofins,
                    V.DTA_INICIO_CORRECAO_POSVENDA AS DtaInicioCorrecaoPosvenda,
                    V.DTA_FIM_CORRECAO_POSVENDA AS DtaFimCorrecaoPosvenda,
                    V.VERSAO_RENAULT AS VersaoRenault,
                    V.EXIBE_SITE_CARCLICK AS ExibeSiteCarclick,
                    V.QTD_PARCELAS AS QtdParcelas,
                    V.CODIGO_FCI AS CodigoFci,
                    V.PRC_IMPORTACAO_CI AS PrcImportacaoCi,
                    V.ORIGEM_VEICULO AS OrigemVeiculo,
                    V.PCT_IMPOSTO_IMPORTACAO AS PctImpostoImportacao,
                    V.ALIQ_MAJORACAO_COFINS AS AliqMajoracaoCofins,
                    V.VEI_OBS AS VeiObs,
                    V.DTA_ENTRADA_ESTOQUE AS DtaEntradaEstoque,
                    V.COM_AVALIAS AS ComAvalias,
                    V.DES_AVALIAS AS DesAvalias,
                    V.USU_RESP_COMUNICADO AS UsuRespComunicado,
                    V.DTA_COMUNICADO AS DtaComunicado,
                    V.USU_RESP_TRANSFERENCIA AS UsuRespTransferencia,
                    V.DTA_TRANSFERENCIA AS DtaTransferencia,
                    V.CFOP_VENDA_DIRETA AS CfopVendaDireta,
                    V.CEST AS Cest,
                    V.CODIGO_EXTARIFARIO AS CodigoExtarifario,
                    V.TIPO_RESERVA AS TipoReserva,
                    V.SITUACAO_DESBLOQUEIO AS SituacaoDesbloqueio,
                    V.MOTIVO_BLOQUEIO AS MotivoBloqueio,
                    V.PRECO_TEMP AS PrecoTemp,
                    V.COD_EAN_GTIN AS CodEanGtin,
                    V.COD_EAN_TRIB_GTIN AS CodEanTribGtin,
                    V.ID_VERSAO AS IdVersao,
                    V.ENVIADO_DATALAKE AS EnviadoDatalake,
                    V.DTA_ENVIADO_DATALAKE AS DtaEnviadoDatalake,
                    V.COD_SEGMENTO_NCM AS CodSegmentoNcm,
                    V.COD_FIPE AS CodFipe,
                    V.DTA_CANC_NOTA_VENDA_DIRETA AS DtaCancNotaVendaDireta,
                    V.REVENDA_TRANSF_SELROZO AS RevendaTransfSelrozo,
                    V.COR_INTERNA AS CorInterna,
                    V.FOTO_EXTRA_1 AS FotoExtra1,
                    V.FOTO_EXTRA_2 AS FotoExtra2,
                    V.FOTO_CHASSI AS FotoChassi,
                    V.DESPACHANTE_RESTRICAO AS DespachanteRestricao,
                    V.DESPACHANTE_COMENTARIO AS DespachanteComentario,
                    V.M_ORDEM AS MOrdem,
                    V.PER_COMISSAO_CONCESSIONARIA AS PerComissaoConcessionaria,
                    V.COD_BARRA AS CodBarra,
                    V.COD_BARRA_TRIB AS CodBarraTrib,
                    V.ID_TRANSFERENCIA AS IdTransferencia,
                    V.UF_EMPLACAMENTO AS UfEmplacamento,
                    V.VAL_DOCUMENTACAO AS ValDocumentacao,
                    V.DISPONIVEL_ECOMMERCE AS DisponivelEcommerce,
                    V.PRECO_ECOMMERCE AS PrecoEcommerce,
                    V.NFE_CHAVE_ACESSO_VENDA_DIRETA AS NfeChaveAcessoVendaDireta,
                    V.COD_MODELO_NF_VENDA_DIRETA AS CodModeloNfVendaDireta,
                    V.VAL_MULTA AS ValMulta,
                    V.VAL_IOF AS ValIof,
                    V.VAL_MORA AS ValMora,
                    V.INDTOT AS Indtot,
                    F.ANO_MODELO AnoModelo, 
                    F.ANO_FABRICACAO AnoFabricacao, 
                    F.PACOTE Pacote, 
                    F.EDICAO Edicao, 
                    F.PORTAS Portas, 
                    VC.DES_COR DesCor, 
                    F.PLACA Placa 
                  FROM VEI_VEICULO V, OFI_FICHA_SEGUIMENTO F, VEI_COR VC
                 WHERE V.CHASSI  = F.CHASSI
                   AND V.EMPRESA = :empresa
                   AND VC.COR = V.COR 
                   AND VC.EMPRESA = V.EMPRESA
                   AND V.VEICULO = :veiculo ";

            // No transaction argument is given to Obter. The result carries every listed
            // VEI_VEICULO column, plus ANO_MODELO, ANO_FABRICACAO, PACOTE, EDICAO, PORTAS and
            // PLACA from the follow-up record and DES_COR from VEI_COR.
            var dados = DbContext.Obter<DadosVeiculoNegociacaoModel>(query, new { empresa, veiculo });

            return dados;
        }

        /// <summary>
        /// Lists vehicles of one company and REVENDA_ORIGEM whose situation has LOCALIZACAO 'E' and
        /// DISP_VENDA 'S', together with their web integration settings. Chassis, plate, model and
        /// color descriptions come from inner joins, so a vehicle missing any of those rows is left
        /// out. VEI_VEICULO_INTEGRACAO is left-joined, so vehicles never written by
        /// AtualizaIntegracaoPortalWebVeiculo still appear, with null integration columns.
        /// </summary>
        public IEnumerable<VeiIntegracaoVeiculosConsultaDadosModel> IntegracaoVeiculosConsultaDados(int empresa, int revenda, string tipoVeiculo)
        {
            // The reference time for the reservation test is taken once here from DataHoraBD and
            // bound as :dtaAtual.
            var dtaAtual = new FuncoesGerais().DataHoraBD();
            // Reservado is 'Sim' only when RESERVADO is 'S' and DTA_FIM_RESERVA is at or after
            // :dtaAtual. An end date equal to dtaAtual still counts, while a null end date or any
            // other flag gives 'Não'. The text ends with a comma after KmAtual because the next
            // append supplies the last selected column.
            var query = @"SELECT
                          VV.VEICULO Veiculo,
                          VV.EMPRESA Empresa,
                          OFS.CHASSI Chassi,
                          OFS.PLACA Placa,
                          VM.DES_MODELO DesModelo,
                          VC.DES_COR DesCor,
                          VVI.WEB_IGNORA_PORTAL_MONTADORA WebIgnoraPortalMontadora,
                          VVI.WEB_VAL_COM_TAXAS WebValComTaxas,
                          VVI.QTD_MESES_GARANTIA QtdMesesGarantia,
                          VVI.ID_FOTO_FRENTE IdFotoFrente,
                          VVI.ID_FOTO_TRASEIRA IdFotoTraseira,
                          VVI.ID_FOTO_LATERAL IdFotoLateral,
                          VVI.ID_FOTO_INTERNA IdFotoInterna,
                          VVI.DTA_ULTIMA_INTEGRACAO_WEB DtaUltimaIntegracaoWeb,
                          case when VV.RESERVADO = 'S'
                            and VV.DTA_FIM_RESERVA >= :dtaAtual
                            then 'Sim' else 'Não' end as Reservado,
                          OFS.KM_ATUAL as KmAtual,";
            // Both branches yield 0 when DTA_PRIMEIRA_VENDA is null, but they count age
            // differently. A first sale in December checked the next January gives 0 on Oracle and
            // 1 on SQL Server.
            if (DbContext.IsOracle())
            {
                // MONTHS_BETWEEN returns fractional months, so dividing by 12 and flooring keeps
                // only completed years; for example, 30 months gives 2.5, floored to 2.
                query += @"COALESCE(FLOOR(MONTHS_BETWEEN(SYSDATE, OFS.DTA_PRIMEIRA_VENDA) / 12), 0) AS TempoDeUsoAnos";
            }
            else
            {
                // DATEDIFF with YEAR counts calendar-year boundaries crossed, so the result can be
                // one more than the number of completed years.
                query += @"COALESCE((SELECT DATEDIFF(YEAR, OFS.DTA_PRIMEIRA_VENDA, GETDATE())),0) AS TempoDeUsoAnos";
            }
            // The leading space separates FROM from the TempoDeUsoAnos alias appended just before
            // it.
            query += @" FROM VEI_VEICULO VV
                          INNER JOIN VEI_SITUACAO VS
                                    ON (VS.EMPRESA = VV.EMPRESA
                                   AND  VS.SITUACAO = VV.SITUACAO)
                          INNER JOIN OFI_FICHA_SEGUIMENTO OFS
                                    ON (VV.CHASSI = OFS.CHASSI)
                          INNER JOIN VEI_MODELO VM
                                    ON (VM.EMPRESA = VV.EMPRESA
                                   AND VM.MODELO = VV.MODELO)
                          INNER JOIN VEI_COR VC
                                    ON (VV.EMPRESA = VC.EMPRESA AND VV.COR = VC.COR)
                          LEFT JOIN VEI_VEICULO_INTEGRACAO VVI ON VV.EMPRESA = VVI.EMPRESA AND VV.VEICULO = VVI.VEICULO
                           WHERE VV.EMPRESA         = :empresa
                             AND VV.REVENDA_ORIGEM  = :revenda
                             AND VS.LOCALIZACAO = 'E'
                             AND VS.DISP_VENDA = 'S'";

            // The NOVO_USADO filter is added only when tipoVeiculo has non-whitespace text. A
            // null, empty or blank value leaves vehicles of every NOVO_USADO value in the list.
            if (!string.IsNullOrWhiteSpace(tipoVeiculo))
            {
                query += @"AND VV.NOVO_USADO = :tipoVeiculo";
            }

            return DbContext.ObterLista<VeiIntegracaoVeiculosConsultaDadosModel>(query, new { tipoVeiculo, empresa, revenda, dtaAtual });
        }

        /// <summary>
        /// Writes one vehicle's WEB_VAL_COM_TAXAS and QTD_MESES_GARANTIA. It first updates the
        /// existing VEI_VEICULO_INTEGRACAO row and inserts one only when the update affected no
        /// row. Returns true when either statement affected a row. Photo ids and the last
        /// integration date keep their stored values on update and are not part of the insert.
        /// </summary>
        public bool AtualizaIntegracaoPortalWebVeiculo(VeiVeiculoIntegracaoModel veiVeiculoIntegracao, IDbTransaction transaction = null)
        {
            bool retorno = false;
            var query = @"UPDATE VEI_VEICULO_INTEGRACAO SET 						
						WEB_VAL_COM_TAXAS = :WebValComTaxas,						
						QTD_MESES_GARANTIA = :QtdMesesGarantia
					WHERE
						EMPRESA = :Empresa
					AND VEICULO = :Veiculo";
            // Execute's affected-row count decides the path: a count above zero means a row for
            // this EMPRESA and VEICULO existed and was updated, and zero means none matched.
            retorno = DbContext.Execute(query, veiVeiculoIntegracao, transaction) > 0;
            if (!retorno)
            {
                query = @" INSERT INTO VEI_VEICULO_INTEGRACAO (EMPRESA, VEICULO, WEB_VAL_COM_TAXAS, QTD_MESES_GARANTIA) 
                          VALUES(:Empresa, :Veiculo, :WebValComTaxas, :QtdMesesGarantia)";
                // The insert binds the same model and the same transaction, so when a caller
                // passes a transaction both steps belong to it.
                retorno = DbContext.Execute(query, veiVeiculoIntegracao, transaction) > 0;
            }

            return retorno;
        }

        /// <summary>
        /// Clears every reservation column that AtualizarDadosReserva sets and writes RESERVADO as
        /// 'N' rather than null, so IntegracaoVeiculosConsultaDados reports the vehicle as 'Não'.
        /// It takes no transaction and returns nothing, so an unknown vehicle goes unreported.
        /// </summary>
        public void RemoveReservaVeiculo(int empresa, string veiculo)
        {
            var query = @"update VEI_VEICULO 
                 set DTA_FIM_RESERVA = null,
                     CLIENTE_RESERVA = null,
                     EMPRESA_VENDEDOR_RESERVA = null,
                     REVENDA_VENDEDOR_RESERVA = null,
                     VENDEDOR_RESERVA = null,
                     DTA_RESERVA = null,
                     OBSERVACAO_RESERVA = null,
                     RESERVADO = 'N'
               where EMPRESA   = :empresa
                 and VEICULO   = :veiculo ";
            DbContext.Execute(query, new { empresa, veiculo });
        }
    }
}
