/*
 * Describes one vehicle record lookup: FiltroFichaSegmentoModel carries the query keys, and
 * FichaSegmentoModel gathers the answer with one property per result set. Three sections
 * (cdsConDetFicha, cdsOSsRevisoes and cdsConFichaInfAdicVeiculo) hold a single object, and the
 * rest hold IEnumerable sequences of the row classes below. All row classes are plain property
 * bags with no behaviour. Nullable members mark columns that may be absent, while non-nullable
 * ints, bools and DateTimes read 0, false or DateTime.MinValue when unset.
 */
namespace MelveLin.DTO.Models.Oficina;

using System;
using System.Collections.Generic;

/// <summary>
/// Unlike FiltroConsultaModel, these keys are non-nullable and carry no [Required] check, so an
/// omitted Par_Empresa, Par_Revenda or INroOS arrives as 0. Usuario is a string here, not an int.
/// </summary>
public class FiltroFichaSegmentoModel
{	
	public int Par_Empresa { get; set; }
	public int Par_Revenda { get; set; }
	public string Usuario { get; set; }
    public int INroOS { get; set; }
    public string Chassi { get; set; }
    public bool CbxMovimentoGeral { get; set; }
    public bool CkbVisualizarTodosServicos { get; set; }
    public bool Contrato { get; set; }
}

/// <summary>
/// Every property starts as null until assigned, so a section that was never filled differs from
/// one set to an empty sequence, and enumerating an unfilled one throws. CdsConRevisaoVeiculo is
/// the only property named with a leading capital.
/// </summary>
public class FichaSegmentoModel
{	
	public CdsConDetFicha cdsConDetFicha { get; set; }
	public IEnumerable<CdsConFichaOpcional> cdsConFichaOpcional { get; set; }
	public IEnumerable<CdsConFichaProprietario> cdsConFichaProprietario { get; set; }
	public IEnumerable<CdsConFichaOS> cdsConFichaOS { get; set; }
	public IEnumerable<CdsAux1> cdsAux1 { get; set; }
	public IEnumerable<CdsConFichaMovimento> cdsConFichaMovimento { get; set; }
	public IEnumerable<CdsHistoricoSeguro> cdsHistoricoSeguro { get; set; }
	public IEnumerable<CdsConFichaObs> cdsConFichaObs { get; set; }
	public IEnumerable<CdsConFichaLocacao> cdsConFichaLocacao { get; set; }
	public IEnumerable<CdsConRevisaoVeiculo> CdsConRevisaoVeiculo { get; set; } 
	public IEnumerable<CdsConFichaMovHistConv> cdsConFichaMovHistConv { get; set; }    
	public IEnumerable<CdsConFichaReparoPend> cdsConFichaReparoPend { get; set; }
	/// <summary>
	/// This holds a single CdsOSsRevisoes rather than a sequence, unlike most neighbouring
	/// sections.
	/// </summary>
	public CdsOSsRevisoes cdsOSsRevisoes { get; set; } 
	public CdsConFichaInfAdicVeiculo cdsConFichaInfAdicVeiculo { get;set; } 
	public IEnumerable<CdsConFichaNecessidade> cdsConFichaNecessidade { get;set; }
}

