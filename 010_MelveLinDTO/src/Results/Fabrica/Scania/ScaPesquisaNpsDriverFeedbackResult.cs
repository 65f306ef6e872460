/*
 * Carries one record of contact, customer, vehicle and consultant data as settable properties with
 * no logic or validation. Strings start as null and unset ints as zero. DataFechamento is a
 * non-nullable DateTime, so until assigned it reads as DateTime.MinValue, and a missing date
 * cannot be told apart from that value.
 */
using System;

namespace MelveLin.DTO.Results.Fabrica.Scania;

public class ScaPesquisaNpsDriverFeedbackResult
{
    public int Empresa { get; set; }
    public int Revenda { get; set; }
    public string SiglaBrasil { get; set; }
    public string NumeroDn { get; set; }
    public string Contato { get; set; }
    public string Email { get; set; }
    public string NomeMotorista { get; set; }
    public string Cnpj { get; set; }
    public string Cpf { get; set; }
    public int Cliente { get; set; }
    public string NomeCliente { get; set; }
    public string ModeloVeiculo { get; set; }
    public string Placa { get; set; }
    public DateTime DataFechamento { get; set; }
    public string Idioma { get; set; }
    public string NomeRevenda { get; set; }
    public string NomeEmpresa { get; set; }
    public string TipoCliente { get; set; }
    public string TipoOs { get; set; }
    public string TipoProdutoVeiculo { get; set; }
    public string DocumentoConsultor { get; set; }
    public string NomeConsultor { get; set; }
    public string MotivoAusencia { get; set; }
}
