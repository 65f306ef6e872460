/*
 * Serves a segment record screen under Oficina/FichaSegmento. One GET builds the initial screen
 * state for a company, and two POSTs run a filtered search and open a single result. Each action
 * delegates to one module instance created with the controller and wraps the result in r<...>. Any
 * exception becomes HTTP 400 with a user message from Conexao. The obsolete mark records that the
 * route says Segmento while the data comes from the Seguimento table.
 */
using MelveLin.DTO.Models.Oficina;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Oficina
{
    [ApiController]
    [Obsolete("Rota está se refirindo a Segmento e utilizando a tabela Seguimento")]
    [Route("Oficina/FichaSegmento")]
    public class FichaSegmentoController : ControllerBase
    {
        private readonly OfiConFichaSegmentoModulo fichaSegmentoModulo = new ();

        [HttpGet]
        [Route("RetornaOnShow/{empresa}")]
        public Microsoft.AspNetCore.Mvc.ActionResult RetornaOnShow(int empresa)
        {
            try
            {
                // The response is a one-element list holding the initial form state: Acao 0,
                // Status "00000", and the requested company echoed back in FPar_Empresa.
                var retornaOnShow = new List<RetornaOnShowModel>
                {
                    new RetornaOnShowModel
                    {
                        Acao =  0,
                        Status = "00000",
                        VariaveisForm = new VariaveisForm
                        {
                            FPar_Empresa = empresa,
                        }
                    }
                };
                
                // This is set after construction by indexing the single element built above, with
                // vehicle models loaded for the same company.
                retornaOnShow[0].cdsModeloVeiculo = fichaSegmentoModulo.GetModeloVeiculo(empresa);

                return Ok(new r<List<RetornaOnShowModel>>(retornaOnShow));
            }
            catch (Exception ex)
            {
                var mensagens = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                // Every failure is reported as 400, whatever the exception type, carrying the
                // message text built by Conexao.
                return StatusCode(400, mensagens);
            }
        }

        [HttpPost]
        [Route("Consulta")]
        public Microsoft.AspNetCore.Mvc.ActionResult Consulta(FiltroConsultaModel filtro)
        {
            try
            {
                // Both boolean arguments are fixed to false here, so callers of this route cannot
                // change them.
                var fichaSegmento = fichaSegmentoModulo.GetFichaSegmentoResultado(filtro, false, false);
                return Ok(new r<IEnumerable<FiltroConsultaModelResultado>>(fichaSegmento));
            }
            catch (Exception ex)
            {
                var mensagens = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(400, mensagens);
            }
        }
    
        [HttpPost]
        [Route("AbrirResultado")]
        public Microsoft.AspNetCore.Mvc.ActionResult AbrirResultado(FiltroFichaSegmentoModel filtro)
        {
            try
            {
                var fichaSegmento = fichaSegmentoModulo.AbrirResultado(filtro);
                return Ok(new r<FichaSegmentoModel>(fichaSegmento));
            }
            catch (Exception ex)
            {
                var mensagens = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(400, mensagens);
            }
        }
    }
}
