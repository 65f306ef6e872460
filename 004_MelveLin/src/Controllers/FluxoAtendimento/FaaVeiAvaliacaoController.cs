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
    [Route("Faa/FichaAvaliacao")]
    [ApiController]
    public class FaaVeiAvaliacaoController : ControllerBase
    {
        private readonly Veiculo.Modulo.FaaVeiAvaliacaoModulo Modulo = new Veiculo.Modulo.FaaVeiAvaliacaoModulo(new MobFotoCapaModulo());
        readonly Veiculo.Modulo.VeiAvaliacaoServModulo moduloVeiAvaliacaoServ = new Veiculo.Modulo.VeiAvaliacaoServModulo();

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
                retorno.NroAvaliacao = Modulo.PostVeiAvaliacaoSimplificado(dadosOrigem);
                retorno.Resposta = $"{"Avaliação Simplificada"} inserido(a) com sucesso!";
                return Ok(retorno);
            }
            catch (Exception ex)
            {
                var resul = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resul.StatusCode ?? 500, resul.Value);
            }
        }

        [HttpGet]
        [Route("ObterAvaliacaosCliente/{Cliente}")]
        [ProducesResponseType(200, Type = typeof(List<ReturnObterAvaliacaoClienteModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ReturnObterAvaliacaoClienteModel>> ObterAvaliacaosCliente(int Cliente)
        {
            try
            {
                return Ok(Modulo.ObterAvaliacaosCliente(Cliente));
            }
            catch (Exception ex)
            {
                var resul = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resul.StatusCode ?? 500, resul.Value);
            }
        }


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

        [HttpGet]
        [Route("RetornaFuncoesTela")]
        [ProducesResponseType(200, Type = typeof(List<DTO.Models.Geral.FuncaoSimplificadaModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<DTO.Models.Geral.FuncaoSimplificadaModel>> RetornaFuncoesTela()
        {
            try
            {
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

                return Ok(new MelveLin.Geral.Modulos.GerFuncaoModulo().MostraGrigFuncoes(IdFuncoesPermitidas));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        #region Services methods selects

        [HttpPost]
        [Route("SelRegistroCategoriaCliente")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroCategoriaCliente(SelRegistroCategoriaClienteModel pFiltro)
        {
            try
            {
                return Ok(new FatCategoriaClienteModulo().SelRegistroCategoriaCliente(pFiltro, true));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }
        [HttpPost]
        [Route("SelRegistroAvaliador")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroAvaliador(Veiculo.Modulo.FaaVeiAvaliacaoModulo pFiltro, int empresa, int revenda)
        {
            try
            {
                return Ok(Modulo.SelRegistroAvaliador(pFiltro, true, empresa, revenda));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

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

        [HttpPost]
        [Route("SelRegistroDepartamento")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroDepartamento(MelveLin.Geral.Modulos.GerDepartamentoModuloSelRegistro pFiltro)
        {
            try
            {
                return Ok(MelveLin.Geral.Modulos.GerDepartamentoModulo.SelRegistroGerDepartamentoModulo(pFiltro, 2, false));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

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

        [HttpPost]
        [Route("SelRegistroFiltroTiposVeiculo/{empresa}")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroFiltroTiposVeiculo(Veiculo.Modulo.FaaVeiAvaliacaoModulo pFiltro, int empresa)
        {
            try
            {
                return Ok(Modulo.SelRegistroFiltroTiposVeiculo(pFiltro, false, empresa));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }
        #endregion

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

        [HttpPost]
        [Route("SelRegistroModelo/{empresa}")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroModelo(Veiculo.Modulo.FaaVeiAvaliacaoModulo pFiltro, int empresa)
        {
            try
            {
                return Ok(Modulo.SelRegistroModelo(pFiltro, false, empresa, 0));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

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

        [HttpPost]
        [Route("SelRegistroVeiculo")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroVeiculo(Veiculo.Modulo.VeiModeloModulo pFiltro)
        {
            try
            {
                return Ok(new Veiculo.Modulo.VeiModeloModulo().SelRegistroVeiModelo(pFiltro, false, "", false, false, false));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        [HttpGet]
        [Route("ObterTipoInteresse")]
        [ProducesResponseType(200, Type = typeof(List<VeiTipoInteresseModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<VeiTipoInteresseModel>> ObterTipoInteresse()
        {
            try
            {
                return Ok(new Veiculo.Modulo.VeiTipoInteresseModulo().ObterListaVeiTipoInteresse());
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }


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

        [HttpPost]
        [Route("ObterSelRegistroFiltroTipos")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> ObterFiltroTipos(SelRegistroFiltroTiposModel model)
        {
            try
            {
                return Ok(new Veiculo.Modulo.VeiFiltroTiposModulo().SelRegistroFiltroTipos(model, true));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        [HttpPost]
        [Route("SelRegistroCodigoFipe")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroCodigoFipe(VeiFipeSelRegistroModel pFiltro)
        {
            try
            {
                return Ok(new Veiculo.Modulo.VeiFipeModulo().SelRegistroCodigoFipe(pFiltro, false));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        [HttpPost]
        [Route("SelRegistroDepartamentoClick")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroDepartamentoClick(MelveLin.Geral.Modulos.GerDepartamentoModuloSelRegistro pFiltro)
        {
            try
            {
                return Ok(MelveLin.Geral.Modulos.GerDepartamentoModulo.SelRegistroGerDepartamentoModulo(pFiltro, 5));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        [HttpPost]
        [Route("SelRegistroCategoria")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroCategoria(SelRegistroCategoriaVeiculoModel pFiltro)
        {
            try
            {
                return Ok(new Veiculo.Modulo.VeiCategoriaVeiculoModulo().SelRegistroCategoriaVeiculo(pFiltro, false, 0));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        [HttpGet]
        [Route("WebMotorsModelo")]
        [ProducesResponseType(200, Type = typeof(List<IwcModeloModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<IwcModeloModel>> WebMotorsModelo()
        {
            try
            {
                return Ok(new Veiculo.Modulo.IwcModeloModulo().ObterListaIwcModelo());
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        [HttpGet]
        [Route("WebMotorsVersoes/{modelo}")]
        [ProducesResponseType(200, Type = typeof(List<IwcVersaoModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<IwcVersaoModel>> WebMotorsVersoes(string modelo)
        {
            try
            {
                return Ok(new Veiculo.Modulo.IwcVersaoModulo().ObterListaIwcVersao(modelo));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        [HttpGet]
        [Route("ObterVeiAvaliacaoAtivoOpc/{empresa}/{avaliacao}/{todos}")]
        [ProducesResponseType(200, Type = typeof(List<VeiAvaliacaoOpcAtivoModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<VeiAvaliacaoOpcAtivoModel>> ObterVeiAvaliacaoAtivoOpc(int empresa, int avaliacao, bool todos)
        {
            try
            {
                return Ok(new Veiculo.Modulo.VeiAvaliacaoOpcModulo().ObterVeiAvaliacaoAtivoOpc(empresa, avaliacao, todos));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        [HttpPut]
        [Route("AlteraVeiAvaliacaoAtivoOpc/{empresa}/{avaliacao}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlteraVeiAvaliacaoAtivoOpc([FromBody] List<VeiAvaliacaoOpcAtivoModel> lista, int empresa, int avaliacao)
        {
            try
            {
                new Veiculo.Modulo.VeiAvaliacaoOpcModulo().AlteraVeiAvaliacaoAtivoOpc(lista, empresa, avaliacao);
                return Ok($"{"Opcionais"} alterado com sucesso!");
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }


        [HttpGet]
        [Route("ObterVeiAvaliacaoCompAtivo/{empresa}/{avaliacao}/{todos}")]
        [ProducesResponseType(200, Type = typeof(List<VeiAvaliacaoCompAtivoModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<VeiAvaliacaoOpcAtivoModel>> ObterVeiAvaliacaoCompAtivo(int empresa, int avaliacao, bool todos)
        {
            try
            {
                return Ok(new Veiculo.Modulo.VeiAvaliacaoCompModulo().ObterVeiAvaliacaoCompAtivo(empresa, avaliacao, todos));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        [HttpPut]
        [Route("AlteraVeiAvaliacaoCompAtivoOpc/{empresa}/{avaliacao}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlteraVeiAvaliacaoCompAtivoOpc([FromBody] List<VeiAvaliacaoCompAtivoModel> lista, int empresa, int avaliacao)
        {
            try
            {
                new Veiculo.Modulo.VeiAvaliacaoCompModulo().AlteraVeiAvaliacaoCompAtivoOpc(lista, empresa, avaliacao);
                return Ok($"{"Componente"} alterado com sucesso!");
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        [HttpGet]
        [Route("ObterVeiAvaliacaoServ/{empresa}/{avaliacao}")]
        [ProducesResponseType(200, Type = typeof(List<VeiAvaliacaoServModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<VeiAvaliacaoServModel>> ObterVeiAvaliacaoServ(int empresa, int avaliacao, string cnpj)
        {
            try
            {
                return Ok(moduloVeiAvaliacaoServ.GetVeiAvaliacaoServ(empresa, avaliacao, cnpj));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        [HttpPost]
        [Route("InserirVeiAvaliacaoServ")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> InserirVeiAvaliacaoServ(VeiAvaliacaoServModel dadosOrigem)
        {
            try
            {
                moduloVeiAvaliacaoServ.PostVeiAvaliacaoServ(dadosOrigem, null);
                return Ok($"{"Avaliação Serviço"} inserido(a) com sucesso!");
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        [HttpPut]
        [Route("AlterarVeiAvaliacaoServ/{originalEmpresa}/{originalAvaliacao}/{originalSequencia}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlterarVeiAvaliacaoServ(VeiAvaliacaoServModel dadosOrigem, int originalEmpresa, int originalAvaliacao, int originalSequencia, string originalCNPJ)
        {
            try
            {
                moduloVeiAvaliacaoServ.PutVeiAvaliacaoServ(dadosOrigem, originalEmpresa, originalAvaliacao, originalSequencia, originalCNPJ, null);
                return Ok($"{"Avaliação Serviço"} alterado com sucesso!");
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        [HttpDelete]
        [Route("DeletarVeiAvaliacaoServ/{originalEmpresa}/{originalAvaliacao}/{originalSequencia}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> DeletarVeiAvaliacaoServ(int originalEmpresa, int originalAvaliacao, int originalSequencia,string originalCNPJ)
        {
            try
            {
                moduloVeiAvaliacaoServ.DeleteVeiAvaliacaoServ(originalEmpresa, originalAvaliacao, originalSequencia, originalCNPJ, null);
                return Ok($"{"Avaliação Serviço"} excluído(s) com sucesso!");
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        [HttpGet]
        [Route("RetornaFotoServico/{empresa}/{idFoto}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ObtemFoto(int empresa, int idFoto)
        {
            try
            {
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

        [HttpPost]
        [Route("SelRegistroAvaliadorClick")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroAvaliadorClick(GerUsuarioSelRegistroModel pFiltro)
        {
            try
            {
                return Ok(new GerUsuario().GerUsuarioSelRegistro(pFiltro, false, (int)FuncaoEnum.FAA_AvaliadorClickHouse));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        [HttpPost]
        [Route("SelRegistroVendedorAvaliacao")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroVendedorAvaliacao(FatVendedorModulo pFiltro)
        {
            try
            {
                return Ok(FatVendedorModulo.SelRegistroVendedor(pFiltro, (int)FuncaoEnum.VEN_Vendas, false));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }
        #endregion

        [HttpGet]
        [Route("ObterAtestadoConsulta/{empresa}/{avaliacao}")]
        [ProducesResponseType(200, Type = typeof(List<VeiAtestadoAvalMarcadoModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<VeiAtestadoAvalMarcadoModel>> ObterAtestadoConsulta(int empresa, int avaliacao)
        {
            try
            {
                return Ok(new Veiculo.Modulo.VeiAvaliacaoAtestModulo().ObterListaVeiAtestadoAtivoAval(empresa, avaliacao));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        [HttpPut]
        [Route("AlteraAtestadoConsulta/{empresa}/{avaliacao}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlteraAtestadoConsulta([FromBody] List<VeiAtestadoAvalMarcadoModel> lista, int empresa, int avaliacao)
        {
            try
            {
                new Veiculo.Modulo.VeiAvaliacaoAtestModulo().AlteraVeiAvaliacaoAtest(empresa, avaliacao, lista);
                return Ok($"{"Atestados/Consultas"} alterado com sucesso!");
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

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

        [HttpPut]
        [Route("UpdateFotoMulta/{empresa}/{avaliacao}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> UpdateFotoMulta(int empresa, int avaliacao, [FromForm] IFormFile FotoMulta)
        {
            try
            {
                Modulo.UpdateFotoMulta(empresa, avaliacao, FotoMulta);

                return Ok($"{"Foto da Multa"} alterado com sucesso!");
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        [HttpPost]
        [Route("SelRegistroOpcionaisModelo")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroOpcionaisModelo(SelRegistroOpcionaisModeloRequest pFiltro)
        {
            try
            {
                return Ok(new Veiculo.Modulo.VeiAvaliacaoOpcionalModulo().SelRegistroOpcionaisModelo(pFiltro, true));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        [HttpGet]
        [Route("ObterVeiAvaliacaoOpcional/{empresa}/{avaliacao}/{modelo}")]
        [ProducesResponseType(200, Type = typeof(List<AvaliacaoOpcionalModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<AvaliacaoOpcionalModel>> ObterVeiAvaliacaoOpcional(int empresa, int avaliacao, string modelo)
        {
            try
            {
                return Ok(new Veiculo.Modulo.VeiAvaliacaoOpcionalModulo().ObterVeiAvaliacaoOpcional(empresa, avaliacao, modelo));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        [HttpPut]
        [Route("AlteraVeiAvaliacaoOpcional")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlteraVeiAvaliacaoOpcional(SelRegistroOpcionaisModeloRequest pFiltro)
        {
            try
            {
                new Veiculo.Modulo.VeiAvaliacaoOpcionalModulo().AlteraVeiAvaliacaoOpcional(pFiltro);
                return Ok($"{"Acessórios-Opcionais"} alterado com sucesso!");
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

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

        [HttpPost]
        [Route("SelRegistroCodigoFipeSelrozo")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroCodigoFipeSelrozo(DTO.Models.Fabrica.Selrozo.SelRegistroCodigoFipeRequest pFiltro)
        {
            try
            {
                return Ok(new MelveLin.Fabrica.Selrozo.Modulos.ToyAutomakerVersoesModulo().SelRegistroCodigoFipe(pFiltro));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        [HttpPost]
        [Route("RetornaDadosSelrozoAvaliacao/{empresa}/{revenda}")]
        [ProducesResponseType(200, Type = typeof(DadosAbaSelrozoAvaliacao))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<DadosAbaSelrozoAvaliacao> RetornaDadosSelrozoAvaliacao(int empresa, int revenda, string codigoFipe)
        {
            try
            {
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

        [HttpGet]
        [Route("TipoCRV")]
        [ProducesResponseType(200, Type = typeof(List<TipoGenericoModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<TipoGenericoModel>> TipoCRV()
        {
            try
            {
                return Ok(new FichaSeguimentoModulo().TipoCRV());
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        [HttpGet]
        [Route("ConsultaInfoRenaveVeiculo")]
        [ProducesResponseType(200, Type = typeof(InfoRenaveVeiculoModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<InfoRenaveVeiculoModel> ConsultaInfoRenaveVeiculo(string chassi)
        {
            try
            {
                return Ok(new MelveLin.Oficina.Modulo.OfiFichaSeguimentoModulo().ConsultaInfoRenaveVeiculo(chassi));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        [HttpPut]
        [Route("AlteraInfoRenaveVeiculo")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlteraInfoRenaveVeiculo(InfoRenaveVeiculoModel model)
        {
            try
            {
                new MelveLin.Oficina.Modulo.OfiFichaSeguimentoModulo().AlteraInfoRenaveVeiculo(model);
                return Ok($"{"Renave"} alterado com sucesso!");
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        #region avaliação completa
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
                Modulo.PutVeiAvaliacaoCompleta(dadosOrigem, originalEmpresa, originalAvaliacao, perguntaSolicitaAutorizacao, usuario, new CacContatoModulo());
                return Ok($"{"Avaliação"} alterado com sucesso!");
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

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

        [HttpPut]
        [Route("ReabrirAvaliacao/{usuario}/{empresa}/{avaliacao}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ReabrirAvaliacao(int usuario, int empresa, int avaliacao)
        {
            try
            {
                Modulo.Reabrir(usuario, empresa, avaliacao);
                return Ok("Avaliação Reaberta");
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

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

        [HttpPost]
        [Route("AtualizarFichaSeguimentoDrabetix")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AtualizarFichaSeguimento(AtualizarFichaSeguimentoDrabetixRequest request)
        {
            try
            {
                new MelveLin.Oficina.Modulo.OfiFichaSeguimentoModulo().AtualizarFichaSeguimentoDrabetix(request);
                return Ok($"{"Ficha Seguimento"} alterado com sucesso!");
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }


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

        [HttpPost]
        [Route("ImpressaoAvaliacao")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ImpressaoAvaliacao(ImpressaoAvaliacaoRequest request)
        {
            try
            {
                return File(Modulo.ImpressaoAvaliacao(request), "application/pdf", "Avaliacao.pdf");
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        [HttpGet]
        [Route("PreCarregamentoAvaliacao/{cliente}")]
        [ProducesResponseType(200, Type = typeof(PreCarregamentoAvaliacaoModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<PreCarregamentoAvaliacaoModel> PreCarregamentoAvaliacao(int cliente)
        {
            try
            {
                return Ok(new MelveLin.VeiculoCompartilhado.Modulo.VeiAvaliacaoModulo().PreCarregamentoAvaliacao(cliente));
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
