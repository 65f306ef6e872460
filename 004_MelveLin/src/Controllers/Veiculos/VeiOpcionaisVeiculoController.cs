/*
 * Serves the "Cadastro" routes for vehicle optional items: listing, inserting, updating and
 * deleting them through one VeiOpcionaisVeiculoModulo, plus a visibility flag lookup and an
 * accessory registry search. Get reads rows from the first table of the module's DataSet and maps
 * each one to a model, turning optional columns into nullable values. The write actions go the
 * other way, converting those nullable values to strings with GeralUtils before calling the
 * module. Most actions catch exceptions and reply with either an ExceptionManager status or a 400
 * list of user messages, but Get has no try/catch.
 */
using System;
using System.Collections.Generic;
using MelveLin.DTO.Models.Veiculo.Cadastro;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using MelveLin.Modulos.Veiculo.Cadastro;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Geral;
using MelveLin.Veiculo.Modulo;
using Microsoft.AspNetCore.Mvc;
using System.Data;

namespace MelveLin.Controllers.Veiculos
{
    [ApiController]
    [Route("Cadastro")]
    public partial class VeiOpcionaisVeiculoController : ControllerBase
    {
        /// <summary>
        /// ASP.NET Core creates a controller per request by default, so each request gets its own
        /// module instance.
        /// </summary>
        private VeiOpcionaisVeiculoModulo veiculoOpcionais = new VeiOpcionaisVeiculoModulo();
        /// <summary>
        /// Only Get assigns this, holding the DataSet it last loaded.
        /// </summary>
        public DataSet dataSet { get; private set; }

        [AcceptVerbs("GET")]
        [Route("ObterInputVisiveisOpcionais/{Empresa}/{Revenda}")]
        public ActionResult ObterInputVisiveis(int Empresa, int Revenda)
        {
            try
            {
                bool integralCarros = new GerRevendaModulo().integralCarros(Empresa, Revenda);
                // The anonymous object serializes as a single property, for example
                // {"integralCarros": true}.
                return Ok(new { integralCarros });
            }
            catch (Exception ex)
            {
                // ExceptionManager chooses both status and body, and a null status falls back to
                // 500.
                var laResponse = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(laResponse.StatusCode.GetValueOrDefault(500), laResponse.Value);
            }
        }

        [AcceptVerbs("GET")]
        [Route("OpcionalVeiculo")]
        public VeiOpcionaisVeiculoModels[] Get()
        {
            // Get has no try/catch, so a load failure or a failing int.Parse reaches the
            // framework's error handling instead of the 400 list.
            dataSet = veiculoOpcionais.GetOpcionais();
            // intNumero is shared by both TryParse calls, and each call overwrites it before it is
            // read.
            int intNumero;
            char charLetra;

            // The array is sized to the row count of the first table, so an empty table yields an
            // empty array.
            var opcionais = new VeiOpcionaisVeiculoModels[dataSet.Tables[0].Rows.Count];
            for (var GrupoAtual = 0; GrupoAtual < dataSet.Tables[0].Rows.Count; GrupoAtual++)
            {
                opcionais[GrupoAtual] = new VeiOpcionaisVeiculoModels();
                // OPCIONAL is required: a value that is not an integer makes int.Parse throw.
                opcionais[GrupoAtual].opcional = int.Parse(dataSet.Tables[0].Rows[GrupoAtual]["OPCIONAL"].ToString());
                opcionais[GrupoAtual].desOpcional = dataSet.Tables[0].Rows[GrupoAtual]["DES_OPCIONAL"].ToString();
                // Text that does not parse becomes null instead of failing, for example "12" gives
                // 12 and "abc" gives null.
                opcionais[GrupoAtual].opcionalWebUsados = int.TryParse(dataSet.Tables[0].Rows[GrupoAtual]["OPCIONAL_WEB_USADOS"].ToString(), out intNumero) ? intNumero : null;
                // char.TryParse succeeds only on exactly one character, so "a" becomes 'A' after
                // ToUpper, while "ab" becomes null.
                opcionais[GrupoAtual].torre = char.TryParse(dataSet.Tables[0].Rows[GrupoAtual]["TORRE"].ToString().ToUpper(), out charLetra) ? charLetra : null;
                opcionais[GrupoAtual].idICarros = int.TryParse(dataSet.Tables[0].Rows[GrupoAtual]["ID_ICARROS"].ToString(), out intNumero) ? intNumero : null;
            }

            return opcionais;
        }

        [AcceptVerbs("POST")]
        [Route("OpcionalVeiculo")]
        public ActionResult Post(VeiOpcionaisVeiculoModels opcionais)
        {
            try
            {
                // The nullable fields are turned into strings before the module call, and torre is
                // upper-cased on write as Get does on read.
                veiculoOpcionais.PostOpcionais(opcionais.opcional, opcionais.desOpcional, GeralUtils.NumberToString(opcionais.opcionalWebUsados),
                    GeralUtils.CharToString(opcionais.torre).ToUpper(), GeralUtils.NumberToString(opcionais.idICarros));
                return Ok(string.Format("{0} inserido(a) com sucesso!", "Opcionais"));
            }
            catch (Exception ex)
            {
                // Every exception type is answered with status 400 and a list of user-facing
                // messages.
                List<string> erros = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(400, erros);
            }
        }

        [AcceptVerbs("PUT")]
        [Route("OpcionalVeiculo/{OpcionalOriginal}")]
        public ActionResult Put(VeiOpcionaisVeiculoModels opcionais, int OpcionalOriginal)
        {
            try
            {
                // The route's OpcionalOriginal is passed ahead of the body's opcional, so the two
                // codes can differ.
                veiculoOpcionais.PutOpcionais(OpcionalOriginal, opcionais.opcional, opcionais.desOpcional, GeralUtils.NumberToString(opcionais.opcionalWebUsados),
                    GeralUtils.CharToString(opcionais.torre).ToUpper(), GeralUtils.NumberToString(opcionais.idICarros));
                return Ok(string.Format("{0} alterado com sucesso!", "Opcionais"));
            }
            catch (Exception ex)
            {
                List<string> erros = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(400, erros);
            }
        }

        [AcceptVerbs("DELETE")]
        [Route("OpcionalVeiculo/{opcional}")]
        public ActionResult ExcluirOpcional(int opcional)
        {
            try
            {
                veiculoOpcionais.Delete(opcional);
                return Ok(string.Format("{0} excluído(s) com sucesso!", "Opcionais"));
            }
            catch (Exception ex)
            {
                List<string> erros = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(400, erros);
            }
        }

        [AcceptVerbs("POST")]
        [Route("SelRegistroICarrosOpcionais")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 503)]
        public ActionResult SelRegistroICarros(IcaAcessorioModulo pFiltro)
        {
            try
            {
                // A fresh module instance runs the search, and the bound pFiltro only supplies the
                // filter; 0 and false are fixed arguments.
                IcaAcessorioModulo lrIcaAcessorio = new IcaAcessorioModulo();
                return Ok(lrIcaAcessorio.SelRegistroIcaAcessorio(pFiltro, 0, false));
            }
            catch (Exception ex)
            {
                var laResponse = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(laResponse.StatusCode.GetValueOrDefault(500), laResponse.Value);
            }
        }
    }
}
