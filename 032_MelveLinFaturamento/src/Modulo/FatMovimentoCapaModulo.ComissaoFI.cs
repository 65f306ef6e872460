/*
 * Looks up invoice headers in FAT_MOVIMENTO_CAPA for one company and dealership that have no item
 * rows and no vehicle rows, limited to transaction types whose UTILIZA_DESCLIVRE is not 'N'.
 * BuscaNotasFiscaisComissaoFI first builds an extra WHERE fragment from the request. That fragment
 * is either an exact match on the full note key, when NroRequisicaoServ is positive, or a set of
 * optional filters otherwise. It refuses to run when the fragment is empty, splices it into a
 * fixed SELECT and runs it through DbContext.ObterLista with the request as parameter source. An
 * empty result is raised as an error, so callers get either a non-empty list or a
 * BeltaroException.
 */
using MelveLin.DTO.Interfaces.Faturamento;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using System.Collections.Generic;

namespace MelveLin.Faturamento.Modulo
{
    public partial class FatMovimentoCapaModulo : BaseModulo, IFatMovimentoCapaModulo
    {
        /// <summary>
        /// The result never comes back empty. A request with no usable filter and a search that
        /// matches nothing both end in a BeltaroException instead of a list. Company and dealership
        /// are bound in the fixed part of the query, not in the optional fragment, so every search
        /// is limited to one pair of them. Filling only those two, however, does not count as a
        /// filter. The request object plays two roles: its fields decide which conditions the
        /// fragment gets, and it is the bag of bind values handed to the query.
        /// </summary>
        public List<FatMovimentoCapaDadosModel> BuscaNotasFiscaisComissaoFI(BuscaNotasFiscaisComissaoFIRequestModel pFiltro)
        {
            // Despite its name this ends up holding the whole statement: columns, joins, fixed
            // conditions, the optional fragment and the ORDER BY. It stays empty until the filters
            // have been checked, so no SQL text is assembled for a request that is rejected.
            var colunas = "";

            // Holds the enum member name, SqlServer or Oracle, of the database DbContext reports.
            // Any database that IsSqlServer does not recognise is treated as Oracle here. The
            // value is used only by the date filters, where DataPSql renders each date as text
            // written straight into the SQL instead of being bound like the other filters.
            // Changing how this name is chosen therefore changes only the date literals.
            string vDataBaseName = DbContext.IsSqlServer() ? Infra.Enum.TipoBanco.SqlServer.ToString() : Infra.Enum.TipoBanco.Oracle.ToString();
            // Collects the optional conditions, which end up after the fixed WHERE conditions of
            // the main query, so each fragment has to begin with AND. The length of this string is
            // the only thing the empty-filter check below looks at. Whitespace alone would not
            // count as empty, but every branch appends real conditions or nothing.
            string where = "";

            // A positive NroRequisicaoServ switches to an exact lookup by the six key columns:
            // company, dealership, note number, series, transaction type and counter. All optional
            // filters are then ignored. NroRequisicaoServ only chooses the branch; its value
            // appears nowhere in the SQL. For example, 0 or -5 sends the request to the else
            // branch instead. This fragment is never empty, so requests taking this path always
            // get past the check below and can only fail on an empty result.
            if (pFiltro.NroRequisicaoServ > 0)
            {
                where = @$" AND MVC.EMPRESA = :Empresa
                                AND MVC.REVENDA = :Revenda 
                                AND MVC.NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
                                AND MVC.SERIE_NOTA_FISCAL = :SerieNotaFiscal
                                AND MVC.TIPO_TRANSACAO = :TipoTransacao
                                AND MVC.CONTADOR = :Contador";
            }
            else
            {
               
                // A blank or whitespace-only supplier code adds nothing; a filled one is compared
                // with MVC.CLIENTE. Note numbers form an inclusive range (>= and <=) only when
                // both ends are set. With only the initial number set, it becomes an exact match,
                // and a final number without an initial one is ignored. For example, initial 100
                // and final 150 keeps notes 100 through 150, while initial 100 alone keeps only
                // note 100. DTA_DOCUMENTO follows the same pattern, using BETWEEN, which is also
                // inclusive at both ends.
                if (!string.IsNullOrWhiteSpace(pFiltro.CodigoFornecedor))
                {
                    where += @"AND MVC.CLIENTE = :CodigoFornecedor";
                }

                //numero doc
                if (pFiltro.NumeroNotaFiscalInicial != null
                    && pFiltro.NumeroNotaFiscalFinal != null)
                {
                    where += @" AND MVC.NUMERO_NOTA_FISCAL >= :NumeroNotaFiscalInicial
									AND MVC.NUMERO_NOTA_FISCAL <= :NumeroNotaFiscalFinal";
                }
                else if (pFiltro.NumeroNotaFiscalInicial != null)
                {
                    where += @" AND MVC.NUMERO_NOTA_FISCAL = :NumeroNotaFiscalInicial";
                }

                //Data entrada/saida
                if (pFiltro.DataDocumentoInicial != null
                    && pFiltro.DataDocumentoFinal != null)
                {
                    where += $" AND MVC.DTA_DOCUMENTO BETWEEN {pFiltro.DataDocumentoInicial.DataPSql(vDataBaseName)} AND {pFiltro.DataDocumentoFinal.DataPSql(vDataBaseName)}";
                }
                else if (pFiltro.DataDocumentoInicial != null)
                {
                    where += $" AND MVC.DTA_DOCUMENTO = {pFiltro.DataDocumentoInicial.DataPSql(vDataBaseName)} ";
                }

                // modalidade
                if (!string.IsNullOrWhiteSpace(pFiltro.Modalidade.ToString()))
                {
                    where += @" AND MVC.MODALIDADE = :Modalidade";
                }

                //status
                if (!string.IsNullOrWhiteSpace(pFiltro.Status.ToString()))
                {
                    where += @" AND MVC.STATUS = :Status";
                }

                //nota fiscal
                if (!string.IsNullOrWhiteSpace(pFiltro.SerieNotaFiscal))
                {
                    where += @" AND MVC.SERIE_NOTA_FISCAL = :SerieNotaFiscal";
                }
            }

            // An empty fragment can come only from the else branch, when none of its checks
            // appended text. Modalidade and Status count as filled whenever their ToString result
            // is not blank. SerieNotaFiscal counts when it holds a non-whitespace character. Any
            // one filled condition lets the query run. For example, a request with only
            // DataDocumentoFinal set, and blank Modalidade and Status text, leaves the fragment
            // empty and is rejected here before any SQL is built.
            if (where.Length == 0)
            {
                // 412 is the status passed to BeltaroException when no filter is chosen. The
                // empty-result case below uses the same status.
                throw new BeltaroException("Nenhuma opção do filtro foi preenchida. Utilize os campos da tela para filtrar os registros desejados.", null, 412, "", null);
            }

            // The inner join to FAT_TIPO_TRANSACAO drops notes whose transaction type has
            // UTILIZA_DESCLIVRE equal to 'N'. Under SQL comparison rules, a NULL in that column is
            // dropped too. The left join to FAT_CLIENTE does not remove notes lacking a client
            // row. The two NOT IN subqueries drop any note with at least one row in
            // FAT_MOVIMENTO_ITEM or FAT_MOVIMENTO_VEICULO sharing all six key columns. Each
            // subquery already matches the note number, so it cannot yield NULL and NOT IN behaves
            // like NOT EXISTS. The fragment sits inside WHERE, just before ORDER BY.
            colunas = @$"SELECT  MVC.EMPRESA Empresa
									,MVC.REVENDA Revenda
									,MVC.NUMERO_NOTA_FISCAL NumeroNotaFiscal
									,MVC.SERIE_NOTA_FISCAL SerieNotaFiscal
									,MVC.TIPO_TRANSACAO TipoTransacao
									,MVC.CONTADOR Contador
									,MVC.DTA_ENTRADA_SAIDA DtaEntradaSaida
									,MVC.DTA_DOCUMENTO DtaDocumento
									,MVC.MODALIDADE Modalidade
									,MVC.STATUS Status
									,MVC.VIA_TRANSPORTE ViaTransporte
									,MVC.FATOPERACAO FatOperacao
									,MVC.FATOPERACAO_ORIGINAL FatOperacaoOriginal
									,MVC.CAIXA Caixa
									,MVC.CLIENTE Cliente
									,MVC.CLIENTE_FATURAMENTO ClienteFaturamento
									,MVC.DEPARTAMENTO Departamento
									,MVC.OPERACAO Operacao
									,MVC.FONTE Fonte
									,MVC.USUARIO Usuario
									,MVC.MOTIVO Motivo
									,MVC.ORIGEM Origem
									,MVC.CONTATO Contato
									,MVC.CANCELAR Cancelar
									,MVC.TOT_MERCADORIA TotMercadoria
									,MVC.TOT_CUSTO_MEDIO TotCustoMedio
									,MVC.VAL_BASE_IPI ValBaseIpi
									,MVC.TOT_IPI TotIpi
									,MVC.TOT_NOTA_FISCAL TotNotaFiscal
									,MVC.VAL_BASE_ICMS ValBaseIcms
									,MVC.VAL_ICMS ValIcms
									,MVC.VAL_ISENTO ValIsento
									,MVC.VAL_OUTROS_ICMS ValOutrosIcms
									,MVC.VALDESCONTO ValDesconto
									,MVC.VALDESCONTO_MO ValDescontoMO
									,MVC.VAL_BASE_ISS ValBaseIss
									,MVC.VAL_ISS ValISS
									,MVC.VAL_FRETE ValFrete
									,MVC.VAL_SEGURO ValSeguro
									,MVC.VAL_FRETE_PF ValFretePF
									,MVC.VAL_BASE_ICM_RETIDO ValBaseIcmRetido
									,MVC.VAL_ICMS_RETIDO ValIcmsRetido
									,MVC.FATURA Fatura
									,MVC.TOT_CUSTO_REPOSICAO TotCustoReposicao
									,MVC.TOT_SERVICOS TotServicos
									,MVC.VAL_ICM_FRETE_SEGURO ValIcmFreteSeguro
									,MVC.VAL_EMBALAGEM ValEmbalagem
									,MVC.VAL_ISS_RETIDO ValIssRetido
									,MVC.DTA_CANCELAMENTO_NOTA DtaCancelamentoNota
									,MVC.SOMA_ICMS_RETIDO SomaIcmsRetido
									,MVC.VAL_BASE_PIS_SUBTRIBUTA ValBasePisSubtributa
									,MVC.VAL_PIS_SUBST_TRIBUTARIA ValPisSubstTributaria
									,MVC.VAL_BASE_COFINS_SUBTRIBUTA ValBaseCofinsSubtributa
									,MVC.VAL_COFINS_SUBST_TRIBUTA ValCofinsSubstTributa
									,MVC.SOMA_PIS_COFINS SomaPisCofins
									,MVC.NOTA_REFERENTE_CUPOM NotaReferenteCupom
									,MVC.NUMERO_CUPOM NumeroCupom
									,MVC.VAL_CUPOM ValCupom
									,MVC.VAL_ENCARGOS_FINANCEIROS ValEncargosFinanceiros
									,MVC.INTEGRACAO_LIVRO_FISCAL IntegracaoLivroFiscal
									,MVC.BASE_COFINS_OUTROS BaseCofinsOutros
									,MVC.DIFERENCIAL_ICMS DiferencialIcms
									,MVC.BASE_PIS_OUTROS BasePisOutros
									,MVC.PIS_OUTROS PisOutros
									,MVC.COFINS_OUTROS CofinsOutros
									,MVC.VAL_IMPOSTO_RENDA ValImpostoRenda
									,MVC.VAL_INSS_RETIDO ValInssRetido
									,MVC.VAL_MOEDA1 ValMoeda1
									,MVC.VAL_MOEDA2 ValMoeda2
									,MVC.VAL_MOEDA3 ValMoeda3
									,MVC.TOT_QUANTIDADES TotQuantidades
									,MVC.CALCULAR_IPI CalcularIpi
									,MVC.TIPO_OS TipoOs
									,MVC.SOMA_IPI_BASE_ICMS SomaIpiBaseIcms
									,MVC.VAL_BASE_PIS ValBasePis
									,MVC.VAL_PIS ValPis
									,MVC.VAL_BASE_COFINS ValBaseCofins
									,MVC.VAL_COFINS ValCofins
									,MVC.CONHECIMENTO_FRETE ConhecimentoFrete
									,MVC.SERIE_FRETE SerieFrete
									,MVC.PLANO_CAPITALIZACAO PlanoCapitalizacao
									,MVC.PREVISAO Previsao
									,MVC.VAL_CSLL ValCsll
									,MVC.SINISTRO Sinistro
									,MVC.PLACA_SINISTRO PlacaSinistro
									,MVC.BC_OPER_PROPRIA BcOperPropria
									,MVC.SOMA_ICMRET_CUSTO SomaIcmRetCusto
									,MVC.BASE_ICMS_AUX_OUTROS BaseIcmsAuxOutros
									,MVC.VALOR_ICMS_AUX_OUTROS ValorIcmsAuxOutros
									,MVC.TIPO_NF_OS TipoNfOs
									,MVC.OBSERVACAO Observacao
									,MVC.VAL_FRETE_PAGO ValFretePago
									,MVC.BASE_ICMS_FRETE BaseIcmsFrete
									,MVC.ALIQ_ICMS_FRETE AliqIcmsFrete
									,MVC.VAL_ICMS_FRETE ValIcmsFrete
									,MVC.CFOP_ICMS_FRETE CfopIcmsFrete
									,MVC.VAL_ICMS_OUTROS_FRETE ValIcmsOutrosFrete
									,MVC.VAL_ICMS_ISENTO_FRETE ValIcmsIsentoFrete
									,MVC.BASE_ICMS_SEGURO BaseIcmsSeguro
									,MVC.ALIQ_ICMS_SEGURO AliqIcmsSeguro
									,MVC.VAL_ICMS_SEGURO ValIcmsSeguro
									,MVC.CFOP_ICMS_SEGURO CfopIcmsSeguro
									,MVC.VAL_ICMS_OUTROS_SEGURO ValIcmsOutrosSeguro
									,MVC.VAL_ICMS_ISENTO_SEGURO ValIcmsIsentoSeguro
									,MVC.BASE_ICMS_EMBALAGEM baseIcmsEmbalagem
									,MVC.ALIQ_ICMS_EMBALAGEM AliqIcmsEmbalagem
									,MVC.VAL_ICMS_EMBALAGEM ValIcmsEmbalagem
									,MVC.CFOP_ICMS_EMBALAGEM CfopIcmsEmbalagem
									,MVC.VAL_ICMS_OUTROS_EMBALAGEM ValIcmsOutrosEmbalagem
									,MVC.VAL_ICMS_ISENTO_EMBALAGEM ValIcmsIsentoEmbalagem
									,MVC.BASE_ICMS_ENC_FINANCEIRO BaseIcmsEncFinanceiro
									,MVC.ALIQ_ICMS_ENC_FINANCEIRO AliqIcmsEncFinanceiro
									,MVC.VAL_ICMS_ENC_FINANCEIRO ValIcmsEncFinanceiro
									,MVC.CFOP_ICMS_ENC_FINANCEIRO CfopIcmsEncFinanceiro
									,MVC.VAL_ICMS_OUTROS_ENC_FINANCEIRO ValIcmsOutrosEncFinanceiro
									,MVC.VAL_ICMS_ISENTO_ENC_FINANCEIRO ValIcmsIsentoEncFinanceiro
									,MVC.NRO_PROCESSO NroProcesso
									,MVC.DIMINUI_IPI_DO_TOTAL DiminuiIpiDoTotal
									,MVC.VAL_BASE_PCC ValBasePcc
									,MVC.IMP_VALOR_BRUTO ImpValorBruto
									,MVC.USUARIO_CANCELAMENTO UsuarioCancelamento
									,MVC.CODFISCAL_OPERACAO_NFCUPOM CodfiscalOperacaoNfcupom
									,MVC.VAL_ICMS_FRETE_PF ValIcmsfretePf
									,MVC.VAL_ICMS_OPER_PROPRIA ValIcmsOperPropria
									,MVC.TOT_CUSTO_MEDIO_SEM_ICMSRET TotCustoMedioSemIcmsRet
									,MVC.VAL_HOLDBACK ValHoldback
									,MVC.VAL_BONUS ValBonus
									,MVC.VAL_FLOOR_PLAN ValFloorPlan
									,MVC.VAL_CONTRIBUICAO ValContribuicao
									,MVC.BASE_CALCULO_REDUZIDA BaseCalculoReduzida
									,MVC.SEPARAR_NOTAS_PECAS_ST SepararNotasPecasSt
									,MVC.IMPRIMIR_DADOS_OS ImprimirDadosOs
									,MVC.CFPS Cfps
									,MVC.REVENDA_ORIGEM RevendaOrigem
									,MVC.IMP_VLRBRUTO_ISSRET ImpVlbrutoIssret
									,MVC.DIFERENCA_ICMS_REDUZIDO DiferencaIcmsReduzido
									,MVC.EH_CONTRANOTA EhContraNota
									,MVC.DTA_NNFDESCLIVRE_GARANTIA DtaNndesclivreGarantia
									,MVC.NNF_DESCLIVRE_GARANTIA NnfDesclivreGarantia
									,MVC.DTA_RECEBEU_GARANTIA DtaRecebeuGarantia
									,MVC.NNF_RECEBEU_GARANTIA NnfRecebeuGarantia
									,MVC.DTA_ORIGEM_NFCONTRANOTA DtaOrigemNfcontranota
									,MVC.NNF_ORIGEM_NFCONTRANOTA NnfOrigemNfcontranota
									,MVC.DIF_ICMS_RED_FRETE DifIcmsredFrete
									,MVC.DIF_ICMS_RED_SEGURO DifIcmsredSeguro
									,MVC.DIF_ICMS_RED_ENC_FINANCEIRO DifIcmsredEncFinanceiro
									,MVC.DIF_ICMS_RED_EMBALAGEM DifIcmsRedEmbalagem
									,MVC.FRETE_USA_CODTRBUT_ITEM FreteUsaCodtrbutItem
									,MVC.EH_SIMPLES_FATURAMENTO EhSimplesFaturamento
									,MVC.DESCRICAO_AGRUPADA DescricaoAgrupa
									,MVC.EH_NFCOMPLEMICMS_ME EhNfcomplementoMe
									,MVC.CALC_IMPOSTOS_FABRICA CalcImpostosFabrica
									,MVC.EMPRESA_ORIGEM EmpresaOrigem
									,MVC.DTA_NSU DtaNsu
									,MVC.NUMERO_NSU NumeroNsu
									,MVC.USU_LIBERACAO_PORTARIA UsuLiberacaoPortaria
									,MVC.DTA_LIBERACAO_PORTARIA DtaLiberacaoPortaria
									,MVC.NUMERO_COO_CUPOM NumeroCodCupom
									,MVC.VAL_BONIFICACAO_VEICULO ValConificaoVeiculo
									,MVC.RECOMPRA Recompra
									,MVC.TIPO_MANUTENCAO TipoManutecao
									,MVC.CHASSI Chassi
									,MVC.HORIMETRO Horimetro
									,MVC.EH_NOTA_CONHEC EhNotaConhec
									,MVC.OPERACAO_ORIGINAL OperacaoOriginal
									,MVC.DTA_PROCESSAMENTO DtaProcessamento
									,MVC.VAL_ICMS_COMO_DESCONTO ValIcmsComDesconto
									,MVC.DTA_TRANSMISSAO DtaTransmissao
									,MVC.STATUS_TRANSMISSAO StatusTransmissao
									,MVC.TIPO_NF TipoNf
									,MVC.NFE_COD_MUMERICO NfeCodNumerico
									,MVC.NFE_LOTE_ENVIO NfeLoteEnvio
									,MVC.NFE_RECIBO_SEFAZ NfeReciboSefaz
									,MVC.NFE_DATA_HORA_RECIBO NfeDataHorarecibo
									,MVC.NFE_SITUACAO NfeSituacao
									,MVC.NFE_CHAVE_ACESSO NfeChaveAcesso
									,MVC.NFE_PROTOCOLO_EMISSAO NfeProtocoloEmissao
									,MVC.NFE_PROTOCOLO_CANCEL NfeProtocoloCancel
									,MVC.NFE_PROTOCOLO_INUTILIZA_NRO NfeProtocoloInutilizaNro
									,MVC.NFE_JUSTIFICA_CANCEL NfejustificaCancel
									,MVC.BASE_ICMSRET_ARESSARCIR BaseIcmsretAressarcir
									,MVC.VALOR_ICMSRET_ARESSARCIR ValorIcmsretAressarcir
									,MVC.UF_CLIENTE UfCliente
									,MVC.BASE_ICMSRET_ARECOLHER BaseIcmsretArecolher
									,MVC.VALOR_ICMSRET_ARECOLHER ValorIcmsretArecolher
									,MVC.NFE_DTA_ENVIO NfeDtaEnvio
									,MVC.NFE_CONTINGENCIA NfeContingencia
									,MVC.BASE_PIS_FPF BasePisFpf
									,MVC.BASE_COFINS_FPF BaseCofinsFpf
									,MVC.VAL_PIS_FPF ValPisFpf
									,MVC.VAL_COFINS_FPF ValCofinsFpf
									,MVC.VAL_DESP_ADUANEIRA ValDespAduaneira
									,MVC.VAL_SERVICO_COMANDER ValServicoComander
									,MVC.IMPOSTO_IMPORTACAO ImpostoImportacao
									,MVC.BASE_ICMS_RETIDO_PF BaseIcmsretidoPf
									,MVC.VAL_ICMS_RETIDO_PF ValIcmsRetidoPf
									,MVC.SOMA_ICMS_NORMAL SomaIcmsNormal
									,MVC.NOTA_PRODUTO_IMPORTADO NotaProdutoImportado
									,MVC.PCT_MVA_ICMSRET_PF PctMvaIcmsret
									,MVC.PCT_ALIQICMS_ICMSRET_PF PctAliqicmsIcmsretPf
									,MVC.AGRUPA_DUPLICATA AgrupaDuplicata
									,MVC.IMP_VLRBRUTO_INSSRET ImpVlrbrutoInssret
									,MVC.COD_MODELO_NF_USOFISCAL CodmodeloNfUsoFiscal
									,MVC.VEICULO_ORIGEM_ITEM VeiculoOrigemItem
									,MVC.USA_PISCOFINS_VEIC_USADOS UsaPiscofinsveicUsados
									,MVC.NUMERO_LOTE_NFEM NumeroLoteNfem
									,MVC.DATA_TRANSMISSAO_NFEM DataTransmissao
									,MVC.EMPRESA_ORIGINAL_TRANS EmpresaOriginaltrans
									,MVC.REVENDA_ORIGINAL_TRANS RevendaOriginalTrans
									,MVC.OPERACAO_ORIGINAL_TRANS OperacaoOriginalTrans
									,MVC.NF_ORIGINAL_TRANS NfOriginalTrans
									,MVC.REFCRUZADA Refcruzada
									,MVC.FORMULARIO Formulario
									,MVC.REVENDA_REFCRUZADA RevendaRefcruzada
									,MVC.USADO_CR_EMPRESA UsadoCrEmpresa
									,MVC.USADO_CR_REVENDA UsadoCrRevenda
									,MVC.USADO_CR_TITULO UsadoCrTitulo
									,MVC.USADO_CR_DUPLICATA UsadoCrDuplicata
									,MVC.USADO_CR_CLIENTE UsadoCrCliente
									,MVC.USADO_CR_TIPO UsadoCrTipo
									,MVC.CONTADOR_CUPOM_FISCAL ContadorCupomFiscal
									,MVC.NUMERO_DAV NumeroDav
									,MVC.NFSE_CHAVE_ACESSO NfseChaveAcesso
									,MVC.NFSE_NUMERO_NOTA NfseNumeroNota
									,MVC.NFSE_PROTOCOLO_ENVIO NfseProtocoloEnvio
									,MVC.BASE_ISSQN_BRUTA BaseIssqnBruta
									,MVC.NFE_WEBSERVICE NfeWebservice
									,MVC.BASE_ICMS_FSEE BaseIcmsFsee
									,MVC.VAL_ISENTO_FSEE valIsentoFsee
									,MVC.VAL_OUTROS_FSEE ValOutrosFsee
									,MVC.DIFER_ICMS_REDUZ_FSEE DiferIcmsReduzFsee
									,MVC.NF_REFERENCIAL_NOTA NfReferencialNota
									,MVC.NF_REFERENCIAL_SERIE NfReferencialSerie
									,MVC.NF_REFERENCIAL_TRANSACAO NfReferencialTransacao
									,MVC.NF_REFERENCIAL_CONTADOR NfReferencialContador
									,MVC.NF_AJUSTE NfAjuste
									,MVC.CSTAT Cstat
									,MVC.SOMOU_IMPOSTOS_TOTNF SomouImpostosTotnf
									,MVC.CHAVE_SAP ChaveSap
									,MVC.DTHR_INTEGRACAO_SAP DthrIntegracaoSap
									,MVC.SOMAR_II_TOTAL_NF SomarIiTotalNf
									,MVC.NFSE_DO_CUPOM NfseDoCupom
									,MVC.CONTRATO_LOCACAO ContratoLocacao
									,MVC.CEP_LOCAL_SERVICO CepLocalServico
									,MVC.SNF_ORIGEM_NFCONTRANOTA SnfOrigemNfContranota
									,MVC.TNF_ORIGEM_NFCONTRANOTA TnfOrigemNfcontranota
									,MVC.CNF_ORIGEM_NFCONTRANOTA CnfOrigemnfcontranota
									,MVC.NF_DESPESA_ABATEU_ISSQN NfDespesaAbateuIssqn
									,MVC.NF_DESPESA_VAL_LIQUIDO NfDesperaValliquido
									,MVC.NF_FORMULARIO_SEG NfFormularioSeg
									,MVC.NF_IMPRESSAO_LIQUIDO NfImpressaoLiquido
									,MVC.BASE_ICMS_RETIDO_BRUTO BaseIcmsRetidoBruto
									,MVC.NF_AJUSTE_ESTORNO NfAjusteEstorno
									,MVC.REVENDA_PROCESSO revendaProcesso
									,MVC.INTEGRA_SPED_PIS_COFINS IntegraSpedPisCofins
									,MVC.TOT_SUFRAMA TotSuframa
									,MVC.VAL_BASE_ISSQN_RETIDO ValBaseIssqnRetido
									,MVC.ICMS_DESONERADO IcmsDesoneracao
									,MVC.MOTIVO_DESONERACAO MotivoDesoneracao
									,MVC.PCT_IRRF PctIrrf
									,MVC.CODIGO_DARF CodigoDarf
									,MVC.DPEC_CHAVE_NFE DpecChaveNfe
									,MVC.DPEC_CSTAT DpecCstat
									,MVC.DPEC_DTHR_REGISTRO DpecDthrRegistro
									,MVC.DPEC_NRO_REGISTRO DpecNroRegistro
									,MVC.NFE_XMOTIVO NfeXmotivo
									,MVC.NFE_FORMA_ENVIO NfeFormaEnvio
									,MVC.VAL_BASE_MAJORACAO_COFINS ValBaseMajoracaoCofins
									,MVC.VAL_MAJORACAO_COFINS ValMajoracaoCofins
									,MVC.TIPO_NF_DESPESA TipoNfDespesa
									,MVC.DEDUZ_ICMS_FPF_CUSTO_PECA DeduzIcmsFpfCustoPeca
									,MVC.TIPO_INDUSTRIALIZACAO TipoIndustrializacao
									,MVC.COD_RETENCAO_RECEITA_FEDERAL CodRetencaoReceitaFederal
									,MVC.COD_RET_RECEITA_FEDERAL_IR CodRetReceitaFederalIr
									,MVC.VAL_DEDUCAO ValDeducao
									,MVC.NUMERO_NOTA_FISCAL_SUBS NumeroNotaFiscalSubs
									,MVC.SOMAR_ICMSST_BASE_PISCOFINS SomarIcmsstBasePiscofins
									,MVC.VAL_AFRMM ValAfrmm
									,MVC.NFSE_OUTRAS_OBS NfseOutrosObs
									,MVC.SOMA_ICMS_NORMAL_CUSTO SomaIcmsnormalCusto
									,MVC.DESCONTO_ICMS_RETIDO DescontoIcmsRetido
									,MVC.REGIME_ESPECIAL_ST RegimeEspecialSt
									,MVC.CONSIDERA_ICMS_ST_XML ConsideraIcmsStXml
									,MVC.NFE_REFERENCIAL_CHAVE_ACESSO NfeReferencialChaveAcesso
									,MVC.FATOPERACAO_ORIGINAL_PT FatoperacaoOriginalPt
									,MVC.VAL_RETENCAO_PIS ValRetencaoPis
									,MVC.VAL_RETENCAO_COFINS ValRetencaoCofins
									,MVC.ENTRADA_INDUSTRIALIZACAO EntradaIndustrializacao
									,MVC.CALCULAR_ICMS_ST_BRUTO CalcularIcmsStBruto
									,MVC.NFSE_SUBSTITUICAO NfseSubstituicao
									,MVC.OPER_ORIG_REM_A_ORDEM OperOrigRemAOrdem
									,MVC.VAL_CREDITO_ICMS_SIMPLES_NAC ValCreditoIcmsSimplesNac
									,MVC.NUMERO_NOTA_FISCAL_SUBS_DL NumeroNotaFiscalSubsDl
									,MVC.VAL_ICMS_PARTIL_UF_REM ValIcmsPartilUfRem
									,MVC.VAL_ICMS_PARTIL_UF_DEST ValIcmsPartilUfDest
									,MVC.VAL_ICMS_COMB_POBREZA ValIcmsCombPobreza
									,MVC.VAL_BCICMS_UF_DEST ValBcIcmsUfDest
									,MVC.NUMERO_NOTA_DEBITO NumeroNotaDebito
									,MVC.NUMERO_AUTORIZACAO_CARTAO NumeroAutorizacaoCartao
									,MVC.CONTATO_NFSIMPLES_FATURA ContatoNfsimplesFatura
									,MVC.NF_SIMPLES_FATURA NfSimplesFatura
									,MVC.ENCOMENDA_ENTREGA_FUTURA EncomendaEntregaFutura
									,MVC.VAL_INSS_RETIDO_EMPRESA ValInssRetidoEmpresa
									,MVC.VAL_SOMA_MEI ValSomaMei
									,MVC.NF_DEBITO_CREDITO NfDebitoCredito
									,MVC.NOTA_EMPENHO NotaEmpenho
									,MVC.CONTATO_NFSIMPLES_FAT_SAI ContatoNfsimplesFatSai
									,MVC.NF_SIMPLES_FAT_SAI NfSimplesFatSai
									,MVC.ENCOMENDA_VENDA_FUTURA EncomendavendaFutura
									,MVC.NOTA_ORDEM NotaOrdem
									,MVC.CONSIDERAR_IPI_CREDITO ConsiderarIpiCredito
									,MVC.EH_ADJUDICACAO EhAdjudicacao
									,MVC.NOME_ARQ_DANFE NomeArqDanfe
									,MVC.DTA_ENTRADA_SAIDA_NFE DtaEntradaSaidaNfe
									,MVC.VAL_BC_FCP ValBcFcp
									,MVC.EH_REMESSA_GARANTIA EhRemessaGarantia
									,MVC.NUMERO_CFE_SAT NumeroCfeSat
									,MVC.SERIE_CFE_SAT SerieCfeSat
									,MVC.CODIGOS_PAGTO_IR_REINF CodigosPagtoIrReinf
									,MVC.CODIGOS_PAGTO_PCC_REINF CodigosPagtoPccReinf
									,MVC.TIPO_DIFER_ICMS_MG_SP TipoDiferIcmsMgSp
									,MVC.ENVIADO_DATALAKE EnviadoDatalake
									,MVC.DTA_ENVIADO_DATALAKE DtaEnviadoDatalake
									,MVC.VAL_BCFCP_ST ValBcfcpSt
									,MVC.VAL_FCP_ST ValFcpSt
									,MVC.TRANSFERENCIA_AUTOMATICA TransferenciaAutomatica
									,MVC.VAL_FUNDO_RESERVA ValFundoReserva
									,MVC.VAL_DESC_INCONDICIONAL ValDescIncondicional
									,MVC.ORIGEM_BIRCAR_RENAULT OrigembhircarRenaul
									,MVC.FRETE_POR_CONTA FreteporConta
									,MVC.BASE_INSS BaseInss
									,MVC.AIDF_NUMERO_NF AidfNumeroNf
									,MVC.AIDF_ANO_NF AidfAnoNf
									,MVC.VAL_ICMS_DIFERIDO ValIcmsDiferido
									,MVC.VAL_CUSTO_MEDIO_TERCEIROS ValCustoMedioTerceiros
									,MVC.CALC_BASE_ICMS_LEI_MG CalcBaseIcmsleiMg
									,MVC.BASEST_NAO_DESTACADO BasestNaoDestacado
									,MVC.VALORST_NAO_DESTACADO ValorstNaoDestacado
									,MVC.BASE_ICMSST_ORIG_ENTRADA BaseIcmsstOrigEntrada
									,MVC.VAL_ICMSST_ORIG_ENTRADA ValIcmsstorigEntrada
									,MVC.ICMSDESONERADO_DESCONTADONOTA IcmsdesoneradoDescontadonota
									,MVC.REVENDA_COMPROMISSO RevendaCompromisso
									,MVC.NUM_OTC NumOtc
									,MVC.NF_SEMRATEIO NfSemRateio
									,MVC.SERIE_NOTA_FISCAL_SUBS SerieNotaFiscalSubs
									,MVC.TIPO_TRANSACAO_SUBS TipoTransacaoSubs
									,MVC.CONTADOR_SUBS ContadorSubs
									,MVC.ENVIADO_SVT EnviadoSvt
									,MVC.CONSIDERAR_PISCOFINS_XML ConsiderarPisCofinsXml
									,MVC.DTA_CANCELAMENTO_NOTA_NISSANDI DtaCancelamentoNotaNissandi
									,MVC.SUBST_PISCOFINS_PECA SubstPisCofinsPeca
									,MVC.INTEGRADO_API IntegradoApi
									,MVC.VAL_SEST_SENAT_CTE ValSestSenatCte
									,MVC.VAL_DESCONTO_CTE ValDescontoCte
									,MVC.VAL_PEDAGIO_DESPESA_CTE ValPedagioDespesaCte
									,MVC.VAL_ANTECIPACAO_CTE ValAntecipacaoCte
									,MVC.VAL_FALTA_MERCADORIA_CTE ValFaltaMercadoriaCte
									,MVC.VAL_SEGURO_CTE ValSeguroCte
									,MVC.VAL_OUTRAS_DESPESAS_CTE ValOutrosdespesasCte
									,MVC.INDOBRA Indobra
									,MVC.CNO Cno
									,MVC.NF_DESPESA_ABATEU_PCC NfDespesaAbateuPcc
									,MVC.DRARORO_IVV_ID_FOTO_ASS_CLIENTE DraroroImmIdFotoAssCliente
									,MVC.DRARORO_IVV_ID_FOTO_ASS_REVENDA DraroroIvvIdFotoAssRevenda
									,MVC.DRARORO_IVV_ENVIADO DraroroIvvEnviado
									,MVC.GALRAREN_STATUS_ENVIO galrarenStatusEnvio
									,MVC.GALRAREN_NUMERO_PROTOCOLO MvidaNumeroProtocolo
									,MVC.GALRAREN_STATUS_INTEGRACAO GalrarenStatusIntegracao
									,MVC.GALRAREN_MENSAGEM_INTEGRACAO GalrarenMensagemIntegracao
									,MVC.GALRAREN_DATA_INTEGRACAO galrarenDataIntegracao
									,MVC.RATEIO_PIS_COFINS_FPF_TUDO RateioPisCofinsFpfTudo
									,MVC.TIPO_PROCESSO_DOME TipoProcessoDome
									,MVC.STATUS_ENVIO_DOME StatusEnvioDome
									,MVC.BASE_COFINS_OUTROS_SEM_ICMS BaseCofinsOutrosSemIcms
									,MVC.COFINS_OUTROS_SEM_ICMS CofinsOutrosSemIcms
									,MVC.BASE_PIS_OUTROS_SEM_ICMS BasePisOutrosSemIcms
									,MVC.PIS_OUTROS_SEM_ICMS PisOutrosSemIcms
									,MVC.VAL_BASE_PIS_SEM_ICMS ValBasePisSemIcms
									,MVC.VAL_PIS_SEM_ICMS  ValPisSemIcms
									,MVC.VAL_BASE_COFINS_SEM_ICMS ValBaseCofinsSemIcms
									,MVC.VAL_COFINS_SEM_ICMS ValCofinsSemIcms
									,MVC.DTA_PREVISAO_RECEBIMENTO_WMS DtaPrevisaoRecebementoWms
									,MVC.VAL_FCP_DIFERIDO ValFcpDiferido
									,MVC.VAL_FCP_EFETIVO ValFcpEfetivo
									,MVC.NF_INTEGRACAO_EL NfIntegracaoEl
									,MVC.NF_PENDENTE_CONTABIL_EL NfPendenteContabilEl
									,MVC.NF_PENDENTE_FINANCEIRO_EL NfPendenteFinanceiroEl
									,MVC.SOMA_ICMS_ANTECIPADO_CUSTO SomaIcmsAntecipadoCusto
									,MVC.BASE_ICMS_ANTECIPADO BaseIcmsAntecipado
									,MVC.VAL_ICMS_ANTECIPADO ValIcmsAntecipado
									,MVC.END_CLIENTE_EMISSAO_NF_SER EndClienteEmissaoNfSer
									,MVC.NRO_OS NroOs
									,MVC.END_CLIENTE_EMISSAO_NF_PEC EndClienteEmissaoNfPec
									,MVC.BASE_DIFERENCA_ICMS_REDUZIDO baseDiferencaIcmsReduzido
									,MVC.PEDIDO_CUMPAS PedidoCumpas
									,MVC.PROCESSO_CUMMINS  ProcessoCummins
									,MVC.VAL_DIFAL_FCP ValDifalFcp
									,MVC.VAL_BC_FCP_OUTROS ValBcOutros
									,MVC.VAL_FCP_OUTROS ValFcpOutros
									,MVC.VAL_IPI_CUSTO ValipiCusto
									,MVC.VEIPAGTO_EMPRESA VeipagtoEmpresa
									,MVC.VEIPAGTO_REVENDA VeipagtoRevenda
									,MVC.VEIPAGTO_PROPOSTA VeipagtoProposta
									,MVC.VEIPAGTO_NEGOCIACAO VeipagtoNegociacao
									,MVC.VEIPAGTO_NUMERO_PAGAMENTO VeipagtoNumeroPagamento
									,MVC.PCT_REDUCAO_PISCOF PctReducaoPiscof
									,MVC.STATUS_TABELA_BITRIBUTACAO StatusTabelaBitributacao
									,MVC.NF_FECHA_MOV_INT NfFechaMovInt
									,MVC.VAL_BCFCP_ST_ARECOLHER ValBcfcpStArecolher
									,MVC.VAL_FCP_ST_ARECOLHER ValFcpStArecolher
									,MVC.VAL_TXSISCOMEX ValTxsiscomex
									,MVC.VAL_PESO_LIQUIDO ValPesoLiquido
									,MVC.CALCULA_FUNRURAL CalculaFunrural
									,MVC.BASE_INSS_FUNRURAL BaseInssFunrural
									,MVC.VAL_INSS_FUNRURAL ValInssFunrural
									,MVC.BASE_RAT_FUNRURAL BaseRatFunrural
									,MVC.VAL_RAT_FUNRURAL ValRatFunrural
									,MVC.BASE_SENAR_FUNRURAL BaseSenarFunrural
									,MVC.VAL_SENAR_FUNRURAL  ValSenarFunrural
									,MVC.SERIE_NF_REFERENTE_NFCE SerieNfReferenteNfce
									,MVC.NOTA_REFERENTE_NFCE NotaReferente
									,MVC.TOT_CUSTO_MEDIO_AJUSTADO TotCustoMedioAjustado
									,MVC.ORIGEM_FABRICA OrigemFabrica
                                FROM FAT_MOVIMENTO_CAPA MVC
                                LEFT JOIN FAT_CLIENTE FCL ON (MVC.CLIENTE = FCL.CLIENTE)
                                INNER JOIN FAT_TIPO_TRANSACAO TTR ON (
		                                TTR.TIPO_TRANSACAO = MVC.TIPO_TRANSACAO
		                                AND TTR.UTILIZA_DESCLIVRE <> 'N'
		                                )
                                WHERE MVC.TIPO_TRANSACAO = TTR.TIPO_TRANSACAO
	                                AND MVC.EMPRESA = :Empresa
	                                AND MVC.REVENDA = :Revenda
	                                AND MVC.NUMERO_NOTA_FISCAL NOT IN (
		                                SELECT FMI.NUMERO_NOTA_FISCAL
		                                FROM FAT_MOVIMENTO_ITEM FMI
		                                WHERE FMI.EMPRESA = MVC.EMPRESA
			                                AND FMI.REVENDA = MVC.REVENDA
			                                AND FMI.NUMERO_NOTA_FISCAL = MVC.NUMERO_NOTA_FISCAL
			                                AND FMI.SERIE_NOTA_FISCAL = MVC.SERIE_NOTA_FISCAL
			                                AND FMI.TIPO_TRANSACAO = MVC.TIPO_TRANSACAO
			                                AND FMI.CONTADOR = MVC.CONTADOR
		                                )
	                                AND MVC.NUMERO_NOTA_FISCAL NOT IN (
		                                SELECT FMV.NUMERO_NOTA_FISCAL
		                                FROM FAT_MOVIMENTO_VEICULO FMV
		                                WHERE FMV.EMPRESA = MVC.EMPRESA
			                                AND FMV.REVENDA = MVC.REVENDA
			                                AND FMV.NUMERO_NOTA_FISCAL = MVC.NUMERO_NOTA_FISCAL
			                                AND FMV.SERIE_NOTA_FISCAL = MVC.SERIE_NOTA_FISCAL
			                                AND FMV.TIPO_TRANSACAO = MVC.TIPO_TRANSACAO
			                                AND FMV.CONTADOR = MVC.CONTADOR
		                                )
								{where}
                                ORDER BY MVC.EMPRESA
	                                ,MVC.REVENDA
	                                ,MVC.NUMERO_NOTA_FISCAL";

            // The statement text and the request object go to ObterLista together. Placeholders
            // written as :Name, such as :Modalidade, :Status, :SerieNotaFiscal and
            // :NumeroNotaFiscalInicial, share their names with properties of pFiltro read above.
            // Dates arrive already embedded in the text. Column aliases such as NumeroNotaFiscal
            // and TotNotaFiscal are the names under which the selected columns come back for
            // FatMovimentoCapaDadosModel. Renaming an alias changes what name that column is
            // returned under.
            var notas = DbContext.ObterLista<FatMovimentoCapaDadosModel>(colunas, pFiltro, null, true);

            // A search that matches nothing becomes an error rather than an empty list. Callers
            // must catch BeltaroException to tell nothing found apart from a normal result. The
            // two 412 cases differ only by their message text, so code that needs to distinguish
            // them has only the message to go on.
            if (notas.Count == 0)
            {
                // This is thrown after the query has already run against the database. The
                // no-filter rejection above, by contrast, fails before any SQL is built or sent.
                throw new BeltaroException("Nenhum registro encontrado com os parâmetros informados.", null, 412, "", null);
            }
            // The same list instance ObterLista produced is passed back. Rows follow the query's
            // order: company, dealership, then note number. Notes that share a number but differ
            // in series, transaction type or counter get no further ordering from the SQL, so
            // their relative order is up to the database.
            return notas;
        }
    }
}