/// <summary>
/// Single detail object. Apart from the nullable dates, renavam, especie_renavam,
/// edtDuracaoTestDrive and a few flags, its fields are strings, including km_media, so
/// numeric-looking values travel as text.
/// </summary>
public class CdsConDetFicha 
{
	public string chassi { get; set; }
	public string placa { get; set; }
	public string nome_marca { get; set; }
	public string des_modelo { get; set; }
	public string edtTipoVeiculo { get; set; }
	public int ano_fabricacao { get; set; }
	public int ano_modelo { get; set; }
	public string des_cor { get; set; }
	public string edtCombustivel { get; set; }
	public string km_media { get; set; }
	public string des_categoria_veiculo { get; set; }
	public string cep_origem { get; set; }
	public string nome_fantasia { get; set; }
	public string versao { get; set; }
	public string motor { get; set; }
	public string cilindrada { get; set; }
	public string cod_frota { get; set; }
	public string certificado { get; set; }
	public string identificacao { get; set; }
	public string pneus { get; set; }
	public string pacote { get; set; }
	public string des_pacote { get; set; }
	public string cor_carreta { get; set; }
	public string cabina { get; set; }
	public string cambio { get; set; }
	public string diferencial { get; set; }
	public string cod_chave { get; set; }
	public string observacao { get; set; }
	/// <summary>
	/// renavam is int?, so it can hold no value above 2,147,483,647.
	/// </summary>
	public int? renavam { get; set; }
	public string acabamento { get; set; }
	public DateTime? dta_primeira_venda { get; set; }
	public DateTime? dta_faturamento_fab { get; set; }
	public DateTime? dta_venda { get; set; }
	public DateTime? dta_entrega { get; set; }
	public string guia_importacao { get; set; }
	public DateTime? dta_guia_importacao { get; set; }
	public string doc_importacao { get; set; }
	public string pais_origem { get; set; }
	public string chassi_pais_origem { get; set; }
	public DateTime? dta_fim_garantia { get; set; }
	public string potencia_motor { get; set; }
	public DateTime? dta_producao { get; set; }
	/// <summary>
	/// lista_negra, revisao_antecipada and veiculo_test_drive are bool?, which gives three states:
	/// true, false and null for no value, while contrato is a plain bool.
	/// </summary>
	public bool? lista_negra { get; set; }
	public bool contrato { get; set; }
	public string alarme { get; set; }
	public string imobilizador { get; set; }
	public string radio { get; set; }
	public bool? revisao_antecipada { get; set; }
	public string obs_revisao_antecipada { get; set; }
	/// <summary>
	/// These six fields repeat those of CdsConFichaInfAdicVeiculo, but here the non-string ones are
	/// nullable, whereas that class uses plain int, bool and double.
	/// </summary>
	public string putipo_renavam { get;set; }
	public int? especie_renavam { get;set; }
	public string modelo_renavam { get;set; }
	public string grupo_manutencao  { get; set; } 
	public bool? veiculo_test_drive { get;set; }
	public double? edtDuracaoTestDrive { get; set; }
	public string eq_motor { get; set; }
	public string eq_potencia_tensao { get; set; }
	public string eq_entrega_startup { get; set; }
	public string eq_potencia_rpm { get; set; }
	public string eq_regime_operacao { get; set; }
	public string eq_startup { get; set; }
	public string eq_bomba_injetora { get; set; }
	public string eq_controlador { get; set; }
	public string eq_filtro_ar { get; set; }
	public string eq_so_cpl { get; set; }
	public string eq_transferencia { get; set; }
	public string eq_filtro_lubrificante { get; set; }
	public string eq_turbo { get; set; }
	public string eq_serie_modelo { get; set; }
	public string eq_filtro_combustivel { get; set; }
	public string eq_serie_gerador { get; set; }
	public string eq_garantia { get; set; }
	public string eq_filtro_dagua { get; set; }
}

public class CdsConFichaOpcional 
{	
	public string opcional_pub { get; set; }
	public string des_opcional { get; set; }
}

/// <summary>
/// cliente is an int, but revenda is a string here, unlike the int revenda in the OS and movement
/// rows.
/// </summary>
public class CdsConFichaProprietario 
{	
	public string proprietario_atual { get; set; }
	public int cliente { get; set; }
	public string nome { get; set; }
	public string revenda { get; set; }
	public DateTime? dta_aquisicao { get; set; }
}

/// <summary>
/// empresa and revenda are plain ints, but every other numeric column is nullable, so a row can
/// carry its company and branch keys with a null nro_os.
/// </summary>
public class CdsConFichaOS 
{	
	public int empresa { get; set; }
	public int revenda { get; set; }
	public int? nro_os { get; set; }
	public int? servico_externo { get; set; }
	public int? servico_interno { get; set; }
	public int? servico_revisao { get; set; }
	public int? servico_garantia { get; set; }
	public int? situacao_os { get; set; }
	public DateTime? dta_emissao { get; set; }
	public DateTime? dta_encerramento { get; set; }
	public int? numero_nota_fiscal { get; set; }
	public string serie_nota_fiscal { get; set; }
	public string tipo_transacao { get; set; }
	public int? contador { get; set; }
	public int? nro_virada { get; set; }
	public int? kilometragem { get; set; }
	public string nome_vendedor { get; set; }
	public string observacao { get; set; }
}

/// <summary>
/// nro_os and nro_lancamento are non-nullable here, while quantidade and maodeobra are strings, so
/// any arithmetic on them needs parsing first.
/// </summary>
public class CdsAux1 
{	
	public int empresa { get; set; }
	public int revenda { get; set; }
	public int nro_os { get; set; }
	public DateTime? dta_emissao { get; set; }
	public int nro_lancamento { get; set; }
	public string modelo_servico { get; set; }
	public string maodeobra { get; set; }
	public string des_resumida { get; set; }
	public string quantidade { get; set; }
	public string nome { get; set; }
}

/// <summary>
/// nro_os and nro_virada are strings here but int? in CdsConFichaOS, so matching rows across the
/// two lists needs a conversion.
/// </summary>
public class CdsConFichaMovimento 
{	
	public int empresa { get; set; }
	public int revenda { get; set; }
	public int? numero_nota_fiscal { get; set; }
	public string serie_nota_fiscal { get; set; }
	public int? contador { get; set; }
	public DateTime? dta_processamento { get; set; }
	public string tipo_transacao { get; set; }
	public string des_tipo_transacao { get; set; }
	public string nome_cliente { get; set; }
	public string nro_os { get; set; }
	public string tipo_os { get; set; }
	public string nro_virada { get; set; }
	public int? kilometragem { get; set; }
	public string nome_vendedor { get; set; }
	public string observacao { get; set; }
	public string venda_direta { get; set; }
}

