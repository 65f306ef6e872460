/*
 * Exposes HTTP endpoints to read, insert, change and delete the Simples Nacional ICMS percentage
 * records of an Empresa and Revenda, passing all data work to one FatIcmsSimplesNacionalModulo.
 * Each action answers 200 with the result or a fixed message. PUT and DELETE first ask the module
 * whether the Empresa/Revenda/Ano/Mes key exists, and answer 400 with a text when it does not.
 * Exceptions from the module calls are turned by Conexao's singleton into a list of user messages,
 * which is sent with status 400.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Faturamento.Modulo;
using MelveLin.Utils;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Faturamento.Cadastros
{
    [Route("Faturamento/Cadastros/PctICMSSimplesNacional")]
    [ApiController]
    public class FatIcmsSimplesNacionalController : ControllerBase
    {
        /// <summary>
        /// Created once per controller instance, and ASP.NET Core builds a controller for each
        /// request by default, so this field itself is not shared between requests.
        /// </summary>
        private FatIcmsSimplesNacionalModulo modulo = new FatIcmsSimplesNacionalModulo();

        [AcceptVerbs("GET")]
        [Route("GetPctICMSSimplesNacional/{Empresa}/{Revenda}")]
        public ActionResult<FatIcmsSimplesNacionalModel> GetPcICMSSimplesNacional(int Empresa, int Revenda)
        {
            try
            {
                // Example: GET
                // Faturamento/Cadastros/PctICMSSimplesNacional/GetPctICMSSimplesNacional/1/3 binds
                // Empresa=1 and Revenda=3 from the combined class and action routes.
                return Ok(modulo.GetFatMntPctICMSSimplesNacional(Empresa, Revenda));
            }
            catch (Exception ex)
            {
                List<string> list = Conexao.GetInstance().RetornaMensagemUsuario(ex);
                return StatusCode(400, list);
            }
        }

        [AcceptVerbs("POST")]
        [Route("PostPctICMSSimplesNacional")]
        public ActionResult PostPctICMSSimplesNacional(FatIcmsSimplesNacionalModel model)
        {
            try
            {
                modulo.PostFatMntPctICMSSimplesNacional(model);
                return Ok("Manutenção dos % do ICMS do Simples Nacional inserido(a) com sucesso!");
            }
            catch (Exception ex)
            {
                List<string> list = Conexao.GetInstance().RetornaMensagemUsuario(ex);
                return StatusCode(400, list);
            }
        }

        [AcceptVerbs("PUT")]
        [Route("PutPctICMSSimplesNacional/{Ano}/{Mes}")]
        public ActionResult PutPctICMSSimplesNacional(FatIcmsSimplesNacionalModel model, int Ano, int Mes)
        {
            // The body supplies Empresa and Revenda, while Ano and Mes come from the route. This
            // check runs outside the try, so an exception raised here is not converted to the
            // message list below. A missing key is answered with a single string, not a list.
            if (!modulo.VerificaBanco(model.Empresa, model.Revenda, Ano, Mes))
            {
                return StatusCode(400, $"Erro ao identificar o campo Ano {Ano} e Mes {Mes}");
            }

            try
            {
                modulo.PutFatMntPctICMSSimplesNacional(model, Ano, Mes);
                return Ok("Manutenção dos % do ICMS do Simples Nacional alterado com sucesso!");
            }
            catch (Exception ex)
            {
                List<string> list = Conexao.GetInstance().RetornaMensagemUsuario(ex);
                return StatusCode(400, list);
            }
        }

        [AcceptVerbs("DELETE")]
        [Route("DeletePctICMSSimplesNacional/{Empresa}/{Revenda}/{Ano}/{Mes}")]
        public ActionResult DeletePctICMSSimplesNacional(int Empresa, int Revenda, int Ano, int Mes)
        {
            if (!modulo.VerificaBanco(Empresa, Revenda, Ano, Mes))
            {
                return StatusCode(400, $"Erro ao identificar o campo Ano {Ano} e Mes {Mes}");
            }

            try
            {
                modulo.DeleteFatMntPctICMSSimplesNacional(Empresa, Revenda, Ano, Mes);
                return Ok("Manutenção dos % do ICMS do Simples Nacional excluído(s) com sucesso!");
            }
            catch (Exception ex)
            {
                List<string> list = Conexao.GetInstance().RetornaMensagemUsuario(ex);
                return StatusCode(400, list);
            }
        }
    }
}
