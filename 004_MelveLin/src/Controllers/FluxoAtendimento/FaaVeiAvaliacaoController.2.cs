/*
 * Serves the vehicle appraisal screens over HTTP. It creates simplified and complete appraisals,
 * changes, deletes, reopens, concludes and approves them, and provides the lookup lists, photos,
 * printing and messages those screens use. Nearly every action forwards its route, body and query
 * values to the Modulo field and wraps the result in Ok or File. A few actions build other modules
 * inline for one call and pass them in as collaborators. All actions share one failure contract:
 * any exception goes to ExceptionManager.RetornaMensagemDeErro, and the response carries the
 * status code it reports, or 500 when it reports none. Many select endpoints bind a
 * FaaVeiAvaliacaoModulo instance from the request body as their filter object.
 */
using MelveLin.Application.Oficina.Modulo;
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Interfaces;
using MelveLin.DTO.Interfaces.Mobile;
using MelveLin.DTO.Models.Fabrica.Drabetix;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Mobile;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Models.Veiculo.Cadastro;
using MelveLin.DTO.Models.Veiculos;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral.Compartilhado.Modulo;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.FluxoAtendimento
{
    public partial class FaaVeiAvaliacaoController
    {
        /// <summary>
        /// Built by a field initializer, so every controller instance gets its own module wrapped
        /// around a new MobFotoCapaModulo. ASP.NET Core creates controllers per request by default,
        /// so module state does not carry over from one request to the next.
        /// </summary>
        private readonly Veiculo.Modulo.FaaVeiAvaliacaoModulo Modulo = new Veiculo.Modulo.FaaVeiAvaliacaoModulo(new MobFotoCapaModulo());

        /// <summary>
        /// Saves a simplified appraisal and answers with the number the module assigns, plus a
        /// fixed success text.
        /// </summary>
        [HttpPost]
        [Route("InserirAvaliacaoSimplificada")]
        [ProducesResponseType(200, Type = typeof(VeiAvaliacaoResponseModel))]
        [ProducesResponseType(400, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<VeiAvaliacaoResponseModel> InserirAvaliacaoSimplificada(VeiAvaliacaoModelSimplificado dadosOrigem)
        {
            try
            {
                var retorno = new VeiAvaliacaoResponseModel();
                // The number returned by PostVeiAvaliacaoSimplificado is the only data sent back.
                // If the module throws, no partial response is built, because control jumps to the
                // catch.
                retorno.NroAvaliacao = Modulo.PostVeiAvaliacaoSimplificado(dadosOrigem);
                retorno.Resposta = $"{"Avaliação Simplificada"} inserido(a) com sucesso!";
                return Ok(retorno);
            }
            catch (Exception ex)
            {
                // Same failure contract as every action here: the exception manager's status code
                // is used, and 500 when it gives none.
                var resul = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resul.StatusCode ?? 500, resul.Value);
            }
        }

        /// <summary>
        /// Lists the appraisals of the customer code given in the route.
        /// </summary>
        [HttpGet]
        [Route("ObterAvaliacaosCliente/{Cliente}")]
        [ProducesResponseType(200, Type = typeof(List<ReturnObterAvaliacaoClienteModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ReturnObterAvaliacaoClienteModel>> ObterAvaliacaosCliente(int Cliente)
        {
            try
            {
                // The module's list is returned as is; this action does no filtering or paging.
                return Ok(Modulo.ObterAvaliacaosCliente(Cliente));
            }
            catch (Exception ex)
            {
                var resul = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resul.StatusCode ?? 500, resul.Value);
            }
        }

        /// <summary>
        /// Optional-equipment list for the company in the route, taken straight from
        /// Modulo.GetOpcionais.
        /// </summary>
        [HttpGet]
        [Route("ObterOpcionais/{empresa}")]
        [ProducesResponseType(200, Type = typeof(List<VeiOpcionalAval>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<VeiOpcionalAval>> ObterOpcionais(int empresa)
        {
            try
            {
                return Ok(Modulo.GetOpcionais(empresa));
            }
            catch (Exception ex)
            {
                var resul = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resul.StatusCode ?? 500, resul.Value);
            }

        }

        /// <summary>
        /// Component list for the company in the route, taken from the module's GetConponente.
        /// </summary>
        [HttpGet]
        [Route("ObterComponente/{empresa}")]
        [ProducesResponseType(200, Type = typeof(List<VeiComponenteAval>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<VeiComponenteAval>> ObterComponente(int empresa)
        {
            try
            {
                return Ok(Modulo.GetConponente(empresa));
            }
            catch (Exception ex)
            {
                var resul = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resul.StatusCode ?? 500, resul.Value);
            }

        }

        /// <summary>
        /// Color lookup. The filter is bound from the body as a FaaVeiAvaliacaoModulo, and empresa
        /// comes from the route.
        /// </summary>
        [HttpPost]
        [Route("SelRegistroCor/{empresa}")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroCor(Veiculo.Modulo.FaaVeiAvaliacaoModulo pFiltro, int empresa)
        {
            try
            {
                return Ok(Modulo.GetCor(pFiltro, empresa));
            }
            catch (Exception ex)
            {
                var resul = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resul.StatusCode ?? 500, resul.Value);
            }
        }

        /// <summary>
        /// Returns which inputs are visible for a company and reseller, typed only as object, so
        /// the JSON shape is whatever the module builds.
        /// </summary>
        [HttpGet]
        [Route("ObterInputVisiveis/{empresa}/{revenda}")]
        [ProducesResponseType(200, Type = typeof(object))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<object> ObterInputVisiveis(int empresa, int revenda)
        {
            try
            {
                return Ok(Modulo.ObterInputVisiveis(empresa, revenda));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Returns the validity date the module computes for the company and reseller, serialized
        /// as a JSON date with status 200.
        /// </summary>
        [HttpGet]
        [Route("ObtemDataValidade/{empresa}/{revenda}")]
        [ProducesResponseType(200, Type = typeof(object))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<DateTime> ObtemDataValidade(int empresa, int revenda)
        {
            try
            {
                return Ok(Modulo.ObtemDataValidade(empresa, revenda));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Visible-input query for the complete appraisal form. The criteria come in the
        /// ObterInputVisiveisCompletaRequest body, not in the route.
        /// </summary>
        [HttpPost]
        [Route("ObterInputVisiveisCompleta")]
        [ProducesResponseType(200, Type = typeof(ObterInputVisiveisCompletaResult))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ObterInputVisiveisCompletaResult> ObterInputVisiveisCompleta(ObterInputVisiveisCompletaRequest request)
        {
            try
            {
                return Ok(Modulo.ObterInputVisiveisCompleta(request));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Returns the function entries that govern this screen, limited to the fixed id list built
        /// below.
        /// </summary>
        [HttpGet]
        [Route("RetornaFuncoesTela")]
        [ProducesResponseType(200, Type = typeof(List<DTO.Models.Geral.FuncaoSimplificadaModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<DTO.Models.Geral.FuncaoSimplificadaModel>> RetornaFuncoesTela()
        {
            try
            {
                // A whitelist of Funcao values cast to int, because MostraGrigFuncoes takes
                // integer ids. A new screen-level function appears in the response only after it
                // is added to this list.
                var IdFuncoesPermitidas = new List<int>() {
                    (int)Funcao.FAA,
                    (int)Funcao.VEI_AVALIACAO_EXIGE_APROVACAO,
                    (int)Funcao.VEI_AVALIACAO_SIMPLIFICADO_EXIBIR_AUTOMOVEL,
                    (int)Funcao.VEI_AVALIACAO_SIMPLIFICADO_EXIBIR_CAMINHAO,
                    (int)Funcao.VEI_AVALIACAO_SIMPLIFICADO_EXIBIR_MOTO,
                    (int)Funcao.VEI_AVALIACAO_COMPLETO_EXIBIR_CRV,
                    (int)Funcao.VEI_AVALIACAO_COMPLETO_EXIBIR_FREIO,
                    (int)Funcao.VEI_AVALIACAO_COMPLETO_EXIBIR_GNV,
                    (int)Funcao.VEI_AVALIACAO_COMPLETO_EXIBIR_JANELAS,
                };

                // A new GerFuncaoModulo is built for this call only; it is separate from Modulo.
                return Ok(new MelveLin.Geral.Modulos.GerFuncaoModulo().MostraGrigFuncoes(IdFuncoesPermitidas));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }
        #region Services methods selects

        /// <summary>
        /// Appraiser lookup scoped by company and reseller. These lookups differ in the flag they
        /// pass as the second argument. This one, the seller lookup and the company/reseller lookup
        /// pass true. The vehicle-type, model, fuel and non-acceptance lookups pass false.
        /// </summary>
        [HttpPost]
        [Route("SelRegistroAvaliador")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroAvaliador(Veiculo.Modulo.FaaVeiAvaliacaoModulo pFiltro, int empresa, int revenda)
        {
            try
            {
                // empresa and revenda are not in the route template, so model binding must supply
                // them from elsewhere in the request.
                return Ok(Modulo.SelRegistroAvaliador(pFiltro, true, empresa, revenda));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Seller lookup scoped by company and reseller, with the same true flag as the appraiser
        /// lookup.
        /// </summary>
        [HttpPost]
        [Route("SelRegistroVendedor")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroVendedor(Veiculo.Modulo.FaaVeiAvaliacaoModulo pFiltro, int empresa, int revenda)
        {
            try
            {
                return Ok(Modulo.SelRegistroVendedor(pFiltro, true, empresa, revenda));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Company/reseller lookup for the user code in the route.
        /// </summary>
        [HttpPost]
        [Route("SelRegistroEmpresaRevenda/{usuario}")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroEmpresaRevenda(Veiculo.Modulo.FaaVeiAvaliacaoModulo pFiltro, int usuario)
        {
            try
            {
                return Ok(Modulo.SelRegistroEmpresaRevenda(pFiltro, true, usuario));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Vehicle-type filter lookup for the company in the route.
        /// </summary>
        [HttpPost]
        [Route("SelRegistroFiltroTiposVeiculo/{empresa}")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroFiltroTiposVeiculo(Veiculo.Modulo.FaaVeiAvaliacaoModulo pFiltro, int empresa)
        {
            try
            {
                // Passes false where the appraiser and seller lookups pass true.
                return Ok(Modulo.SelRegistroFiltroTiposVeiculo(pFiltro, false, empresa));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        #endregion

        /// <summary>
        /// Appraisal list search. The criteria arrive in the body as ConsultaAvaliacao, and usuario
        /// is not part of the route template.
        /// </summary>
        [HttpPost]
        [Route("ObterListaVeiAvaliacao")]
        [ProducesResponseType(200, Type = typeof(List<ReturnVeiAvaliacaoModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ReturnVeiAvaliacaoModel>> ObterListaVeiAvaliacao(ConsultaAvaliacao dadosOrigem, int usuario)
        {
            try
            {
                return Ok(Modulo.ObterListaVeiAvaliacao(dadosOrigem, usuario));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Returns the full detail of one appraisal, identified by company and appraisal number, in
        /// the same model that the complete insert and update accept.
        /// </summary>
        [HttpGet]
        [Route("ObterDetalheAvaliacao/{empresa}/{avaliacao}")]
        [ProducesResponseType(200, Type = typeof(VeiAvaliacaoModelCompleta))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<VeiAvaliacaoModelCompleta> ObterDetalheAvaliacao(int empresa, int avaliacao)
        {
            try
            {
                return Ok(Modulo.ObterDetalheAvaliacao(empresa, avaliacao));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Returns the module's opening check as a ValidaAberturaAvaliacaoModel with status 200;
        /// only an exception produces another status.
        /// </summary>
        [HttpGet]
        [Route("ValidaAberturaAvaliacao/{empresa}/{avaliacao}")]
        [ProducesResponseType(200, Type = typeof(ValidaAberturaAvaliacaoModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ValidaAberturaAvaliacaoModel> ValidaAberturaAvaliacao(int empresa, int avaliacao)
        {
            try
            {
                return Ok(Modulo.ValidaAberturaAvaliacao(empresa, avaliacao));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Plate validation needs contact, follow-up file and owner file modules. All three are
        /// created new for this call and passed in, so Modulo keeps no lasting reference to them.
        /// </summary>
        [HttpPost]
        [Route("ValidaPlaca")]
        [ProducesResponseType(200, Type = typeof(ValidaPlacaResponse))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ValidaPlacaResponse> ValidaPlaca(ValidaPlacaRequest model)
        {
            try
            {
                return Ok(Modulo.ValidaPlaca(model, new CacContatoModulo(), new MelveLin.Oficina.Modulo.OfiFichaSeguimentoModulo(), new MelveLin.Oficina.Modulo.OfiFichaProprietarioModulo()));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Brand list, with no parameters.
        /// </summary>
        [HttpGet]
        [Route("ObterMarca")]
        [ProducesResponseType(200, Type = typeof(List<GetMarca>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<GetMarca>> ObterMarca()
        {
            try
            {
                return Ok(Modulo.GetMarca());
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Vehicle origin list, with no parameters.
        /// </summary>
        [HttpGet]
        [Route("ObterOrigemVeiculo")]
        [ProducesResponseType(200, Type = typeof(List<OrigemVeiculoModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<OrigemVeiculoModel>> ObterOrigemVeiculo()
        {
            try
            {
                return Ok(Modulo.ObterOrigemVeiculo());
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Model lookup for a company.
        /// </summary>
        [HttpPost]
        [Route("SelRegistroModelo/{empresa}")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroModelo(Veiculo.Modulo.FaaVeiAvaliacaoModulo pFiltro, int empresa)
        {
            try
            {
                // The fixed 0 sits where SelRegistroModeloComFipe passes its usaFipe value.
                return Ok(Modulo.SelRegistroModelo(pFiltro, false, empresa, 0));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Same lookup as SelRegistroModelo, except the single-character usaFipe from the route is
        /// passed through to the module.
        /// </summary>
        [HttpPost]
        [Route("SelRegistroModeloComFipe/{empresa}/{usaFipe}")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroModeloComFipe(Veiculo.Modulo.FaaVeiAvaliacaoModulo pFiltro, int empresa, char usaFipe)
        {
            try
            {
                return Ok(Modulo.SelRegistroModeloComFipe(pFiltro, false, empresa, usaFipe));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Fuel lookup; it takes only the body filter, with no company or reseller scope.
        /// </summary>
        [HttpPost]
        [Route("SelRegistroCombustivel")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroCombustivel(Veiculo.Modulo.FaaVeiAvaliacaoModulo pFiltro)
        {
            try
            {
                return Ok(Modulo.SelRegistroCombustivel(pFiltro, false));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Color list for a company returned as plain GetCor objects, unlike SelRegistroCor, which
        /// returns a lookup result from a POST filter.
        /// </summary>
        [HttpGet]
        [Route("ObterCor/{empresa}")]
        [ProducesResponseType(200, Type = typeof(List<GetCor>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<GetCor>> ObterCor(int empresa)
        {
            try
            {
                return Ok(Modulo.ObterCor(empresa));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Vehicle-type lookup answered by a new MobTipoVeiculoModulo, not by Modulo.
        /// </summary>
        [HttpPost]
        [Route("SelRegistroTipoVeiculo")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> ObterTipoVeiculo(SelRegistroMobTipoVeiculo pFiltro)
        {
            try
            {
                return Ok(new MobTipoVeiculoModulo().SelRegistroMobTipo(pFiltro));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Returns the photo with id idFoto as a download named FotoServico.jpg.
        /// </summary>
        [HttpGet]
        [Route("RetornaFotoServico/{empresa}/{idFoto}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ObtemFoto(int empresa, int idFoto)
        {
            try
            {
                // A separate MobFotoCapaModulo is created here rather than going through Modulo.
                // Its second argument is a message string handed to ObterArquivoBytes.
                MobFotoCapaModulo mobFotoCapaModulo = new MobFotoCapaModulo();
                var b = mobFotoCapaModulo.ObterArquivoBytes(idFoto, "Foto do reparo não localizada.");
                return File(b, "application/octet-stream", "FotoServico.jpg");
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }
        #region Services methods selects

        /// <summary>
        /// Appraiser lookup over the user table, restricted by the function
        /// FAA_AvaliadorClickHouse.
        /// </summary>
        [HttpPost]
        [Route("SelRegistroAvaliadorClick")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroAvaliadorClick(GerUsuarioSelRegistroModel pFiltro)
        {
            try
            {
                // A new GerUsuario per call. The enum is cast to int because the method takes the
                // function as an integer id.
                return Ok(new GerUsuario().GerUsuarioSelRegistro(pFiltro, false, (int)FuncaoEnum.FAA_AvaliadorClickHouse));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Seller lookup for appraisals, served by the static
        /// FatVendedorModulo.SelRegistroVendedor. The body is bound as a FatVendedorModulo.
        /// </summary>
        [HttpPost]
        [Route("SelRegistroVendedorAvaliacao")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroVendedorAvaliacao(FatVendedorModulo pFiltro)
        {
            try
            {
                // VEN_Vendas is the function id passed in, and false is passed as the last
                // argument.
                return Ok(FatVendedorModulo.SelRegistroVendedor(pFiltro, (int)FuncaoEnum.VEN_Vendas, false));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        #endregion

        /// <summary>
        /// Downloads the fine photo of an appraisal as FotoMulta.jpg.
        /// </summary>
        [HttpGet]
        [Route("GetFotoMulta/{empresa}/{avaliacao}")]
        [ProducesResponseType(200, Type = typeof(object))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<object> GetFotoMulta(int empresa, int avaliacao)
        {
            try
            {
                var fotoBytes = Modulo.GetFotoMulta(empresa, avaliacao);

                // A null result means the appraisal has no photo. Throwing a BeltaroException with
                // 412 sends that case through the common catch, which matches the 412 declared
                // above. An empty array is not null, so it is returned as an empty file.
                if (fotoBytes == null)
                    throw new BeltaroException("Essa avaliação não possui foto de multa!", "", null, 412);

                return File(fotoBytes, "application/octet-stream", "FotoMulta.jpg");
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Replaces the fine photo with a file posted as multipart form data under the field name
        /// FotoMulta.
        /// </summary>
        [HttpPut]
        [Route("UpdateFotoMulta/{empresa}/{avaliacao}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> UpdateFotoMulta(int empresa, int avaliacao, [FromForm] IFormFile FotoMulta)
        {
            try
            {
                // The whole save is left to the module, and the success text below is sent only if
                // it returns without throwing.
                Modulo.UpdateFotoMulta(empresa, avaliacao, FotoMulta);

                return Ok($"{"Foto da Multa"} alterado com sucesso!");
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Toy version lookup driven by a RequestSelRegistroToy body.
        /// </summary>
        [HttpPost]
        [Route("SelRegistroVersaoToy")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroVersaoToy(RequestSelRegistroToy request)
        {
            try
            {
                return Ok(Modulo.SelRegistroVersaoToy(request));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Toy version list for a company and reseller, returned as plain GetVersaoToy objects.
        /// </summary>
        [HttpGet]
        [Route("ObterVersaoToy/{empresa}/{revenda}")]
        [ProducesResponseType(200, Type = typeof(List<GetVersaoToy>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<GetVersaoToy>> ObterVersaoToy(int empresa, int revenda)
        {
            try
            {
                return Ok(Modulo.GetVersaoToy(empresa, revenda));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Toy brand lookup from a POST body, returning a SelRegistro. It uses the same request
        /// type as the version and model lookups.
        /// </summary>
        [HttpPost]
        [Route("ObterMarcaToy")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> ObterMarcaToy(RequestSelRegistroToy request)
        {
            try
            {
                return Ok(Modulo.GetMarcaToy(request));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Toy model lookup, using the same RequestSelRegistroToy body as the brand and version
        /// lookups.
        /// </summary>
        [HttpPost]
        [Route("ObterModeloToy")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> ObterModeloToy(RequestSelRegistroToy request)
        {
            try
            {
                return Ok(Modulo.GetModeloToy(request));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Lookup of the reasons an appraisal was not accepted, using the body filter only.
        /// </summary>
        [HttpPost]
        [Route("SelRegistroMotivoNaoAceiteAvaliacao")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroMotivoNaoAceiteAvaliacao(Veiculo.Modulo.FaaVeiAvaliacaoModulo pFiltro)
        {
            try
            {
                return Ok(Modulo.SelRegistroMotivoNaoAceiteAvaliacao(pFiltro, false));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Appraisal purpose list, with no parameters.
        /// </summary>
        [HttpGet]
        [Route("ObterPropositoAvaliacao")]
        [ProducesResponseType(200, Type = typeof(List<PropositoAvaliacaoModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<PropositoAvaliacaoModel>> ObterPropositoAvaliacao()
        {
            try
            {
                return Ok(Modulo.ObterPropositoAvaliacao());
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Builds the Selrozo tab data for a FIPE code. codigoFipe is not in the route template, so
        /// it must be bound from another part of the request.
        /// </summary>
        [HttpPost]
        [Route("RetornaDadosSelrozoAvaliacao/{empresa}/{revenda}")]
        [ProducesResponseType(200, Type = typeof(DadosAbaSelrozoAvaliacao))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<DadosAbaSelrozoAvaliacao> RetornaDadosSelrozoAvaliacao(int empresa, int revenda, string codigoFipe)
        {
            try
            {
                // The version, brand and model modules are created new for this call and handed to
                // the module, which uses them only for this request.
                return Ok(Modulo.RetornaDadosSelrozoAvaliacao(empresa, revenda, codigoFipe, new MelveLin.Fabrica.Selrozo.Modulos.ToyAutomakerVersoesModulo() ,
                                                                                           new MelveLin.Fabrica.Selrozo.Modulos.ToyAutomakerMarcasModulo() ,
                                                                                           new MelveLin.Fabrica.Selrozo.Modulos.ToyAutomakerModelosModulo() ));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }
        #region avaliação completa

        /// <summary>
        /// Creates a complete appraisal. perguntaSolicitaAutorizacao is an optional route segment
        /// that defaults to "N", so /InserirAvaliacaoCompleta/5 behaves like
        /// /InserirAvaliacaoCompleta/5/N.
        /// </summary>
        [HttpPost]
        [Route("InserirAvaliacaoCompleta/{usuario}/{perguntaSolicitaAutorizacao?}")]
        [ProducesResponseType(200, Type = typeof(VeiAvaliacaoResponseModel))]
        [ProducesResponseType(208, Type = typeof(BeltaroDialogConfirmationModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<VeiAvaliacaoResponseModel> InserirAvaliacaoCompleta(VeiAvaliacaoModelCompleta dadosOrigem, int usuario, string perguntaSolicitaAutorizacao = "N")
        {
            try
            {
                var retorno = new VeiAvaliacaoResponseModel();
                // The try block only returns 200. The 208 confirmation and the 412 declared above
                // can therefore only arrive through the catch path, with the status code reported
                // by the exception manager.
                retorno.NroAvaliacao = Modulo.PostVeiAvaliacaoCompleto(dadosOrigem, usuario, perguntaSolicitaAutorizacao, new CacContatoModulo());
                retorno.Resposta = $"{"Avaliação Completa"} inserido(a) com sucesso!";
                return Ok(retorno);
            }
            catch (Exception ex)
            {
                var resul = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resul.StatusCode ?? 500, resul.Value);
            }
        }

        /// <summary>
        /// Updates the appraisal identified by originalEmpresa and originalAvaliacao with the
        /// posted data. In this route the authorization-question segment is required.
        /// </summary>
        [HttpPut]
        [Route("AlterarAvaliacaoCompleta/{originalEmpresa}/{originalAvaliacao}/{usuario}/{perguntaSolicitaAutorizacao}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(208, Type = typeof(BeltaroDialogConfirmationModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlterarAvaliacaoCompleta(VeiAvaliacaoModelCompleta dadosOrigem, int originalEmpresa, int originalAvaliacao, int usuario, string perguntaSolicitaAutorizacao)
        {
            try
            {
                // The module takes perguntaSolicitaAutorizacao before usuario, the reverse of the
                // route order.
                Modulo.PutVeiAvaliacaoCompleta(dadosOrigem, originalEmpresa, originalAvaliacao, perguntaSolicitaAutorizacao, usuario, new CacContatoModulo());
                return Ok($"{"Avaliação"} alterado com sucesso!");
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Deletes one appraisal by company and number and replies with a fixed text.
        /// </summary>
        [HttpDelete]
        [Route("DeletarAvaliacao/{empresa}/{avaliacao}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> DeletarAvaliacao(int empresa, int avaliacao)
        {
            try
            {
                Modulo.ExcluiRegistroVeiAvaliacao(empresa, avaliacao);
                return Ok($"{"Avaliação"} excluído(s) com sucesso!");
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Reopens an appraisal on behalf of the user in the route.
        /// </summary>
        [HttpPut]
        [Route("ReabrirAvaliacao/{usuario}/{empresa}/{avaliacao}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ReabrirAvaliacao(int usuario, int empresa, int avaliacao)
        {
            try
            {
                // The fixed reply is sent only when Reabrir returns without throwing; a refusal
                // surfaces through the catch, for example as the declared 412.
                Modulo.Reabrir(usuario, empresa, avaliacao);
                return Ok("Avaliação Reaberta");
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Concludes an appraisal using optional data from the body. Unlike approval, the reseller
        /// is passed to the module as well.
        /// </summary>
        [HttpPut]
        [Route("ConcluirAvaliacao/{usuario}/{empresa}/{revenda}/{avaliacao}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ConcluirAvaliacao(AvaliacaoOpcional dadosOpcionais, int usuario, int empresa, int revenda, int avaliacao)
        {
            try
            {
                Modulo.Concluir(dadosOpcionais, usuario, empresa, revenda, avaliacao);
                return Ok("Avaliação Concluida com Sucesso");
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Approves an appraisal. The body carries the optional data, and the route carries the
        /// user, company and appraisal number.
        /// </summary>
        [HttpPut]
        [Route("AprovarAvaliacao/{usuario}/{empresa}/{avaliacao}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AprovarAvaliacao(AvaliacaoOpcional dadosOpcionais, int usuario, int empresa, int avaliacao)
        {
            try
            {
                Modulo.Aprovar(dadosOpcionais, usuario, empresa, avaliacao);
                return Ok("Avaliação Aprovada");
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Drabetix recall query; the request and the result pass through unchanged.
        /// </summary>
        [HttpPost]
        [Route("MostraRecallDrabetix")]
        [ProducesResponseType(200, Type = typeof(MostraRecallDrabetixResult))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<MostraRecallDrabetixResult> MostraRecallDrabetix(MostraRecallDrabetixRequest request)
        {
            try
            {
                return Ok(Modulo.MostraRecallDrabetix(request));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Hands the message request to PostAvaliacaoGerMensagem and replies with a fixed text when
        /// it returns.
        /// </summary>
        [HttpPost]
        [Route("EnviaMensagem")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> EnviaMensagem(PostAvaliacaoGerMensagemRequest request)
        {
            try
            {
                Modulo.PostAvaliacaoGerMensagem(request);
                return Ok("Mensagem enviada com sucesso!");
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Prints an appraisal as a PDF built from the posted request.
        /// </summary>
        [HttpPost]
        [Route("ImpressaoAvaliacao")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ImpressaoAvaliacao(ImpressaoAvaliacaoRequest request)
        {
            try
            {
                // Sent as application/pdf, unlike the octet-stream downloads elsewhere, and always
                // named Avaliacao.pdf whichever appraisal is printed.
                return File(Modulo.ImpressaoAvaliacao(request), "application/pdf", "Avaliacao.pdf");
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        #endregion
    }
}
