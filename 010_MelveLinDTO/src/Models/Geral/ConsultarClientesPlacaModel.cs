using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Geral;

/// <summary>
/// Filters for a search by customer or plate. Every field may be null.
/// </summary>
public class BuscaClientePlaca
{
    /// <summary>
    /// Código do cliente
    /// </summary>
    public int? Cliente { get; set; }

    /// <summary>
    /// Nome do cliente, deve ter até 70 caracteres
    /// </summary>
    [MaxLength(70)]
    public string? Nome { get; set; }

    /// <summary>
    /// Este número deve ter até 10 dígitos e conter apenas valores numéricos, ou seja, nenhum caractere não numérico como letra, ponto ou vírgula.
    /// </summary>
    [Range(0, 9_999_999_999)]
    public string? Telefone { get; set; }

    /// <summary>
    /// A placa do chassi deve ter até 7 caracteres
    /// </summary>
    [MaxLength(7)]
    public string? Placa { get; set; }

    /// <summary>
    /// O número DN deve ter até 6 dígitos
    /// </summary>
    [MaxLength(6)]
    public string? NumeroDN { get; set; }
}

/// <summary>
/// Search row with the plate and chassis of the vehicle that matched.
/// </summary>
public class BuscaClientePlacaResponse : ConsultaClientesModel
{
    public string? Placa { get; set; }
    public string? Chassi { get; set; }
}
