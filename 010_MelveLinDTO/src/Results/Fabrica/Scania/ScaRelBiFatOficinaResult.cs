/*
 * Carries one record of vehicle, customer, OS, totals, labour, item, account and address fields as
 * settable properties with no logic. Only DateBase is a DateTime; any formatting or parsing of the
 * other dates happens outside this class.
 */
using System;

namespace MelveLin.DTO.Results.Fabrica.Scania;

public class ScaRelBiFatOficinaResult
{
    public string DealerId { get; set; }
    public DateTime DateBase { get; set; }
    public string Concessionaria { get; set; }
    public string IdentificacaoVeiculo { get; set; }
    public string Modelo { get; set; }
    public int AnoFabricacao { get; set; }
    public string Cliente { get; set; }
    public int ClienteCodigo { get; set; }
    public int Os { get; set; }
    public string TipoOS { get; set; }
    public string NomeMotorista { get; set; }
    public string CelularMotorista { get; set; }
    /// <summary>
    /// The five totals are independent doubles. TotalGeral is not computed from the other four
    /// here, so nothing makes it equal their sum.
    /// </summary>
    public double TotalMercadorias { get; set; }
    public double TotalCombustiveisLubrificantes { get; set; }
    public double TotalServicosTerceiros { get; set; }
    public double TotalServicosProprios { get; set; }
    public double TotalGeral { get; set; }
    public string DesItemEstoque { get; set; }
    public string DesMaoObra { get; set; }
    public string DescricaoServicosProprios { get; set; }
    public double TempoPrevisto { get; set; }
    public double TempoAplicado { get; set; }
    public string SiglaMecanico { get; set; }
    public double ValorCobrado { get; set; }
    public double FaturamentoLiquido { get; set; }
    public double ValorImpostos { get; set; }
    public int Linha { get; set; }
    public string Produto { get; set; }
    public double QuantidadeItem { get; set; }
    /// <summary>
    /// DataAbertura, HorarioAbertura, DataFechamentoOS and HorarioFechamentoOS are strings, unlike
    /// DateBase, so an unset value stays null instead of DateTime.MinValue.
    /// </summary>
    public string DataAbertura { get; set; }
    public string HorarioAbertura { get; set; }
    public int Km { get; set; }
    public string Cidade { get; set; }
    public string Agrupamento { get; set; }
    /// <summary>
    /// FilialDeb, DeptoDeb and DeptoCred are ints, so zero is both the default and a possible real
    /// value.
    /// </summary>
    public int FilialDeb { get; set; }
    public int DeptoDeb { get; set; }
    public int DeptoCred { get; set; }
    public string DataFechamentoOS { get; set; }
    public string StatusOS { get; set; }
    public string HorarioFechamentoOS { get; set; }
    public int SkillCode { get; set; }
    public int LocalSkillCode { get; set; }
    public string TipoDoCliente { get; set; }
    public string Vendedor { get; set; }
    public int NumeroSerieNF { get; set; }
    public string Garantia { get; set; }
    /// <summary>
    /// The three duration members are whole ints, so any fraction is lost before the value reaches
    /// this object. A source value of 1.9 days has to become 1 or 2 first.
    /// </summary>
    public int EntradaAteSaidaOficinaEmDias { get; set; }
    public int AberturaAteFechamentoOsEmDias { get; set; }
    public int HorAbertOsAteHorFechamOsEmHoras { get; set; }
    public string Marca { get; set; }
    public string Endereco { get; set; }
    public string Numero { get; set; }
    public string Bairro { get; set; }
    public string Complemento { get; set; }
    public string Uf { get; set; }
    public string Cep { get; set; }
    public string Pais { get; set; }
    public string Telefone { get; set; }
    public string FaturamentoMes { get; set; }
    public string OrigemVenda { get; set; }
}
