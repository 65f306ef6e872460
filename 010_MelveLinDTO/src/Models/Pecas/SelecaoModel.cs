/*
 * Holds a code from 0 to 999 and a description of at most thirty characters.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas;

public class SelecaoModel
{
    [Range(0, 999)]
    public int Codigo { get; set; }
    [MaxLength(30)]
    public string Descricao { get; set; }
}