/// <summary>
/// vlr_franquia is a non-nullable double that defaults to 0.0, so a missing deductible looks the
/// same as a zero one, while vlr_apolice and vlr_premio are double? and can show absence.
/// </summary>
public class CdsHistoricoSeguro 
{	
	public int tipo_seguro { get; set; }
	public string des_tipo_seguro { get; set; }
	public DateTime? dta_inicial { get; set; }
	public DateTime? dta_termino { get; set; }
	public DateTime? dta_venda { get; set; }
	public int seguradora { get; set; }
	public string nome_seguradora { get; set; }
	public double vlr_franquia { get; set; }
	public int? nro_apolice { get; set; }
	public double? vlr_apolice { get; set; }
	public double? vlr_premio { get; set; }
	public int? per_bonus { get; set; }
	public int? corretora { get; set; }
	public string nome_corretora { get; set; }
	public DateTime? dta_endosso { get; set; }
	public string chassi { get; set; }
	public bool? endosso { get; set; }
	public bool? possui_interesse_troca { get; set; }
}

public class CdsConFichaObs
{	
	public DateTime? dta_observacao { get; set; }
	public string des_observacao { get; set; }
}

/// <summary>
/// Every numeric field here, including empresa and revenda, is nullable; contrato is an int? code,
/// unlike the bool contrato in CdsConDetFicha.
/// </summary>
public class CdsConFichaLocacao 
{	
	public int? empresa { get; set; }
	public int? revenda { get; set; }
	public int? numero_nota_fiscal { get; set; }
	public string serie_nota_fiscal { get; set; }
	public string tipo_transacao { get; set; }
	public int? contador { get; set; }
	public DateTime? dta_entrada_saida { get; set; }
	public int? contrato { get; set; }
	public int? vendedor { get; set; }
	public string nome { get; set; }
	public string status { get; set; }
}

public class CdsConRevisaoVeiculo 
{	
	public int empresa { get; set; }
	public int revenda { get; set; }
	public int nro_os { get; set; }
	public DateTime? dta_emissao { get; set; }
	public int kilometragem { get; set; }
	public string des_resumida { get; set; }
}

/// <summary>
/// numero_nota_fiscal and nro_os are strings here, unlike the int? numero_nota_fiscal of the other
/// invoice rows.
/// </summary>
public class CdsConFichaMovHistConv 
{	
	public int empresa { get; set; }
	public int revenda { get; set; }
	public string numero_nota_fiscal { get; set; }
	public string serie_nota_fiscal { get; set; }
	public DateTime? dta_entrada_emissao { get; set; }
	public string nro_os { get; set; }
	public DateTime? dta_entrada_abertura_os { get; set; }
}

/// <summary>
/// contato is an int here, while the request classes use a long Contato, so values above
/// 2,147,483,647 cannot pass through this row.
/// </summary>
public class CdsConFichaReparoPend 
{	
	public int empresa { get; set; }
	public int revenda { get; set; }
	public int contato { get; set; }
	public DateTime? dta_contato { get; set; }
	public string des_solicitacao { get; set; }
	public string tipo_servico_os { get; set; }
	public DateTime? dta_provavel { get; set; }
	public string des_motivo { get; set; }
	public string des_diagnostico { get; set; }
}

/// <summary>
/// dta_emissao and kilometragem are non-nullable, so an unset row reads DateTime.MinValue and 0;
/// nro_os is a string.
/// </summary>
public class CdsOSsRevisoes 
{	
	public string dn { get; set; }
	public string nro_os { get; set; }
	public DateTime dta_emissao { get; set; }
	public int kilometragem { get; set; }
	public string nome_revenda { get; set; }
}

/// <summary>
/// Non-nullable form of the matching CdsConDetFicha fields: an absent especie_renavam,
/// veiculo_test_drive or edtDuracaoTestDrive becomes 0, false or 0.0.
/// </summary>
public class CdsConFichaInfAdicVeiculo 
{
	public string putipo_renavam { get; set; }
	public int especie_renavam { get; set; }
	public string modelo_renavam { get; set; }
	public string grupo_manutencao { get; set; }
	public bool veiculo_test_drive { get; set; }
	public double edtDuracaoTestDrive { get; set; }
}

public class CdsConFichaNecessidade 
{	
	public string necessidade_especial { get; set; }
	public string des_necessidade_especial { get; set; }
}
