/*
 * Request models for goal setting, built as a chain: an abstract base with company and reseller, a
 * level adding seller and date, and requests adding user, day type, note or new goal values.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.VEP;

public abstract class DefinicaoDeMetasBaseModel
{
    [Required]
    public int Empresa { get; set; }
    [Required]
    public int Revenda { get; set; }
}

public class VendedorCalendarioModel : DefinicaoDeMetasBaseModel
{
    [Required]
    public int Vendedor { get; set; }
    [Required]
    public DateTime DataProcessamento { get; set; }
}

public class RequestMetaEVendedoresModel : DefinicaoDeMetasBaseModel
{
    [Required]
    public int Usuario { get; set; }
    /// <summary>
    /// Nullable here, unlike the Required DataProcessamento inherited by the seller-level requests.
    /// </summary>
    public DateTime? DataProcessamento { get; set; }
}

public class RequestVendedorModel: VendedorCalendarioModel
{
    [Required]
    [RegularExpression("[12FN]", ErrorMessage = "Use: 1 -> Só Manhã  2 -> Só Tarde  F -> Feriado  N -> Normal")]
    public char TipoDoDia { get; set; }
}

public class RequestVendedorObservacaoModel: VendedorCalendarioModel
{
    /// <summary>
    /// At most 4000 characters; null passes MaxLength.
    /// </summary>
    [MaxLength(4000)]
    public string? Observacao { get; set; }
}

public class RequestAlteraMetaVendedor: VendedorCalendarioModel
{
    public double VendaObjetivo { get; set; }
    public int? QuantidadeContatos { get; set; }
    public double? LucroObjetivo { get; set; }
    public double? ValorTicketMedio { get; set; }
}
