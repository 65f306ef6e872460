/*
 * Manages packages and the optional items selected for each package model, sharing the
 * ManutencaoDosPacotes route prefix with VeiPacoteAnoController. Each action calls one
 * VeiPacoteModulo, and most of them wrap that call so any exception becomes a 400 whose body is
 * the raw exception message. Update checks first that the package code exists and answers 404 if
 * it does not. The two selection actions build or refresh the list of optionals chosen for a
 * package.
 */
using System;
using System.Collections.Generic;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Requests.Veiculo;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Veiculo.Modulo;
using Microsoft.AspNetCore.Mvc;
using System.Data;

namespace MelveLin.Controllers.Veiculos
{
    [Route("Veiculo/Cadastro/ManutencaoDosPacotes")]
    [ApiController]
    public class VeiPacoteController : ControllerBase
    {
        private VeiPacoteModulo Pacotes = new VeiPacoteModulo();

        public DataSet dataSet { get; private set; }

        [AcceptVerbs("GET")]
        [Route("GetListaPacotes/{Empresa}")]
        public ActionResult<VeiPacoteModel> Get(int Empresa)
        {
            try
            {
                VeiPacoteModel[] listaPacotes = Pacotes.GetListaPacotes(Empresa);
                return Ok(listaPacotes);
            }
            catch (Exception ex)
            {
                // The body is just ex.Message as plain text, not the message list used by the
                // other controllers.
                return StatusCode(400, ex.Message);
            }
        }

        [AcceptVerbs("GET")]
        [Route("GetListaOpcionalSelecionado/{Empresa}/{Pacote}/{Modelo}")]
        public ActionResult<VeiOpcionalModeloModel> GetOpcionais(int Empresa, string Pacote, string Modelo)
        {
            try
            {
                // Package and model arrive as strings from the route and select the optionals for
                // that combination.
                List<VeiOpcionalModeloModel> pacotes = Pacotes.GetOpcionalSelecionados(Empresa, Pacote, Modelo);
                return Ok(pacotes);
            }
            catch (Exception ex)
            {
                return StatusCode(400, ex.Message);
            }
        }

        [AcceptVerbs("POST")]
        [Route("IncluirPacote")]
        public ActionResult<VeiPacoteModel> PostWebServices(VeiPacoteModel pacote)
        {
            try
            {
                Pacotes.Post(pacote);
                // Success returns 200 with no body.
                return Ok();
            }
            catch (Exception ex)
            {
                return StatusCode(400, ex.Message);
            }
        }

        [AcceptVerbs("DELETE")]
        [Route("DeletarPacote/{empresa}/{pacote}")]
        public ActionResult<VeiPacoteModel> DeleteWebServices(int empresa, string pacote)
        {
            try
            {
                // The package is identified by company and package code from the route.
                Pacotes.Delete(empresa, pacote);
                return Ok();
            }
            catch (Exception ex)
            {
                return StatusCode(400, ex.Message);
            }
        }

        [AcceptVerbs("PUT")]
        [Route("AlterarPacote")]
        public ActionResult<VeiPacoteModel> PutAlterarPacote(VeiPacoteRequest pacote)
        {
            // The existence check runs outside the try, so an exception it throws is not turned
            // into a 400.
            if (Pacotes.VerificaBanco(pacote.Alterado_Pacote))
            {
                try
                {
                    Pacotes.Put(pacote);
                    return Ok();
                }
                catch (Exception ex)
                {
                    return StatusCode(400, ex.Message);
                }
            }
            else
            {
                // The code that was not found is put into the 404 text, so the caller can see
                // which value failed.
                return StatusCode(404, "Não foi encontrado o código " + pacote.Alterado_Pacote + " para alterá-lo.");
            }
        }

        [AcceptVerbs("POST")]
        [Route("SelecionarOpcionais")]
        public SelRegistro SelecionarOpcionais(VeiPacoteModel pacotes)
        {
            // A new module is built from three fields of the posted model and handed to the static
            // SelRegistroVeiPacote. execute() runs before the SelRegistro is returned, and nothing
            // here catches its failures.
            SelRegistro retorno = VeiPacoteModulo.SelRegistroVeiPacote(new VeiPacoteModulo(pacotes.Empresa, pacotes.Modelo, pacotes.Pacote));
            retorno.execute();
            return retorno;
        }

        [AcceptVerbs("POST")]
        [Route("EnviarSelecionadosOpcionais")]
        public ActionResult<VeiOpcionalModeloModel> EnviarSelecionadosOpcionais(VeiOpcionalSelRegistroRequest opcional)
        {
            try
            {
                // The module turns the posted selection into the list that is returned.
                List<VeiOpcionalModeloModel> retorno = Pacotes.RetornaListaAtualizada(opcional);
                return Ok(retorno);
            }
            catch (Exception ex)
            {
                return StatusCode(400, ex.Message);
            }
        }
    }
}
