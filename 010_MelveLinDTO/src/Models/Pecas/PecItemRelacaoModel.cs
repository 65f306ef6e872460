/*
 * Full relacao row: the inherited Empresa and ItemPublico key plus a Required ItemEstoque.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas;

public class PecItemRelacaoModel : PecItemRelacaoBaseModel
{
    [Required]
    public int ItemEstoque { get; set; }
}
