/*
 * Serves CRM Plus settings for a company and dealer, the radio-button option lists for those
 * settings, and a preview and a test of the SMS interaction URL. Each action creates a new
 * CacParametroModulo and returns its result with 200. No action catches exceptions, so failures
 * are left to the Beltaro route attributes and the pipeline.
 */
using System.Collections.Generic;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Fabrica.Selrozo;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Atributos;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.CRM.Cadastros;
using MelveLin.DTO.Interfaces.Fabrica.Selrozo;
using MelveLin.DTO.Models.Veiculo;
using Microsoft.AspNetCore.Mvc;
using MelveLin.Utils.CNPComponentes;
using MelveLin.DTO.Models.Geral;
using MelveLin.Oficina.Modulo;
using MelveLin.DTO.Requests.Oficina;
using MelveLin.DTO.Requests.Veiculo;
using MelveLin.DTO.Requests.Geral;

namespace MelveLin.Controllers.CRM
{
    public partial class CacParametroController
    {
        [HttpGetBeltaro("InicializaParametrosCrmPlus/{empresa}/{revenda}")]
        public ActionResult<InicializaParametrosCrmPlusResult> InicializaParametrosCrmPlus(int empresa, int revenda)
        {
            // The Selrozo settings module is created here and handed in, so loading the CRM
            // settings also involves the carmaker's settings.
            return Ok(new MelveLin.CRM.Modulo.CacParametroModulo().InicializaParametrosCrmPlus(empresa, revenda, new MelveLin.Fabrica.Selrozo.Modulos.ToyParametroModulo()));
        }

        /// <summary>
        /// index goes straight to the module, which decides which option list to build. The
        /// attribute also receives 412 in its extra status array.
        /// </summary>
        [HttpGetBeltaro("RetornaListasParametrosCrmPlus/{index}", new int[]{412})]
        public ActionResult<List<RadioButtonsParametrosCrmPlusModel>> RetornaListasParametrosCrmPlus(int index)
        {
            return Ok(new MelveLin.CRM.Modulo.CacParametroModulo().RetornaRadioButtonsCrmPlus(index));
        }

        [HttpPostBeltaro("VisualizaUrlInteratividadeMensagemSms")]
        public ActionResult<string> VisualizaUrlInteratividadeMensagemSms(TestaUrlServicoModel model)
        {
            return Ok(new MelveLin.CRM.Modulo.CacParametroModulo().VisualizaUrlInteratividadeMensagemSms(model));
        }

        /// <summary>
        /// The URL arrives as a plain string parameter, unlike the model used by the preview
        /// action, and the module's string answer is returned unchanged.
        /// </summary>
        [HttpPostBeltaro("TestarUrlInteratividadeMensagemSms")]
        public ActionResult<string> TestarUrlInteratividadeMensagemSms(string url)
        {
            return Ok(new MelveLin.CRM.Modulo.CacParametroModulo().TestarUrlInteratividadeMensagemSms(url));
        }
    }
}
