/*
 * Builds an update payload for a movement header that carries its key twice. The Original*
 * properties take six key values from registroOriginal. The inherited properties, key included,
 * take their new values from registroBase. The old key therefore stays available next to the new
 * one, even when the two differ. The single constructor does all the work in straight assignments,
 * with no computation, defaulting or validation, so the result holds exactly the values the two
 * inputs held when it ran.
 */
using MelveLin.DTO.Models.Faturamento;

namespace MelveLin.DTO.Models.Geral
{
    /// <summary>
    /// Extends FatMovimentoCapaDadosModel rather than wrapping it, so an instance can go anywhere
    /// that type is accepted; the six Original* properties are the only properties it adds. Because
    /// the class declares one constructor and it takes parameters, C# gives it no parameterless
    /// constructor, and code that calls new FatMovimentoCapaUpdateModel() with no arguments won't
    /// compile.
    /// </summary>
    public class FatMovimentoCapaUpdateModel
        : FatMovimentoCapaDadosModel
    {
        /// <summary>
        /// The six Original* properties mirror the inherited Empresa, Revenda, NumeroNotaFiscal,
        /// SerieNotaFiscal, TipoTransacao and Contador, and the constructor fills them only from
        /// registroOriginal. They remain public and settable, so a caller can still overwrite them
        /// after construction.
        /// </summary>
        public int OriginalEmpresa { get; set; }
        public int OriginalRevenda { get; set; }
        public long OriginalNumeroNotaFiscal { get; set; }
        /// <summary>
        /// A string, so it holds null whenever registroOriginal.SerieNotaFiscal is null; the
        /// constructor passes through whatever it receives, empty values included.
        /// </summary>
        public string OriginalSerieNotaFiscal { get; set; }
        public string OriginalTipoTransacao { get; set; }
        public int OriginalContador { get; set; }        

        /// <summary>
        /// Both arguments must be non-null. registroOriginal is dereferenced in the first
        /// assignment and registroBase in the second, so a null in either throws
        /// NullReferenceException and no object is produced. No assignment reads a value set by
        /// another, so the order of the lines has no effect on the result. The base part is built
        /// through its parameterless constructor before this body runs, since no base(...) call is
        /// made.
        /// </summary>
        public FatMovimentoCapaUpdateModel(FatMovimentoCapaDadosModel registroBase, FatMovimentoCapaBaseModel registroOriginal)
        {
            // Each key value is read twice: the Original* copy from registroOriginal and the
            // inherited copy from registroBase. The two are never compared, so an update that
            // keeps the key and one that changes it go through identical code.
            this.OriginalEmpresa = registroOriginal.Empresa;
            this.Empresa = registroBase.Empresa;
            this.OriginalRevenda = registroOriginal.Revenda;
            this.Revenda = registroBase.Revenda;
            this.OriginalNumeroNotaFiscal = registroOriginal.NumeroNotaFiscal;
            this.NumeroNotaFiscal = registroBase.NumeroNotaFiscal;
            this.OriginalSerieNotaFiscal = registroOriginal.SerieNotaFiscal;
            this.SerieNotaFiscal = registroBase.SerieNotaFiscal;
            this.OriginalTipoTransacao = registroOriginal.TipoTransacao;
            this.TipoTransacao = registroBase.TipoTransacao;
            // Worked case: with registroOriginal.Contador 1 and registroBase.Contador 2, the
            // result holds OriginalContador 1 and Contador 2. With both at 1, both properties are
            // 1, and the object describes an update that leaves the key as it was.
            this.OriginalContador = registroOriginal.Contador;
            this.Contador = registroBase.Contador;
            // From here to the end, each line copies one value from registroBase. registroOriginal
            // contributes nothing beyond the six key values above, so any other value it may carry
            // is ignored.
            this.DtaEntradaSaida = registroBase.DtaEntradaSaida;
            // The two dates are copied independently; no order between DtaEntradaSaida and
            // DtaDocumento is checked.
            this.DtaDocumento = registroBase.DtaDocumento;
            this.Modalidade = registroBase.Modalidade;
            this.Status = registroBase.Status;
            this.ViaTransporte = registroBase.ViaTransporte;
            this.Fatoperacao = registroBase.Fatoperacao;
            // FatoperacaoOriginal comes from registroBase, not registroOriginal. Despite the word
            // Original in its name, it is an ordinary data field, unrelated to the six Original*
            // key properties this class declares.
            this.FatoperacaoOriginal = registroBase.FatoperacaoOriginal;
            this.Caixa = registroBase.Caixa;
            this.Cliente = registroBase.Cliente;
            this.ClienteFaturamento = registroBase.ClienteFaturamento;
            this.Departamento = registroBase.Departamento;
            this.Operacao = registroBase.Operacao;
            this.Fonte = registroBase.Fonte;
            this.Usuario = registroBase.Usuario;
            this.Motivo = registroBase.Motivo;
            this.Origem = registroBase.Origem;
            this.Contato = registroBase.Contato;
            // Cancelar, DtaCancelamentoNota and UsuarioCancelamento are set on separate lines with
            // nothing linking them. The result carries whatever combination registroBase has, for
            // example a Cancelar value with an empty cancellation date.
            this.Cancelar = registroBase.Cancelar;
            this.TotMercadoria = registroBase.TotMercadoria;
            this.TotCustoMedio = registroBase.TotCustoMedio;
            this.ValBaseIpi = registroBase.ValBaseIpi;
            this.TotIpi = registroBase.TotIpi;
            // TotNotaFiscal is copied, not recomputed from the amounts around it. If registroBase
            // has TotMercadoria 100, TotIpi 10 and TotNotaFiscal 0, the result still has
            // TotNotaFiscal 0.
            this.TotNotaFiscal = registroBase.TotNotaFiscal;
            this.ValBaseIcms = registroBase.ValBaseIcms;
            this.ValIcms = registroBase.ValIcms;
            this.ValIsento = registroBase.ValIsento;
            this.ValOutrosIcms = registroBase.ValOutrosIcms;
            this.Valdesconto = registroBase.Valdesconto;
            this.ValdescontoMo = registroBase.ValdescontoMo;
            this.ValBaseIss = registroBase.ValBaseIss;
            this.ValIss = registroBase.ValIss;
            this.ValFrete = registroBase.ValFrete;
            this.ValSeguro = registroBase.ValSeguro;
            this.ValFretePf = registroBase.ValFretePf;
            this.ValBaseIcmRetido = registroBase.ValBaseIcmRetido;
            this.ValIcmsRetido = registroBase.ValIcmsRetido;
            this.Fatura = registroBase.Fatura;
            this.TotCustoReposicao = registroBase.TotCustoReposicao;
            this.TotServicos = registroBase.TotServicos;
            this.ValIcmFreteSeguro = registroBase.ValIcmFreteSeguro;
            this.ValEmbalagem = registroBase.ValEmbalagem;
            this.ValIssRetido = registroBase.ValIssRetido;
            this.DtaCancelamentoNota = registroBase.DtaCancelamentoNota;
            this.SomaIcmsRetido = registroBase.SomaIcmsRetido;
            this.ValBasePisSubtributa = registroBase.ValBasePisSubtributa;
            this.ValPisSubstTributaria = registroBase.ValPisSubstTributaria;
            this.ValBaseCofinsSubtributa = registroBase.ValBaseCofinsSubtributa;
            this.ValCofinsSubstTributa = registroBase.ValCofinsSubstTributa;
            this.SomaPisCofins = registroBase.SomaPisCofins;
            this.NotaReferenteCupom = registroBase.NotaReferenteCupom;
            this.NumeroCupom = registroBase.NumeroCupom;
            this.ValCupom = registroBase.ValCupom;
            this.ValEncargosFinanceiros = registroBase.ValEncargosFinanceiros;
            this.IntegracaoLivroFiscal = registroBase.IntegracaoLivroFiscal;
            this.BaseCofinsOutros = registroBase.BaseCofinsOutros;
            this.DiferencialIcms = registroBase.DiferencialIcms;
            this.BasePisOutros = registroBase.BasePisOutros;
            this.PisOutros = registroBase.PisOutros;
            this.CofinsOutros = registroBase.CofinsOutros;
            this.ValImpostoRenda = registroBase.ValImpostoRenda;
            this.ValInssRetido = registroBase.ValInssRetido;
            this.ValMoeda1 = registroBase.ValMoeda1;
            this.ValMoeda2 = registroBase.ValMoeda2;
            this.ValMoeda3 = registroBase.ValMoeda3;
            this.TotQuantidades = registroBase.TotQuantidades;
            this.CalcularIpi = registroBase.CalcularIpi;
            this.TipoOs = registroBase.TipoOs;
            this.SomaIpiBaseIcms = registroBase.SomaIpiBaseIcms;
            this.ValBasePis = registroBase.ValBasePis;
            this.ValPis = registroBase.ValPis;
            this.ValBaseCofins = registroBase.ValBaseCofins;
            this.ValCofins = registroBase.ValCofins;
            this.ConhecimentoFrete = registroBase.ConhecimentoFrete;
            this.SerieFrete = registroBase.SerieFrete;
            this.PlanoCapitalizacao = registroBase.PlanoCapitalizacao;
            this.Previsao = registroBase.Previsao;
            this.ValCsll = registroBase.ValCsll;
            this.Sinistro = registroBase.Sinistro;
            this.PlacaSinistro = registroBase.PlacaSinistro;
            this.BcOperPropria = registroBase.BcOperPropria;
            this.SomaIcmretCusto = registroBase.SomaIcmretCusto;
            this.BaseIcmsAuxOutros = registroBase.BaseIcmsAuxOutros;
            this.ValorIcmsAuxOutros = registroBase.ValorIcmsAuxOutros;
            this.TipoNfOs = registroBase.TipoNfOs;
            this.Observacao = registroBase.Observacao;
            this.ValFretePago = registroBase.ValFretePago;
            // Four blocks of six values follow, one each for Frete, Seguro, Embalagem and
            // EncFinanceiro. Each block copies the Base, Aliq, Val, Cfop, ValOutros and ValIsento
            // values as given. Nothing derives a value from its base and rate: BaseIcmsFrete 200
            // with AliqIcmsFrete 12 keeps whatever ValIcmsFrete the input had.
            this.BaseIcmsFrete = registroBase.BaseIcmsFrete;
            this.AliqIcmsFrete = registroBase.AliqIcmsFrete;
            this.ValIcmsFrete = registroBase.ValIcmsFrete;
            this.CfopIcmsFrete = registroBase.CfopIcmsFrete;
            this.ValIcmsOutrosFrete = registroBase.ValIcmsOutrosFrete;
            this.ValIcmsIsentoFrete = registroBase.ValIcmsIsentoFrete;
            this.BaseIcmsSeguro = registroBase.BaseIcmsSeguro;
            this.AliqIcmsSeguro = registroBase.AliqIcmsSeguro;
            this.ValIcmsSeguro = registroBase.ValIcmsSeguro;
            this.CfopIcmsSeguro = registroBase.CfopIcmsSeguro;
            this.ValIcmsOutrosSeguro = registroBase.ValIcmsOutrosSeguro;
            this.ValIcmsIsentoSeguro = registroBase.ValIcmsIsentoSeguro;
            this.BaseIcmsEmbalagem = registroBase.BaseIcmsEmbalagem;
            this.AliqIcmsEmbalagem = registroBase.AliqIcmsEmbalagem;
            this.ValIcmsEmbalagem = registroBase.ValIcmsEmbalagem;
            this.CfopIcmsEmbalagem = registroBase.CfopIcmsEmbalagem;
            this.ValIcmsOutrosEmbalagem = registroBase.ValIcmsOutrosEmbalagem;
            this.ValIcmsIsentoEmbalagem = registroBase.ValIcmsIsentoEmbalagem;
            this.BaseIcmsEncFinanceiro = registroBase.BaseIcmsEncFinanceiro;
            this.AliqIcmsEncFinanceiro = registroBase.AliqIcmsEncFinanceiro;
            this.ValIcmsEncFinanceiro = registroBase.ValIcmsEncFinanceiro;
            this.CfopIcmsEncFinanceiro = registroBase.CfopIcmsEncFinanceiro;
            this.ValIcmsOutrosEncFinanceiro = registroBase.ValIcmsOutrosEncFinanceiro;
            this.ValIcmsIsentoEncFinanceiro = registroBase.ValIcmsIsentoEncFinanceiro;
            this.NroProcesso = registroBase.NroProcesso;
            // Copied as a stored setting only; this constructor does not apply DiminuiIpiDoTotal
            // to TotNotaFiscal or to any other total.
            this.DiminuiIpiDoTotal = registroBase.DiminuiIpiDoTotal;
            this.ValBasePcc = registroBase.ValBasePcc;
            this.ImpValorBruto = registroBase.ImpValorBruto;
            this.UsuarioCancelamento = registroBase.UsuarioCancelamento;
            this.CodfiscalOperacaoNfcupom = registroBase.CodfiscalOperacaoNfcupom;
            this.ValIcmsFretePf = registroBase.ValIcmsFretePf;
            this.ValIcmsOperPropria = registroBase.ValIcmsOperPropria;
            this.TotCustoMedioSemIcmsret = registroBase.TotCustoMedioSemIcmsret;
            this.ValHoldback = registroBase.ValHoldback;
            this.ValBonus = registroBase.ValBonus;
            this.ValFloorPlan = registroBase.ValFloorPlan;
            this.ValContribuicao = registroBase.ValContribuicao;
            this.BaseCalculoReduzida = registroBase.BaseCalculoReduzida;
            this.SepararNotasPecasSt = registroBase.SepararNotasPecasSt;
            this.ImprimirDadosOs = registroBase.ImprimirDadosOs;
            this.Cfps = registroBase.Cfps;
            // RevendaOrigem here, and EmpresaOrigem further down, come from registroBase and are
            // independent of OriginalRevenda and OriginalEmpresa. A key change carried in
            // registroBase leaves them as registroBase had them.
            this.RevendaOrigem = registroBase.RevendaOrigem;
            this.ImpVlrbrutoIssret = registroBase.ImpVlrbrutoIssret;
            this.DiferencaIcmsReduzido = registroBase.DiferencaIcmsReduzido;
            this.EhContranota = registroBase.EhContranota;
            this.DtaNnfdesclivreGarantia = registroBase.DtaNnfdesclivreGarantia;
            this.NnfDesclivreGarantia = registroBase.NnfDesclivreGarantia;
            this.DtaRecebeuGarantia = registroBase.DtaRecebeuGarantia;
            this.NnfRecebeuGarantia = registroBase.NnfRecebeuGarantia;
            // The contranota origin values are split across the constructor. DtaOrigemNfcontranota
            // and NnfOrigemNfcontranota are here, while SnfOrigemNfcontranota,
            // TnfOrigemNfcontranota and CnfOrigemNfcontranota are much further down, so edits to
            // this set must cover both places.
            this.DtaOrigemNfcontranota = registroBase.DtaOrigemNfcontranota;
            this.NnfOrigemNfcontranota = registroBase.NnfOrigemNfcontranota;
            this.DifIcmsRedFrete = registroBase.DifIcmsRedFrete;
            this.DifIcmsRedSeguro = registroBase.DifIcmsRedSeguro;
            this.DifIcmsRedEncFinanceiro = registroBase.DifIcmsRedEncFinanceiro;
            this.DifIcmsRedEmbalagem = registroBase.DifIcmsRedEmbalagem;
            this.FreteUsaCodtrbutItem = registroBase.FreteUsaCodtrbutItem;
            this.EhSimplesFaturamento = registroBase.EhSimplesFaturamento;
            this.DescricaoAgrupada = registroBase.DescricaoAgrupada;
            this.EhNfcomplemicmsMe = registroBase.EhNfcomplemicmsMe;
            this.CalcImpostosFabrica = registroBase.CalcImpostosFabrica;
            this.EmpresaOrigem = registroBase.EmpresaOrigem;
            this.DtaNsu = registroBase.DtaNsu;
            this.NumeroNsu = registroBase.NumeroNsu;
            this.UsuLiberacaoPortaria = registroBase.UsuLiberacaoPortaria;
            this.DtaLiberacaoPortaria = registroBase.DtaLiberacaoPortaria;
            this.NumeroCooCupom = registroBase.NumeroCooCupom;
            this.ValBonificacaoVeiculo = registroBase.ValBonificacaoVeiculo;
            this.Recompra = registroBase.Recompra;
            this.TipoManutencao = registroBase.TipoManutencao;
            this.Chassi = registroBase.Chassi;
            this.Horimetro = registroBase.Horimetro;
            this.EhNotaConhec = registroBase.EhNotaConhec;
            // OperacaoOriginal, like FatoperacaoOriginal, is read from registroBase; its name ties
            // it to neither registroOriginal nor the Original* properties.
            this.OperacaoOriginal = registroBase.OperacaoOriginal;
            this.DtaProcessamento = registroBase.DtaProcessamento;
            this.ValIcmsComoDesconto = registroBase.ValIcmsComoDesconto;
            this.DtaTransmissao = registroBase.DtaTransmissao;
            this.StatusTransmissao = registroBase.StatusTransmissao;
            this.TipoNf = registroBase.TipoNf;
            // The Nfe* values are copied as a group with no cross-checks. NfeChaveAcesso,
            // NfeSituacao and the protocol fields stay in whatever relation they had in
            // registroBase.
            this.NfeCodMumerico = registroBase.NfeCodMumerico;
            this.NfeLoteEnvio = registroBase.NfeLoteEnvio;
            this.NfeReciboSefaz = registroBase.NfeReciboSefaz;
            this.NfeDataHoraRecibo = registroBase.NfeDataHoraRecibo;
            this.NfeSituacao = registroBase.NfeSituacao;
            this.NfeChaveAcesso = registroBase.NfeChaveAcesso;
            this.NfeProtocoloEmissao = registroBase.NfeProtocoloEmissao;
            this.NfeProtocoloCancel = registroBase.NfeProtocoloCancel;
            this.NfeProtocoloInutilizaNro = registroBase.NfeProtocoloInutilizaNro;
            this.NfeJustificaCancel = registroBase.NfeJustificaCancel;
            this.BaseIcmsretAressarcir = registroBase.BaseIcmsretAressarcir;
            this.ValorIcmsretAressarcir = registroBase.ValorIcmsretAressarcir;
            this.UfCliente = registroBase.UfCliente;
            this.BaseIcmsretArecolher = registroBase.BaseIcmsretArecolher;
            this.ValorIcmsretArecolher = registroBase.ValorIcmsretArecolher;
            this.NfeDtaEnvio = registroBase.NfeDtaEnvio;
            this.NfeContingencia = registroBase.NfeContingencia;
            this.BasePisFpf = registroBase.BasePisFpf;
            this.BaseCofinsFpf = registroBase.BaseCofinsFpf;
            this.ValPisFpf = registroBase.ValPisFpf;
            this.ValCofinsFpf = registroBase.ValCofinsFpf;
            this.ValDespAduaneira = registroBase.ValDespAduaneira;
            this.ValServicoComander = registroBase.ValServicoComander;
            this.ImpostoImportacao = registroBase.ImpostoImportacao;
            this.BaseIcmsRetidoPf = registroBase.BaseIcmsRetidoPf;
            this.ValIcmsRetidoPf = registroBase.ValIcmsRetidoPf;
            this.SomaIcmsNormal = registroBase.SomaIcmsNormal;
            this.NotaProdutoImportado = registroBase.NotaProdutoImportado;
            this.PctMvaIcmsretPf = registroBase.PctMvaIcmsretPf;
            this.PctAliqicmsIcmsretPf = registroBase.PctAliqicmsIcmsretPf;
            this.AgrupaDuplicata = registroBase.AgrupaDuplicata;
            this.ImpVlrbrutoInssret = registroBase.ImpVlrbrutoInssret;
            this.CodModeloNfUsofiscal = registroBase.CodModeloNfUsofiscal;
            this.VeiculoOrigemItem = registroBase.VeiculoOrigemItem;
            this.UsaPiscofinsVeicUsados = registroBase.UsaPiscofinsVeicUsados;
            this.NumeroLoteNfem = registroBase.NumeroLoteNfem;
            this.DataTransmissaoNfem = registroBase.DataTransmissaoNfem;
            // EmpresaOriginalTrans, RevendaOriginalTrans, OperacaoOriginalTrans and
            // NfOriginalTrans also come from registroBase. The Original in these names does not
            // connect them to registroOriginal or to this class's Original* properties.
            this.EmpresaOriginalTrans = registroBase.EmpresaOriginalTrans;
            this.RevendaOriginalTrans = registroBase.RevendaOriginalTrans;
            this.OperacaoOriginalTrans = registroBase.OperacaoOriginalTrans;
            this.NfOriginalTrans = registroBase.NfOriginalTrans;
            this.Refcruzada = registroBase.Refcruzada;
            this.Formulario = registroBase.Formulario;
            this.RevendaRefcruzada = registroBase.RevendaRefcruzada;
            // The six UsadoCr* values are copied one by one; none has to be set when another is,
            // and a partial set passes through unchanged.
            this.UsadoCrEmpresa = registroBase.UsadoCrEmpresa;
            this.UsadoCrRevenda = registroBase.UsadoCrRevenda;
            this.UsadoCrTitulo = registroBase.UsadoCrTitulo;
            this.UsadoCrDuplicata = registroBase.UsadoCrDuplicata;
            this.UsadoCrCliente = registroBase.UsadoCrCliente;
            this.UsadoCrTipo = registroBase.UsadoCrTipo;
            this.ContadorCupomFiscal = registroBase.ContadorCupomFiscal;
            this.NumeroDav = registroBase.NumeroDav;
            this.NfseChaveAcesso = registroBase.NfseChaveAcesso;
            this.NfseNumeroNota = registroBase.NfseNumeroNota;
            this.NfseProtocoloEnvio = registroBase.NfseProtocoloEnvio;
            this.BaseIssqnBruta = registroBase.BaseIssqnBruta;
            this.NfeWebservice = registroBase.NfeWebservice;
            this.BaseIcmsFsee = registroBase.BaseIcmsFsee;
            this.ValIsentoFsee = registroBase.ValIsentoFsee;
            this.ValOutrosFsee = registroBase.ValOutrosFsee;
            this.DiferIcmsReduzFsee = registroBase.DiferIcmsReduzFsee;
            // NfReferencialNota, NfReferencialSerie, NfReferencialTransacao and
            // NfReferencialContador form a separate reference set taken from registroBase. They
            // are not filled from the record's own key, old or new.
            this.NfReferencialNota = registroBase.NfReferencialNota;
            this.NfReferencialSerie = registroBase.NfReferencialSerie;
            this.NfReferencialTransacao = registroBase.NfReferencialTransacao;
            this.NfReferencialContador = registroBase.NfReferencialContador;
            this.NfAjuste = registroBase.NfAjuste;
            this.Cstat = registroBase.Cstat;
            // Like DiminuiIpiDoTotal, SomouImpostosTotnf and SomarIiTotalNf are stored as received
            // and are not acted on when the totals are copied.
            this.SomouImpostosTotnf = registroBase.SomouImpostosTotnf;
            this.ChaveSap = registroBase.ChaveSap;
            this.DthrIntegracaoSap = registroBase.DthrIntegracaoSap;
            this.SomarIiTotalNf = registroBase.SomarIiTotalNf;
            this.NfseDoCupom = registroBase.NfseDoCupom;
            this.ContratoLocacao = registroBase.ContratoLocacao;
            this.CepLocalServico = registroBase.CepLocalServico;
            this.SnfOrigemNfcontranota = registroBase.SnfOrigemNfcontranota;
            this.TnfOrigemNfcontranota = registroBase.TnfOrigemNfcontranota;
            this.CnfOrigemNfcontranota = registroBase.CnfOrigemNfcontranota;
            this.NfDespesaAbateuIssqn = registroBase.NfDespesaAbateuIssqn;
            this.NfDespesaValLiquido = registroBase.NfDespesaValLiquido;
            this.NfFormularioSeg = registroBase.NfFormularioSeg;
            this.NfImpressaoLiquido = registroBase.NfImpressaoLiquido;
            this.BaseIcmsRetidoBruto = registroBase.BaseIcmsRetidoBruto;
            this.NfAjusteEstorno = registroBase.NfAjusteEstorno;
            this.RevendaProcesso = registroBase.RevendaProcesso;
            this.IntegraSpedPisCofins = registroBase.IntegraSpedPisCofins;
            this.TotSuframa = registroBase.TotSuframa;
            this.ValBaseIssqnRetido = registroBase.ValBaseIssqnRetido;
            this.IcmsDesonerado = registroBase.IcmsDesonerado;
            this.MotivoDesoneracao = registroBase.MotivoDesoneracao;
            this.PctIrrf = registroBase.PctIrrf;
            this.CodigoDarf = registroBase.CodigoDarf;
            this.DpecChaveNfe = registroBase.DpecChaveNfe;
            this.DpecCstat = registroBase.DpecCstat;
            this.DpecDthrRegistro = registroBase.DpecDthrRegistro;
            this.DpecNroRegistro = registroBase.DpecNroRegistro;
            this.NfeXmotivo = registroBase.NfeXmotivo;
            this.NfeFormaEnvio = registroBase.NfeFormaEnvio;
            this.ValBaseMajoracaoCofins = registroBase.ValBaseMajoracaoCofins;
            this.ValMajoracaoCofins = registroBase.ValMajoracaoCofins;
            this.TipoNfDespesa = registroBase.TipoNfDespesa;
            this.DeduzIcmsFpfCustoPeca = registroBase.DeduzIcmsFpfCustoPeca;
            this.TipoIndustrializacao = registroBase.TipoIndustrializacao;
            this.CodRetencaoReceitaFederal = registroBase.CodRetencaoReceitaFederal;
            this.CodRetReceitaFederalIr = registroBase.CodRetReceitaFederalIr;
            this.ValDeducao = registroBase.ValDeducao;
            // NumeroNotaFiscalSubs is copied here, while SerieNotaFiscalSubs, TipoTransacaoSubs
            // and ContadorSubs follow much later. All four come from registroBase and are
            // independent of both the old and the new key.
            this.NumeroNotaFiscalSubs = registroBase.NumeroNotaFiscalSubs;
            this.SomarIcmsstBasePiscofins = registroBase.SomarIcmsstBasePiscofins;
            this.ValAfrmm = registroBase.ValAfrmm;
            this.NfseOutrasObs = registroBase.NfseOutrasObs;
            this.SomaIcmsNormalCusto = registroBase.SomaIcmsNormalCusto;
            this.DescontoIcmsRetido = registroBase.DescontoIcmsRetido;
            this.RegimeEspecialSt = registroBase.RegimeEspecialSt;
            this.ConsideraIcmsStXml = registroBase.ConsideraIcmsStXml;
            this.NfeReferencialChaveAcesso = registroBase.NfeReferencialChaveAcesso;
            // FatoperacaoOriginalPt is another registroBase field whose name contains Original; it
            // plays no part in the old-key set.
            this.FatoperacaoOriginalPt = registroBase.FatoperacaoOriginalPt;
            this.ValRetencaoPis = registroBase.ValRetencaoPis;
            this.ValRetencaoCofins = registroBase.ValRetencaoCofins;
            this.EntradaIndustrializacao = registroBase.EntradaIndustrializacao;
            this.CalcularIcmsStBruto = registroBase.CalcularIcmsStBruto;
            this.NfseSubstituicao = registroBase.NfseSubstituicao;
            this.OperOrigRemAOrdem = registroBase.OperOrigRemAOrdem;
            this.ValCreditoIcmsSimplesNac = registroBase.ValCreditoIcmsSimplesNac;
            this.NumeroNotaFiscalSubsDl = registroBase.NumeroNotaFiscalSubsDl;
            this.ValIcmsPartilUfRem = registroBase.ValIcmsPartilUfRem;
            this.ValIcmsPartilUfDest = registroBase.ValIcmsPartilUfDest;
            this.ValIcmsCombPobreza = registroBase.ValIcmsCombPobreza;
            this.ValBcicmsUfDest = registroBase.ValBcicmsUfDest;
            this.NumeroNotaDebito = registroBase.NumeroNotaDebito;
            this.NumeroAutorizacaoCartao = registroBase.NumeroAutorizacaoCartao;
            this.ContatoNfsimplesFatura = registroBase.ContatoNfsimplesFatura;
            this.NfSimplesFatura = registroBase.NfSimplesFatura;
            this.EncomendaEntregaFutura = registroBase.EncomendaEntregaFutura;
            this.ValInssRetidoEmpresa = registroBase.ValInssRetidoEmpresa;
            this.ValSomaMei = registroBase.ValSomaMei;
            this.NfDebitoCredito = registroBase.NfDebitoCredito;
            this.NotaEmpenho = registroBase.NotaEmpenho;
            this.ContatoNfsimplesFatSai = registroBase.ContatoNfsimplesFatSai;
            this.NfSimplesFatSai = registroBase.NfSimplesFatSai;
            this.EncomendaVendaFutura = registroBase.EncomendaVendaFutura;
            this.NotaOrdem = registroBase.NotaOrdem;
            this.ConsiderarIpiCredito = registroBase.ConsiderarIpiCredito;
            this.EhAdjudicacao = registroBase.EhAdjudicacao;
            this.NomeArqDanfe = registroBase.NomeArqDanfe;
            this.DtaEntradaSaidaNfe = registroBase.DtaEntradaSaidaNfe;
            this.ValBcFcp = registroBase.ValBcFcp;
            this.EhRemessaGarantia = registroBase.EhRemessaGarantia;
            this.NumeroCfeSat = registroBase.NumeroCfeSat;
            this.SerieCfeSat = registroBase.SerieCfeSat;
            this.CodigosPagtoIrReinf = registroBase.CodigosPagtoIrReinf;
            this.CodigosPagtoPccReinf = registroBase.CodigosPagtoPccReinf;
            this.TipoDiferIcmsMgSp = registroBase.TipoDiferIcmsMgSp;
            this.EnviadoDatalake = registroBase.EnviadoDatalake;
            this.DtaEnviadoDatalake = registroBase.DtaEnviadoDatalake;
            this.ValBcfcpSt = registroBase.ValBcfcpSt;
            this.ValFcpSt = registroBase.ValFcpSt;
            this.TransferenciaAutomatica = registroBase.TransferenciaAutomatica;
            this.ValFundoReserva = registroBase.ValFundoReserva;
            this.ValDescIncondicional = registroBase.ValDescIncondicional;
            this.OrigemBircarRenault = registroBase.OrigemBircarRenault;
            this.FretePorConta = registroBase.FretePorConta;
            this.BaseInss = registroBase.BaseInss;
            this.AidfNumeroNf = registroBase.AidfNumeroNf;
            this.AidfAnoNf = registroBase.AidfAnoNf;
            this.ValIcmsDiferido = registroBase.ValIcmsDiferido;
            this.ValCustoMedioTerceiros = registroBase.ValCustoMedioTerceiros;
            this.CalcBaseIcmsLeiMg = registroBase.CalcBaseIcmsLeiMg;
            this.BasestNaoDestacado = registroBase.BasestNaoDestacado;
            this.ValorstNaoDestacado = registroBase.ValorstNaoDestacado;
            this.BaseIcmsstOrigEntrada = registroBase.BaseIcmsstOrigEntrada;
            this.ValIcmsstOrigEntrada = registroBase.ValIcmsstOrigEntrada;
            this.IcmsdesoneradoDescontadonota = registroBase.IcmsdesoneradoDescontadonota;
            this.RevendaCompromisso = registroBase.RevendaCompromisso;
            this.NumOtc = registroBase.NumOtc;
            this.NfSemrateio = registroBase.NfSemrateio;
            // The remaining three of the four Subs values appear here, apart from
            // NumeroNotaFiscalSubs above; keep the four together in mind when one changes.
            this.SerieNotaFiscalSubs = registroBase.SerieNotaFiscalSubs;
            this.TipoTransacaoSubs = registroBase.TipoTransacaoSubs;
            this.ContadorSubs = registroBase.ContadorSubs;
            this.EnviadoSvt = registroBase.EnviadoSvt;
            this.ConsiderarPiscofinsXml = registroBase.ConsiderarPiscofinsXml;
            // This date is separate from DtaCancelamentoNota near the top of the list; both are
            // copied, and nothing makes them agree.
            this.DtaCancelamentoNotaNissandi = registroBase.DtaCancelamentoNotaNissandi;
            this.SubstPiscofinsPeca = registroBase.SubstPiscofinsPeca;
            this.IntegradoApi = registroBase.IntegradoApi;
            this.ValSestSenatCte = registroBase.ValSestSenatCte;
            this.ValDescontoCte = registroBase.ValDescontoCte;
            this.ValPedagioDespesaCte = registroBase.ValPedagioDespesaCte;
            this.ValAntecipacaoCte = registroBase.ValAntecipacaoCte;
            this.ValFaltaMercadoriaCte = registroBase.ValFaltaMercadoriaCte;
            this.ValSeguroCte = registroBase.ValSeguroCte;
            this.ValOutrasDespesasCte = registroBase.ValOutrasDespesasCte;
            this.Indobra = registroBase.Indobra;
            this.Cno = registroBase.Cno;
            this.NfDespesaAbateuPcc = registroBase.NfDespesaAbateuPcc;
            this.DraroroIvvIdFotoAssCliente = registroBase.DraroroIvvIdFotoAssCliente;
            this.DraroroIvvIdFotoAssRevenda = registroBase.DraroroIvvIdFotoAssRevenda;
            this.DraroroIvvEnviado = registroBase.DraroroIvvEnviado;
            this.GalrarenStatusEnvio = registroBase.GalrarenStatusEnvio;
            this.GalrarenNumeroProtocolo = registroBase.GalrarenNumeroProtocolo;
            this.GalrarenStatusIntegracao = registroBase.GalrarenStatusIntegracao;
            this.GalrarenMensagemIntegracao = registroBase.GalrarenMensagemIntegracao;
            this.GalrarenDataIntegracao = registroBase.GalrarenDataIntegracao;
            this.RateioPisCofinsFpfTudo = registroBase.RateioPisCofinsFpfTudo;
            this.TipoProcessoDome = registroBase.TipoProcessoDome;
            this.StatusEnvioDome = registroBase.StatusEnvioDome;
            // The eight *SemIcms values are copied alongside ValBasePis, ValPis, ValBaseCofins and
            // ValCofins set earlier, not derived from them. A change to one set in registroBase
            // leaves the other set as it was.
            this.BaseCofinsOutrosSemIcms = registroBase.BaseCofinsOutrosSemIcms;
            this.CofinsOutrosSemIcms = registroBase.CofinsOutrosSemIcms;
            this.BasePisOutrosSemIcms = registroBase.BasePisOutrosSemIcms;
            this.PisOutrosSemIcms = registroBase.PisOutrosSemIcms;
            this.ValBasePisSemIcms = registroBase.ValBasePisSemIcms;
            this.ValPisSemIcms = registroBase.ValPisSemIcms;
            this.ValBaseCofinsSemIcms = registroBase.ValBaseCofinsSemIcms;
            this.ValCofinsSemIcms = registroBase.ValCofinsSemIcms;
            this.DtaPrevisaoRecebimentoWms = registroBase.DtaPrevisaoRecebimentoWms;
            this.ValFcpDiferido = registroBase.ValFcpDiferido;
            this.ValFcpEfetivo = registroBase.ValFcpEfetivo;
            this.NfIntegracaoEl = registroBase.NfIntegracaoEl;
            this.NfPendenteContabilEl = registroBase.NfPendenteContabilEl;
            this.NfPendenteFinanceiroEl = registroBase.NfPendenteFinanceiroEl;
            this.SomaIcmsAntecipadoCusto = registroBase.SomaIcmsAntecipadoCusto;
            this.BaseIcmsAntecipado = registroBase.BaseIcmsAntecipado;
            this.ValIcmsAntecipado = registroBase.ValIcmsAntecipado;
            this.EndClienteEmissaoNfSer = registroBase.EndClienteEmissaoNfSer;
            this.NroOs = registroBase.NroOs;
            this.EndClienteEmissaoNfPec = registroBase.EndClienteEmissaoNfPec;
            this.BaseDiferencaIcmsReduzido = registroBase.BaseDiferencaIcmsReduzido;
            this.PedidoCumpas = registroBase.PedidoCumpas;
            this.ProcessoCummins = registroBase.ProcessoCummins;
            this.ValDifalFcp = registroBase.ValDifalFcp;
            this.ValBcFcpOutros = registroBase.ValBcFcpOutros;
            this.ValFcpOutros = registroBase.ValFcpOutros;
            this.ValIpiCusto = registroBase.ValIpiCusto;
            // The five Veipagto* values are copied as a group without checking that they are all
            // present together.
            this.VeipagtoEmpresa = registroBase.VeipagtoEmpresa;
            this.VeipagtoRevenda = registroBase.VeipagtoRevenda;
            this.VeipagtoProposta = registroBase.VeipagtoProposta;
            this.VeipagtoNegociacao = registroBase.VeipagtoNegociacao;
            this.VeipagtoNumeroPagamento = registroBase.VeipagtoNumeroPagamento;
            this.PctReducaoPiscof = registroBase.PctReducaoPiscof;
            this.StatusTabelaBitributacao = registroBase.StatusTabelaBitributacao;
            this.NfFechaMovInt = registroBase.NfFechaMovInt;
            this.ValBcfcpStArecolher = registroBase.ValBcfcpStArecolher;
            this.ValFcpStArecolher = registroBase.ValFcpStArecolher;
            this.ValTxsiscomex = registroBase.ValTxsiscomex;
            this.ValPesoLiquido = registroBase.ValPesoLiquido;
            // CalculaFunrural is copied next to its base and value fields but does not gate them
            // here. The six Funrural amounts are kept whatever the flag holds.
            this.CalculaFunrural = registroBase.CalculaFunrural;
            this.BaseInssFunrural = registroBase.BaseInssFunrural;
            this.ValInssFunrural = registroBase.ValInssFunrural;
            this.BaseRatFunrural = registroBase.BaseRatFunrural;
            this.ValRatFunrural = registroBase.ValRatFunrural;
            this.BaseSenarFunrural = registroBase.BaseSenarFunrural;
            this.ValSenarFunrural = registroBase.ValSenarFunrural;
            this.SerieNfReferenteNfce = registroBase.SerieNfReferenteNfce;
            this.NotaReferenteNfce = registroBase.NotaReferenteNfce;
            // BaseImpostoRenda is the last value copied. Any inherited property without a line in
            // this list keeps its type's default in the result, including a property added to
            // FatMovimentoCapaDadosModel later, until an assignment is added here.
            this.BaseImpostoRenda = registroBase.BaseImpostoRenda;
        }
    }
}
