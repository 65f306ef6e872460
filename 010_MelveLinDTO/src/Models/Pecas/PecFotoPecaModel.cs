/*
 * Adds a Capa marker that starts as 'N' unless it is set otherwise.
 */
using System.ComponentModel.DataAnnotations ;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Pecas;

public class PecFotoPecaModel : PecFotoPecaBaseModel{

	public char? Capa { get; set; } = 'N'; 

}
