/*
 * Single POST action that returns closed service orders for the workshop dashboard, delegating the
 * whole query to OficinaOsEncerradasModulo.
 */
using MelveLin.DTO.Models.Gerencial;
using MelveLin.DTO.Models.Gerencial.Oficina;
using MelveLin.Gerencial.Modulos.Oficina;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;

namespace MelveLin.Controllers.Gerencial.Oficina
{
    [Route("ConsultaGerencial/Oficina/OsEncerradas")]
    [ApiController]
    public class OficinaOsEncerradasController : ControllerBase
    {
        /// <summary>
        /// Consulta gerencial de OsEncerradas do Módulo Oficina conforme parâmetros enviados por POST.
        /// </summary>
        /// <param name="consultaGerencialConsulta">Objeto gerencial de parâmetros para realizar a consulta</param>
        /// <returns>Retorna os valores obtidos na consulta para serem exibidos no dashboard gerencial.</returns>
        [HttpPost]
        [Route("")]
        public List<OficinaOsEncerradasModel> ConsultaOficinaOsEncerradas(GerencialConsultaModel consultaGerencialConsulta, bool mock = false)
        {
            List<OficinaOsEncerradasModel> dados = new OficinaOsEncerradasModulo().ConsultaOficinaOsEncerradas(consultaGerencialConsulta);

            // When mock is set and the module returned nothing, one default-valued model is added
            // so the response is never empty. Otherwise the module's list is returned untouched.
            if (mock && dados.Count == 0)
            {
                dados.Add(new OficinaOsEncerradasModel());
            }

            return dados;
        }
    }
}
