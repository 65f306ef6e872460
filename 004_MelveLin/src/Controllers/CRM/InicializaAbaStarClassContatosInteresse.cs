using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.CRM;
using Microsoft.AspNetCore.Mvc;
using static MelveLin.CRM.Modulo.Linxux_CRM_000000000000037Modulo;

namespace MelveLin.Controllers.CRM
{
	/// <summary>
	/// Empty class; it declares no members or endpoints.
	/// </summary>
	public class InicializaAbaStarClassContatosInteresse
	{
	}
}
