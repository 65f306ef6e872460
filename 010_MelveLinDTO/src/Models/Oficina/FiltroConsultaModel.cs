/*
 * Pairs a vehicle search filter with the row type it returns. Most filter criteria are nullable
 * ints or strings, so an unset criterion stays null rather than zero. radProprietario and
 * cbxMovimentoGeral are not nullable, so they fall back to '\0' and false.
 */
namespace MelveLin.DTO.Models.Oficina;

using System;
using System.ComponentModel.DataAnnotations;

public class FiltroConsultaModel 
{		
	public string EdtChassiCon { get; set; }
	public string edtIdentificacao { get; set; }   
	public string EdtPlacaCon { get; set; }      
	public string PlacaAnt { get; set; }  
	public string cbxModeloVeiculoCon { get; set; }
	public int? EdtAnoFabricacaoCon { get; set; }
	public int? EdtAnoModeloCon { get; set; }
	public int? edtCliente { get; set; }
	public string edtNomeCliente { get; set; }  
	public string edtFrota { get; set; }          
	public int? edtNroOS { get; set; }
	public int? edtNroNotaFiscal { get; set; }
	public string EdtCodigoCon { get; set; }
	public char radProprietario { get; set; }
	/// <summary>
	/// Because Par_Empresa is int?, [Required] makes DataAnnotations validation reject a request
	/// where it is null; Par_Revenda has no such check.
	/// </summary>
	[Required]
	public int? Par_Empresa { get; set; }
	public int? Par_Revenda { get; set; }
	public int? iNroOS { get; set; }
	public bool cbxMovimentoGeral { get; set; }
}

/// <summary>
/// dta_primeira_venda is the only nullable member, so ano_fabricacao and ano_modelo read 0 and
/// contrato reads false when not filled.
/// </summary>
public class FiltroConsultaModelResultado
{	
	public string chassi { get; set; }
    public string placa { get; set; }
    public string identificacao { get; set; }
    public string marca { get; set; }
    public string modelo { get; set; }
    public int ano_fabricacao { get; set; }
    public int ano_modelo { get; set; }
    public string des_cor { get; set; }
    public DateTime? dta_primeira_venda { get; set; }
    public bool contrato { get; set; }
}
