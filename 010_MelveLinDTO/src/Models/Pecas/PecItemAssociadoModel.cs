/*
 * Describes a linked item by its public code of up to 20 characters, its price, its description of
 * up to 90 characters and its stock code.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas;

public class PecItemAssociadoModel
{
    [MaxLength(20)]
    public string ItemEstoquePublico { get; set; }

    public double Preco { get; set; }

    [MaxLength(90)]
    public string DescricaoItem { get; set; }

    public int CodigoEstoque { get; set; } 
}
