/*
 * Loads one vehicle's stored data, looked up by company and vehicle code, into a VeiVeiculoModel,
 * and adds an identification value taken from a follow-up record that shares the vehicle's
 * chassis. Both constructors first hand the database context to BaseModulo and then read that
 * context to record which SQL dialect is in use. They store a dialect name in bancoDeDados and a
 * length-function name in lengthDb. ObterVeiculo sends one fixed SQL text through DbContext.Obter,
 * binding the two key values as named parameters and passing along an optional transaction.
 */
using MelveLin.Infra.Modulos;
using System.Data;
using MelveLin.DTO.Interfaces.Veiculos;
using MelveLin.Infra.Interfaces;
using MelveLin.DTO.Models.Veiculo;

namespace MelveLin.Veiculo.Modulo
{
    public partial class VeiVeiculoModulo : BaseModulo, IVeiVeiculoModulo
    {
        /// <summary>
        /// Holds the name of the SQL function that measures a value's length in the active
        /// database. It is set only in the constructors, which C# allows for a readonly field, so
        /// it keeps one value for the life of the instance. The empty initializer is overwritten
        /// before either constructor body finishes.
        /// </summary>
        private readonly string lengthDb = "";
        /// <summary>
        /// Parameterless entry point that chains to the context-taking constructor with null. C#
        /// runs that constructor, and BaseModulo's, before this body. So by the time these lines
        /// run, both fields have already been assigned once from DbContext, and the assignments
        /// below evaluate the same checks again.
        /// </summary>
        public VeiVeiculoModulo() : this(null)
        {
            // Records the dialect as "SQLSERVER" only when the context reports SQL Server. Any
            // other answer, including a provider that is neither, yields "ORACLE".
            bancoDeDados = DbContext.IsSqlServer() ? "SQLSERVER" : "ORACLE";
            // Chosen by a separate check from the line above. An Oracle context gets "LENGTH", and
            // every other context gets "DATALENGTH". For example, a SQL Server context ends with
            // bancoDeDados "SQLSERVER" and lengthDb "DATALENGTH", while an Oracle context ends
            // with "ORACLE" and "LENGTH".
            lengthDb = DbContext.IsOracle() ? "LENGTH" : "DATALENGTH";
        }


        /// <summary>
        /// Main constructor: the supplied context goes to BaseModulo first. The DbContext reads in
        /// this body therefore see whatever the base constructor made of that argument.
        /// </summary>
        public VeiVeiculoModulo(IMelveLinDbContext _dbContext) : base(_dbContext)
        {
            // Same dialect rule as in the parameterless constructor: "SQLSERVER" when IsSqlServer
            // is true, otherwise "ORACLE".
            bancoDeDados = DbContext.IsSqlServer() ? "SQLSERVER" : "ORACLE";
            // Same length-function rule: "LENGTH" when IsOracle is true, otherwise "DATALENGTH".
            // Both constructors must keep these two choices in step if either is changed.
            lengthDb = DbContext.IsOracle() ? "LENGTH" : "DATALENGTH";
        }

