/*
 * Carries one record of customer, address, dealer, invoice and vehicle fields as settable
 * properties with no logic. Strings start as null, numbers start as zero, and DataNotaFiscal stays
 * DateTime.MinValue until it is assigned.
 */
using System;

namespace MelveLin.DTO.Results.Fabrica.Scania;

public class ScaPesquisaNpsOwnerFeedbackVendasResult
{
    public int Empresa { get; set; }
    public int Revenda { get; set; }
    public int Cliente { get; set; }
    public string NomeCliente { get; set; }
    public string CpfCnpj { get; set; }
    /// <summary>
    /// The phone is split in two, with DddTelefone as an int and Telefone as a long, so the number
    /// is held as bare digits with no separators.
    /// </summary>
    public int DddTelefone { get; set; }
    public long Telefone { get; set; }
    public string UfCliente { get; set; }
    public string CidadeCliente { get; set; }
    public string Endereco { get; set; }
    public string Numero { get; set; }
    public string Bairro { get; set; }
    public int Cep { get; set; }
    public string NumeroDn { get; set; }
    public string NomeRevenda { get; set; }
    public string NomeEmpresa { get; set; }
    public DateTime DataNotaFiscal { get; set; }
    public long NumeroTitulo { get; set; }
    public string Chassis { get; set; }
    public string TipoModuloVenda { get; set; }
    public string TipoVenda { get; set; }
    public string ModeloVeiculo { get; set; }
    public int AnoFabricacao { get; set; }
    public string TipoFaturaVeiculos { get; set; }
    public string TipoProdutoVeiculo { get; set; }
    public string EmailCliente { get; set; }
}
