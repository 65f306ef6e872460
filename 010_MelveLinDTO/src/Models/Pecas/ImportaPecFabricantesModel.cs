/*
 * Wraps an Arquivo string that Required rejects when it is null, empty or blank.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Pecas;

public class ImportaPecFabricantesModel{

	[Required]
	public string Arquivo { get; set; }

}
