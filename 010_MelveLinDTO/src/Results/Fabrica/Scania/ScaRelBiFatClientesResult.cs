/*
 * Carries one record that joins vehicle, customer, amount, item, time, OS and address fields, as
 * settable properties with no logic or checks. Its dates are non-nullable DateTime values, so any
 * that is left unset reads as DateTime.MinValue.
 */
using System;

namespace MelveLin.DTO.Results.Fabrica.Scania;

public class ScaRelBiFatClientesResult
{
    public string DealerId { get; set; }
    public DateTime DateBase { get; set; }
    public string IdentificacaoVeiculo { get; set; }
    public string Modelo { get; set; }
    public int AnoFabricacao { get; set; }
    public string Cliente { get; set; }
    public string CnpjCpf { get; set; }
    public int ClienteCodigo { get; set; }
    public string TipoDoCliente { get; set; }
    /// <summary>
    /// ValorCobrado, FaturamentoLiquido and ValorImpostos are separate doubles. The class derives
    /// none of them from the others, so they agree only as far as whoever fills the object makes
    /// them agree.
    /// </summary>
    public double ValorCobrado { get; set; }
    public double FaturamentoLiquido { get; set; }
    public double ValorImpostos { get; set; }
    public int Linha { get; set; }
    public string CodPecaBalcao { get; set; }
    public string CodPecaOficina { get; set; }
    public double QuantidadeItem { get; set; }
    public double TempoPrevisto { get; set; }
    public double TempoAplicado { get; set; }
    public string CodMOOficina { get; set; }
    public int Km { get; set; }
    public string PecaBalcao { get; set; }
    public string PecaOficina { get; set; }
    public string MOOficina { get; set; }
    public int Os { get; set; }
    /// <summary>
    /// Opening and closing each use two full DateTime members, one named for the date and one for
    /// the time, and nothing here keeps each pair consistent.
    /// </summary>
    public DateTime DataAbertura { get; set; }
    public DateTime HorarioAbertura { get; set; }
    public DateTime DataFechamentoOS { get; set; }
    public DateTime HorarioFechamentoOS { get; set; }
    public string StatusOS { get; set; }
    public string TipoOS { get; set; }
    public string Agrupamento { get; set; }
    public string Vendedor { get; set; }
    public int NumeroSerieNF { get; set; }
    public string Marca { get; set; }
    public string Endereco { get; set; }
    public string Numero { get; set; }
    public string Bairro { get; set; }
    public string Complemento { get; set; }
    public string Cidade { get; set; }
    public string Uf { get; set; }
    /// <summary>
    /// Cep and Telefone are strings here, so leading zeros and punctuation are kept exactly as
    /// given.
    /// </summary>
    public string Cep { get; set; }
    public string Pais { get; set; }
    public string Telefone { get; set; }
    public string NfCancelada { get; set; }
    public string OrigemVenda { get; set; }
    public int DifCriacaoAgendInicioServico { get; set; }
    public string UsuarioCriacaoAgendamento { get; set; }
    public string ResponsavelAprovacaoCkl { get; set; }
    public string ResponsavelRecuperacaoVP { get; set; }
}
