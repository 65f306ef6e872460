/*
 * Exposes HTTP endpoints that read and save the CDT parameters for a company and dealer pair, and
 * list service types for a combo box. Every action passes its route values to one of the module
 * objects held by the controller and returns that module's result as 200. Any exception is turned
 * into a 400 whose body is a user-facing message built by the shared connection instance. One
 * read-only endpoint decides which three input fields the client shows, based only on the dealer's
 * brand.
 */
using MelveLin.DTO.Models.Oficina;
using MelveLin.Geral.Modulos;
using MelveLin.Oficina.Modulo;
using Microsoft.AspNetCore.Mvc;
using System;

namespace MelveLin.Controllers.Oficina.CDT
{
    [Route("Cadastro")]
    [ApiController]
    public class ParametrosCDTController : ControllerBase
    {
        /// <summary>
        /// Both modules are created along with each controller instance and are only read
        /// afterwards, so actions share no state beyond what the modules hold.
        /// </summary>
        private readonly OfiParametroCDTModulo modulo = new OfiParametroCDTModulo();
        private readonly OfiTipoServicoModulo moduloTipoServico = new OfiTipoServicoModulo();

        [Route("ObterInputVisiveisParametrosCDT/{Empresa}/{Revenda}"), AcceptVerbs("GET")]
        public ActionResult ObterInputVisiveisParametrosCDT(int Empresa, int Revenda)
        {
            try
            {
                // The dealer is loaded from the two route keys, and only its Marca property is
                // used here.
                var revenda = new GerRevendaModulo(Empresa, Revenda);
                var exibeInputRelato = false;
                var exibeInputProblema = false;
                var exibeInputDiagnostico = false;

                // The comparison is exact and case-sensitive, so a different brand, different
                // casing or a null Marca leaves all three flags false.
                if (revenda.Marca == "TOYO")
                {
                    exibeInputRelato = true;
                    exibeInputProblema = true;
                    exibeInputDiagnostico = true;
                }

                // The property names of this anonymous object become the JSON keys that the client
                // reads.
                return Ok(new
                {
                    ExibirRelatoRecepcao = exibeInputRelato,
                    ExibirProblemaRelatado =  exibeInputProblema,
                    ExibirDiagnosticoRealizado = exibeInputDiagnostico
                });
            }
            catch (Exception e)
            {
                // Failures in building the dealer module also end up here, so a missing dealer
                // gives a 400 message rather than false flags.
                return BadRequest(Utils.Conexao.GetInstance().RetornaMensagemUsuario(e));
            }
        }

        [Route("ParametrosCDTComboBox/{Empresa}/{Revenda}"), AcceptVerbs("GET")]
        public ActionResult Get(int Empresa, int Revenda)
        {
            try
            {
                return Ok(moduloTipoServico.OfiTipoServicoCombo(Empresa, Revenda));
            }
            catch (Exception e)
            {
                return BadRequest(Utils.Conexao.GetInstance().RetornaMensagemUsuario(e));
            }
        }

        [Route("ParametrosCDT/{Empresa}/{Revenda}"), AcceptVerbs("GET")]
        public ActionResult<OfiParametroCDTModel> GetCDT(int Empresa, int Revenda)
        {
            try
            {
                return Ok(modulo.GetParametroCDT(Empresa, Revenda));
            }
            catch (Exception e)
            {
                return BadRequest(Utils.Conexao.GetInstance().RetornaMensagemUsuario(e));
            }
        }

        [Route("ParametrosCDT"), AcceptVerbs("PUT")]
        public ActionResult Put(OfiParametroCDTModel model)
        {
            try
            {
                modulo.PutParametroCDT(model);
                // On success the response carries only a fixed confirmation text, not the saved
                // model.
                return Ok(string.Format("{0} alterado com sucesso!", "Parametros CDT"));
            }
            catch (Exception e)
            {
                return BadRequest(Utils.Conexao.GetInstance().RetornaMensagemUsuario(e));
            }
        }
    }
}
