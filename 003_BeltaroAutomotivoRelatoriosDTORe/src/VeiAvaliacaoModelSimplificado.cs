/*
 * Holds one record of vehicle data whose validation rules come only from DataAnnotations
 * attributes.
 */
using System.ComponentModel.DataAnnotations;

namespace Beltaro.Automotivo.Relatorios.DTO.Requests;

public class VeiAvaliacaoModelSimplificado
{
    [Required]
    public int Empresa { get; set; }
    public int? Revenda { get; set; }
    public int Avaliacao { get; set; }
    public DateTime? Agora { get; set; }
    [MaxLength(40)]
    public string? Modelo { get; set; }
    /// <summary>
    /// DtaValidade is nullable, so Required does reject a missing date here. Combustivel,
    /// Kilometragem, Cliente and the two year fields are non-nullable, so an absent value stays at
    /// its default ('\0' or 0) and passes.
    /// </summary>
    [Required]
    public DateTime? DtaValidade { get; set; }
    [Required]
    public char Combustivel { get; set; }
    [Required]
    public int Kilometragem { get; set; }
    /// <summary>
    /// Required rejects null, empty or whitespace plates and MaxLength(7) rejects longer ones:
    /// "ABC1234" passes, "ABC-1234" fails.
    /// </summary>
    [Required]
    [MaxLength(7)]
    public string? Placa { get; set; }
    [Required]
    public int AnoModelo { get; set; }
    [Required]
    public int AnoFabricacao { get; set; }
    public char? ReciboTrans { get; set; }
    public char? IpvaPago { get; set; }
    [Required]
    public int Cliente { get; set; }
    public char? LicenciamentoPago { get; set; }
    public int? EmpresaVendedor { get; set; }
    public int? RevendaVendedor { get; set; }
    public int? Vendedor { get; set; }
    public char? ElegivelRenault { get; set; }
    public long? IdTipoVeiculo { get; set; }
    public decimal? ValPrimeiraAvaliacao { get; set; }
    [MaxLength(17)]
    public string? Chassi { get; set; }
    public decimal? ValBaseCliente { get; set; }
    [MaxLength(10)]
    public string? Cor { get; set; }
    public string? CNPJ { get; set; }
}
