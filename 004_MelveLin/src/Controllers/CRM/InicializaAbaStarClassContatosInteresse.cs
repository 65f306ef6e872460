/*
 * Declares an empty class, with no members or attributes, in the CRM controllers namespace.
 */
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.CRM;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.CRM
{
	public class InicializaAbaStarClassContatosInteresse
	{
	}
}
