using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas;

/// <summary>
/// Request to change a counter sale's validity date. Every field is non-nullable, so [Required]
/// cannot catch a missing value.
/// </summary>
public class PecAlteraValidadeModel
{
    /// <summary>
    /// Empresa.
    /// </summary> 
    [Required]
    public int Empresa { get; set; }

    /// <summary>
    /// Revenda.
    /// </summary> 
    [Required]
    public int Revenda { get; set; }

    /// <summary>
    /// Código do Usuário.
    /// </summary> 
    [Required]
    public int CodigoUsuario { get; set; }

    /// <summary>
    /// Código do Atendimento Balcão.
    /// </summary> 
    [Required]
    public long CodigoAtendimentoBalcao { get; set; }

    /// <summary>
    /// Nova data da Validade.
    /// </summary> 
    [Required]
    public DateTime NovaDataValidade { get; set; }
}
