/*
 * Exposes HTTP endpoints under Oficina/Cadastros/OfiMntCategoriasOS that list, page, insert,
 * update and delete OS category records, feed several lookup selectors, and report which inputs
 * the client should show. All data work is handed to module objects. One OfiCategoriaOSModulo held
 * by the controller serves the category endpoints, while the account, brand and transaction
 * selectors create their own module per call. ObterInputVisiveis combines dealer settings from
 * GerRevendaModulo, HonParametroModulo and OfiParametroModulo into a set of flags. Update and
 * delete confirm the record with VerificaBanco and return 400 before changing anything. Caught
 * errors become 400 with user messages from Conexao, except where ExceptionManager maps the
 * status, falling back to 500.
 */
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Requests.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using MelveLin.Modulos.Faturamento;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Model;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using MelveLin.Fabrica.Lorneren.Modulo;
using MelveLin.Contabilidade.Modulo;

namespace MelveLin.Controllers.Oficina.Cadastros
{
    [Route("Oficina/Cadastros/OfiMntCategoriasOS")]
    [ApiController]
    public class OfiCategoriaOSController : ControllerBase
    {
        /// <summary>
        /// Created once per controller object. Every endpoint except ObterInputVisiveis and the
        /// three SelSelecionar lookups calls through this instance.
        /// </summary>
        readonly OfiCategoriaOSModulo modulo = new OfiCategoriaOSModulo();

        /// <summary>
        /// Each flag starts false and verificaTipoMarca starts at its first text. A value changes
        /// only when a setting checked below matches, so a missing setting leaves the default in
        /// the response.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("ObterInputVisiveis/{empresa}/{revenda}")]
        public ActionResult ObterInputVisiveis(int empresa, int revenda)
        {
            try
            {
                bool lorneren = false;
                string ifood = "Código H3S";
                bool utilizaMyLorneren = false;
                bool bloquearOs = false;
                bool utlizaCategoria = false;
                bool utilizaIndustrializacao = false;
                // Dealer settings are loaded once. The brand, the brand type and both OS
                // sale-block values are read up front for the checks that follow.
                GerRevendaModulo revendaLongoDistancia = new GerRevendaModulo(empresa, revenda);
                string revendaMarca = revendaLongoDistancia.Marca;
                string revendaTipoMarca = revendaLongoDistancia.TipoMarca;
                string bloqVendaOsInt = revendaLongoDistancia.BloqVendaVeicNovoOsInt;
                string bloqVendaOsUsado = revendaLongoDistancia.BloqVendaVeicUsadoOsInt;

                // A null brand skips this whole block, so visibilidadeLorneren and
                // utilizaMyLorneren stay false and verificaTipoMarca keeps its first text.
                if (revendaMarca != null)
                {
                    // Only brand HOND sets visibilidadeLorneren. Within it, brand type M switches
                    // verificaTipoMarca to the second text. For example, HOND with type M returns
                    // the second text, and HOND with any other type keeps the first.
                    if (revendaMarca == "HOND")
                    {
                        lorneren = true;

                        if (revendaTipoMarca == "M")
                        {
                            ifood = "Código DBM";
                        }

                        // The MyLorneren parameter is only queried for HOND dealers, and only "S"
                        // enables it.
                        if (new HonParametroModulo().EnableUtiliza_MyLorneren(empresa,
                                revenda) == "S")
                        {
                            utilizaMyLorneren = true;
                        }
                    }
                }

                // Workshop parameters for the same empresa and revenda supply both the
                // category-control setting and the industrialization setting.
                OfiParametroModulo crtlCategoria = new OfiParametroModulo(empresa, revenda);
                string controleCatOs = crtlCategoria.UtilizaControleCategoriaOs;

                // Any value other than "N" and "\0" turns category control on. For example, "S"
                // gives true and "N" gives false, and a null value also passes both comparisons
                // and gives true.
                if (controleCatOs != "N" && controleCatOs != "\0")
                {
                    utlizaCategoria = true;
                }

                // Either sale-block value equal to "S" sets bloquearOs. Both must differ from "S"
                // for it to stay false.
                if (bloqVendaOsUsado == "S" || bloqVendaOsInt == "S")
                {
                    bloquearOs = true;
                }

                // Only exactly "S" enables industrialization. Any other value, including null,
                // leaves the flag false.
                if (crtlCategoria.UtilizaIndustrializacao == "S")
                {
                    utilizaIndustrializacao = true;
                }

                // The property names become the response keys, so renaming any of them changes
                // what the client receives.
                return Ok(new
                {
                    visibilidadeLorneren = lorneren,
                    verificaTipoMarca = ifood,
                    utilizaMyLorneren = utilizaMyLorneren,
                    bloquearOs = bloquearOs,
                    utlizaCategoria = utlizaCategoria,
                    UtilizaIndustrializacao = utilizaIndustrializacao
                });
            }
            catch (Exception ex)
            {
                // A failure in any of the settings lookups is turned into user-facing messages and
                // returned as a 400 with that list as the body.
                List<string> errosTratados = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");

                return StatusCode(400, errosTratados);
            }
        }

