/*
 * Declares the flat data shapes read and written while a service order is closed: service and
 * parts lines, a wider parts shape for updates, tax-coding rows, dealer and workshop parameters,
 * order header, customer and legal-entity tax data, transaction-type flags and extra billing
 * amounts. None of these types holds logic or checks its input, so every value comes from the
 * field type's default until something assigns it: a non-nullable char reads '\0', an int or
 * decimal reads 0, and nullable fields and strings stay null. FechaOsDadosImpostosModel is the
 * only type here that nests another, holding a FechaOsDadosFatTipoTransacaoModel.
 */
using System;

namespace MelveLin.DTO.Models.Oficina
{
    /// <summary>
    /// One service line of an order. Amounts up to ValDescontoIrrf are non-nullable decimals that
    /// read 0 when unset. The ISSQN, PCC, CSLL and PIS/COFINS ST amounts from ValBaseISSQNRetido to
    /// ValCofinsSt are decimal?, so null means no value was supplied and is distinct from a
    /// computed 0.
    /// </summary>
    public class FechaOsServicosOsModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int NroOs { get; set; }
        public int Servico { get; set; }
        public decimal ValServico { get; set; }
        public string ModeloServico { get; set; }
        public string Maodeobra { get; set; }
        public string MaodeobraPaf { get; set; }
        public string DetalhamentoEngenharia { get; set; }
        public string AdicionalServico { get; set; }
        public string Descricao { get; set; }
        public char? AcrescimoDesconto { get; set; }
        public string TipoServico { get; set; }
        public char? TipoServicoOs { get; set; }
        public int? Kit { get; set; }
        public decimal Quantidade { get; set; }
        public decimal ValDesconto { get; set; }
        public decimal PerDesconto { get; set; }
        public int NroLancamento { get; set; }
        public int CodigoTributacao { get; set; }
        public decimal BaseInss { get; set; }
        public decimal ValInssRetido { get; set; }
        /// <summary>
        /// ReterInss is a string here, while FechaOsDadosClienteNfModel declares ReterInss as
        /// char?, so moving a value between the two needs an explicit conversion.
        /// </summary>
        public string ReterInss { get; set; }

        public string TributaServicoDePcc { get; set; }
        
