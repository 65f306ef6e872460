/*
 * Shapes one reply: RetornaOnShowModel wraps an error message and status, one OSsRevisoes, a list
 * of ModeloVeiculo and a VariaveisForm block. MensagemErro, Status and Acao appear both on the
 * wrapper and inside VariaveisForm, so the two copies can differ unless both are set.
 */
using System;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Oficina;

public class RetornaOnShowModel
{
	public string MensagemErro { get; set; }
	public string Status { get; set; }
	public OSsRevisoes cdsOSsRevisoes { get; set; }
	public int Acao { get; set; }
	public IEnumerable<ModeloVeiculo> cdsModeloVeiculo { get; set; }
	public VariaveisForm VariaveisForm { get; set; }
}

public class VariaveisForm
{
	public int FPar_Revenda { get; set; }
	public string FsPvCombustivel { get; set; }
	public int FPar_Empresa { get; set; }
	public string MensagemErro { get; set; }
	public bool FRealizouPesquisa { get; set; }
	public int FcdsHistoricoSeguro { get; set; }
	/// <summary>
	/// FXpesq is a char, so it reads '\0' when never assigned.
	/// </summary>
	public char FXpesq { get; set; }
	public string Status { get; set; }
	public string FVarChassi { get; set; }
	public string FVarPlaca { get; set; }
	public string FVarCodFrota { get; set; }    
	public bool FExibirOpcoesPmZentemex { get; set; }
	public int FiPvRevenda { get; set; }
	public int FVarAnoMod { get; set; }
	public int FVarAnoFab { get; set; }
	public int Acao { get; set; }
	public int FiPvEmpresa { get; set; }
	public string FVarModelo { get; set; }
	public int FiPvRelatorio { get; set; }
	public int FiPbNroOS { get; set; }
}

/// <summary>
/// empresa and revenda are strings and nro_os is an int here, whereas CdsOSsRevisoes stores nro_os
/// as a string.
/// </summary>
public class OSsRevisoes 
{
	public string chassi { get; set; }
	public DateTime dta_emissao{ get; set; }
	public string usuario { get; set; }
	public string empresa { get; set; }
	public string revenda { get; set; }
	public string nome_revenda { get; set; }
	public int nro_os { get; set; }
	public int kilometragem { get; set; }
	public string dn { get; set; }
}
