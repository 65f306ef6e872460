/*
 * Holds one content entry, made of a numeric code and a description of up to 1000 characters.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo;

public class VeiConteudoModel
{
    [Required]
    [Column("CONTEUDO")]
    public int Conteudo { get; set; }

    [Required]
    [MaxLength(1000)]
    [Column("DES_CONTEUDO")]
    public string DesConteudo { get; set; }
}
