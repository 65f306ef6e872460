/*
 * A filter on Empresa, Marca and Grupo with an optional description and item number; each property
 * is tied to a column name and bounded by validation.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Requests.Pecas;

public class PecItemFiltroGrupoMarcaRequest
{
    [Required]
    [Column("EMPRESA")]
    public int Empresa { get; set; }
    
    [Required]
    [MaxLength(4,ErrorMessage = "Campo pode ter no máximo 4 caracteres")]
    [Column("MARCA")]
    public string Marca { get; set; }
    
    [Required]
    [Column("GRUPO")]
    [Range(0,999,ErrorMessage = "Campo pode ter no máximo 3 digitos")]
    public int Grupo { get; set; }
    
    [MaxLength(90,ErrorMessage = "Campo pode ter no máximo 90 caracteres")]
    [Column("DES_ITEM_ESTOQUE")]
    public string? DescricaoItem { get; set; }
    
    /// <summary>
    /// A null ItemEstoque skips the Range check; a value such as 100000 fails the five-digit limit.
    /// </summary>
    [Range(0,99999,ErrorMessage = "Campo pode ter no máximo 5 digitos")]
    [Column("ITEM_ESTOQUE")]
    public int? ItemEstoque { get; set; }
}
