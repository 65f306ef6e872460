/*
 * Builds an update payload for one movement item. Every value comes from a new item record, and
 * the key columns of the stored row come from a separate identifier record. The constructor is the
 * only way to create the update model: it writes seven Original properties from the identifier,
 * then copies each listed property of the new record onto the inherited properties.
 * FatMovimentoItemEstruturaUpdateModel holds a new item record and an identifier record side by
 * side as settable properties, for callers that receive both together rather than build the merged
 * model.
 */
using Beltaro.Automotivo.Relatorios.DTO.Requests;

namespace MelveLin.DTO.Models.Faturamento
{
    /// <summary>
    /// Deriving from the request item model lets an instance stand wherever that model is accepted,
    /// with the Original key carried as extra properties next to the new values.
    /// </summary>
    public class FatMovimentoItemUpdateModel : Beltaro.Automotivo.Relatorios.DTO.Requests.FatMovimentoItemModel
    {
        /// <summary>
        /// The seven Original properties repeat the key columns that
        /// FatMovimentoItemReferenciaBaseModel also uses: Empresa, Revenda, NumeroNotaFiscal,
        /// SerieNotaFiscal, TipoTransacao, Contador and Ordem. They hold the key as it is in the
        /// identifier. The inherited properties of the same names hold the key from the new data,
        /// so the two sets may differ.
        /// </summary>
        public int OriginalEmpresa { get; set; }
        public int OriginalRevenda { get; set; }
        public long OriginalNumeroNotaFiscal { get; set; }
        public string OriginalSerieNotaFiscal { get; set; }
        public string OriginalTipoTransacao { get; set; }
        public int OriginalContador { get; set; }
        /// <summary>
        /// Because this is an int, an order that was missing in the identifier cannot be told apart
        /// from an order of 0 once it lands here.
        /// </summary>
        public int OriginalOrdem { get; set; }


