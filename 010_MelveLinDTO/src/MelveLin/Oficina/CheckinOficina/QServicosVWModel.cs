/*
 * Extends QServicosModel with an IdVwbCorServico string.
 */
using MelveLin.DTO.Models;

namespace MelveLin.Oficina.CheckinOficina;

public class QServicosVWModel: QServicosModel
{
	public string IdVwbCorServico { get; set; }
}
