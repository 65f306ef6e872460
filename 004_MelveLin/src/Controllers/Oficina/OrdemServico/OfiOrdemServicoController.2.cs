/*
 * Serves workshop service-order endpoints, each of which hands its request straight to a module
 * and wraps what comes back: a sub-order report sent as a PDF file, print data for an order, the
 * maintenance dataset, and the calculate and confirm steps for multi-service time entries. The two
 * module fields below are built once per controller instance and shared by its actions. Other
 * collaborators are created fresh on every call and passed into the module method. No action here
 * catches exceptions, so any failure propagates out of the action.
 */
using MelveLin.ExceptionManager;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.Televendas;
using MelveLin.DTO.Requests.BeltaroAutoIntegrador;
using MelveLin.DTO.Requests.Oficina.OrdemServico;
using MelveLin.DTO.Responses.FluxoOficina.Agendamento;
using MelveLin.DTO.Responses.Geral;
using MelveLin.DTO.Results.Oficina.Atendimento;
using MelveLin.Geral.Compartilhado.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Atributos;
using MelveLin.Infra.Interfaces;
using MelveLin.Modulos.Geral.Cadastro;
using MelveLin.Oficina.Model;
using MelveLin.Oficina.Modulo;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Model;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using MelveLin.Faturamento.Modulo;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulo;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.DTO.Models.Oficina.Checklist;
using MelveLin.Oficina.Modulo;
using MimeKit;
using MelveLin.Application.Oficina.Modulo;
using System.Collections.Generic;
using MelveLin.Oficina.Model;
using MelveLin.DTO.Results;
using System.Collections.Generic;
using MelveLin.Pecas.Modulos;
using MelveLin.Modulos.Geral;
using MelveLin.Geral.Modulo;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace MelveLin.Controllers.Oficina.OrdemServico
{
    public partial class OfiOrdemServicoController
    {
        #region Instâncias

        /// <summary>
        /// Produces the sub-order report bytes, and only RelOrdemServicoSubOrdem uses it.
        /// </summary>
        private readonly RelatorioSubOrdemModulo relatorioSubOrdemModulo = new RelatorioSubOrdemModulo();
        /// <summary>
        /// Both the calculate and the confirm actions for multi-service entries go through this one
        /// instance within a controller object. The fully qualified name pins the type to
        /// MelveLin.Oficina.Modulo.
        /// </summary>
        private readonly MelveLin.Oficina.Modulo.OfiAbaMultiplosServicosModulo ofiAbaMultiplosServicosModulo = new MelveLin.Oficina.Modulo.OfiAbaMultiplosServicosModulo();
        #endregion

        /// <summary>
        /// The report bytes go out as a file named ordemServicoSubOrdem.pdf with the
        /// application/pdf content type. The name is fixed, so every request gets the same file
        /// name whatever the order.
        /// </summary>
        [HttpPostBeltaro("/Oficina/OrdemServico/RelSubOrdem")]
        public ActionResult<byte[]> RelOrdemServicoSubOrdem(RelOrdemServicoSubOrdemRequest model)
            => new FileResponse(relatorioSubOrdemModulo.GerarRelatorio(model), "ordemServicoSubOrdem.pdf", "application/pdf");

        #region Imprimir OS
        
        #region Imprimir OS Beltaro AutoIntegrador
        /// <summary>
        /// Gera impressão da OS Lorneren Motos
        /// </summary>        
        [HttpPostBeltaro("/Oficina/OrdemServico/GeraImpressaoOSLornerenMotos", new int[] { 200, 500 })]
        public ActionResult<List<object>> GeraImpressaoOSLornerenMotos(ImprimirOrdemServicoParametrosModel parametros)
        {
            // A new MobileCheckinOficinaModulo is built on each request and handed to the print
            // routine as the collaborator it works with.
            return ofiOrdemServicoModulo.GeraImpressaoOSLornerenMotos(parametros, new MelveLin.Mobile.Modulo.MobileCheckinOficinaModulo());
        }

        #endregion
        #endregion

        /// <summary>
        /// AbreDataSet OS Manutenção
        /// </summary>
        [HttpPostBeltaro("AbreDataSetManutencao", HttpStatusCode412)]
        public ActionResult<RetornaDataSet> AbreDataSet(TelaManutencaoRequest request,bool perguntaSimNao = false)
        {
            // perguntaSimNao is false when the caller does not send it. A new
            // SelPecaPaiSelectionModulo is created per request and passed along with it, and the
            // module result is returned as a 200.
            return Ok(ofiOrdemServicoModulo.AbreDataSet(request, new MelveLin.Pecas.Modulos.SelPecaPaiSelectionModulo(), perguntaSimNao));
        }

        /// <summary>
        /// Calcula o apontamento de múltiplos serviços
        /// </summary>
        [HttpPostBeltaro("/Oficina/OrdemServico/ApontamentoMultiplosServicos/Calcular", new int[] { 201, 412 })]
        public ActionResult<RetornaAtualizaRennotiaFinal> CalcularApontamentoMultServicos(CalcApontamentoMultServRequest request)
            => Ok(ofiAbaMultiplosServicosModulo.CalcularApontamentoMultServicos(request));


        /// <summary>
        /// Recebe grid e confirma no RENNOTIA
        /// </summary>
        [HttpPostBeltaro("/Oficina/OrdemServico/ApontamentoMultiplosServicos/Confirmar", new int[] { 201, 412 })]
        public ActionResult<RetornaAtualizaRennotiaFinal> ConfirmarRennotia(BotaoConfirmarRequest request)
            => Ok(ofiAbaMultiplosServicosModulo.ConfirmarRennotia(request, new MelveLin.Application.Oficina.Modulo.TorreControleModulo()));
    }
}
