/*
 * Extends the special-class item record with two optional text fields that describe the stock
 * item.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Fabrica.Selrozo;
public class ToyItemClasseEspecialDetalhesModel : ToyItemClasseEspecialModel
{
    public string? itemEstoquePub { get; set; }
    public string? desItemEstoque { get; set; }
}
