/*
 * Extends the base record with Usuario, an Observacao of up to 400 characters and a nullable char
 * ExibeCarclick.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.VW;

public class VwbVeicSitecarclickModel : VwbVeicSitecarclickBaseModel
{
    [Required]
    [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
    [Column("USUARIO")]
    public int Usuario { get; set; }

    /// <summary>
    /// MaxLength lets null through, so only strings longer than 400 characters fail.
    /// </summary>
    [MaxLength(400)]
    [Column("OBSERVACAO")]
    public string Observacao { get; set; }

    [Column("EXIBE_CARCLICK")]
    public char? ExibeCarclick { get; set; }
}
