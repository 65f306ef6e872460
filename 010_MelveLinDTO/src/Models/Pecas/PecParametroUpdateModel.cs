/*
 * Models the parameter record of this module in edit form, plus several small request and result
 * shapes around it. An edit arrives as PecParametroEstruturaUpdateModel, which holds the new data
 * and the key that identified the record. PecParametroUpdateModel takes those two parts, copies
 * the new data property by property and keeps the old Empresa and Revenda in its Original fields.
 * The other classes are flat carriers with no behaviour: bool flags, subsets of settings, policy
 * descriptions with percentages, fulfillment columns with validation, and a group of nullable
 * numbers and switches for an item. Unset members hold their type defaults.
 */
using MelveLin.DTO.Enums;
using MelveLin.DTO.Models;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Pecas
{
    /// <summary>
    /// Inherits every property of PecParametroModel and adds the previous key. Declaring the
    /// two-argument constructor removes the implicit parameterless one, so an instance can only be
    /// built from a new-data model and a key model.
    /// </summary>
    public class PecParametroUpdateModel : PecParametroModel
    {
        /// <summary>
        /// Holds Empresa as it was before the edit, taken from registroOriginal. It differs from
        /// Empresa only when the edit moves the record to another Empresa, for example from 1 to 3.
        /// </summary>
        public int OriginalEmpresa { get; set; }
        /// <summary>
        /// Holds Revenda before the edit, kept apart from the edited Revenda in the same way.
        /// </summary>
        public int OriginalRevenda { get; set; }
        /// <summary>
        /// Neither argument is checked for null: a null registroOriginal throws
        /// NullReferenceException at the first assignment, and a null registroBase throws at the
        /// second. Apart from the key, each line copies the same-named property from registroBase.
        /// Any PecParametroModel property without a line here keeps its type default in the result,
        /// so a property added to the model must also be added here or its edited value is lost.
        /// </summary>
        public PecParametroUpdateModel (PecParametroModel registroBase, PecParametroBaseModel registroOriginal)
        {
            // The key comes from both arguments. With registroOriginal at Empresa 1, Revenda 2 and
            // registroBase at Empresa 1, Revenda 5, the result has OriginalEmpresa 1,
            // OriginalRevenda 2, Empresa 1 and Revenda 5.
            OriginalEmpresa = registroOriginal.Empresa;
            Empresa = registroBase.Empresa;
            OriginalRevenda = registroOriginal.Revenda;
            Revenda = registroBase.Revenda;
            // From here on every value is read from registroBase; registroOriginal supplies
            // nothing beyond Empresa and Revenda.
            VendaPerdida = registroBase.VendaPerdida; 
            Agrupamento = registroBase.Agrupamento;
            TipoTransacao = registroBase.TipoTransacao;
            ValPeca1 = registroBase.ValPeca1;
            ValPeca3 = registroBase.ValPeca3;
            Fracao01 = registroBase.Fracao01;
            Fracao12 = registroBase.Fracao12;
            ControlaRomaneio = registroBase.ControlaRomaneio;
            ObsOrcamento = registroBase.ObsOrcamento;
            Rentabilidade = registroBase.Rentabilidade;
            RentabilidadeAtacado = registroBase.RentabilidadeAtacado;
            IcmsCustoReposicao = registroBase.IcmsCustoReposicao;
            PedeCodtributacao = registroBase.PedeCodtributacao;
            ValorMeioTurno = registroBase.ValorMeioTurno;
            TipoContato = registroBase.TipoContato;
            SubTipoContato = registroBase.SubTipoContato;
            OrigemTrafego = registroBase.OrigemTrafego;
            FormaContato = registroBase.FormaContato;
            // PctPolitica1 to PctPolitica4 are set here, DesPolitica1 to DesPolitica4 further on
            // and the Gar percentages later still. Each needs its own line, since nothing copies
            // them as a group.
            PctPolitica1 = registroBase.PctPolitica1;
            PctPolitica2 = registroBase.PctPolitica2;
            PctPolitica3 = registroBase.PctPolitica3;
            PctPolitica4 = registroBase.PctPolitica4;
            HifenCodigoBarras = registroBase.HifenCodigoBarras;
            ParaBaseIcmsRetido = registroBase.ParaBaseIcmsRetido;
            CategoriaPecasSt = registroBase.CategoriaPecasSt;
            ControleRecebimentoCompra = registroBase.ControleRecebimentoCompra;
            VlrToleranciaCompra = registroBase.VlrToleranciaCompra;
            ValorizacaoPedido = registroBase.ValorizacaoPedido;
            InformarMotivoNfentrada = registroBase.InformarMotivoNfentrada;
            MostrarPercentualDesconto = registroBase.MostrarPercentualDesconto;
            TipoVisualizacaoDesconto = registroBase.TipoVisualizacaoDesconto;
            ZerosEsquerda = registroBase.ZerosEsquerda;
            TipoAvisoRecebimento = registroBase.TipoAvisoRecebimento;
            ComprometeItemPendente = registroBase.ComprometeItemPendente;
            ValidaFornecedorPedido = registroBase.ValidaFornecedorPedido;
            DiasValidadeAtendimento = registroBase.DiasValidadeAtendimento;
            BloquearTelaAtendimento = registroBase.BloquearTelaAtendimento;
            TransacoesNaoMovimenta = registroBase.TransacoesNaoMovimenta;
            UsaPoliticaPadrao = registroBase.UsaPoliticaPadrao;
            ConsisteDescLote = registroBase.ConsisteDescLote;
            ObrigarAnoKit = registroBase.ObrigarAnoKit;
            ObrigarNforigem = registroBase.ObrigarNforigem;
            ClienteVendaPerdida = registroBase.ClienteVendaPerdida;  
            DesPolitica1 = registroBase.DesPolitica1;
            DesPolitica2 = registroBase.DesPolitica2;
            DesPolitica3 = registroBase.DesPolitica3;
            DesPolitica4 = registroBase.DesPolitica4;           
            BloquearClienteSemCredito = registroBase.BloquearClienteSemCredito;
            ConsiderarFreteDestRent = registroBase.ConsiderarFreteDestRent;
            DespesaEntradaPecasVei = registroBase.DespesaEntradaPecasVei;
            RegistrarVpRemoverItem = registroBase.RegistrarVpRemoverItem;
            RegistrarVendaPerdidaAuto = registroBase.RegistrarVendaPerdidaAuto;
            MotivoIndisponivel = registroBase.MotivoIndisponivel;
            MotivoPrecoElevado = registroBase.MotivoPrecoElevado;
            // The five default location values are copied one by one. PecParametroLocacaoDefault
            // below declares the same five names as a class of its own.
            LocacaoZonaDefault = registroBase.LocacaoZonaDefault;
            LocacaoRuaDefault = registroBase.LocacaoRuaDefault;
            LocacaoEstanteDefault = registroBase.LocacaoEstanteDefault;
            LocacaoPrateleiraDefault = registroBase.LocacaoPrateleiraDefault;
            LocacaoNumeroDefault = registroBase.LocacaoNumeroDefault;
            MostrarObjetivoVenda = registroBase.MostrarObjetivoVenda;
            ExibirVeiculos = registroBase.ExibirVeiculos;
            RequisitarMotivo = registroBase.RequisitarMotivo;
            CalculoRentabilidade = registroBase.CalculoRentabilidade;
            MostrarStatusDemanda = registroBase.MostrarStatusDemanda;
            ConsistirRevendaTransf = registroBase.ConsistirRevendaTransf;
            UsaPrecoMarkup = registroBase.UsaPrecoMarkup;
            DeptosUsamPrecoMarckup = registroBase.DeptosUsamPrecoMarckup;
            ComprometimentoAutomatico = registroBase.ComprometimentoAutomatico;
            DiasValidadeOrcamento = registroBase.DiasValidadeOrcamento;
            ObrigaCnpjcpf = registroBase.ObrigaCnpjcpf;
            VerificaCreditoEncerramento = registroBase.VerificaCreditoEncerramento;
            IntervaloImpressao = registroBase.IntervaloImpressao;
            PrecoPublicoAtual = registroBase.PrecoPublicoAtual;
            PrecoGarantia = registroBase.PrecoGarantia;
            PrecoAlternativo = registroBase.PrecoAlternativo;
            PrecoAVista = registroBase.PrecoAVista;
            PctPolitica1Gar = registroBase.PctPolitica1Gar;
            PctPolitica2Gar = registroBase.PctPolitica2Gar;
            PctPolitica3Gar = registroBase.PctPolitica3Gar;
            PctPolitica4Gar = registroBase.PctPolitica4Gar;
            TipoRentabilidade = registroBase.TipoRentabilidade;
            PctRentabilidadeGeral = registroBase.PctRentabilidadeGeral;
            TransfSomenteImportacao = registroBase.TransfSomenteImportacao;
            BloqItensCanceladosPedido = registroBase.BloqItensCanceladosPedido;
            FatorRegionalizacao = registroBase.FatorRegionalizacao;
            VisualizaOrdcompItemordcomp = registroBase.VisualizaOrdcompItemordcomp;
            InformarMotivoPedido = registroBase.InformarMotivoPedido;
            CodOrcEspecial = registroBase.CodOrcEspecial;
            ObrigarNcm = registroBase.ObrigarNcm;
            AutorizaTodaCondPagto = registroBase.AutorizaTodaCondPagto;
            AprovarDescontoVendaPrazo = registroBase.AprovarDescontoVendaPrazo;
            CalculaIpiValorizacao = registroBase.CalculaIpiValorizacao;
            RemoveTodaCondPagto = registroBase.RemoveTodaCondPagto;
            TrocaPontovirgulaBarra = registroBase.TrocaPontovirgulaBarra;
            ObrigaImpNotaTrans = registroBase.ObrigaImpNotaTrans;
            VerificarComprasPendentes = registroBase.VerificarComprasPendentes;
            ControlaEstoqueBoutique = registroBase.ControlaEstoqueBoutique;
            ConsideraIcmsStXml = registroBase.ConsideraIcmsStXml;
            ImprimeLocacao=registroBase.ImprimeLocacao;
            CondPagtoIcmsSt = registroBase.CondPagtoIcmsSt;
            DiasCondPagtoIcmsSt = registroBase.DiasCondPagtoIcmsSt;
            ReposicaoMarcaGrupo = registroBase.ReposicaoMarcaGrupo;
            TipoTransacaoBoutique = registroBase.TipoTransacaoBoutique;
            BloquearDtaEntrada = registroBase.BloquearDtaEntrada;
            AcertaEstoqueMesAtual = registroBase.AcertaEstoqueMesAtual;
            BloqEntSIcmsOuIcmsretido = registroBase.BloqEntSIcmsOuIcmsretido;
            TratarDiferencaValorNF = registroBase.TratarDiferencaValorNF;
            BloqSimulDescontoAcima = registroBase.BloqSimulDescontoAcima;
            DeptoNfEntradaTransf = registroBase.DeptoNfEntradaTransf;
            TipoTransacaoEntrTransf = registroBase.TipoTransacaoEntrTransf;
            BloquearNfEntradaTransf = registroBase.BloquearNfEntradaTransf;
            ConsiderarFreteEmitRent = registroBase.ConsiderarFreteEmitRent;
            GravarValAdicAutCondpagto = registroBase.GravarValAdicAutCondpagto;
            PctRentabGeralAtacado = registroBase.PctRentabGeralAtacado;
            UsaPrecoMarkupEtka = registroBase.UsaPrecoMarkupEtka;
            BloqItensCanceladosVenda = registroBase.BloqItensCanceladosVenda;
            ObrigarMotivoProvidencia = registroBase.ObrigarMotivoProvidencia;
            DataEncerramento = registroBase.DataEncerramento;
            PoliticaPrecoEtka = registroBase.PoliticaPrecoEtka;
            BloquearClienteCadAprovado = registroBase.BloquearClienteCadAprovado;
            BuscaPedidoRevendaLogada = registroBase.BuscaPedidoRevendaLogada;
            OpcaoAtualizaNotasNfentrada = registroBase.OpcaoAtualizaNotasNfentrada;
            VolumeCliente1Vep = registroBase.VolumeCliente1Vep;
            VolumeCliente2Vep = registroBase.VolumeCliente2Vep;
            VolumeCliente3Vep = registroBase.VolumeCliente3Vep;
            AtualizaFci = registroBase.AtualizaFci;
            DepartamentoAtacado = registroBase.DepartamentoAtacado;
            DepartamentoVarejo = registroBase.DepartamentoVarejo;
            CalculoEstoqueMaximo = registroBase.CalculoEstoqueMaximo;
            BloqAtendOutroUsuarioPec = registroBase.BloqAtendOutroUsuarioPec;
            MotivoEncerraAtendimento = registroBase.MotivoEncerraAtendimento;
            NroDiasPedido = registroBase.NroDiasPedido;
            ValorPedidos = registroBase.ValorPedidos;
            CodObsOrdem = registroBase.CodObsOrdem;
            ConsistirDigitInventario = registroBase.ConsistirDigitInventario;
            BloqAtendVencidoCliente = registroBase.BloqAtendVencidoCliente;
            NaoImprimirDescNfPromo = registroBase.NaoImprimirDescNfPromo;
            NotificacaoSemPedido = registroBase.NotificacaoSemPedido;
            UsuarioNotificacaoSemPedido = registroBase.UsuarioNotificacaoSemPedido;
            BloqClienteTransf = registroBase.BloqClienteTransf;
            MostraDemandaOutrasFiliais = registroBase.MostraDemandaOutrasFiliais;
            TipoContatoEpecas = registroBase.TipoContatoEpecas;
            SubTipoContatoEpecas = registroBase.SubTipoContatoEpecas;
            FormaContatoEpecas = registroBase.FormaContatoEpecas;
            OrigemTrafegoEpecas = registroBase.OrigemTrafegoEpecas;
            VendedorEpecas = registroBase.VendedorEpecas;
            FontefornecPagtoIcmsSt = registroBase.FontefornecPagtoIcmsSt;
            RomaneioSeparacao = registroBase.RomaneioSeparacao;
            PrazoDevolucaoPecas = registroBase.PrazoDevolucaoPecas;
            CalcCustoFinanc = registroBase.CalcCustoFinanc;
            AtualizarCestPecasveic = registroBase.AtualizarCestPecasveic;
            SubstituirItensXml = registroBase.SubstituirItensXml;
            BloquearDtaDocumento  = registroBase.BloquearDtaDocumento;
            BaixarPedidoTransferencia  = registroBase.BaixarPedidoTransferencia;
            ConsiderarIcmsRent  = registroBase.ConsiderarIcmsRent;            
            TipoContatoLinxio = registroBase.TipoContatoLinxio;
            SubTipoContatoLinxio = registroBase.SubTipoContatoLinxio;
            FormaContatoLinxio = registroBase.FormaContatoLinxio;
            OrigemTrafegoLinxio = registroBase.OrigemTrafegoLinxio;
            VendedorLinxio = registroBase.VendedorLinxio;
            FreqminVendaPerdidaToy = registroBase.FreqminVendaPerdidaToy;
            CategoriaFornecMontadoraToy = registroBase.CategoriaFornecMontadoraToy;
            CondicaoPgtoLinxio = registroBase.CondicaoPgtoLinxio;
            BloqCondicaoPagamentoIcmsst = registroBase.BloqCondicaoPagamentoIcmsst;
            ConsiderarPiscofinsXml = registroBase.ConsiderarPiscofinsXml;
            UtilizaPoltDeptoAbc = registroBase.UtilizaPoltDeptoAbc;
            DiasfatRecon = registroBase.DiasfatRecon;
            DiasavisoRecon = registroBase.DiasavisoRecon;
            DiasFatRecon2 = registroBase.DiasFatRecon2;
            DiasAlertaRecon = registroBase.DiasAlertaRecon;
            TipoTransacaoSimulacao = registroBase.TipoTransacaoSimulacao;
            PercToleranciaCompra = registroBase.PercToleranciaCompra;
            ConsideraQtdesBaixadas = registroBase.ConsideraQtdesBaixadas;
            PerRentclassN = registroBase.PerRentclassN;
            PerRentclassA = registroBase.PerRentclassA;
            PerRentclassB = registroBase.PerRentclassB;
            PerRentclassC = registroBase.PerRentclassC;
            PerRentclassD1 = registroBase.PerRentclassD1;
            PerRentclassD2 = registroBase.PerRentclassD2;
            PerRentclassD3 = registroBase.PerRentclassD3;
            QtdMesestoquemaxD1 = registroBase.QtdMesestoquemaxD1;
            QtdMesestoquemaxD2 = registroBase.QtdMesestoquemaxD2;
            MostrarMesclarAtendimento = registroBase.MostrarMesclarAtendimento;
            ParComlink = registroBase.ParComlink;
            NovocalcRentabilidade = registroBase.NovocalcRentabilidade;
            SomarIpiValorvenda = registroBase.SomarIpiValorvenda;
            SomarIcms = registroBase.SomarIcms;
            SomarIcmsPartdestrem = registroBase.SomarIcmsPartdestrem;
            SomarIcmsDifalIcmssub = registroBase.SomarIcmsDifalIcmssub;
            SomarPisCofinsout = registroBase.SomarPisCofinsout;
            ParametrosPecasDms = registroBase.ParametrosPecasDms;
            LimiteCreditoCondPag = registroBase.LimiteCreditoCondPag;
            VerificarDupVencidaFinal = registroBase.VerificarDupVencidaFinal;
            TipoTransacaoEcommerce = registroBase.TipoTransacaoEcommerce;
            NaoImportarXmlSemPedido = registroBase.NaoImportarXmlSemPedido;
            UtilizaPoliticaOrigemPcIt = registroBase.UtilizaPoliticaOrigemPcIt;
            PerOrigemNacionalPcIt = registroBase.PerOrigemNacionalPcIt;
            PerOrigemImportadoPcIt = registroBase.PerOrigemImportadoPcIt;
            UtilizaPerddesccondGrpdepto = registroBase.UtilizaPerddesccondGrpdepto;
            PercDesafioAcessoriosToy = registroBase.PercDesafioAcessoriosToy;
            BloqItensInventariados = registroBase.BloqItensInventariados;
            InserirItensIntegraEcomm = registroBase.InserirItensIntegraEcomm;
            // ScaNumInicial and ScaNumFinal are copied as given; nothing here keeps the initial
            // value at or below the final one.
            ScaNumInicial = registroBase.ScaNumInicial;
            ScaNumFinal = registroBase.ScaNumFinal;
            UsaPrecontabil = registroBase.UsaPrecontabil;
            DebPrecontabil = registroBase.DebPrecontabil;
            CrePrecontabil = registroBase.CrePrecontabil;
            ValidaNcmImportaXml = registroBase.ValidaNcmImportaXml;
            ExibirNovoLayoutRomSepPec = registroBase.ExibirNovoLayoutRomSepPec;
            PecaMaisDeUmaTributacao = registroBase.PecaMaisDeUmaTributacao;
            OcultarCodPecasExpItens = registroBase.OcultarCodPecasExpItens;
            BloquearAddQtdeExpItens = registroBase.BloquearAddQtdeExpItens;
            ScaTipoTransacaoInventario = registroBase.ScaTipoTransacaoInventario;
            ScaTipoTransacaoRecompra = registroBase.ScaTipoTransacaoRecompra;
            UsaICMSRetRecUltAquisicao = registroBase.UsaICMSRetRecUltAquisicao;
            UsaFretForaUltAquisicao = registroBase.UsaFretForaUltAquisicao;
            UsaTelaConsultaValUltAquisicao = registroBase.UsaTelaConsultaValUltAquisicao;
            GerarContatoSemEstoque = registroBase.GerarContatoSemEstoque;
            // The fulfillment values copied from here on share their names with
            // FulfillmentParametroModel, which maps part of them to columns with validation.
            UtilizaFulfillment = registroBase.UtilizaFulfillment;
            TipoContatoFulfill = registroBase.TipoContatoFulfill;
            SubTipoContatoFulfill = registroBase.SubTipoContatoFulfill;
            FormaContatoFulfill = registroBase.FormaContatoFulfill;
            OrigemTrafegoFulfill = registroBase.OrigemTrafegoFulfill;
            VendedorFulfill = registroBase.VendedorFulfill;
            TipoTransacaoRemfulfill = registroBase.TipoTransacaoRemfulfill;
            TipoTransacaoRetfulfill = registroBase.TipoTransacaoRetfulfill;
            TipoTransacaoNffulfill = registroBase.TipoTransacaoNffulfill;
            TipoTransacaoDevfulfill = registroBase.TipoTransacaoDevfulfill;
            CodFiscalOperFilfull = registroBase.CodFiscalOperFilfull;
            TributaFulfill = registroBase.TributaFulfill;
            CondicaoPgtoFulfill = registroBase.CondicaoPgtoFulfill;
            CatComInscEstadualFulfill = registroBase.CatComInscEstadualFulfill;
            CatSemInscEstadualFulfill = registroBase.CatSemInscEstadualFulfill;
            EmailClienteFulfill = registroBase.EmailClienteFulfill;
            CondicaoPgtoVendaFulfill = registroBase.CondicaoPgtoVendaFulfill;
            CondicaoPgtoDevolFulfill = registroBase.CondicaoPgtoDevolFulfill;
            NaoAtualizaGTINViaXML = registroBase.NaoAtualizaGTINViaXML;
            EntNfSimplCondPrazo = registroBase.EntNfSimplCondPrazo;
            EntNfSimplCondAVista = registroBase.EntNfSimplCondAVista;
            EntNfSimplCategoriaCli = registroBase.EntNfSimplCategoriaCli;
            CancelNFRetPecasEContato = registroBase.CancelNFRetPecasEContato;
        }

    }

    /// <summary>
    /// Shape of an edit request: NovosDadosRegistro holds the full new values, and
    /// IdentificadorRegistro holds the key the record had. Their types match the registroBase and
    /// registroOriginal parameters of the PecParametroUpdateModel constructor. Passing either one
    /// while it is still null makes that constructor throw.
    /// </summary>
    public class PecParametroEstruturaUpdateModel 
    {
        public PecParametroModel NovosDadosRegistro { get; set; }      
        public PecParametroBaseModel IdentificadorRegistro { get; set; }
    }
    /// <summary>
    /// Holds two plain ints, each 0 until set; no rule here relates Faixa1 to Faixa2.
    /// </summary>
    public class FaixasRentabilidadeResult
    {
        public int Faixa1 { get; set; }
        public int Faixa2 { get; set; }
    }

    /// <summary>
    /// Holds six independent bool flags, each false unless set. A flag that a producer never
    /// assigns therefore reads false rather than missing.
    /// </summary>
    public class InputsInvisiveisPecasParametrosResult
    {
        public bool AbaSelrozo { get; set; }
        public bool AbaScania { get; set; }
        public bool FormularioVW { get; set; }
        public bool DropDownPoliticaEtka { get; set; }
        public bool AbaBoutique { get; set; }

        public bool FormularioCummins { get; set; }
    }

    /// <summary>
    /// Wraps a single int that reads 0 until set.
    /// </summary>
    public class ListaFixaPolitaPrecoEtkaResult
    { 
        public int CodigoPrecoEtka { get; set; }
    }


    /// <summary>
    /// Each of the three values is a nullable char, so an absent setting reads null rather than a
    /// character. The full record copies the same settings as HifenCodigoBarras, ObrigarNcm and
    /// TrocaPontovirgulaBarra. The last differs in letter case from TrocaPontoVirgulaBarra here,
    /// which counts for any case-sensitive name matching.
    /// </summary>
    public class BuscaParametrosHifenResponseModel
    {
        public Nullable<char> HifenCodigoBarras { get; set; }
        public Nullable<char> ObrigarNcm { get; set; }
        public Nullable<char> TrocaPontoVirgulaBarra { get; set; }
    }

    /// <summary>
    /// Maps Empresa and Revenda to the EMPRESA and REVENDA columns. Unlike the key in the internal
    /// movement model, no Range bounds these values, so any int, negatives included, passes
    /// validation.
    /// </summary>
    public class BuscaParametrosHifenRequestModel
    {
        [Required]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required]
        [Column("REVENDA")]
        public int Revenda { get; set; }
    }

    /// <summary>
    /// UtilizaIndustrializacao is a non-nullable char, so it always holds a character. An instance
    /// that is never filled holds '\0', and Required cannot fail on it.
    /// </summary>
    public class ObterParametrosUtilizaIndustrializacaoResponseModel
    {
        [Required]
        [Column("UTILIZA_INDUSTRIALIZACAO")]
        public char UtilizaIndustrializacao { get; set; }
    }


    /// <summary>
    /// Holds the four description strings that PecParametroPercentualPolitica and
    /// PecParametroPoliticaModel inherit; each may be null.
    /// </summary>
    public class PecParametroDescricaoPoliticaModel
    {
        public string DesPolitica1 { get; set; }
        public string DesPolitica2 { get; set; }
        public string DesPolitica3 { get; set; }
        public string DesPolitica4 { get; set; }
    }
    /// <summary>
    /// LocacaoZonaDefault and LocacaoPrateleiraDefault are strings and may be null. The other three
    /// are ints that read 0 when unset, so a 0 cannot be told apart from a missing value.
    /// </summary>
    public class PecParametroLocacaoDefault
    {
        public string LocacaoZonaDefault { get; set; }
        public int LocacaoRuaDefault { get; set; }
        public int LocacaoEstanteDefault { get; set; }
        public string LocacaoPrateleiraDefault { get; set; }
        public int LocacaoNumeroDefault { get; set; }
    }
    /// <summary>
    /// Adds eight nullable percentages to the inherited descriptions: PercentualPolitica1 to 4,
    /// plus a Gar variant of each. Because they are nullable, a missing percentage reads null and
    /// stays distinct from 0.
    /// </summary>
    public class PecParametroPercentualPolitica : PecParametroDescricaoPoliticaModel
    {
        public Nullable<double> PercentualPolitica1 { get; set; }
        public Nullable<double> PercentualPolitica2 { get; set; }
        public Nullable<double> PercentualPolitica3 { get; set; }
        public Nullable<double> PercentualPolitica4 { get; set; }
        public Nullable<double> PercentualPolitica1Gar { get; set; }
        public Nullable<double> PercentualPolitica2Gar { get; set; }
        public Nullable<double> PercentualPolitica3Gar { get; set; }
        public Nullable<double> PercentualPolitica4Gar { get; set; }
    }
    /// <summary>
    /// Unlike PecParametroPercentualPolitica, Politica1 to Politica4 are plain doubles that read
    /// 0.0 when unset. PoliticaUnica is the only nullable member, so null there means no value,
    /// while PoliticaAtual always holds an int.
    /// </summary>
    public class PecParametroPoliticaModel : PecParametroDescricaoPoliticaModel
    {
        public double Politica1 { get; set; }
        public double Politica2 { get; set; }
        public double Politica3 { get; set; }
        public double Politica4 { get; set; }
        public int PoliticaAtual { get; set; }
        public Nullable<int> PoliticaUnica { get; set; }
        /// <summary>
        /// UsaPoliticaPreco defaults to false, and nothing in this class ties it to the four
        /// Politica values.
        /// </summary>
        public bool UsaPoliticaPreco { get; set; }
    }
    /// <summary>
    /// Takes the record key from PecParametroBaseModel and maps a subset of the fulfillment
    /// columns. The int columns are non-nullable here, so they cannot hold a database null, and an
    /// unset value reads 0.
    /// </summary>
    public class FulfillmentParametroModel : PecParametroBaseModel
    {
        /// <summary>
        /// Required plus MaxLength(1) means null fails. With the default AllowEmptyStrings of
        /// false, an empty or whitespace-only string fails too, so only a single non-blank
        /// character passes: "A" passes while "AB" fails.
        /// </summary>
        [Required]
        [MaxLength(1)]
        [Column("UTILIZA_FULFILLMENT")]
        public string UtilizaFulfillment { get; set; }

        [Column("TIPO_CONTATO_FULFILL")]
        public int TipoContatoFulfill { get; set; }
        [Column("SUB_TIPO_CONTATO_FULFILL")]
        public int SubTipoContatoFulfill { get; set; }
        [Column("FORMA_CONTATO_FULFILL")]
        public int FormaContatoFulfill { get; set; }
        [Column("ORIGEM_TRAFEGO_FULFILL")]
        public int OrigemTrafegoFulfill { get; set; }
        [Column("VENDEDOR_FULFILL")]
        public int VendedorFulfill { get; set; }
        /// <summary>
        /// Each TipoTransacao column here takes at most three characters. MaxLength lets null pass,
        /// so these four may stay unset, while UtilizaFulfillment may not.
        /// </summary>
        [MaxLength(3)]
        [Column("TIPO_TRANSACAO_REMFULFILL")]
        public string TipoTransacaoRemfulfill { get; set; }
        [MaxLength(3)]
        [Column("TIPO_TRANSACAO_RETFULFILL")]
        public string TipoTransacaoRetfulfill { get; set; }
        [MaxLength(3)]
        [Column("TIPO_TRANSACAO_NFFULFILL")]
        public string TipoTransacaoNffulfill { get; set; }
        [MaxLength(3)]
        [Column("TIPO_TRANSACAO_DEVFULFILL")]
        public string TipoTransacaoDevfulfill { get; set; }
        [Column("CODFISCAL_OPER_FILFULL")]
        public int CodFiscalOperFilfull { get; set; }
        [Column("TRIBUTA_FULFILL")]
        public int TributaFulfill { get; set; }
        [Column("CONDICAO_PGTO_FULFILL")]
        public int CondicaoPgtoFulfill { get; set; }
    }
    /// <summary>
    /// Groups nullable numbers with bool switches. Every bool starts false and every Nullable
    /// member starts null, so a new instance has all switches off and no numbers.
    /// </summary>
    public class PecParametroDescontoMaximoItem
    {
        public Nullable<double> ValorDescontoDesejado { get; set; }
        public Nullable<double> PercentualDescontoDesejado { get; set; }
        /// <summary>
        /// CalculaDescontoPercentual and CalculaValorDesconto are separate bools, so both, one or
        /// neither can be true; nothing in this class keeps them exclusive.
        /// </summary>
        public bool CalculaDescontoPercentual { get; set; }
        public bool CalculaValorDesconto { get; set; }
        public bool AjusteArredondamento { get; set; }
        public Nullable<double> Desconto { get; set; }
        public Nullable<double> NovaQuantidade { get; set; }
        public Nullable<int> NumeroDeOrdem { get; set; }
        public Nullable<int> ContadorItem { get; set; }
        public bool UsaMaisDeUmaTributacao { get; set; }
        public Nullable<double> RentabilidadeDesejada { get; set; }
        public bool GravarItem { get; set; }
    }

}
