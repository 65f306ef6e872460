/*
 * Carries one record of customer, contact, vehicle, dealer and consultant fields as plain settable
 * properties. NumeroOs is an int, while CpfCnpj, Placa and NumeroDn stay strings. DataServico,
 * DataFechamento and DataNotaFiscal are non-nullable DateTime members, so any that is left unset
 * reads as DateTime.MinValue rather than null.
 */
using System;

namespace MelveLin.DTO.Results.Fabrica.Scania;

public class ScaPesquisaNpsOwnerFeedbackServicosResult
{
    public int Empresa { get; set; }
    public int Revenda { get; set; }
    public int Cliente { get; set; }
    public string NomeCliente { get; set; }
    public string CpfCnpj { get; set; }
    public string ContatoOficina { get; set; }
    public string CelularContato { get; set; }
    public string EmailContato { get; set; }
    public int NumeroOs { get; set; }
    public DateTime DataServico { get; set; }
    public DateTime DataFechamento { get; set; }
    public DateTime DataNotaFiscal { get; set; }
    public string Placa { get; set; }
    public string Chassis { get; set; }
    public string TipoOs { get; set; }
    public string TipoVeiculo { get; set; }
    public string MarcaVeiculo { get; set; }
    public string ModeloVeiculo { get; set; }
    public string TipoCliente { get; set; }
    public string NumeroDn { get; set; }
    public string CidadeRevenda { get; set; }
    public string NomeEmpresa { get; set; }
    public string NomeConsultor { get; set; }
    public string CpfConsultor { get; set; }
    public string CodigoConcessionaria { get; set; }
    public string FilialConcessionaria { get; set; }
    public string GrupoConcessionaria { get; set; }
}
