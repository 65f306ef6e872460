/*
 * Groups the request, response and intermediate types around
 * MontaNfDescLivreDevolucaoItensTerceirosOs. The request is reused in three ways:
 * RegistrosAuxiliaresAux inherits it and adds payment and totals fields, and ValidacaoValorTotal
 * and PercorreValoresMontaNfRequest each hold it as RequestDados, next to one item or a list of
 * items. Tax amounts on the request are decimal, but the running totals in the validation and loop
 * types are double, so values moving between them need explicit conversion.
 */
namespace MelveLin.DTO.Models.Oficina;

using MelveLin.DTO.Models.Faturamento;
using System;
using System.Collections.Generic;

/// <summary>
/// TipoServicoOs is a string here but a char on the outer print requests, and
/// IcmsDesoneradoDescontadoNota is a char that defaults to '\0' when not sent.
/// </summary>
public class MontaNfDescLivreDevolucaoItensTerceirosOsRequest
{	
	public int Empresa { get; set; }
	public int Revenda { get; set; }
	public int NroOs { get; set; }
	public int Usuario { get; set; }
	public long Contato { get; set; }
	public string TipoServicoOs { get; set; }
	public string TransacaoNf { get; set; }
	public string DevItemTerceiroTransacao { get; set; }
	public string DevItemTerceiroCondicao { get; set; }
	/// <summary>
	/// The two client codes and NroDias are int?, so null means not provided, which is distinct
	/// from 0.
	/// </summary>
	public int? DevItemTerceiroClienteEmissao { get; set; }
	public int? DevItemTerceiroClienteFaturamento { get; set; }
	public bool ImpNotaSeparada { get; set; }
	public decimal ValPisServicos { get; set; }
	public decimal ValCofinsServicos { get; set; }
	public decimal ValCsllServicos { get; set; }
	public decimal ValPisPecas { get; set; }
	public decimal ValCofinsPecas { get; set; }
	public decimal ValCsllPecas { get; set; }
	public decimal TotalIssRetido { get; set; }
	public string CalculaIssQnRetidoFm { get; set; }
	public char IcmsDesoneradoDescontadoNota { get; set; }
	public int? NroDias { get; set; }
}

/// <summary>
/// ContatoResultante is long to match Contato; AbreModalVlrPagamento and DadosPreviosModal are
/// separate members, so the flag can be true while DadosPreviosModal is still null.
/// </summary>
public class MontaNfDescLivreDevolucaoItensTerceirosOsResponce
{
	public string MensagemResultado { get; set; }
	public long ContatoResultante { get; set; }
	public bool AbreModalVlrPagamento { get; set; }
	public ModalVlwPagamentoDadosPrevios DadosPreviosModal { get; set; }
}

/// <summary>
/// Inherits every request field and adds the FormaPagtosAuxiliares list, which starts as null until
/// assigned.
/// </summary>
public class RegistrosAuxiliaresAux : MontaNfDescLivreDevolucaoItensTerceirosOsRequest
{
	public List<FormaPagtoAuxiliar> FormaPagtosAuxiliares { get; set; } 
	public int Contador { get; set; } 
	public decimal TotalNota { get; set; }
	public double PerAmort { get; set; }
	public int Operacao { get; set; } 
}

/// <summary>
/// Repeats every PercorreValoresMontaNfRequest field except the list, which it replaces with a
/// single Item plus Lancamento and IsentaIss.
/// </summary>
public class ValidacaoValorTotal 
{
	public MontaNfDescLivreDevolucaoItensTerceirosOsRequest RequestDados { get; set; }
	public ItensOficinaImprimeOsModel Item { get; set; }
	public double ValTotal { get; set; }
	public double ValDesconto { get; set; }
	public double ValIpi { get; set; }
	public double? PerDesconto { get; set; }
	public long NovoContato { get; set; }
	public string TipoNota { get; set; }
	public int? CodTributacaoCfo { get; set; }
	public int? CodTributacao { get; set; }
	public int? CodOperacaoFiscal { get; set; }
	public int IndTotal { get; set; }
	public int Contador { get; set; }
	public int Lancamento { get; set; }
	public char IsentaIss { get; set; }
}

public class ValoresValorTotalAux
{	
	public decimal? ValPisSubtributariaAux { get; set; }	
	public decimal? ValCofinsSubtributariaAux { get; set; }
	public decimal? ValCsllAux { get; set; }
	public decimal? ValIssRetidoAux { get; set; }
	public decimal? ValBaseIssqnRetidoAux { get; set; }
}

public class PercorreValoresMontaNfRequest 
{
	public MontaNfDescLivreDevolucaoItensTerceirosOsRequest RequestDados { get; set; }
	public List<ItensOficinaImprimeOsModel> ResultaDadosSolicitacao { get; set; }
	public double ValTotal { get; set; }
	public double ValDesconto { get; set; }
	public double ValIpi { get; set; }
	public double? PerDesconto { get; set; }
	public long NovoContato { get; set; }
	public string TipoNota { get; set; }
	public int? CodTributacaoCfo { get; set; }
	public int? CodTributacao { get; set; }
	public int? CodOperacaoFiscal { get; set; }
	public int IndTotal { get; set; }
	public int Contador { get; set; }
}

/// <summary>
/// TotalIpi and TotalGeral are double while the other totals are decimal, so summing them together
/// needs a conversion.
/// </summary>
public class PercorreValoresMontaNfResponse
{	
	public decimal TotalNota { get; set; }
	public decimal TotalMercadoria { get; set; }
	public decimal TotalDesconto { get; set; }
	public double TotalIpi { get; set; }
	public double TotalGeral { get; set; }
	public decimal ValDevTercPecas { get; set; }
}

public class ModalVlwPagamentoDadosPrevios
{
	public bool Validar { get; set; }
	public string DesCondicao { get; set; }
	public DateTime DataPagamento { get; set; }
	public bool DataPagamentoHabilitado { get; set; }
	public int NroDias { get; set; }
	/// <summary>
	/// Percentual is an int, so a fractional percentage such as 12.5 cannot be represented.
	/// </summary>
	public int Percentual { get; set; }
	public bool PercentualHabilitado { get; set; }
	public bool ValorVisivel { get; set; }
	public bool NroPacHabilitado { get; set; }
}
