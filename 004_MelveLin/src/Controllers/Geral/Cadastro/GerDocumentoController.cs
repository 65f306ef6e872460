/*
 * Exposes document maintenance under Configuracao/Cadastro/ManutencaoDocumentos and hands every
 * request to a GerDocumentoModulo. Reads return the module's data with 200. Writes return a fixed
 * Portuguese message with 200. An exception caught in an action becomes a 400 whose body comes
 * from Conexao.GetInstance().RetornaMensagemUsuario. PUT and DELETE first pass the company and
 * document pair to VerificaBanco and reach the write only when it returns true.
 */
using System;
using Microsoft.AspNetCore.Mvc;
using MelveLin.DTO.Models.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Utils;

namespace MelveLin.Controllers.Geral.Cadastro
{
    [Route("Configuracao/Cadastro/ManutencaoDocumentos")]
    [ApiController]
    public class GerDocumentoController : ControllerBase
    {
        /// <summary>
        /// ASP.NET Core creates a controller per request by default, so each request works with its
        /// own module instance.
        /// </summary>
        private GerDocumentoModulo modulo = new GerDocumentoModulo();

        [AcceptVerbs("GET")]
        [Route("GetListTipoVariaveis/{tipo}")]
        public ActionResult GetListTipoVariaveis(char tipo)
        {
            try
            {
                return Ok(modulo.GetListTipoVariaveis(tipo));
            }
            catch (Exception ex)
            {
                return StatusCode(400, Conexao.GetInstance().RetornaMensagemUsuario(ex));
            }
        }

        [AcceptVerbs("GET")]
        [Route("GetGerDocumentos/{Empresa}")]
        public ActionResult GetGerDocumentos(int Empresa)
        {
            try
            {
                return Ok(modulo.GetGerDocumento(Empresa));
            }
            catch (Exception ex)
            {
                return StatusCode(400, Conexao.GetInstance().RetornaMensagemUsuario(ex));
            }
        }

        [AcceptVerbs("POST")]
        [Route("PostGerDocumentos")]
        public ActionResult PostGerDocumentos(GerDocumentoModel model)
        {
            try
            {
                modulo.PostGerDocumento(model);
                return Ok(string.Format("{0} inserido(a) com sucesso!", "Documento"));
            }
            catch (Exception ex)
            {
                return StatusCode(400, Conexao.GetInstance().RetornaMensagemUsuario(ex));
            }
        }

        [AcceptVerbs("PUT")]
        [Route("PutGerDocumentos/{Documento}")]
        public ActionResult PutGerDocumentos(GerDocumentoModel model, int Documento)
        {
            // The company comes from the body and the document number from the route, so PUT
            // PutGerDocumentos/7 with Empresa 1 checks the pair (1, 7). VerificaBanco runs outside
            // the try, so an exception it throws does not become the 400 below. A false result
            // answers 400 without calling PutGerDocumento.
            if (!modulo.VerificaBanco(model.Empresa, Documento))
            {
                return StatusCode(400, "Erro ao identificar o campo Documento");
            }
            else
            {
                try
                {
                    modulo.PutGerDocumento(model, Documento);
                    return Ok(string.Format("{0} alterado com sucesso!", "Documento"));
                }
                catch (Exception ex)
                {
                    return StatusCode(400, Conexao.GetInstance().RetornaMensagemUsuario(ex));
                }
            }
        }

        [AcceptVerbs("DELETE")]
        [Route("DeleteGerDocumentos/{Empresa}/{Documento}")]
        public ActionResult DeleteGerDocumentos(int Empresa, int Documento)
        {
            // This is the same pre-check as the PUT, but both keys come from the route: DELETE
            // DeleteGerDocumentos/1/7 checks and deletes company 1, document 7.
            if (!modulo.VerificaBanco(Empresa, Documento))
            {
                return StatusCode(400, "Erro ao identificar o campo Documento");
            }
            else
            {
                try
                {
                    modulo.DeleteGerDocumento(Empresa, Documento);
                    return Ok(string.Format("{0} excluído(s) com sucesso!", "Documento"));
                }
                catch (Exception ex)
                {
                    return StatusCode(400, Conexao.GetInstance().RetornaMensagemUsuario(ex));
                }
            }
        }
    }
}
