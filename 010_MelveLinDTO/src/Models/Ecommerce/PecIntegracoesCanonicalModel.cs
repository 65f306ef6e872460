/*
 * Extends the canonical key with CANONICAL_MODEL, a required string of at most 30 characters,
 * giving the full row shape.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Ecommerce;

public class PecIntegracoesCanonicalModel : PecIntegracoesCanonicalBaseModel
{
    [Required]
    [MaxLength(30)]
    [Column("CANONICAL_MODEL")]
    public string CanonicalModel { get; set; } = default!;
}