        /// <summary>
        /// Builds the transitory-account selector from the posted filter with "CONTA" as the second
        /// argument. It calls execute on the selector before handing it back. There is no try block
        /// here, so exceptions reach the framework as they are.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("SelSelecionarContaTransitoriaFilialMO")]
        public SelRegistro SelSelecionarContaTransitoriaFilialMO(CTBContaModulo pFiltro)
        {
            CTBContaModulo contaContabil = new CTBContaModulo();
            SelRegistro retorno = contaContabil.SelRegistroContaTransitoriaFilial(pFiltro, "CONTA");

            retorno.execute();

            return retorno;
        }

        /// <summary>
        /// Unlike the other two selectors, the brand selector is returned without calling execute,
        /// and both of its flags are passed as false.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("SelSelecionarMarcas")]
        public SelRegistro SelSelecionarMarcas(GerMarcaModulo pFiltro)
        {
            GerMarcaModulo selecionaMarca = new GerMarcaModulo();
            return selecionaMarca.SelRegistroMarca(pFiltro, false, false);
        }

        /// <summary>
        /// The selector comes from the static SelRegistroFatTipoTransacao, given the posted filter,
        /// the value 4 and false. It is executed before it is returned.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("SelSelecionarTransacao")]
        public SelRegistro SelSelecionarTransacao(FatTipoTransacao tipoTransacao)
        {
            FatTipoTransacao TipoSaidaTransacao = new FatTipoTransacao();

            SelRegistro retorno = FatTipoTransacao.SelRegistroFatTipoTransacao(tipoTransacao, 4, false);
            retorno.execute();

            return retorno;
        }

        /// <summary>
        /// Takes no parameters and returns whatever ListaMyLorneren produces. A failure becomes a
        /// 400 with user messages.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("GetListaMyLorneren")]
        public ActionResult<OfiMntCategoriasOSModel> GetListaMyLorneren()
        {
            try
            {
                var retorno = modulo.ListaMyLorneren();
                return Ok(retorno);
            }
            catch (Exception ex)
            {
                List<string> errosTratados = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");

                return StatusCode(400, errosTratados);
            }
        }


        /// <summary>
        /// Returns every category for one empresa and revenda in a single unpaged response.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("MntCategoriasOS/{empresa}/{revenda}")]
        public ActionResult<List<OfiMntCategoriasOSModel>> GetMntCategoriasOS(int empresa, int revenda)
        {
            try
            {
                List<OfiMntCategoriasOSModel> retorno = modulo.GetOfiMntCategoriasOS(empresa, revenda);
                return Ok(retorno);
            }
            catch (Exception ex)
            {
                List<string> errosTratados = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");

                return StatusCode(400, errosTratados);
            }
        }