        /// <summary>
        /// Fetches one vehicle by its company number and vehicle code. The transaction defaults to
        /// null and is forwarded as given to DbContext.Obter, so the read can join a caller's open
        /// transaction when one is supplied. How an absent row, or a null Veiculo, is reported
        /// depends on Obter. This method adds no checks of its own.
        /// </summary>
        public VeiVeiculoModel ObterVeiculo(int Empresa, string Veiculo, IDbTransaction transaction = null)
        {
            return DbContext.Obter<VeiVeiculoModel>(@$"SELECT V.EMPRESA Empresa,
					                            V.VEICULO Veiculo,
					                            V.COR Cor,
					                            V.CHASSI Chassi,
					                            V.TRIBUTA_FRETE TributaFrete,
					                            V.TRIBUTA_SEGURO TributaSeguro,
					                            V.TRIBUTA_VEICULO TributaVeiculo,
					                            V.TRIBUTA_OPCIONAIS TributaOpcionais,
					                            V.DEPARTAMENTO Departamento,
					                            V.REVENDA_ORIGEM RevendaOrigem,
					                            V.FORMULA Formula,
					                            V.CLIENTE_RESERVA ClienteReserva,
					                            V.PEDIDO Pedido,
					                            V.SITUACAO Situacao,
					                            V.MODELO Modelo,
					                            V.TIPO_COMERCIALIZACAO TipoComercializacao,
					                            V.DES_VEICULO DesVeiculo,
					                            V.NOVO_USADO NovoUsado,
					                            V.DTA_ENTRADA DtaEntrada,
					                            V.DTA_FAT_FABRICA DtaFatFabrica,
					                            V.DTA_INICIO_CORRECAO DtaInicioCorrecao,
					                            V.VAL_COMPRA ValCompra,
					                            V.VAL_CUSTO_CONTABIL ValCustoContabil,
                                                V.VAL_MULTA ValMulta,
                                                V.VAL_MORA ValMora,
                                                V.VAL_IOF ValIOF,
					                            V.ALIQUOTA_IPI AliquotaIpi,
					                            V.RESERVADO Reservado,
					                            V.TIPO_VEICULO TipoVeiculo,
					                            V.DTA_VENDA DtaVenda,
					                            V.DTA_FIM_CORRECAO DtaFimCorrecao,
					                            V.DTA_COMPRA_FABRICA DtaCompraFabrica,
					                            V.PRECO_CONCESSIONARIA PrecoConcessionaria,
					                            V.NOTIFICACAO_CREDITO NotificacaoCredito,
					                            V.DTA_NOTIFICACAO_CREDITO DtaNotificacaoCredito,
					                            V.VAL_COMISSAO_CONCESSIONARIA ValComissaoConcessionaria,
					                            V.VAL_COMISSAO_VENDEDOR ValComissaoVendedor,
					                            V.FOTO_FRENTE FotoFrente,
					                            V.FOTO_TRASEIRA FotoTraseira,
					                            V.FOTO_LATERAL FotoLateral,
					                            V.FOTO_INTERNA FotoInterna,
					                            V.DTA_RECOMPRA DtaRecompra,
					                            V.PLANO_CAPITALIZACAO PlanoCapitalizacao,
					                            V.POSICAO_FISCAL PosicaoFiscal,
					                            V.DTA_RESERVA DtaReserva,
					                            V.EMPRESA_VENDEDOR_RESERVA EmpresaVendedorReserva,
					                            V.REVENDA_VENDEDOR_RESERVA RevendaVendedorReserva,
					                            V.VENDEDOR_RESERVA VendedorReserva,
					                            V.DTA_FIM_RESERVA DtaFimReserva,
					                            V.OBSERVACAO_RESERVA ObservacaoReserva,
					                            V.EMPRESA_VENDEDOR_VEICULO EmpresaVendedorVeiculo,
					                            V.REVENDA_VENDEDOR_VEICULO RevendaVendedorVeiculo,
					                            V.VENDEDOR_VEICULO VendedorVeiculo,
					                            V.EMPRESA_VENDEDOR_VD EmpresaVendedorVd,
					                            V.REVENDA_VENDEDOR_VD RevendaVendedorVd,
					                            V.VENDEDOR_VD VendedorVd,
					                            V.EMPRESA_NFFRETE EmpresaNffrete,
					                            V.REVENDA_NFFRETE RevendaNffrete,
					                            V.NUMERO_NOTA_FISCAL_NFFRETE NumeroNotaFiscalNffrete,
					                            V.SERIE_NOTA_FISCAL_NFFRETE SerieNotaFiscalNffrete,
					                            V.TIPO_TRANSACAO_NFFRETE TipoTransacaoNffrete,
					                            V.CONTADOR_NFFRETE ContadorNffrete,
					                            V.EMPRESA_NFSAIDA EmpresaNfsaida,
					                            V.REVENDA_NFSAIDA RevendaNfsaida,
					                            V.NUMERO_NOTA_NFSAIDA NumeroNotaNfsaida,
					                            V.SERIE_NOTA_FISCAL_NFSAIDA SerieNotaFiscalNfsaida,
					                            V.TIPO_TRANSACAO_NFSAIDA TipoTransacaoNfsaida,
					                            V.CONTADOR_NFSAIDA ContadorNfsaida,
					                            V.NUMERO_PORTAS NumeroPortas,
					                            V.NUMERO_NOTA_VENDA_DIRETA NumeroNotaVendaDireta,
					                            V.SERIE_NOTA_FISCAL_VENDA_DIRETA SerieNotaFiscalVendaDireta,
					                            V.TIPO_TRANSACAO_VENDA_DIRETA TipoTransacaoVendaDireta,
					                            V.CONTADOR_VENDA_DIRETA ContadorVendaDireta,
					                            V.EMPRESA_NFENTRADA EmpresaNfentrada,
					                            V.REVENDA_NFENTRADA RevendaNfentrada,
					                            V.NUMERO_NOTA_NFENTRADA NumeroNotaNfentrada,
					                            V.SERIE_NOTA_NFENTRADA SerieNotaNfentrada,
					                            V.TIPO_TRANSACAO_NFENTRADA TipoTransacaoNfentrada,
					                            V.CONTADOR_NFENTRADA ContadorNfentrada,
					                            V.VAL_PRESENTE_VENDA ValPresenteVenda,
					                            V.QUILOMETRAGEM Quilometragem,
					                            V.OPCIONAIS Opcionais,
					                            V.REVENDA_BANCO RevendaBanco,
					                            V.BANCO Banco,
					                            V.VALOR_GARANTIA ValorGarantia,
					                            V.DTA_INCLUSAO_GARANTIA DtaInclusaoGarantia,
					                            V.DTA_BAIXA_GARANTIA DtaBaixaGarantia,
					                            V.NUMERO_NOTA_GARANTIA NumeroNotaGarantia,
					                            V.SITUACAO_AUXILIAR SituacaoAuxiliar,
					                            V.LOCALIZACAO Localizacao,
					                            V.FORNECEDOR_VENDADIRETA FornecedorVendadireta,
					                            V.MODALIDADE_VENDA_LORNEREN ModalidadeVendaLorneren,
					                            V.IPI_VENDA IpiVenda,
					                            V.PRECO_MINIMO_COMERCIALIZACAO PrecoMinimoComercializacao,
					                            V.TIPO_VENDA TipoVenda,
					                            V.CATEGORIA_VEICULO CategoriaVeiculo,
					                            V.VAL_HOLDBACK ValHoldback,
					                            V.VAL_BONUS ValBonus,
					                            V.VAL_FLOOR_PLAN ValFloorPlan,
					                            V.VAL_CONTRIBUICAO ValContribuicao,
					                            V.FORMA_AQUISICAO FormaAquisicao,
					                            V.FOTO_DOCUMENTO FotoDocumento,
					                            V.ENVIA_FOTO_FRENTE EnviaFotoFrente,
					                            V.ENVIA_FOTO_TRASEIRA EnviaFotoTraseira,
					                            V.ENVIA_FOTO_LATERAL EnviaFotoLateral,
					                            V.ENVIA_FOTO_INTERNA EnviaFotoInterna,
					                            V.ENVIA_FOTO_DOCUMENTO EnviaFotoDocumento,
					                            V.PAGO_FABRICA PagoFabrica,
					                            V.VD_PAGA_FABRICA VdPagaFabrica,
					                            V.EMPRESA_AFX EmpresaAfx,
					                            V.REVENDA_AFX RevendaAfx,
					                            V.BEM_AFX BemAfx,
					                            V.AGREGADO_AFX AgregadoAfx,
					                            V.LOCADO_CONTROLE_LOCACOES LocadoControleLocacoes,
					                            V.LOC_PROPOSTA_RESERVA LocPropostaReserva,
					                            V.LOC_CONTRATO_RESERVA LocContratoReserva,
					                            V.ALIENADO Alienado,
					                            V.FP_JUROS1 FpJuros1,
					                            V.FP_DIAS1 FpDias1,
					                            V.FP_JUROS2 FpJuros2,
					                            V.FP_DIAS2 FpDias2,
					                            V.FP_JUROS3 FpJuros3,
					                            V.FP_DIAS3 FpDias3,
					                            V.FP_JUROS4 FpJuros4,
					                            V.FP_DIAS4 FpDias4,
					                            V.FP_JUROS5 FpJuros5,
					                            V.FP_DIAS5 FpDias5,
					                            V.DTA_REVISAO_ENTREGA DtaRevisaoEntrega,
					                            V.USU_REVISAO_ENTREGA UsuRevisaoEntrega,
					                            V.ENVIADO_H3S EnviadoH3s,
					                            V.EXIBE_ESTOQUEVEIC_MMC ExibeEstoqueveicMmc,
					                            V.PCT_PIS_IMPORTA PctPisImporta,
					                            V.PCT_COFINS_IMPORTA PctCofinsImporta,
					                            V.PCT_BASE_PIS PctBasePis,
					                            V.PCT_BASE_COFINS PctBaseCofins,
					                            V.DTA_INICIO_CORRECAO_POSVENDA DtaInicioCorrecaoPosvenda,
					                            V.DTA_FIM_CORRECAO_POSVENDA DtaFimCorrecaoPosvenda,
					                            V.VERSAO_RENAULT VersaoRenault,
					                            V.EXIBE_SITE_CARCLICK ExibeSiteCarclick,
					                            V.QTD_PARCELAS QtdParcelas,
					                            V.CODIGO_FCI CodigoFci,
					                            V.PRC_IMPORTACAO_CI PrcImportacaoCi,
					                            V.ORIGEM_VEICULO OrigemVeiculo,
					                            V.PCT_IMPOSTO_IMPORTACAO PctImpostoImportacao,
					                            V.ALIQ_MAJORACAO_COFINS AliqMajoracaoCofins,
					                            V.VEI_OBS VeiObs,
					                            V.DTA_ENTRADA_ESTOQUE DtaEntradaEstoque,
					                            V.COM_AVALIAS ComAvalias,
					                            V.DES_AVALIAS DesAvalias,
					                            V.USU_RESP_COMUNICADO UsuRespComunicado,
					                            V.DTA_COMUNICADO DtaComunicado,
					                            V.USU_RESP_TRANSFERENCIA UsuRespTransferencia,
					                            V.DTA_TRANSFERENCIA DtaTransferencia,
					                            V.CFOP_VENDA_DIRETA CfopVendaDireta,
					                            V.CEST Cest,
					                            V.CODIGO_EXTARIFARIO CodigoExtarifario,
					                            V.TIPO_RESERVA TipoReserva,
					                            V.SITUACAO_DESBLOQUEIO SituacaoDesbloqueio,
					                            V.MOTIVO_BLOQUEIO MotivoBloqueio,
					                            V.PRECO_TEMP PrecoTemp,
					                            V.COD_EAN_GTIN CodEanGtin,
					                            V.COD_EAN_TRIB_GTIN CodEanTribGtin,
					                            V.ID_VERSAO IdVersao,
					                            V.ENVIADO_DATALAKE EnviadoDatalake,
					                            V.DTA_ENVIADO_DATALAKE DtaEnviadoDatalake,
					                            V.COD_SEGMENTO_NCM CodSegmentoNcm,
					                            V.COD_FIPE CodFipe,
					                            V.DTA_CANC_NOTA_VENDA_DIRETA DtaCancNotaVendaDireta,
					                            V.REVENDA_TRANSF_SELROZO RevendaTransfSelrozo,
					                            V.COR_INTERNA CorInterna,
					                            V.FOTO_EXTRA_1 FotoExtra1,
					                            V.FOTO_EXTRA_2 FotoExtra2,
					                            V.FOTO_CHASSI FotoChassi,
					                            V.DESPACHANTE_RESTRICAO DespachanteRestricao,
					                            V.DESPACHANTE_COMENTARIO DespachanteComentario,
					                            V.M_ORDEM MOrdem,
					                            V.PER_COMISSAO_CONCESSIONARIA PerComissaoConcessionaria,
                                                V.DISPONIVEL_ECOMMERCE DisponivelEcommerce,
                                                V.PRECO_ECOMMERCE PrecoEcommerce,
                                                V.COD_MODELO_NF_VENDA_DIRETA ModeloNFVendaDireta,
                                                V.NFE_CHAVE_ACESSO_VENDA_DIRETA ChaveNFVendaDireta,
                                                OFS.IDENTIFICACAO as Identificacao " +
                " FROM VEI_VEICULO V LEFT JOIN OFI_FICHA_SEGUIMENTO OFS on (OFS.CHASSI = V.CHASSI) " +
                " WHERE V.EMPRESA = :Empresa AND V.VEICULO = :Veiculo ",
                           new { Empresa, Veiculo }, transaction);
        }
    }
}
