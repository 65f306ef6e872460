/*
 * Collects the state of a vehicle invoice operation in one flat object. It holds a nested
 * OperacaoRecebimentoVeiculoModel, flags that enable fields or toggle calculations, internal and
 * referenced invoice identifiers, import data, tax bases and amounts, observations, carrier data
 * and a list of VeiculosNota. It has no methods and no validation attributes, so any value is
 * accepted as is, including negative amounts, null strings and unbounded text. The section
 * comments only group the properties and carry no behaviour.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;

namespace MelveLin.DTO.Models.Veiculo;

/// <summary>
/// No property is initialized. The nested model, the list and all strings start null; bools start
/// false, and non-nullable numbers and chars start at 0 or '\0'.
/// </summary>
public class InformacoesSaidaVeiculosResult 
{
	public OperacaoRecebimentoVeiculoModel InfoOperacao { get; set; }
    /// <summary>
    /// Cancelar and StatusNf are non-nullable chars, so an unset value reads as '\0' rather than
    /// null. Nullable char? fields such as origemBIRCAR and Subtipo behave differently.
    /// </summary>
    public char Cancelar { get; set; }
    public char StatusNf { get; set; }
    public bool ChamaImportaNota { get; set; }
    public bool ChkConsumidorFinal { get; set; }
    /// <summary>
    /// Nullable numbers separate "not given" (null) from zero. Non-nullable ones such as
    /// RevendaNota cannot, since 0 is both the default and a real value.
    /// </summary>
    public decimal? PctCofins { get; set; }
    public decimal? ValFundoReserva { get; set; }
    public decimal? ValDescIncondicional { get; set; }
    public int? FatOperacao { get; set; }
    public long? Operacao { get; set; }
    public char? origemBIRCAR { get; set; }
    public long? Contato { get; set; }

	//REF NFE INTERNO
    public int RevendaNota { get; set; }
    /// <summary>
    /// The Ra*Interno numbers are non-nullable, so an absent internal reference shows up as zeros
    /// plus null strings, not as null numbers.
    /// </summary>
    public int EmpresaNota { get; set; }
    public int RaRevendaInterno { get; set; }
    public int RaEmpresaInterno { get; set; }
    public long RaNotaInterno { get; set; }
    public string RaSerieInterno { get; set; }
    public string RaTipoTransacaoInterno { get; set; }
    public int RaContadorInterno { get; set; }
    public char SubTipoTransacaoInterno { get; set; }
    public int? FonteFornecedor { get; set; }
    public bool RecVeiTransito { get; set; }
    public bool AjusteEstorno { get; set; }
    public int? IndicadorPresenca { get; set; }
    public bool ConsumidorFinalInterno { get; set; }
    public string TipoTransacao { get; set; }
    public char? Subtipo { get; set; }
    /// <summary>
    /// The Habilita*, Habilitar* and Visibilidade* booleans are plain flags. Setting one changes
    /// nothing about the neighbouring values within this class.
    /// </summary>
    public bool HabilitarCampoDataDocumento { get; set; }
    public int? Fornecedor { get; set; }
    public int? FornecedorTitulo { get; set; }
    public bool HabilitaCampoNotaFiscal { get; set; }
    public long? NotaFiscal { get; set; }
    public bool HabilitaCampoSerieNotafiscal { get; set; }
    public string SerieNotafiscal { get; set; }
    public int? Contador { get; set; }
    public bool VisibilidadeRevendaCompromisso { get; set; }
    public int? RevendaCompromisso { get; set; }
    //NF REFERENCIADA
    public bool NfRefNotaCancel { get; set; }
    public long? ContatoNFCancel { get; set; }
	//IMPORTAR NF
    public DateTime? DataDocumento { get; set; }
    public DateTime? DataEntrada { get; set; }
    public int? Departamento { get; set; }
    public bool NfAjusta { get; set; }
    /// <summary>
    /// ViaTransporte and Proposta are non-nullable, so they read 0 when not supplied.
    /// </summary>
    public int ViaTransporte { get; set; }
    public int? Motivo { get; set; }
    public int? UsadoEmp { get; set; }
    public int Proposta { get; set; }
    public int? UsadoRev { get; set; }
    public long? UsadoTitulo { get; set; }
    public string UsadoDup { get; set; }
    public int? UsadoCliente { get; set; }
    public string UsadoTipo { get; set; }

	//CHAVE DE ENTRADA (SAIDA)
    public string ModeloNF { get; set; }
    public string NomeArqDanf { get; set; }
    public int? MotivoICMSDesonerado { get; set; }
    public bool DescontarValorICMSDesoneradoNota { get; set; }
    public decimal? ValICMSDesonerado { get; set; }
    public bool SomaIITotalNota { get; set; }
    public bool SomaICMSNormalNota { get; set; }
    public bool NotaProdutoImportado { get; set; }
    /// <summary>
    /// ChaveAcesso, like RefChaveAcesso, is a plain string with no length or format check.
    /// </summary>
    public string ChaveAcesso { get; set; }
	// VALORES GERAIS
    public int? Modalidade { get; set; }
    /// <summary>
    /// Money values in this class are decimal?, while PesoLiquido and PesoBruto are double?, so
    /// arithmetic mixing them requires explicit casts.
    /// </summary>
    public decimal? ValCompra { get; set; }
    public decimal? BaseIpi { get; set; }
    public decimal? ValorIpi { get; set; }
    public decimal? ValorDesconto { get; set; }
    public decimal? ValorFrete { get; set; }
    public decimal? ValorSeguro { get; set; }
	/// <summary>
	/// AtoConcessorio, OrigemProcesso, CodDa and NumDa are non-nullable ints, so each reads 0 when
	/// unset.
	/// </summary>
	public int AtoConcessorio { get; set; }
    public int OrigemProcesso { get; set; }
    public string NumProcesso { get; set; }
	public string InformacaoCoaf { get; set; } 
    public decimal? BaseIcmsFsee { get; set; }
    public decimal? ValIcmFreteSeguro { get; set; }
    public decimal? ValIsentoFsee { get; set; }
    public decimal? ValOutrosFsee { get; set; }
    public decimal? DiferIcmsReduzFsee { get; set; }
    public decimal? EncFinanceiros { get; set; }
    public decimal? PlanoCapitalizacao { get; set; }
    public decimal? BCOperProp { get; set; }
    public decimal? Contribuicao { get; set; }
    public decimal? BasePisCofinsRed { get; set; }
    public decimal? FloorPlan { get; set; }
    public decimal? HoldBack { get; set; }
    public decimal? ValorBonificacao { get; set; }
    public decimal? BaseFECOP { get; set; }
    public decimal? ValorFECOP { get; set; }
    public decimal? BaseFCPST { get; set; }
    public decimal? ValorFCPST { get; set; }
    public decimal? BaseICMSUFDest { get; set; }
    public decimal? ValorICMSUFDest { get; set; }
    public decimal? ValorICMSUFRem { get; set; }
    public int CodDa { get; set; }
    public int NumDa { get; set; }
    public decimal? DespesasAduaneiras { get; set; }
    public decimal? ServicosComander { get; set; }
    public decimal? AFRMM { get; set; }
    public decimal? ImpostoImportacao { get; set; }
    public decimal? BaseMajorCOFINSTotal { get; set; }
    public decimal? ValMajorCOFINSTotal { get; set; }
    //PIS COFINS
    public bool UsarEstesVlrsPisCofins { get; set; }
    public decimal? BasePisImp { get; set; }
    public decimal? ValorPISImp { get; set; }
    public decimal? BaseCofinsImp { get; set; }
    public decimal? ValorCOFINSImp { get; set; }
    public decimal? AliquotaPisImp { get; set; }
    public decimal? AliquotaCofinsImp { get; set; }
    public decimal? PercIcms { get; set; }
    public decimal? BaseIcms { get; set; }
    public decimal? ValorIcms { get; set; }
    public decimal? BaseIcmsRetido { get; set; }
    public decimal? ValorIcmsRetido { get; set; }
    public decimal? BaseIcmsRetidoARecolher { get; set; }
    public decimal? ValorIcmsRetidoARecolher { get; set; }
    public decimal? BasePis { get; set; }
    public decimal? ValorPis { get; set; }
    public decimal? BaseCofins { get; set; }
    public decimal? ValorCofins { get; set; }
    public bool SomarPisCofins { get; set; }
    public decimal? BaseICMSOutros { get; set; }
    public decimal? ValorICMSOutros { get; set; }
    public decimal? PercIcmsOutros { get; set; }
    //OBSERVAÇÕES
    public int? ObsPadrao { get; set; }
    public string ObsAlterada { get; set; }
    public string Observacao { get; set; }
    public string ObsDanfe { get; set; }
    //TRANSPORTADOR
    public long? RefNumero { get; set; }
    public string RefSerie { get; set; }
    public int? RefContador { get; set; }
    public string RefTransacao { get; set; }
    public string RefChaveAcesso { get; set; }

    public int? Transportador { get; set; }
    public string PlacaTransportador { get; set; }
    public string Marca { get; set; }
    public string Especie { get; set; }
    public string Numero { get; set; }
    public double? PesoLiquido { get; set; }
    public double? PesoBruto { get; set; }
    /// <summary>
    /// Volumes is decimal? rather than an integer type, so fractional counts can be stored.
    /// </summary>
    public decimal? Volumes { get; set; }
    public string FretePorConta { get; set; }
    /// <summary>
    /// ComboBoxTipoFrete is non-nullable and reads 0 when unset, while ComboBoxObsPadrao and
    /// ComboBoxVendedor stay null.
    /// </summary>
    public int ComboBoxTipoFrete { get; set; }
    public int? ComboBoxObsPadrao { get; set; }
    public int? ComboBoxVendedor { get; set; }
    public DateTime? DataInicio { get; set; }
    public DateTime? DataFim { get; set; }
    public DateTime? DataCompra { get; set; }
    /// <summary>
    /// These calculation flags default to false, and nothing here recalculates any amount when one
    /// changes.
    /// </summary>
    public bool CalcICMSRetido { get; set; }
    public bool SomaIpiBIcms { get; set; }
    public bool SomaIPI { get; set; }
    public bool CalcPisCofins { get; set; }
    public bool PrevisaoContasPagar { get; set; }
    public int? Origem { get; set; }
    public string DesOperacao { get; set; }
    public long? ContatoCancelIndevida { get; set; }
    /// <summary>
    /// The property shares its type's name, which C# allows. It stays null unless assigned, so
    /// calling Add on it or iterating it before then throws NullReferenceException.
    /// </summary>
    public List<VeiculosNota> VeiculosNota { get; set; }
}
