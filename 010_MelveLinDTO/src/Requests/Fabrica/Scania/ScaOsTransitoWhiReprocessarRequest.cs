/*
 * Holds the list of records chosen for reprocessing, each given as a base model.
 */
using System.Collections.Generic;
using MelveLin.DTO.Models.Fabrica.Scania;

namespace MelveLin.DTO.Requests.Fabrica.Scania
{
	public class ScaOsTransitoWhiReprocessarRequest
	{
		public List<ScaOsTransitoWhiBaseModel> Sequencias { get; set; }
	}
}