        public string TributaPisstCofinsstCsll { get; set; }
        public char? TipoDesconto { get; set; }
        public decimal ValTotalBruto { get; set; }
        public Int64 Contato { get; set; }
        public int NroSolicitacao { get; set; }
        public int NroLancamentoSol { get; set; }
        public decimal? ValBaseISSQNRetido { get; set; }
        public decimal? ValISSRetido { get; set; }
        public decimal? ValBasePcc { get; set; }
        public decimal? ValCsll { get; set; }
        public decimal? ValBasePisSt { get; set; }
        public decimal? ValPisSt { get; set; }
        public decimal? ValBaseCofinsSt { get; set; }
        public decimal? ValCofinsSt { get; set; }
        /// <summary>
        /// TributaIr is a non-nullable char, unlike the char? flags above it, and reads '\0' if
        /// never assigned.
        /// </summary>
        public char TributaIr { get; set; }
        public decimal ValDescontoIrrf { get; set; }


    }

    /// <summary>
    /// Dealer-level switches and rates. Most switches are char? or string rather than bool, so
    /// tests on them compare characters or text and must allow for null. Percentages are split
    /// between non-nullable PctPis and PctCofins and nullable PctInss, PctCsll, PctPisSt and
    /// PctCofinsSt.
    /// </summary>
    public class FechaOsParametrosRevendaModel
    {
        public string BaseIssqnBruta { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int CodMunicipio { get; set; }
        public string PccEmnomeCliente { get; set; }
        public char? ExigeReferCstPisCofins { get; set; }
        public char? BloqClienteOutros { get; set; }
        public decimal ValMinimoReterIrrf { get; set; }
        public string TributaPccValorVenda { get; set; }
        public char? UsarPerAcrescimoPartilha { get; set; }
        public string ImpedenfseNomeRevenda { get; set; }
        public char? ComoCalcularIcmsComoDesc { get; set; }
        public string PccRegimeCaixa { get; set; }
        public string ReterPiscofinsStMonoOp { get; set; }
        /// <summary>
        /// The three Payhub numbers are plain ints, so a dealer with no value set reads 0, and 0
        /// cannot be told apart from an unconfigured value.
        /// </summary>
        public int CondicaoAdiantamentoPayhub { get; set; }
        public int OrigemAdiantamentoPayhub { get; set; }
        public int BancoAdiantamentoPayhub { get; set; }
        public char? IcmsdesoneradoNovaformula { get; set; }
        public string NaodescontarIcmsdesonerado { get; set; }
        public char? VerificaMunicipio { get; set; }
        public char? CalcularRetencaoIssqn { get; set; }
        public string Uf { get; set; }
        public char? IpiVenda { get; set; }
        public decimal PctPis { get; set; }
        public decimal PctCofins { get; set; }
        public char? UsaNfe { get; set; }
        public char? ImprimeNfservicosOutroform { get; set; }
        public char? ImpnfPecservFormSeparado { get; set; }
        public char? EmitirNfeConjugada { get; set; }
        public char? PerguntaSeparaPecServ { get; set; }
        /// <summary>
        /// Marca has an internal setter, so only code in the same assembly can assign it. Other
        /// assemblies can read it but not set it.
        /// </summary>
        public string Marca { get; internal set; }
        public decimal? PctInss { get; set; }
        public decimal? PctCsll { get; set; }
        /// <summary>
        /// BasePccTprodIcmsSt is a non-nullable char among char? neighbours, so it reads '\0'
        /// rather than null when unset.
        /// </summary>
        public char BasePccTprodIcmsSt { get; set; }
        public decimal? PctPisSt { get; set; }
        public decimal? PctCofinsSt { get; set; }
        public decimal? IssqnMinimoRetencao { get; set; }
        public char? SepararNotasPecasSt { get; set; }
    }


    /// <summary>
    /// Service-call data with four plain-int client numbers: ClienteEmissaoNf and
    /// ClienteFaturamento, each with an S-suffixed twin. Any of them left unset reads 0.
    /// </summary>
    public class FechaOsDadosOfiAtendimentoModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public Int64 Contato { get; set; }
        public int ClienteEmissaoNf { get; set; }
        public int ClienteFaturamento { get; set; }
        public int ClienteEmissaoNfS { get; set; }
        public int ClienteFaturamentoS { get; set; }
        public string Chassi { get; set; }
        public int Departamento { get; set; }
    }


    /// <summary>
    /// Workshop parameters. Several settings come in sets of four suffixed Ext, Int, Gar and Rev
    /// (AutorizarEncerrarOs* and PermiteNegociar*). The TipoTransacao* strings cover similar kinds
    /// plus Ind* and *Pecas variants, so a change to one kind usually means checking its siblings.
    /// </summary>
    public class FechaOsOfiParametroModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int? CondicaoIndustrializacao { get; set; }
        public int? CondicaoIndEncomenda { get; set; }
        public int? CondicaoIndOutros { get; set; }
        public string TipoTransOsint { get; set; }

        public char? UtilizaControleCategoriaOs { get; set; }

        public string TipoTransacaoInt { get; set; }
        public string TipoTransacaoIndPro { get; set; }
        public string TipoTransacaoIndEnc { get; set; }
        public string TipoTransacaoIndMon { get; set; }
        public string TipoTransacaoGar { get; set; }
        public string TipoTransacaoExt { get; set; }
        public string TipoTransacaoExtPecas { get; set; }
        public string TipoTransacaoGarPecas { get; set; }
        public char? DescontoCfeGrupo { get; set; }
        public char? VerificaClienteFatAlterado { get; set; }
        public char? InfMotivoCancelSolic { get; set; }
        public char? ObrigaInformarDrg { get; set; }
        public char? ObrigaPreencherObservacaoOs { get; set; }

        /// <summary>
        /// The AutorizarEncerrarOs* flags are char? and can be null. The PermiteNegociar* flags
        /// further down are non-nullable chars that read '\0' instead.
        /// </summary>
        public char? AutorizarEncerrarOsExt { get; set; }

        public char? AutorizarEncerrarOsInt { get; set; }

        public char? AutorizarEncerrarOsGar { get; set; }

        public char? AutorizarEncerrarOsRev { get; set; }

        public char? ConsisteAprovacaoCondpagto { get; set; }
        public string DeptoInternaDebito { get; set; }
        public decimal? ValServInternaDebito { get; set; }
        public char? ImpNfVeiculosOs { get; set; }

        public char? ImpNfVeiculosOsPj { get; set; }

        public char? NfVeiculosOsSaidaPj { get; set; }

        public char? NfVeiculosOsSaidaPf { get; set; }
        public string ServicoPatio { get; set; }
        public int? ServicoNfFranquia { get; set; }
        public char? FranquiaDescrLivre { get; set; }
        public int? ItemEstoqueFranquia { get; set; }
        public char? BloqFechaOsComProvidencia { get; set; }

        public char? ConsisteDeptoDebitoInterno { get; set; }
        
        public char? UtilizaAprovDebitoInterno { get; set; }

        public char? EmitirNfdesclivrGarantia { get; set; }

        public char? NfGarantiaSeparada { get; set; }
        /// <summary>
        /// ApontamentoMecanico is a non-nullable char, so an instance built without it reads '\0'.
        /// </summary>
        public char ApontamentoMecanico { get; set; }
        public char? AprovarDescontoVendaPrazo { get; set; }

        public char? SelCondicaopagRevisao { get; set; }

        public int? ClienteOsInterna { get; set; }

        public char? BloquearSemOrcamento { get; set; }

        public char? ConfirmarKm { get; set; }

        public string TipoServicoOsint { get; set; }

        public char SepararItensRevisao { get; set; }

        public char PermiteNegociarInt { get; set; }

        public char PermiteNegociarExt { get; set; }

        public char PermiteNegociarGar { get; set; }

        public char PermiteNegociarRev { get; set; }

        public char? BloquearOsZerada { get; set; }

        public char? NfSeguroCliente { get; set; }

        public char? UtilizaClienteOsNaFranquia { get; set; }

        public char? ReterIssqnOsExterna { get; set; }

        public char CalcularFranquiaDesconto { get; set; }

        /// <summary>
        /// CondicaoNaoNegociavel is int and CondicaoNaoNegociavelRev is int?, so on a new instance
        /// the first reads 0 and the second reads null.
        /// </summary>
        public int CondicaoNaoNegociavel { get; set; }

        public int? CondicaoNaoNegociavelRev { get; set; }

    }

    /// <summary>
    /// Order header. It holds one transaction string each for Garantia, Interna, Externa and
    /// Revisao, and a franchise value split into parts and services. Nothing here keeps ValFranquia
    /// equal to ValFranquiaPecas plus ValFranquiaServicos.
    /// </summary>
    public class FechaOsOfiOrdemServicoModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int NroOs { get; set; }
        public Int64 Contato { get; set; }
        public char? NfveiculoOsint { get; set; }
        public int CategoriaOs { get; set; }
        public string TransacaoGarantia { get; set; }
        public string TransacaoInterna { get; set; }
        public string TransacaoExterna { get; set; }
        public string TransacaoRevisao { get; set; }
        /// <summary>
        /// OrdemProducao is char? here but bool in FechaOsOrdemProducaoModel, so moving between the
        /// two needs a mapping for null and for each character.
        /// </summary>
        public char? OrdemProducao { get; set; }
        public char? ConsumidorFinal { get; set; }
        public decimal ValFranquia { get; set; }
        public decimal ValFranquiaPecas { get; set; }
        public decimal ValFranquiaServicos { get; set; }
        public char? ServicoFeitoForaRevenda { get; set; }
    }

    /// <summary>
    /// Uses bool and int rather than char flags, so a new instance reads false, 0 and null strings.
    /// </summary>
    public class FechaOsOrdemProducaoModel
    {
        public bool OrdemProducao { get; set; }
        public string TransacaoPadraoInd { get; set; }
        public int CondicaoPadraoInd { get; set; }
        public string TipoIndustrializacao { get; set; }
        public bool ImprimeServicoNF { get; set; }

    }

    /// <summary>
    /// Parts parameters for a dealer. CalculoRentabilidade is char?, while both Rentabilidade
    /// values are decimals that read 0 when unset.
    /// </summary>
    public class FechaOsPecParametroModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string TipoTransacao { get; set; }
        public decimal Rentabilidade { get; set; }
        public decimal RentabilidadeAtacado { get; set; }
        public char? CalculoRentabilidade { get; set; }
    }
    /// <summary>
    /// One parts line of an order. It has no NroLancamento, which FechaOsPecasOsParaUpdateModel
    /// does have. Its tax amounts are non-nullable decimals reading 0 when unset.
    /// </summary>
    public class FechaOsPecasOsModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int NroOs { get; set; }
        public int ItemEstoque { get; set; }
        public decimal ValUnitario { get; set; }
        public string ItemEstoquePub { get; set; }
        public string ItemEstoquePubPaf { get; set; }
        public string DesItemEstoque { get; set; }
        public long? PosicaoFiscal { get; set; }
        public int? Kit { get; set; }
        public decimal ValFrete { get; set; }
        public decimal ValSeguro { get; set; }
        public decimal ValEmbalagem { get; set; }
        public decimal ValEncargosFinanceiros { get; set; }
        public string TributaPisstCofinsstCsll { get; set; }
        public char? AcrescimoDesconto { get; set; }
        public decimal AliquotaIpi { get; set; }
        public char? IpiVenda { get; set; }
        public decimal PctPisImporta { get; set; }
        public decimal PctCofinsImporta { get; set; }
        public decimal BasePis { get; set; }
        public decimal BaseCofins { get; set; }
        public string TipoServico { get; set; }
        public int? SecaoOficina { get; set; }
        public char? TipoServicoOs { get; set; }
        public int PoliticaPrecoPeca { get; set; }
        public decimal ValIcmsComoDesconto { get; set; }
        public decimal Quantidade { get; set; }
        public decimal ValDesconto { get; set; }
        public decimal PerDesconto { get; set; }
        public int TipoPedidoRenault { get; set; }
        public int CodigoTributacaoS { get; set; }
        public string Substituicao { get; set; }
        public decimal ValBcfcpSt { get; set; }
        public decimal AliqFcpSt { get; set; }
        public decimal ValFcpSt { get; set; }
        public string CalculaPisCofinsStMonofase { get; set; }
        public char CalculaPisCofinsStNaoMonof { get; set; }
        public decimal ValBcFcp { get; set; }
        public decimal AliqIcmsCombPobre { get; set; }
        public decimal ValIcmsCombPobreza { get; set; }
        public char Identificacao { get; set; }
        public char? TipoCategoria { get; set; }
        public decimal ValDescontoFranquia { get; set; }
        public decimal ValDescontoIrrf { get; set; }
        /// <summary>
        /// ValUnitarioImp through ValorIcmsRetido are decimal here but decimal? in
        /// FechaOsPecasOsParaUpdateModel. Copying from the update shape into this one therefore
        /// needs a rule for null.
        /// </summary>
        public decimal ValUnitarioImp { get; set; }
        public decimal ValBasePcc { get; set; }
        public decimal ValCsll { get; set; }
        public decimal ValBasePisSt { get; set; }
        public decimal ValPisSt { get; set; }
        public decimal ValBaseCofinsSt { get; set; }
        public decimal ValCofinsSt { get; set; }
        public decimal ValIpi { get; set; }
        public decimal BaseIcmsRetido { get; set; }
        /// <summary>
        /// ValorIcmsRetido is spelled differently from ValIcmsRetido in FechaOsItensOsModel, so
        /// name-based mapping will not pair them.
        /// </summary>
        public decimal ValorIcmsRetido { get; set; }
    }

    /// <summary>
    /// Parts line for writing back. It adds NroLancamento, QtdDevolvida, TipoLancamento,
    /// TipoDesconto, Contato, NroSolicitacao and Tipo to the FechaOsPecasOsModel data. Many tax
    /// amounts are decimal? here, while BasePis, BaseCofins and the freight, insurance, packaging
    /// and financing amounts stay non-nullable and read 0.
    /// </summary>
    public class FechaOsPecasOsParaUpdateModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int NroOs { get; set; }
        public int NroLancamento { get; set; }
        public int ItemEstoque { get; set; }
        public decimal Quantidade { get; set; }
        public decimal QtdDevolvida { get; set; }
        public int? Kit { get; set; }
        public string TipoServico { get; set; }
        public char? TipoServicoOs { get; set; }
        public int? SecaoOficina { get; set; }
        public char? TipoDesconto { get; set; }
        public int TipoLancamento { get; set; }
        public decimal ValUnitario { get; set; }
        public decimal PerDesconto { get; set; }
        public decimal ValDesconto { get; set; }
        public decimal? ValDescontoFranquia { get; set; }
        public decimal? ValIcmsComoDesconto { get; set; }
        public decimal? ValDescontoIrrf { get; set; }
        public Int64 Contato { get; set; }
        public int NroSolicitacao { get; set; }
        public char? AcrescimoDesconto { get; set; }
        public string ItemEstoquePub { get; set; }
        public int? NroLancamentoSol { get; set; }
        /// <summary>
        /// ValBcFcpSt differs in case from ValBcfcpSt in FechaOsPecasOsModel, which matters to any
        /// case-sensitive matching by name.
        /// </summary>
        public decimal? ValBcFcpSt { get; set; }
        public decimal? AliqFcpSt { get; set; }
        public decimal? ValFcpSt { get; set; }
        public decimal? ValUnitarioImp { get; set; }
        public decimal? ValBasePcc { get; set; }
        public decimal? ValorIcmsRetido { get; set; }
        public decimal? ValCsll { get; set; }
        public decimal BasePis { get; set; }
        public decimal? ValBasePisSt { get; set; }
        public decimal? ValPisSt { get; set; }
        public decimal BaseCofins { get; set; }
        public decimal? ValBaseCofinsSt { get; set; }
        public decimal? ValCofinsSt { get; set; }
        public decimal ValFrete { get; set; }
        public decimal ValSeguro { get; set; }
        public decimal ValEmbalagem { get; set; }
        public decimal ValEncargosFinanceiros { get; set; }
        public decimal? ValIpi { get; set; }
        public decimal? BaseIcmsRetido { get; set; }
        public char? SomaIcmsRetido { get; set; }
        public char? CalcIcmsRetidoSemSomarNf { get; set; }
        public decimal? ValBcFcp { get; set; }
        public decimal? AliqIcmsCombPobre { get; set; }
        public decimal? ValIcmsCombPobreza { get; set; }
        /// <summary>
        /// Tipo is a non-nullable char and reads '\0' if it is not set.
        /// </summary>
        public char Tipo { get; set; }

    }

    /// <summary>
    /// Tax-coding row for a part. It carries the Empresa, Revenda and NroOs trio with
    /// ItemEstoquePub and PosicaoFiscal. BasePis is decimal? here but a plain decimal in both parts
    /// line shapes.
    /// </summary>
    public class FechaOsTributaPecasOsModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int NroOs { get; set; }
        public char? TipoServicoOs { get; set; }
        public int CodigoTributacaoS { get; set; }
        public string ItemEstoquePub { get; set; }
        public long? PosicaoFiscal { get; set; }
        public decimal? BasePis { get; set; }
    }

    /// <summary>
    /// Tax-coding row for a service line, with NroLancamento and CodigoTributacao. MaoDeObra
    /// differs in case from Maodeobra in FechaOsServicosOsModel.
    /// </summary>
    public class FechaOsTributaServicosOsModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int NroOs { get; set; }
        public int Servico { get; set; }
        public string ModeloServico { get; set; }
        public string MaoDeObra { get; set; }
        public int NroLancamento { get; set; }
        public int CodigoTributacao { get; set; }

    }

    /// <summary>
    /// Customer tax data. Besides the customer's own Uf and Categoria, it carries CliNfSer-prefixed
    /// values (CliNfSerReterIr, CliNfSerUf, CliNfSerCategoria), so one instance holds data for two
    /// customer roles.
    /// </summary>
    public class FechaOsDadosClienteNfModel
    {
        public int Cliente { get; set; }
        public char Fisjur { get; set; }
        public char? IsentarIss { get; set; }
        public char? IcmsComoDesconto { get; set; }
        public char? ReterInss { get; set; }
        public char? ReterIr { get; set; }

        /// <summary>
        /// CliNfSerReterIr is a non-nullable char here but char? in FechaOsDadosClienteNfSerModel,
        /// so null in that type has no direct counterpart here.
        /// </summary>
        public char CliNfSerReterIr { get; set; }

        public int Categoria { get; set; }
        public string Municipio { get; set; }

        public string Uf { get; set; }

        public decimal PctIssqnRetido { get; set; }
        public char? SomaIpiBaseIcmsCalcSt { get; set; }
        public char? RetemPisCofins { get; set; }

        public string CodigosPagtoIrReinf { get; set; }

        public string CodigosPagtoPccReinf { get; set; }
        public char? ConsumidorFinal { get; set; }
        public string CliNfSerUf { get; set; }
        public int CliNfSerCategoria { get; set; }
    }

    /// <summary>
    /// A smaller customer shape whose fields overlap FechaOsDadosClienteNfModel. FisJur here
    /// differs in case from Fisjur there.
    /// </summary>
    public class FechaOsDadosClienteNfSerModel
    {
        public int Cliente { get; set; }
        public char? IsentarIss { get; set; }
        public decimal PctIssqnRetido { get; set; }
        public char FisJur { get; set; }
        public string Uf { get; set; }
        public int Categoria { get; set; }
        public char? CliNfSerReterIr { get; set; }
    }

    /// <summary>
    /// Transaction-type flags. SubtipoTransacao is a non-nullable char, while the PIS/COFINS and
    /// IPI switches are char? and may be null.
    /// </summary>
    public class FechaOsDadosFatTipoTransacaoModel
    {
        public string TipoTransacao { get; set; }
        public char SubtipoTransacao { get; set; }
        public char? CalculaPisCofins { get; set; }
        public char? IsentoPisCofinsPecas { get; set; }
        public char? ExcluirIcmsBasePisCofins { get; set; }
        public char? IpiVenda { get; set; }
    }

    /// <summary>
    /// Keeps bool flags next to FatTipoTransacao, whose char? fields carry similar names. Plain
    /// properties do nothing to keep the two in step, so whoever fills this type must set both.
    /// </summary>
    public class FechaOsDadosImpostosModel
    {
        public char? IncideIssRetido { get; set; }

        public bool CalculaPisCofins { get; set; }
        public bool IsentarPisCofinsPecas { get; set; }
        public bool ExcluirICMSBasePisCofins { get; set; }

        public FechaOsDadosFatTipoTransacaoModel FatTipoTransacao { get; set; }
    }
    /// <summary>
    /// Legal-entity tax flags are char?, but ValBasePcc is a plain decimal that reads 0 when unset.
    /// </summary>
    public class FechaOsDadosPessoaJuridicaModel
    {
        public int Cliente { get; set; }
        public char? IncidePisSt { get; set; }
        public char? IncideCofinsSt { get; set; }
        public char? IncideCsll { get; set; }
        public decimal ValBasePcc { get; set; }
        public char? EhOrgaoPublico { get; set; }
        public char? CalculaPccPecas { get; set; }
    }

    /// <summary>
    /// Extra billing data for a contact. IndicadorPresenca is int? and ConsumidorFinal is char?,
    /// while the four charge amounts read 0 when unset.
    /// </summary>
    public class FechaOsFatDadosAdicionaisModel 
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public Int64 Contato { get; set; }
        public string Origem { get; set; }
        public decimal ValEncargosFinanceiros { get; set; }
        public decimal ValFrete { get; set; }
        public decimal ValSeguro { get; set; }
        public decimal ValEmbalagem { get; set; }
        public int? IndicadorPresenca { get; set; }
        public char? ConsumidorFinal { get; set; }

    }
}
