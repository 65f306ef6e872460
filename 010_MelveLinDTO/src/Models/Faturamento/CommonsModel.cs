/*
 * Plain property bags for invoicing data: purchase references, notes to the tax authority,
 * addresses, fuel tax amounts, invoice identification, referenced documents and freight. No type
 * here has behavior or validation. Every property is an auto-property with a public setter, so
 * callers fill and read them directly, and any checking happens in the code that consumes them.
 */
using System;

namespace MelveLin.DTO.Models.Faturamento
{
    /// <summary>
    /// Three free-text references that stay null until assigned.
    /// </summary>
    public class Compra
    {
        public string xNEmp { get; set; }
        public string xPed { get; set; }
        public string xCont { get; set; }
    }

    /// <summary>
    /// Pairs a field name with its text; nothing requires either one to be set.
    /// </summary>
    public class ObsFisco
    {
        public string xCampo { get; set; }
        public string xTexto { get; set; }
    }


    /// <summary>
    /// The numeric codes are non-nullable ints, so an unset code reads as 0 and cannot be told
    /// apart from an explicit zero, while the text parts stay null.
    /// </summary>
    public class Endereco
    {
        public int cMun { get; set; }
        public int CEP { get; set; }
        public int cPais { get; set; }
        public string xCpl { get; set; }
        public string nro { get; set; }
        public string xLgr { get; set; }
        public string xMun { get; set; }
        public string UF { get; set; }
        public string fone { get; set; }
        public string xBairro { get; set; }
        public string xPais { get; set; }
    }

    /// <summary>
    /// All four amounts are plain doubles that start at 0.0 when not assigned.
    /// </summary>
    public class Combustivel
    {
        public double vBCICMS { get; set; }
        public double vICMSST { get; set; }
        public double vICMS { get; set; }
        public double vBCICMSST { get; set; }
    }

    /// <summary>
    /// Nearly every value-type property is Nullable, so null marks "not supplied" apart from zero
    /// or an enum's zero member; indPres and indFinal are strings rather than numbers.
    /// </summary>
    public class Ide
    {
        public Nullable<double> cNF { get; set; }
        public Nullable<int> cUF { get; set; }
        public string natOp { get; set; }
        public Nullable<TFormaPagamento> indPag { get; set; }
        public Nullable<int> serie { get; set; }
        public string modNF { get; set; }
        public Nullable<double> nNF { get; set; }
        public Nullable<DateTime> dhEmi { get; set; }
        public Nullable<DateTime> dhSaiEnt { get; set; }
        public Nullable<TTipoNota> tpNF { get; set; }
        public Nullable<int> cMunFG { get; set; }
        public Nullable<int> cDV { get; set; }
        public string verProc { get; set; }
        public Nullable<TFinalidade> finNFe { get; set; }
        public Nullable<TFormaEmissao> tpEmis { get; set; }
        public Nullable<TProcessoEmissao> procEmi { get; set; }
        public Nullable<TTipoAmbiente> tpAmb { get; set; }
        public Nullable<TTipoImpressao> tpImp { get; set; }
        public string xJust { get; set; }
        public Nullable<DateTime> dhCont { get; set; }
        public Nullable<int> idDest { get; set; }
        public string indPres { get; set; }
        public string indFinal { get; set; }
        public Nullable<int> cindIntermed { get; set; }
    }

    /// <summary>
    /// Three independent string references; nothing limits how many are set at once.
    /// </summary>
    public class NFref
    {
        public string refNFe { get; set; }
        public string refCTe { get; set; }
        public string RefNFeSig { get; set; }
    }

    public class Frete
    {
        public double pesoL { get; set; }
        public double pesoB { get; set; }
        public double vServ { get; set; }
        public double vBCRet { get; set; }
        public int cMunFG { get; set; }
        public int qVol { get; set; }
        public string xMun { get; set; }
        public string xEnder { get; set; }
        public string placa { get; set; }
        public string marca { get; set; }
        public string CNPFCPF { get; set; }
        public string esp { get; set; }
        public string nVol { get; set; }
        public string UFPlaca { get; set; }
        public string RNTC { get; set; }
        public string UF { get; set; }
        public string IE { get; set; }
        public string CFOP { get; set; }
        public string xNome { get; set; }
        /// <summary>
        /// These two enum properties are not nullable, so a new Frete starts with each enum's zero
        /// value rather than an unset marker.
        /// </summary>
        public ModalidadeFrete modFrete { get; set; }
        public TipoPessoa TipoPessoa { get; set; }
    }
}
