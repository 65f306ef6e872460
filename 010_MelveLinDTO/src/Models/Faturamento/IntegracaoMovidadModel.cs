/*
 * Declares plain data shapes for two flows. In the Galraren flow, IntegracaoGalrarenModel carries
 * note data for an Empresa and Revenda pair, and IntegracaoGalraren is the JSON payload that
 * IntegracaoGalrarenRequest wraps together with Usuario and Senha. In the import flow,
 * RequestNFEntradaImportar wraps a NotaFiscalEletronica tree of issuer, recipient, totals,
 * products with their taxes, payments and protocol. No type holds logic; every member is an
 * auto-property. Classes with Newtonsoft JsonProperty attributes fix their upper-case JSON keys,
 * while the others bind by property name. In the NF-e tree, nullable members mark optional groups,
 * and non-nullable numbers, booleans and dates fall back to zero, false or DateTime.MinValue when
 * nothing is assigned.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Faturamento
{
    /// <summary>
    /// Groups a note's number, series, dates, total and optional client and operation for one
    /// company and revenda pair; it has no JSON attributes, so under default Newtonsoft settings
    /// its keys are the property names.
    /// </summary>
    public class IntegracaoGalrarenModel
    {
        /// <summary>
        /// Codigo da empresa que o sistema deve buscar uma parametrizacao da integracao Galraren.
        /// </summary>
        public int Empresa { get; set; }

        /// <summary>
        /// Codigo da revenda que o sistema deve buscar uma parametrizacao da integracao Galraren.
        /// </summary>
        public int Revenda { get; set; }
        public long NumeroNotaFiscal { get; set; }
        public string SerieNotaFiscal { get; set; }
        public DateTime DtaEntradaSaida { get; set; }
        public string Observacao { get; set; }
        public DateTime DtaProcessamento { get; set; }
        /// <summary>
        /// A double, unlike the decimal ValNota of the received-note models, so moving a value
        /// between the two types needs an explicit cast.
        /// </summary>
        public double TotNotaFiscal { get; set; }
        /// <summary>
        /// Cliente and Operacao are nullable, so null means no value, unlike Contador, which reads
        /// 0 when unset.
        /// </summary>
        public int? Cliente { get; set; }
        public long? Operacao { get; set; }
        public int Contador { get; set; }
        public string TipoTransacao { get; set; }
        public string GalrarenContrato { get; set; }
    }

    /// <summary>
    /// Wraps the payload with the credential pair; these three members have no JsonProperty
    /// attributes, so under default settings their keys are Usuario, Senha and Dados as written.
    /// </summary>
    public class IntegracaoGalrarenRequest
    {
        public string Usuario { get; set; }
        public string Senha { get; set; }
        public IntegracaoGalraren Dados { get; set; }
    }

    /// <summary>
    /// Each property maps to a fixed upper-case key through JsonProperty, so renaming a C# property
    /// does not change the wire format; setting Id to 7 serializes as ID with value 7, and a
    /// payload key NUMERONOTAFISCAL fills NumeroNF.
    /// </summary>
    public class IntegracaoGalraren
    {
        [JsonProperty("ID")]
        public int Id { get; set; }

        /// <summary>
        /// Note number and series are text here, while IntegracaoGalrarenModel holds the number as
        /// a long.
        /// </summary>
        [JsonProperty("NUMERONOTAFISCAL")]
        public string NumeroNF { get; set; }

        [JsonProperty("NUMEROSERIE")]
        public string NumeroSerie { get; set; }

        [JsonProperty("DOCUMENTOFORNECEDOR")]
        public string CnpjEmitente { get; set; }

        [JsonProperty("DOCUMENTOFILIAL")]
        public string CnpjDestinatario { get; set; }

        /// <summary>
        /// Every date in this payload is a string, so its format is whatever text the caller
        /// assigns; the serializer does not reformat it.
        /// </summary>
        [JsonProperty("DATAEMISSAO")]
        public string DataEmissao { get; set; }

        [JsonProperty("DATAVENCIMENTO")]
        public string DataVencimento { get; set; }

        [JsonProperty("OBSERVACAO")]
        public string Observacao { get; set; }

        [JsonProperty("DATAINCLUSAO")]
        public string DataInclusao { get; set; }

        /// <summary>
        /// The value and the integer ids are non-nullable, so a key missing on read leaves 0 rather
        /// than null.
        /// </summary>
        [JsonProperty("VALORNOTAFISCAL")]
        public double VlNotaFiscal { get; set; }

        [JsonProperty("STATUSDOCUMENTOINFORMACAOID")]
        public int StatusDocInformacaoId { get; set; }

        [JsonProperty("USUARIOINTERNOID")]
        public int CodigoUsuario { get; set; }

        [JsonProperty("TIPONOTAFISCALFORNECEDORID")]
        public int TipoNfId { get; set; }

        [JsonProperty("DATAFISCAL")]
        public string DataFiscal { get; set; }

        [JsonProperty("NUMEROREJEICAO")]
        public int NumeroRejeicao { get; set; }

        /// <summary>
        /// ConteudoArquivo and ListaPedidos are lists of single-field objects, so each entry
        /// serializes as an object keyed ARQUIVO or NUMEROPEDIDO with its text, not as a bare
        /// string.
        /// </summary>
        [JsonProperty("CONTEUDOARQUIVO")]
        public IList<ConteudoArq> ConteudoArquivo { get; set; }

        [JsonProperty("LISTAPEDIDO")]
        public IList<CodigoPedido> ListaPedidos { get; set; }

    }
    public class ConteudoArq
    {
        [JsonProperty("ARQUIVO")]
        public string Arquivo { get; set; }
    }

    /// <summary>
    /// Holds, per company and revenda, a Url and a Usuario and Senha pair with the same names as
    /// IntegracaoGalrarenRequest's credentials, plus a CNPJ string and an integer code.
    /// </summary>
    public class EmpresaRevendaComIntegracaoGalraren
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string CnpjEmitente { get; set; }
        public string Url { get; set; }
        public string Usuario { get; set; }
        public string Senha { get; set; }
        public int NossoCodigoCadastroGalraren { get; set; }
    }

    /// <summary>
    /// Two float discount values with no JSON attributes; both read 0 when unset.
    /// </summary>
    public class CarregaDesconto
    {
        public float Desconto { get; set; }
        public float DescontoMO { get; set; }
    }

    public class CodigoPedido
    {
        [JsonProperty("NUMEROPEDIDO")]
        public string NumeroPedido { get; set; }
    }


    /// <summary>
    /// The company, revenda and user codes are integers here, and the note itself is the
    /// NotaFiscalEletronica tree below.
    /// </summary>
    public class RequestNFEntradaImportar
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }
        public NotaFiscalEletronica NotaFiscalEletronica { get; set; }
    }

    /// <summary>
    /// Root of the NF-e tree. Nested groups and lists are nullable, so a consumer checks each for
    /// null before reading or iterating, while booleans such as ImpValDesc default to false and
    /// numbers such as TimeZone and vTroco to 0.
    /// </summary>
    public class NotaFiscalEletronica
    {
        public Ide? Identificacao { get; set; }
        public string? ChaveDeAcesso { get; set; }
        public string? DadosAdicionais { get; set; }
        public Emitente? Emitente { get; set; }
        public Destinatario? Destinatario { get; set; }
        public TotalIcms? TotalICMS { get; set; }
        public TotalIssqn? TotalISSQN { get; set; }
        public Exporta? Exporta { get; set; }
        public TotalRetencaoTributos? TotalRetencaoTributos { get; set; }
        public Frete? Frete { get; set; }
        /// <summary>
        /// infAdFisco, infCpl, pag and similar members keep lower-case or mixed names, and default
        /// serialization writes these names as spelled.
        /// </summary>
        public string? infAdFisco { get; set; }
        public string? infCpl { get; set; }
        public List<Titulo>? Titulos { get; set; }
        public List<Produto>? Produtos { get; set; }
        public ProtocoloNFe? Protocolo { get; set; }
        public List<ObsCont>? ObsCont { get; set; }
        public bool ImpValDesc { get; set; }
        public bool ImpTotDesc { get; set; }
        public bool ImpPerDesc { get; set; }
        public bool NaoImpIPIItem { get; set; }
        public bool PreencherXPag { get; set; }
        public Versao? Versao { get; set; }
        public string? TranspBranco { get; set; }
        public bool ImpDtHrSaida { get; set; }
        public string? ImpCRT { get; set; }
        public string? RegDpec { get; set; }
        public List<AutXml>? AutXML { get; set; }
        public List<TPag>? pag { get; set; }
        public List<InfIntermed>? InfIntermed { get; set; }
        public int TimeZone { get; set; }
        public string? xNEmp { get; set; }
        public string? xPedEmp { get; set; }
        public string? xCont { get; set; }
        public double vTroco { get; set; }
        public RespTec? RespTecnico { get; set; }
        /// <summary>
        /// LocalEntrega and LocalRetirada share the same Local shape, declared with these models.
        /// </summary>
        public Local? LocalEntrega { get; set; }
        public Local? LocalRetirada { get; set; }
        public Compra? Compra { get; set; }
        public bool GeraIndSomaPISCOFINSST { get; set; }
        public bool FGeraCBarra { get; set; }
        public bool GeraICMSPART { get; set; }
        public bool Vigencia_NT2021_004 { get; set; }
        public bool Vigencia_NT2019_001 { get; set; }
        public bool Vigencia_NT2023_004 { get; set; }
        public bool UsaBeltaroTef { get; set; }
        public bool MeioPOSConnect { get; set; }
        public string? NProc { get; set; }
        public int IndProc { get; set; }
        public string? TpAto { get; set; }
        public List<ObsFisco>? ObsFisco { get; set; }
    }

    public class Exporta
    {
        public string? UFEmbarq { get; set; }
        public string? xLocEmbarq { get; set; }
    }

    /// <summary>
    /// CNPJ and CPF are separate fields here, while Destinatario holds either one in a single
    /// CNPJCPF string.
    /// </summary>
    public class Emitente
    {
        public string? xNome { get; set; }
        public string? xFant { get; set; }
        public string? CNPJ { get; set; }
        public string? CPF { get; set; }
        public string? IE { get; set; }
        public string? IM { get; set; }
        public string? IEST { get; set; }
        public Endereco? enderEmit { get; set; }
        public string? CNAE { get; set; }
        public string? Email { get; set; }
        public string? CRT { get; set; }
    }
    /// <summary>
    /// IM and indIEDest are declared without the nullable marker, unlike the other strings in this
    /// class, so nullable analysis treats them as always set.
    /// </summary>
    public class Destinatario
    {
        public string? CNPJCPF { get; set; }
        public string? IE { get; set; }
        public string? xNome { get; set; }
        public string? ISUF { get; set; }
        public Endereco? enderDest { get; set; }
        public TipoPessoa TipoPessoa { get; set; }
        public string? Email { get; set; }
        public string? idEstrangeiro { get; set; }
        public string IM { get; set; }
        public string indIEDest { get; set; }
    }
    /// <summary>
    /// Document-level totals as non-nullable doubles, so an absent total and a zero total look the
    /// same.
    /// </summary>
    public class TotalIcms
    {
        public double vFrete { get; set; }
        public double vDesc { get; set; }
        public double vOutro { get; set; }
        public double vIPI { get; set; }
        public double vBCST { get; set; }
        public double vII { get; set; }
        public double vProd { get; set; }
        public double vBC { get; set; }
        public double vNF { get; set; }
        public double vICMS { get; set; }
        public double vSeg { get; set; }
        public double vST { get; set; }
        public double vCOFINS { get; set; }
        public double vPIS { get; set; }
        public double vICMSDeson { get; set; }
        public double vFCPUFDest { get; set; }
        public double vICMSUFRemet { get; set; }
        public double vICMSUFDest { get; set; }
        public double vFCP { get; set; }
        public double vIPIDevol { get; set; }
        public double vFCPST { get; set; }
        public double vFCPSTRet { get; set; }
        public double vBCFCPUFDest { get; set; }
    }
    /// <summary>
    /// Unlike TotalIcms, every member here is nullable, so null keeps an absent service total apart
    /// from 0, and dCompet stays null instead of DateTime.MinValue.
    /// </summary>
    public class TotalIssqn
    {
        public double? vCOFINS { get; set; }
        public double? vServ { get; set; }
        public double? vPIS { get; set; }
        public double? vBC { get; set; }
        public double? vISS { get; set; }
        public DateTime? dCompet { get; set; }
        public double? vISSRet { get; set; }
        public double? vDescCond { get; set; }
        public double? vOutro { get; set; }
        public string? cRegTrib { get; set; }
        public double? vDescIncond { get; set; }
        public double? vDeducao { get; set; }
    }
    /// <summary>
    /// Seven non-nullable doubles that read 0 when unset.
    /// </summary>
    public class TotalRetencaoTributos
    {
        public double vRetCOFINS { get; set; }
        public double vRetPrev { get; set; }
        public double vIRRF { get; set; }
        public double vRetPIS { get; set; }
        public double vBCRetPrev { get; set; }
        public double vBCIRRF { get; set; }
        public double vRetCSLL { get; set; }
    }
    /// <summary>
    /// One duplicata entry: dVenc is non-nullable, so an unset date reads DateTime.MinValue, that
    /// is 0001-01-01.
    /// </summary>
    public class Titulo
    {
        public double vDup { get; set; }
        public string? nDup { get; set; }
        public DateTime dVenc { get; set; }
    }
    /// <summary>
    /// One product line: quantities and values are doubles, codes such as NCM, CFOP and cEAN are
    /// strings, and tax detail hangs off the nullable Imposto.
    /// </summary>
    public class Produto
    {
        public double vUnCom { get; set; }
        public double vSeg { get; set; }
        public double qTrib { get; set; }
        public double vDesc { get; set; }
        public double vFrete { get; set; }
        public double vProd { get; set; }
        public double vUnTrib { get; set; }
        public double qCom { get; set; }
        public string? uTrib { get; set; }
        public string? EXTIPI { get; set; }
        public string? xProd { get; set; }
        public string? genero { get; set; }
        public string? cEAN { get; set; }
        public string? cEANTrib { get; set; }
        public string? cBarra { get; set; }
        public string? cBarraTrib { get; set; }
        public string? cProd { get; set; }
        public string? NCM { get; set; }
        public string? CFOP { get; set; }
        public string? uCom { get; set; }
        public Combustivel? Combustivel { get; set; }
        public Imposto? Imposto { get; set; }
        public string? infAdProd { get; set; }
        public Veiculos? veicProd { get; set; }
        public DI? TDI { get; set; }
        public string? nFCI { get; set; }
        /// <summary>
        /// indTot is an int, so 0 is both its default and a value a caller may set on purpose.
        /// </summary>
        public int indTot { get; set; }
        public double vOutro { get; set; }
        public string? xPed { get; set; }
        public string? nItemPed { get; set; }
        public string? cProdANP { get; set; }
        public string? CEST { get; set; }
        /// <summary>
        /// NVE holds several codes as a list of strings and may be null.
        /// </summary>
        public List<string>? NVE { get; set; }
        public bool IndicadorEscala { get; set; }
        public string? CodBeneficioFiscal { get; set; }
        public string? CodBenefFiscalRBC { get; set; }
        /// <summary>
        /// CNPJFab is the only string in Produto declared without the nullable marker.
        /// </summary>
        public string CNPJFab { get; set; }
        public string? descANP { get; set; }
        public ImpostoDevolvido? ImpostoDevolvido { get; set; }
    }
    /// <summary>
    /// RENAVAM is a double, while chassi, VIN and the other identifiers are strings, and the int
    /// codes default to 0.
    /// </summary>
    public class Veiculos
    {
        public double RENAVAM { get; set; }
        public int anoMod { get; set; }
        public int anoFab { get; set; }
        public string? nSerie { get; set; }
        public string? tpComb { get; set; }
        public string? pot { get; set; }
        public string? xCor { get; set; }
        public string? CMKG { get; set; }
        public string? tpPint { get; set; }
        public string? chassi { get; set; }
        public string? CM3 { get; set; }
        public string? dist { get; set; }
        public string? nMotor { get; set; }
        public string? pesoB { get; set; }
        public string? cCor { get; set; }
        public string? pesoL { get; set; }
        public TipoOperacaoVeic tpOp { get; set; }
        public int espVeic { get; set; }
        public string? cMod { get; set; }
        public int condVeic { get; set; }
        public int tpVeic { get; set; }
        public string? VIN { get; set; }
        public string? cCorDENATRAN { get; set; }
        public int tpRest { get; set; }
        public int lota { get; set; }
    }
    /// <summary>
    /// Groups the per-tax blocks of a product; each block is nullable, so only the taxes present
    /// need objects, and vTotTrib is a plain double.
    /// </summary>
    public class Imposto
    {
        public Icms? Icms { get; set; }
        public Ipi? IPI { get; set; }
        public II? II { get; set; }
        public Cofins? Cofins { get; set; }
        public ConfinsSt? CofinsST { get; set; }
        public Issqn? ISSQN { get; set; }
        public Pis? Pis { get; set; }
        public PisSt? PisST { get; set; }
        public double vTotTrib { get; set; }
        public IcmsUfDest? ICMSUFDest { get; set; }
    }
    /// <summary>
    /// Nine doubles mirroring the NF-e ICMSUFDest group, all reading 0 when unset.
    /// </summary>
    public class IcmsUfDest
    {
        public double vFCPUFDest { get; set; }
        public double vICMSUFRemet { get; set; }
        public double vBCUFDest { get; set; }
        public double pICMSInter { get; set; }
        public double pICMSUFDest { get; set; }
        public double vICMSUFDest { get; set; }
        public double pFCPUFDest { get; set; }
        public double pICMSInterPart { get; set; }
        public double vBCFCPUFDest { get; set; }
    }
    /// <summary>
    /// PisSt and ConfinsSt each carry an extra string flag, indSomaPISST or indSomaCOFINSST, beside
    /// the base, rate and value.
    /// </summary>
    public class PisSt
    {
        public double vPIS { get; set; }
        public double pPIS { get; set; }
        public double vBC { get; set; }
        public string? indSomaPISST { get; set; }
    }
    public class Pis
    {
        public double pPIS { get; set; }
        public double vPIS { get; set; }
        public double vBC { get; set; }
        public string? CST { get; set; }
    }
    /// <summary>
    /// cMunFG, indISS, indISSRet and indIncentivo are ints, so they read 0 when unset, while codes
    /// such as cListServ stay strings.
    /// </summary>
    public class Issqn
    {
        public double vISSQN { get; set; }
        public double vBC { get; set; }
        public double vAliq { get; set; }
        public string? cListServ { get; set; }
        public int cMunFG { get; set; }
        public string? cSitTrib { get; set; }
        public string? nProcesso { get; set; }
        public int indISS { get; set; }
        public string? cPais { get; set; }
        public int indISSRet { get; set; }
        public int indIncentivo { get; set; }
        public string? cServico { get; set; }
        public double vISSRet { get; set; }
        public double vDescCond { get; set; }
        public double vOutro { get; set; }
        public double vDescIncond { get; set; }
        public double vDeducao { get; set; }
    }
    public class ConfinsSt
    {
        public double vCOFINS { get; set; }
        public double pCOFINS { get; set; }
        public double vBC { get; set; }
        public string? indSomaCOFINSST { get; set; }
    }
    public class Cofins
    {
        public double pCOFINS { get; set; }
        public double vCOFINS { get; set; }
        public double vBC { get; set; }
        public string? CST { get; set; }
    }
    /// <summary>
    /// Four doubles; the class has no JSON attributes.
    /// </summary>
    public class II
    {
        public double vDespAdu { get; set; }
        public double vII { get; set; }
        public double vBC { get; set; }
        public double vIOF { get; set; }
    }
    /// <summary>
    /// Ipi keeps qSelo as a double beside the string codes cEnq, clEnq and cSelo.
    /// </summary>
    public class Ipi
    {
        public double pIPI { get; set; }
        public double vIPI { get; set; }
        public double vBC { get; set; }
        public double qSelo { get; set; }
        public string? clEnq { get; set; }
        public string? CST { get; set; }
        public string? CNPJProd { get; set; }
        public string? cEnq { get; set; }
        public string? cSelo { get; set; }

    }
    /// <summary>
    /// Largest tax block, almost all doubles; modBC and modBCST are the only nullable non-string
    /// members, and CST, orig, UFST, motDesICMS and indDeduzDeson are strings.
    /// </summary>
    public class Icms
    {
        public double vICMSST { get; set; }
        public double pICMSST { get; set; }
        public double pMVAST { get; set; }
        public double vBCST { get; set; }
        public double pRedBC { get; set; }
        public double pRedBCST { get; set; }
        public double vICMS { get; set; }
        public double pICMS { get; set; }
        public double vBC { get; set; }
        /// <summary>
        /// Both are nullable, so null means no mode was assigned.
        /// </summary>
        public ModDetBaseCalculoIcmsSt? modBCST { get; set; }
        public ModDetBaseCalculoIcms? modBC { get; set; }
        public string? CST { get; set; }
        public string? orig { get; set; }
        public double vBCSTRet { get; set; }
        public string? motDesICMS { get; set; }
        public string? indDeduzDeson { get; set; }
        public double pBCOp { get; set; }
        public double vICMSSTDest { get; set; }
        public double pCredSN { get; set; }
        public double vBCSTDest { get; set; }
        public double vCredICMSSN { get; set; }
        public double vICMSSTRet { get; set; }
        public string? UFST { get; set; }
        public double vICMSDeson { get; set; }
        public double vICMSOp { get; set; }
        public double pDif { get; set; }
        public double vICMSDif { get; set; }
        public double pFCPDif { get; set; }
        public double vFCPDif { get; set; }
        public double vFCPEfet { get; set; }
        public double pFCP { get; set; }
        public double vFCP { get; set; }
        public double vBCFCPST { get; set; }
        public double vBCFCPSTRet { get; set; }
        public double pST { get; set; }
        public double vBCFCP { get; set; }
        public double pFCPST { get; set; }
        public double pFCPSTRet { get; set; }
        public double vFCPST { get; set; }
        public double vFCPSTRet { get; set; }
        public double pICMSEfet { get; set; }
        public double vICMSEfet { get; set; }
        public double vBCEfet { get; set; }
        public double pRedBCEfet { get; set; }
        public double vICMSSubstituto { get; set; }
    }
    public class ImpostoDevolvido
    {
        public double vIPIDevol { get; set; }
        public double pDevol { get; set; }
    }
    /// <summary>
    /// DtHrAutorizacao is non-nullable and reads DateTime.MinValue when unset, while nProt, CMsg
    /// and XMsg may be null.
    /// </summary>
    public class ProtocoloNFe
    {
        public DateTime DtHrAutorizacao { get; set; }
        public string? nProt { get; set; }
        public string? CMsg { get; set; }
        public string? XMsg { get; set; }
    }
    /// <summary>
    /// Two optional strings, xCampo and xTexto.
    /// </summary>
    public class ObsCont
    {
        public string? xCampo { get; set; }
        public string? xTexto { get; set; }
    }
    /// <summary>
    /// Wraps one VersaoEnum member; NotaFiscalEletronica holds it through a nullable Versao
    /// reference.
    /// </summary>
    public class Versao
    {
        public EnumVersao VersaoEnum { get; set; }
    }
    /// <summary>
    /// Only one optional CNPJCPF string; NotaFiscalEletronica keeps a list of these as AutXML.
    /// </summary>
    public class AutXml
    {
        public string? CNPJCPF { get; set; }

    }
    /// <summary>
    /// One payment: tPag is an int code, vPag a double, dPag a non-nullable date, and card an
    /// optional nested Tcard.
    /// </summary>
    public class TPag
    {
        public double vPag { get; set; }
        public int tPag { get; set; }
        public Tcard? card { get; set; }
        public string? xPag { get; set; }
        public string? CNPJPag { get; set; }
        public string? UFPag { get; set; }
        public DateTime dPag { get; set; }

    }
    /// <summary>
    /// Card data as four optional strings.
    /// </summary>
    public class Tcard
    {
        public string? tpIntegra { get; set; }
        public string? CNPJ { get; set; }
        public string? tBand { get; set; }
        public string? cAut { get; set; }
    }
    /// <summary>
    /// CNPJ and idCadIntTran strings, listed on NotaFiscalEletronica as InfIntermed.
    /// </summary>
    public class InfIntermed
    {
        public string? CNPJ { get; set; }
        public string? idCadIntTran { get; set; }
    }
}
