using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Results.Oficina;

/// <summary>
/// This is the fullest level of a chain of classes, Base, Excluir, Incluir and this one, each
/// adding fields.
/// </summary>
public class OfiFichaSeguimentoUsuarioVeiculo : OfiFichaSeguimentoUsuarioVeiculoIncluir
{
    [Required]
    [MaxLength(70)]
    public string Nome { get; set; }

    /*
     * /// <summary>
    /// TP_DEPEND CHAR(1)
    /// </summary>
    great 'E' - > Empregado, 'D' - > Dependente, NULL - > null
     */

    public char? TipoDependente { get; set; }
}
