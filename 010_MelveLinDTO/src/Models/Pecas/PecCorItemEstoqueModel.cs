/*
 * Maps rows with ID and NOME columns: a base type with the required Id, and a derived type adding
 * a Nome of at most 50 characters, plus a request holding one Selecionados string.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Pecas;

public class PecCorItemEstoqueBaseModel
{
    /// <summary>
    /// Tabela: peccorgrupoe
    /// Coluna: codigo
    /// </summary>
    [Required]
    [Column("ID")]
    public int Id { get; set; }
}

public class PecCorItemEstoqueModel : PecCorItemEstoqueBaseModel
{
    /// <summary>
    /// Tabela: peccorgrupoe
    /// Coluna: nome 
    /// </summary>
    [MaxLength(50)]
    [Column("NOME")]
    public string Nome { get; set; }
}

public class SelRegistroCorItemEstoqueRequest
{
    public string Selecionados { get; set; }
}