        /// <summary>
        /// Declaring this constructor removes the implicit parameterless one, so every instance
        /// starts from both records. Neither argument is checked. A null registroOriginal throws
        /// NullReferenceException on the first statement, and a null registroBase throws on the
        /// second, before any later property is set.
        /// </summary>
        public FatMovimentoItemUpdateModel(Beltaro.Automotivo.Relatorios.DTO.Requests.FatMovimentoItemModel registroBase, FatMovimentoItemBaseModel registroOriginal)
        {
            // Each key column is written as a pair: the Original value from registroOriginal, then
            // the inherited property from registroBase. Swapping the sources in any pair would
            // silently exchange the stored and new values for that column.
            OriginalEmpresa = registroOriginal.Empresa;
            Empresa = registroBase.Empresa;
            OriginalRevenda = registroOriginal.Revenda;
            Revenda = registroBase.Revenda;
            OriginalNumeroNotaFiscal = registroOriginal.NumeroNotaFiscal;
            NumeroNotaFiscal = registroBase.NumeroNotaFiscal;
            OriginalSerieNotaFiscal = registroOriginal.SerieNotaFiscal;
            SerieNotaFiscal = registroBase.SerieNotaFiscal;
            OriginalTipoTransacao = registroOriginal.TipoTransacao;
            TipoTransacao = registroBase.TipoTransacao;
            OriginalContador = registroOriginal.Contador;
            Contador = registroBase.Contador;
            // registroOriginal.Ordem is nullable, and default(int) turns null into 0. An
            // identifier with Ordem null gives OriginalOrdem 0, while Ordem 3 gives 3. The new
            // Ordem on the next line is copied as it is.
            OriginalOrdem = registroOriginal.Ordem ?? default(int);
            Ordem = registroBase.Ordem;

            // From here on only registroBase is read; registroOriginal contributes nothing beyond
            // the key. Each line assigns an inherited property from the same property of
            // registroBase, so the types match exactly and no conversion or rounding takes place.
            Quantidade = registroBase.Quantidade;
            ValTotalRealItem = registroBase.ValTotalRealItem;
            ValTotalNotaItem = registroBase.ValTotalNotaItem;
            OrdemTransacao = registroBase.OrdemTransacao;
            CodfiscalOperacao = registroBase.CodfiscalOperacao;
            ItemEstoque = registroBase.ItemEstoque;
            TipoPedido = registroBase.TipoPedido;
            AtualizaDemanda = registroBase.AtualizaDemanda;
            Pedido = registroBase.Pedido;
            ValCustoMedio = registroBase.ValCustoMedio;
            ValDesconto = registroBase.ValDesconto;
            PerDesconto = registroBase.PerDesconto;
            ValFrete = registroBase.ValFrete;
            ValSeguro = registroBase.ValSeguro;
            ValFretePf = registroBase.ValFretePf;
            // Tax amounts are copied value for value and are not recomputed from their bases or
            // rates here. Whatever agreement they have with the quantity and totals is whatever
            // registroBase already had.
            ValIcms = registroBase.ValIcms;
            ValIcmsRetido = registroBase.ValIcmsRetido;
            ValIpi = registroBase.ValIpi;
            ValCustoReposicao = registroBase.ValCustoReposicao;
            ValCustoReposicaoAprazo = registroBase.ValCustoReposicaoAprazo;
            ValDeveria = registroBase.ValDeveria;
            ValCustoMoeda1 = registroBase.ValCustoMoeda1;
            ValCustoMoeda2 = registroBase.ValCustoMoeda2;
            ValCustoMoeda3 = registroBase.ValCustoMoeda3;
            ValMoeda1 = registroBase.ValMoeda1;
            ValMoeda2 = registroBase.ValMoeda2;
            ValMoeda3 = registroBase.ValMoeda3;
            ValPisSubtributaria = registroBase.ValPisSubtributaria;
            ValEmbalagem = registroBase.ValEmbalagem;
            ValDescontoIrrf = registroBase.ValDescontoIrrf;
            // Status values such as Calculado and Conferencia are also taken from the new data
            // rather than kept from the stored row, so the new record alone decides them.
            Calculado = registroBase.Calculado;
            Conferencia = registroBase.Conferencia;
            ValBaseIcmRetido = registroBase.ValBaseIcmRetido;
            ValCofinsSubstTributaria = registroBase.ValCofinsSubstTributaria;
            BasePis = registroBase.BasePis;
            ValIsento = registroBase.ValIsento;
            ValOutros = registroBase.ValOutros;
            ValBaseIpi = registroBase.ValBaseIpi;
            BaseIcms = registroBase.BaseIcms;
            BaseCofins = registroBase.BaseCofins;
            ValPis = registroBase.ValPis;
            ValCofins = registroBase.ValCofins;
            AliquotaIcms = registroBase.AliquotaIcms;
            ValIcmsFreteSeguro = registroBase.ValIcmsFreteSeguro;
            ValEncargosFinanceiros = registroBase.ValEncargosFinanceiros;
            NroSolicitaCredito = registroBase.NroSolicitaCredito;
            BaseIcmsAuxOutros = registroBase.BaseIcmsAuxOutros;
            ValorIcmsAuxOutros = registroBase.ValorIcmsAuxOutros;
            AliqIcmsAuxOutros = registroBase.AliqIcmsAuxOutros;
            ValDescontoFranquia = registroBase.ValDescontoFranquia;
            AliquotaIpi = registroBase.AliquotaIpi;
            CodtributacaoItem = registroBase.CodtributacaoItem;
            ValIcmsComoDesconto = registroBase.ValIcmsComoDesconto;
            ValIcmsFretePf = registroBase.ValIcmsFretePf;
            ValIcmsOperPropria = registroBase.ValIcmsOperPropria;
            ValCustoMedioSemIcmsret = registroBase.ValCustoMedioSemIcmsret;
            SecaoOficina = registroBase.SecaoOficina;
            QtdDisponivel = registroBase.QtdDisponivel;
            ValDespesaRentabilidade = registroBase.ValDespesaRentabilidade;
            // The expedition user, quantity and date are likewise overwritten with the new
            // record's values. To keep the stored ones, a caller has to put them into registroBase
            // before calling the constructor, because the constructor has no other source.
            UsuarioExpedicao = registroBase.UsuarioExpedicao;
            UsuarioExpAuto = registroBase.UsuarioExpAuto;
            QtdExpedicao = registroBase.QtdExpedicao;
            DtaExpedicao = registroBase.DtaExpedicao;
            CaixaEntrega = registroBase.CaixaEntrega;
            DiferencaIcmsReduzido = registroBase.DiferencaIcmsReduzido;
            BaseIcmsRetidoUnitarioAux = registroBase.BaseIcmsRetidoUnitarioAux;
            QtdConferida = registroBase.QtdConferida;
            BaseCofinsOutros = registroBase.BaseCofinsOutros;
            BasePisOutros = registroBase.BasePisOutros;
            ValPisOutros = registroBase.ValPisOutros;
            ValCofinsOutros = registroBase.ValCofinsOutros;
            ValUnitarioItem4casas = registroBase.ValUnitarioItem4casas;
            PctMargemLucroItem = registroBase.PctMargemLucroItem;
            LinhaDocumentoOrigem = registroBase.LinhaDocumentoOrigem;
            ValIcmsRetidoUnitarioAux = registroBase.ValIcmsRetidoUnitarioAux;
            BaseIcmsretAressarcir = registroBase.BaseIcmsretAressarcir;
            ValorIcmsretAressarcir = registroBase.ValorIcmsretAressarcir;
            BaseIcmsretArecolher = registroBase.BaseIcmsretArecolher;
            ValorIcmsretArecolher = registroBase.ValorIcmsretArecolher;
            TemIcmsretArecolher = registroBase.TemIcmsretArecolher;
            BasePisFpf = registroBase.BasePisFpf;
            BaseCofinsFpf = registroBase.BaseCofinsFpf;
            ValPisFpf = registroBase.ValPisFpf;
            ValCofinsFpf = registroBase.ValCofinsFpf;
            ValDespAduaneira = registroBase.ValDespAduaneira;
            ValServicoComander = registroBase.ValServicoComander;
            ImpostoImportacao = registroBase.ImpostoImportacao;
            BaseIcmsRetidoPf = registroBase.BaseIcmsRetidoPf;
            ValIcmsRetidoPf = registroBase.ValIcmsRetidoPf;
            SomaIcmsretTotalnota = registroBase.SomaIcmsretTotalnota;
            OrdemCompraCliente = registroBase.OrdemCompraCliente;
            ValBasePcc = registroBase.ValBasePcc;
            ValCsll = registroBase.ValCsll;
            // The Nfe import fields from NfeNumeroDi to NfeValDescAdicao are copied one by one
            // with no check that they belong together. A partly filled registroBase produces a
            // partly filled group here.
            NfeNumeroDi = registroBase.NfeNumeroDi;
            NfeDataDi = registroBase.NfeDataDi;
            NfeLocalDesembaraco = registroBase.NfeLocalDesembaraco;
            NfeUfDesembaraco = registroBase.NfeUfDesembaraco;
            NfeDataDesembaraco = registroBase.NfeDataDesembaraco;
            NfeCodExportador = registroBase.NfeCodExportador;
            NfeNumeroAdicao = registroBase.NfeNumeroAdicao;
            NfeSeqAdicao = registroBase.NfeSeqAdicao;
            NfeCoditemFabricante = registroBase.NfeCoditemFabricante;
            NfeValDescAdicao = registroBase.NfeValDescAdicao;
            BaseIcmsFsee = registroBase.BaseIcmsFsee;
            ValIsentoFsee = registroBase.ValIsentoFsee;
            ValOutrosFsee = registroBase.ValOutrosFsee;
            DiferIcmsReduzFsee = registroBase.DiferIcmsReduzFsee;
            TipoPedidoRenault = registroBase.TipoPedidoRenault;
            SemEstoque = registroBase.SemEstoque;
            CodItemPedidoCompra = registroBase.CodItemPedidoCompra;
            ValSuframa = registroBase.ValSuframa;
            ValBaseMajoracaoCofins = registroBase.ValBaseMajoracaoCofins;
            ValMajoracaoCofins = registroBase.ValMajoracaoCofins;
            PctPis = registroBase.PctPis;
            PctCofins = registroBase.PctCofins;
            IdEventoHyu = registroBase.IdEventoHyu;
            DocumentIdHyu = registroBase.DocumentIdHyu;
            ValAfrmm = registroBase.ValAfrmm;
            DescontoIcmsRetido = registroBase.DescontoIcmsRetido;
            ValRetencaoPis = registroBase.ValRetencaoPis;
            ValRetencaoCofins = registroBase.ValRetencaoCofins;
            RevendaPedido = registroBase.RevendaPedido;
            ValCreditoIcmsSimplesNac = registroBase.ValCreditoIcmsSimplesNac;
            ValIcmsPartilUfRem = registroBase.ValIcmsPartilUfRem;
            ValIcmsPartilUfDest = registroBase.ValIcmsPartilUfDest;
            ValIcmsCombPobreza = registroBase.ValIcmsCombPobreza;
            AliqIcmsUfDestino = registroBase.AliqIcmsUfDestino;
            AliqIcmsUfEnvolvi = registroBase.AliqIcmsUfEnvolvi;
            AliqIcmsCombPobre = registroBase.AliqIcmsCombPobre;
            ValBcicmsUfDest = registroBase.ValBcicmsUfDest;
            ClienteArmazem = registroBase.ClienteArmazem;
            UnidadeMedidaEntrada = registroBase.UnidadeMedidaEntrada;
            QuatSemFatorConv = registroBase.QuatSemFatorConv;
            ValBasePisSt = registroBase.ValBasePisSt;
            ValBaseCofinsSt = registroBase.ValBaseCofinsSt;
            CodigoFci = registroBase.CodigoFci;
            PrcImportacaoCi = registroBase.PrcImportacaoCi;
            QtdeCadaFci = registroBase.QtdeCadaFci;
            PrioridadeItemOrdem = registroBase.PrioridadeItemOrdem;
            Ncm = registroBase.Ncm;
            ValBcFcp = registroBase.ValBcFcp;
            OrdemDevolucao = registroBase.OrdemDevolucao;
            CustoFin = registroBase.CustoFin;
            PercCustoFin = registroBase.PercCustoFin;
            ItemEstoqueRecebTransf = registroBase.ItemEstoqueRecebTransf;
            DtaConferencia = registroBase.DtaConferencia;
            AliquotaDiferencaIcms = registroBase.AliquotaDiferencaIcms;
            ValBcfcpSt = registroBase.ValBcfcpSt;
            AliqFcpSt = registroBase.AliqFcpSt;
            ValFcpSt = registroBase.ValFcpSt;
            FracionaAutopartAtual = registroBase.FracionaAutopartAtual;
            OrdemDeImpressaoOs = registroBase.OrdemDeImpressaoOs;
            ValIcmsDiferido = registroBase.ValIcmsDiferido;
            ValCustoMedioTerceiros = registroBase.ValCustoMedioTerceiros;
            BasestNaoDestacado = registroBase.BasestNaoDestacado;
            ValorstNaoDestacado = registroBase.ValorstNaoDestacado;
            AliqIcmsRetido = registroBase.AliqIcmsRetido;
            AliqIcmsretArecolher = registroBase.AliqIcmsretArecolher;
            CodBenefFiscal = registroBase.CodBenefFiscal;
            BaseIcmsRetUltCompra = registroBase.BaseIcmsRetUltCompra;
            ValIcmsRetUltCompra = registroBase.ValIcmsRetUltCompra;
            AliqIcmsRetUltCompra = registroBase.AliqIcmsRetUltCompra;
            BaseIcmsUltCompra = registroBase.BaseIcmsUltCompra;
            ValIcmsUltCompra = registroBase.ValIcmsUltCompra;
            AliqIcmsUltCompra = registroBase.AliqIcmsUltCompra;
            AliqIcmsretAressarcir = registroBase.AliqIcmsretAressarcir;
            ItemRecon = registroBase.ItemRecon;
            ItemEstoqueXml = registroBase.ItemEstoqueXml;
            // The entry-invoice fields (item number, CFOP, CST origin and CST) also come from the
            // new data, so whatever registroBase holds for them replaces the stored values.
            NItemNfEntrada = registroBase.NItemNfEntrada;
            CfopNfEntrada = registroBase.CfopNfEntrada;
            OrigemCstNfEntrada = registroBase.OrigemCstNfEntrada;
            CstNfEntrada = registroBase.CstNfEntrada;
            PerCreditoIcmsSimplesNac = registroBase.PerCreditoIcmsSimplesNac;
            BasePisSemIcms = registroBase.BasePisSemIcms;
            ValPisSemIcms = registroBase.ValPisSemIcms;
            BaseCofinsSemIcms = registroBase.BaseCofinsSemIcms;
            ValCofinsSemIcms = registroBase.ValCofinsSemIcms;
            BaseCofinsOutrosSemIcms = registroBase.BaseCofinsOutrosSemIcms;
            ValPisOutrosSemIcms = registroBase.ValPisOutrosSemIcms;
            BasePisOutrosSemIcms = registroBase.BasePisOutrosSemIcms;
            ValCofinsOutrosSemIcms = registroBase.ValCofinsOutrosSemIcms;
            // These six Referencial properties form a second key set. Unlike the main key, they
            // are not paired with Original values, so only the new record's reference survives in
            // the model.
            EmpresaReferencialArmaz = registroBase.EmpresaReferencialArmaz;
            RevendaReferencialArmaz = registroBase.RevendaReferencialArmaz;
            NotaFiscalReferencialArmaz = registroBase.NotaFiscalReferencialArmaz;
            SerieReferencialArmaz = registroBase.SerieReferencialArmaz;
            TransacaoReferencialArmaz = registroBase.TransacaoReferencialArmaz;
            ContadorReferencialArmaz = registroBase.ContadorReferencialArmaz;
            NroAvisoRecebimentoWms = registroBase.NroAvisoRecebimentoWms;
            NroOs = registroBase.NroOs;
            PctFcpDiferido = registroBase.PctFcpDiferido;
            ValFcpDiferido = registroBase.ValFcpDiferido;
            ValFcpEfetivo = registroBase.ValFcpEfetivo;
            CodMotRestComplTab57 = registroBase.CodMotRestComplTab57;
            CalculaIcmsAntecipado = registroBase.CalculaIcmsAntecipado;
            BaseIcmsAntecipado = registroBase.BaseIcmsAntecipado;
            AliqIcmsAntecipadoNfOrigem = registroBase.AliqIcmsAntecipadoNfOrigem;
            AliqIcmsAntecipadoInterna = registroBase.AliqIcmsAntecipadoInterna;
            ValIcmsAntecipado = registroBase.ValIcmsAntecipado;
            PctBaseReduzidaXml = registroBase.PctBaseReduzidaXml;
            PctBaseReduzidaStXml = registroBase.PctBaseReduzidaStXml;
            AliqFcpOutros = registroBase.AliqFcpOutros;
            ValBcFcpOutros = registroBase.ValBcFcpOutros;
            ValFcpOutros = registroBase.ValFcpOutros;
            ValCustoTel = registroBase.ValCustoTel;
            ValLucroTel = registroBase.ValLucroTel;
            ValRebate = registroBase.ValRebate;
            ValBaseRebate = registroBase.ValBaseRebate;
            ValPerRebate = registroBase.ValPerRebate;
            ValBcfcpStArecolher = registroBase.ValBcfcpStArecolher;
            ValFcpStArecolher = registroBase.ValFcpStArecolher;
            AliqFcpStArecolher = registroBase.AliqFcpStArecolher;
            NroLancamentoOs = registroBase.NroLancamentoOs;
            XprodXml = registroBase.XprodXml;
            ValTxsiscomex = registroBase.ValTxsiscomex;
            // This is the last copied property. Any inherited property absent from this list is
            // never assigned and keeps whatever a new instance of the base type holds. A property
            // added to the base type must also be added here, or updates built this way carry that
            // default instead of the new value.
            ValPesoLiquido = registroBase.ValPesoLiquido;
        }
    }
    /// <summary>
    /// Holds a new item record and an identifier record side by side. Both properties are null
    /// until they are assigned.
    /// </summary>
    public class FatMovimentoItemEstruturaUpdateModel
    {
        public FatMovimentoItemModel NovosDadosRegistro { get; set; }
        /// <summary>
        /// This has the same type as the constructor's registroOriginal parameter, so its value can
        /// be passed there directly.
        /// </summary>
        public FatMovimentoItemBaseModel IdentificadorRegistro { get; set; }
    }
}