        /// <summary>
        /// This is the paged variant. The request carries a filter of type OfiCategoriaOsFiltro and
        /// additional data of type OfiCategoriaOsDadosAdicionais, and the module builds the page
        /// result. Errors use the status chosen by ExceptionManager, or 500 when it sets none.
        /// </summary>
        [ProducesResponseType(200, Type = typeof(SQLPaginacaoResultado<OfiMntCategoriasOSModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost("ObterCategoriasOSPaginado")]
        public ActionResult<SQLPaginacaoResultado<OfiMntCategoriasOSModel>> ObterCategoriasOSPaginado(SQLPaginacaoRequest<OfiCategoriaOsFiltro, OfiCategoriaOsDadosAdicionais> request)
        {
            try
            {
                var retorno = modulo.ObterCategoriasOSPaginado(request);
                return Ok(retorno);
            }
            catch (Exception ex)
            {
                var errosTratados = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(errosTratados.StatusCode ?? 500, errosTratados.Value);
            }
        }

        /// <summary>
        /// Inserts the posted category. The success text is a constant, so it never varies with the
        /// input.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("PostOfiMntCategoriasOS")]
        public ActionResult PostMntCategoriasOS(OfiMntCategoriasOSModel model)
        {
            try
            {
                modulo.PostOfiMntCategoriasOS(model);
                return Ok($"{"Manutenção das Categorias de O.S."} inserido(a) com sucesso!");
            }
            catch (Exception ex)
            {
                List<string> errosTratados = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");

                return StatusCode(400, errosTratados);
            }
        }


        /// <summary>
        /// The existence check uses empresa and revenda from the body and the code from the route,
        /// and the update itself also uses the route code. The check runs outside the try block, so
        /// an exception thrown by it is not turned into the user message list.
        /// </summary>
        [AcceptVerbs("PUT")]
        [Route("PutOfiMntCategoriasOS/{categoriaOs}")]
        public ActionResult PutOfiMntCategoriasOS(OfiMntCategoriasOSModel model, int categoriaOs)
        {
            if (!modulo.VerificaBanco(model.empresa, model.revenda, categoriaOs))
            {
                return StatusCode(400, $"Erro ao identificar o campo Código {categoriaOs}");
            }
            try
            {
                modulo.PutOfiMntCategoriaOS(model, categoriaOs);
                return Ok($"{"Manutenção das Categorias de O.S."} inserido(a) com sucesso!");
            }
            catch (Exception ex)
            {
                List<string> errosTratados = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");

                return StatusCode(400, errosTratados);
            }
        }

        /// <summary>
        /// All keys come from the route. As with update, a record that VerificaBanco does not find
        /// returns 400 naming the code, and DeleteOfiMntCategoriaOS is not called.
        /// </summary>
        [AcceptVerbs("DELETE")]
        [Route("DeleteOfiMntCategoriasOS/{empresa}/{revenda}/{categoriaOs}")]
        public ActionResult DeleteOfiMntCategoriasOS(int empresa, int revenda, int categoriaOs)
        {
            if (!modulo.VerificaBanco(empresa, revenda, categoriaOs))
            {
                return StatusCode(400, $"Erro ao identificar o campo Código {categoriaOs}");
            }
            try
            {
                modulo.DeleteOfiMntCategoriaOS(empresa, revenda, categoriaOs);
                return Ok($"{"Manutenção das Categorias de O.S."} excluído(s) com sucesso!");
            }
            catch (Exception ex)
            {
                List<string> errosTratados = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");

                return StatusCode(400, errosTratados);
            }
        }

        /// <summary>
        /// The module builds the category selector with both flags false, and the result is
        /// returned unchanged. Errors go through ExceptionManager, with 500 as the default status.
        /// </summary>
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [AcceptVerbs("POST")]
        [Route("SelRegistroCategoriaOs")]
        public ActionResult<SelRegistro> SelRegistroCategoriaOs(SelRegistroOfiCategoriaOS pFiltro)
        {
            try
            {
                var result = modulo.SelRegistroOfiCategoriaOS(pFiltro, false, false);
                return Ok(result);
            }
            catch (Exception ex)
            {
                var errosTratados = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(errosTratados.StatusCode ?? 500, errosTratados.Value);
            }
        }
    }
}
