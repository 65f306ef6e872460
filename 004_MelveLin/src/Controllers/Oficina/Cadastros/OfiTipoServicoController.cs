/*
 * Exposes the HTTP endpoints for workshop service-type records: reading them with a set of
 * per-brand and per-company feature flags, inserting, altering and deleting them, and supplying
 * combo, list, selection and price-policy data. Most actions delegate to the module instances held
 * in the fields and wrap the call in a try/catch. Older actions turn an exception into a user
 * message list from the Conexao singleton and answer 400. Newer ones ask ExceptionManager for an
 * ObjectResult and reuse its status code, falling back to 500. Insert and alter both run
 * PadraoRevisoes after the write.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Fabrica.VW;
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Oficina.Modulo;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Fabrica.VW.Modulo;
using MelveLin.Application.Fabrica.Scania.Services;
using Microsoft.AspNetCore.Http.Extensions;
using MelveLin.DTO.Requests.Oficina;

namespace MelveLin.Controllers.Oficina.Cadastros
{
    /// <summary>
    /// ApiController makes ASP.NET Core reject invalid models with an automatic 400 before an
    /// action runs. It also infers body binding for complex parameters that have no FromBody
    /// attribute, such as the filters of SelRegistroCategoriaOS and SelRegistroOfiTipoServico
    /// below.
    /// </summary>
    [Route("Oficina/Cadastros/OfiTipoServico"), ApiController]
    public class OfiTipoServicoController : ControllerBase
    {
        /// <summary>
        /// ASP.NET Core creates controllers per request by default, so this module and the other
        /// field modules are built fresh for each request. This instance is constructed with a
        /// ScaOfiTipoServicoService and a null second argument, and it serves every action that
        /// uses the field named modulo.
        /// </summary>
        private readonly OfiTipoServicoModulo modulo = new OfiTipoServicoModulo(new ScaOfiTipoServicoService(), null);

        /// <summary>
        /// Only SelRegistroCategoriaOS uses this module.
        /// </summary>
        private readonly OfiCategoriaOSModulo moduloCagetoria = new OfiCategoriaOSModulo();

        /// <summary>
        /// Only GetPoliticaPrecoPeca uses this module, for price-policy lookup.
        /// </summary>
        private readonly SelPecaPaiModulo moduloSelPecaPai = new SelPecaPaiModulo();

        /// <summary>
        /// Only GetPoliticaPrecoServico uses this module.
        /// </summary>
        private readonly OfiPoliticaPrecoModulo moduloPoliticaPreco = new OfiPoliticaPrecoModulo();


        /// <summary>
        /// Answers one object that carries the flag set for the given brand, company and resale,
        /// with the service-type records in Dados.
        /// </summary>
        [HttpGet]
        [Route("OfiTipoServico/{empresa}/{revenda}/{marca}")]
        public ActionResult<OfiTipoServicoModel> GetTipoServico(int empresa, int revenda, string marca)
        {
            // All flag calls run before the try block. An exception thrown by any of them
            // therefore skips the 400 message handling below and reaches the ASP.NET Core pipeline
            // unchanged. The calls through LiberaTipoHyundai depend only on marca.
            var LiberaCCC = modulo.LiberarInformarCCC(marca);
            var LiberaFordProtect = modulo.LiberarFordProtect(marca);
            var LiberaETipoDeServicoDeRevisao = modulo.LiberarETipoDeServicoDeRevisao(marca);
            var Liberargm = modulo.LiberarTipoServicoGM(marca);
            var LiberaSca = modulo.LiberarTipoServicoSCA(marca);
            var LiberaGoodwillSca = modulo.LiberarInformarGoodwillSca(marca);
            var LiberaTipoServicoRenault = modulo.LiberarTipoServicoRenault(marca);
            var LiberaTipoServicoLANRERIA = modulo.LiberarTipoServicoLANRERIA(marca);
            var LiberaTipoRevisao = modulo.LiberarIntentificaoDGR(marca);
            var LiberaTipoManutencao = modulo.LiberaTipoManutencao(marca);
            var LiberaTipoHyundai = modulo.LiberarTipoServicoHyundai(marca);
            // From here on, the flags and the warning message depend on empresa and revenda rather
            // than on the brand.
            var TipoServicoRENNOTIA = modulo.LiberarTipoServicoRENNOTIA(empresa, revenda);
            var LiberarTipoServicoNISS = modulo.LiberarTipoServicoNISS(empresa, revenda);
            var msgAviso = modulo.RetornaMensagemAviso(empresa, revenda);
            var Liberarpoliticadepreco = modulo.LiberarPoliticaPrecoRENNOTIA(empresa, revenda);
            // The comparison is exact and case-sensitive, so "TOYO" gives true while "toyo" or
            // "TOYOTA" give false.
            var Liberartcodigo = (marca == "TOYO") ? true : false;

            try
            {
                // The anonymous object takes its property names from the local variable names,
                // which makes those names part of the response contract. Only Dados is computed
                // inside the try, so a failure to load the records is the only case that yields
                // the 400 list.
                return Ok(new
                {
                    LiberaCCC,
                    LiberaFordProtect,
                    LiberaETipoDeServicoDeRevisao,
                    Liberargm,
                    LiberaSca,
                    LiberaGoodwillSca,
                    LiberaTipoServicoRenault,
                    LiberaTipoRevisao,
                    LiberaTipoManutencao,
                    LiberaTipoServicoLANRERIA,
                    LiberaTipoHyundai,
                    TipoServicoRENNOTIA,
                    LiberarTipoServicoNISS,
                    msgAviso,
                    Liberarpoliticadepreco,
                    Liberartcodigo,
                    Dados = modulo.GetOfiTipoServico(empresa, revenda)
                });
            }
            catch (Exception ex)
            {
                // The empty second argument is passed unchanged. The resulting list of messages
                // becomes the body of the 400 response.
                List<string> msg = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");

                return StatusCode(400, msg);
            }
        }

        /// <summary>
        /// This action and the three combo actions that follow only pass through to the module.
        /// Each answers 200 with the module's result, or 400 with the user message list on any
        /// exception.
        /// </summary>
        [HttpGet]
        [Route("ObterRadioTipoServicoOS")]
        public ActionResult GetRadioTipoServicoOS()
        {
            try
            {
                return Ok(modulo.GetRadioTipoServicoOS());
            }
            catch (Exception ex)
            {
                List<string> msg = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");

                return StatusCode(400, msg);
            }
        }

        [HttpGet]
        [Route("ObterComboTipoServicoRenault")]
        public ActionResult GetComboTipoServicoRenault()
        {
            try
            {
                return Ok(modulo.GetComboTipoServicoRenault());
            }
            catch (Exception ex)
            {
                List<string> msg = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");

                return StatusCode(400, msg);
            }
        }

        [HttpGet]
        [Route("ObterComboTipoServicoLANRERIA/{marca}")]
        public ActionResult GetComboTipoServicoLANRERIA(string marca)
        {
            try
            {
                return Ok(modulo.GetComboTipoServicoLANRERIA(marca));
            }
            catch (Exception ex)
            {
                List<string> msg = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");

                return StatusCode(400, msg);
            }
        }

        [HttpGet]
        [Route("ObterComboTOYOTipoManutencao")]
        public ActionResult GetcomboTOYOTipoManutencao()
        {
            try
            {
                return Ok(modulo.GetComboTipoManutencao());
            }
            catch (Exception ex)
            {
                List<string> msg = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");

                return StatusCode(400, msg);
            }
        }

        /// <summary>
        /// The client supplies the model in the request body. A model that fails validation is
        /// rejected by ApiController before the action body runs.
        /// </summary>
        [HttpPost]
        [Route("InserirOfiTipoServico")]
        public ActionResult PostTipoServico([FromBody] OfiTipoServicoModel model)
        {
            try
            {
                // The insert and PadraoRevisoes are two separate calls. Nothing in this method
                // undoes the insert if PadraoRevisoes throws afterwards; the client still gets the
                // 400 message list.
                modulo.PostOfiTipoServico(model);
                modulo.PadraoRevisoes(model);

                // The interpolated literal always produces the same fixed confirmation text.
                return Ok($"{"Tipo de Serviço"} inserido(a) com sucesso!");
            }
            catch (Exception ex)
            {
                List<string> msg = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");

                return StatusCode(400, msg);
            }
        }

        [HttpPut]
        [Route("AlterarOfiTipoServico/{empresa}/{revenda}/{tipoServico}")]
        public ActionResult PutTipoServico([FromBody] OfiTipoServicoModel model, int empresa, int revenda, string tipoServico)
        {
            // The record must exist before it is altered. This check runs outside the try, so the
            // failure body is a single string rather than a list, and an exception from
            // VerificaBanco itself is not caught here. Example: tipoServico "X1" not found gives
            // 400 "Erro ao identificar o campo Código X1".
            if (!modulo.VerificaBanco(empresa, revenda, tipoServico))
            {
                return StatusCode(400, "Erro ao identificar o campo Código " + tipoServico);
            }

            try
            {
                // The record is identified by the route values empresa, revenda and tipoServico,
                // and the body model supplies the new data. PadraoRevisoes then runs on the same
                // model, as on insert.
                modulo.PutOfiTipoServico(model, empresa, revenda, tipoServico);
                modulo.PadraoRevisoes(model);
                return Ok($"{"Tipo de Serviço"} alterado com sucesso!");
            }
            catch (Exception ex)
            {
                List<string> msg = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");

                return StatusCode(400, msg);
            }
        }

        [HttpDelete]
        [Route("DeletarOfiTipoServico/{empresa}/{revenda}/{tipoServico}")]
        public ActionResult DeleteTipoServico(int empresa, int revenda, string tipoServico)
        {
            // Deletion uses the same existence check as alteration, with the same string-body 400
            // when the code is not found.
            if (!modulo.VerificaBanco(empresa, revenda, tipoServico))
            {
                return StatusCode(400, "Erro ao identificar o campo Código " + tipoServico);
            }

            try
            {
                modulo.DeleteOfiTipoServico(empresa, revenda, tipoServico);
                return Ok($"{"Tipo de Serviço"} excluído(s) com sucesso!");
            }
            catch (Exception ex)
            {
                List<string> msg = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");

                return StatusCode(400, msg);
            }
        }

        /// <summary>
        /// The route is named for service types, but the data comes from the OS category module.
        /// </summary>
        [HttpPost]
        [Route("SelRegistroOfiTipoServico")]
        public ActionResult<SelRegistro> SelRegistroCategoriaOS(OfiSolicitacaoSelRegistro filtro)
        {
            try
            {
                SelRegistro data = moduloCagetoria.SelRegistroOfiCategoriaOS(filtro);
                // execute is called on the returned SelRegistro before it is serialized. The other
                // selection actions in this controller return their module's result without this
                // call.
                data.execute();
                return Ok(data);
            }
            catch (Exception ex)
            {
                List<string> msg = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(400, msg);
            }
        }

        [HttpGet]
        [Route("ObterComboHyundaiTipoServico/{TipoServicoOs}")]
        public ActionResult ObterComboHyundaiTipoServico(string TipoServicoOs)
        {
            try
            {
                return Ok(modulo.GetComboHyundaiTipoServico(TipoServicoOs));
            }
            catch (Exception e)
            {
                // This uses the single-argument overload of RetornaMensagemUsuario. BadRequest
                // produces the same 400 status as StatusCode(400, ...) above.
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(e));
            }
        }

        /// <summary>
        /// All four values come from route segments, so a request must supply each one, Produtivo
        /// included, as text in the path.
        /// </summary>
        [HttpGet]
        [Route("GetComboRENNOTIATipoServico/{Empresa}/{Revenda}/{TipoServicoOs}/{Produtivo}")]
        public ActionResult GetComboRENNOTIATipoServico(int Empresa, int Revenda, string TipoServicoOs, string Produtivo)
        {
            try
            {
                return Ok(modulo.GetComboRENNOTIATipoServico(Empresa, Revenda, TipoServicoOs, Produtivo));
            }
            catch (Exception e)
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(e));
            }
        }

        [HttpGet]
        [Route("GetComboNISSTipoServico/{Empresa}/{Revenda}")]
        public ActionResult GetComboNISSTipoServico(int Empresa, int Revenda)
        {
            try
            {
                return Ok(modulo.GetComboNISSTipoServico(Empresa, Revenda));
            }
            catch (Exception e)
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(e));
            }
        }

        [HttpPost]
        [Route("SelRegistroClienteTipoServico")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroClienteTipoServico([FromBody] OfiSolicitacaoSelRegistro pFiltro)
        {
            try
            {
                return Ok(modulo.SelRegistroClienteTipoServico(pFiltro));
            }
            catch (Exception e)
            {
                // RetornaMensagemDeErro returns an ObjectResult whose StatusCode may be null. In
                // that case the response falls back to 500, and the error value is sent unchanged
                // as the body.
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        [HttpPost]
        [Route("GetPoliticaPrecoPeca")]
        [ProducesResponseType(200, Type = typeof(FormacaoDePrecoModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<FormacaoDePrecoModel> GetPoliticaPrecoPeca([FromBody] IdentificadorBaseAtendimentoModel dadosOrigem, long? codigoContato, int? selecionados)
        {
            try
            {
                // The fourth argument to SelecionaPoliticaPreco is fixed to false for every call
                // from this endpoint.
                FormacaoDePrecoModel dataPreco = moduloSelPecaPai.SelecionaPoliticaPreco(dadosOrigem, codigoContato, selecionados, false);
                return Ok(dataPreco);
            }
            catch (Exception e)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        [HttpGet]
        [Route("GetPoliticaPrecoServico/{Empresa}/{Revenda}")]
        public ActionResult GetPoliticaPrecoServico(int Empresa, int Revenda)
        {
            try
            {
                return Ok(moduloPoliticaPreco.GetOfiPoliticaPreco(Empresa, Revenda));
            }
            catch (Exception ex)
            {
                List<string> msg = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");

                return StatusCode(400, msg);
            }
        }
        [ProducesResponseType(200, Type = typeof(List<OfiTipoServicoSimplesModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpGet]
        [Route("ObterListaSimples/{Empresa}/{Revenda}")]
        public ActionResult<List<OfiTipoServicoSimplesModel>> ListaCategoriaOS(int Empresa, int Revenda)
        {
            try
            {
                var data = modulo.GetOfiTipoServicoSimples(Empresa, Revenda);

                // Each successful call logs the display URL, the company and resale values, and
                // the JSON-serialized result before the 200 response is sent.
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), $"Empresa: {Empresa} / Revenda: {Revenda}", JsonConvert.SerializeObject(data), "", "log", false);
                return Ok(data);
            }
            catch (Exception ex)
            {
                List<string> msg = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");

                // A failed call is logged under the same URL and parameter text before the 400 is
                // returned.
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), $"Empresa: {Empresa} / Revenda: {Revenda}", msg.ToString(), "", "log", false);
                return BadRequest(msg);
            }
        }

        [HttpPost]
        [Route("ObterSelRegistroOfiTipoServico")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> ObterSelRegistroOfiTipoServico([FromBody] OfiTipoServicoClienteSelRegistro filtro)
        {
            try
            {
                // SelRegistroOfiTipoServico is called as a static member of the module type here,
                // so the field instance and its constructor arguments play no part.
                return Ok(OfiTipoServicoModulo.SelRegistroOfiTipoServico(filtro));
            }
            catch (Exception e)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        [Route("SelRegistroVwbFontePagadora")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost]
        public ActionResult<SelRegistro> SelRegistroVwbFontePagadora([FromBody] VwbFontePagadoraSelRegistro pFiltro)
        {
            try
            {
                // This local variable shadows the field of the same name. A VwbFontePagadoraModulo
                // is created for this call only.
                VwbFontePagadoraModulo modulo = new VwbFontePagadoraModulo();
                return Ok(modulo.SelRegistroVwbFontePagadora(pFiltro));
            }
            catch (Exception e)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost]
        [Route("ObterCategoriasPecas")]
        public ActionResult<SelRegistro> SelGarantiasPecas([FromBody] SelPecCategoriaModel selCategoria)
        {
            try
            {
                // This local variable also shadows the field. The true argument is passed to
                // SelPecCategoria on every call from this endpoint.
                PecCategoriaModulo modulo = new PecCategoriaModulo();
                return Ok(modulo.SelPecCategoria(selCategoria, true));
            }
            catch (Exception e)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        [HttpPost]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [Route("SelRegistroOfiTipoServicoFaturamento")]
        public ActionResult<SelRegistro> SelRegistroOfiTipoServico(SelRegistroOfiTipoServicoRequest filtro)
        {
            try
            {
                // MultiplaEscolha is overwritten to true whatever the client sent, so this
                // endpoint always requests multiple selection.
                filtro.MultiplaEscolha = true;
                // A module built with the parameterless constructor is used here instead of the
                // field instance, which was constructed with the ScaOfiTipoServicoService.
                var modulo = new OfiTipoServicoModulo();
                return Ok(modulo.SelRegistroOfiTipoServico(filtro));
            }
            catch (Exception e)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        [HttpPost]
        [ProducesResponseType(200, Type = typeof(bool))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [Route("VerificarUsuarioPodeIncluirOuEditarTipoServicos")]
        public ActionResult<bool> VerificarUsuarioPodeIncluirOuEditarTipoServico()
        {
            try
            {
                // The boolean returned by the module is sent as the 200 body. The request carries
                // no parameters, so the answer is determined inside
                // UsuarioPodeIncluirOuEditarTipoServico.
                return Ok(modulo.UsuarioPodeIncluirOuEditarTipoServico());
            }
            catch (Exception ex)
            {
                ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }
    }
}
