/*
 * Exposes the HTTP endpoints that maintain periodic-service data: revision types, revision tables
 * and their items, vehicle models and model years, plus average-mileage recalculation, bulk
 * service updates and a contact refresh. Each action hands its route values or posted body to one
 * of the module objects held in fields and turns the module's result or exception into an HTTP
 * reply. Updates and deletes mostly check existence first through a VerificaBanco method and
 * answer 404 with plain text when the record is missing. Two error conventions coexist:
 * ExceptionManager maps an exception to a status with a fallback of 500, while
 * Conexao.RetornaMensagemUsuario produces a message list that is always sent as 400. Several
 * module calls report their outcome as text rather than by throwing, and the controller compares
 * that text with an empty string or an exact success sentence.
 */
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.CRM.Cadastros
{
    /// <summary>
    /// Every route below is appended to this prefix, so a revision type is deleted at
    /// CRMPlus/Cadastro/ServicosPeriodicos/TipoRevisao/DeletarRevisao/{id}. ApiController makes
    /// complex parameters such as the posted models bind from the request body, and it returns 400
    /// automatically when model validation fails.
    /// </summary>
    [Route("CRMPlus/Cadastro/ServicosPeriodicos")]
    [ApiController]
    public class ServicosPeriodicosController : ControllerBase
    {

        #region Inicialização
        /// <summary>
        /// Module for revision types, used by every TipoRevisao action, including the existence
        /// check before update and delete. Field initializers run for each controller instance, so
        /// these modules are built again whenever a controller is created.
        /// </summary>
        OfiRevisaoServicoModulo Revisao = new OfiRevisaoServicoModulo();
        /// <summary>
        /// Module behind the revision-table header rows, which are keyed by the model's Id for
        /// update and delete.
        /// </summary>
        OfiCicloTabPeriodicosModulo TabPeriodicos = new OfiCicloTabPeriodicosModulo();
        /// <summary>
        /// Module for the items of a revision table. Besides create, update and delete, it backs
        /// the tab data, the kit selector and the two bulk service updates.
        /// </summary>
        OfiCicloTabPeriodicosItensModulo tabPeriodicosItens = new();
        /// <summary>
        /// Module for vehicle models and model years. It also serves revision duplication, model
        /// import, the service update after a calculation and the contact refresh.
        /// </summary>
        OfiCicloModeloModulo ModeloVeiculo = new();
        /// <summary>
        /// Read only by ObterFamilia.
        /// </summary>
        MelveLin.Veiculo.Modulo.VeiFamiliaModulo VeiFamilia = new MelveLin.Veiculo.Modulo.VeiFamiliaModulo();
        /// <summary>
        /// Read only by ObterMarca.
        /// </summary>
        MelveLin.Geral.Modulos.GerMarcaModulo GerMarca = new MelveLin.Geral.Modulos.GerMarcaModulo();
        /// <summary>
        /// Used only by RecalculaKMMedia.
        /// </summary>
        OfiFichaSeguimentoModulo fichaSeguimento = new OfiFichaSeguimentoModulo();
        /// <summary>
        /// Used only by ObterEnviaSMS to read the SMS setting for an Empresa and Revenda pair.
        /// </summary>
        MelveLin.CRM.Modulo.CacParametroModulo cacParametro = new MelveLin.CRM.Modulo.CacParametroModulo();

        #endregion

        #region Revisões
        /// <summary>
        /// Wraps the module's VerificaRevisaoLANRERIA answer for the Empresa and Revenda pair in an
        /// object with a PlanoRevisaoCarro property, so the client reads a named field rather than
        /// a bare value.
        /// </summary>
        [HttpGet]
        [Route("TipoRevisao/ObterInputVisiveis/{Empresa}/{Revenda}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(object))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(StatusCodes.Status503ServiceUnavailable, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<object> ObterInputVisiveis(int Empresa, int Revenda) {
            try
            {
                return Ok(new
                {
                    PlanoRevisaoCarro = Revisao.VerificaRevisaoLANRERIA(Empresa, Revenda)
                });
            }
            catch (Exception exception)
            {
                // ExceptionManager convention: the helper maps the exception to a status and a
                // body. When it sets no status, the reply falls back to 500, one of the error
                // codes declared in the attributes above.
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Returns the module's list directly, with no wrapper object, unlike ObterInputVisiveis.
        /// </summary>
        [HttpGet]
        [Route("TipoRevisao/RetornarRevisaoLANRERIA/{Empresa}/{Revenda}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(object))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(StatusCodes.Status503ServiceUnavailable, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<object> RetornarRevisaoLANRERIA(int Empresa, int Revenda)
        {
            try
            {
                return Ok(Revisao.ListaRevisoesLANRERIA(Empresa, Revenda));
            }
            catch (Exception exception)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Returns every revision type together with a flag derived from the brand text in the
        /// route.
        /// </summary>
        [HttpGet]
        [Route("TipoRevisao/ObterRevisao/{Empresa}/{Revenda}/{Marca}")]
        public ActionResult Get(int Empresa, int Revenda, string Marca)
        {
            // Starts false, so any brand that fails the test below keeps the flag false in the
            // reply.
            bool usaLorneren = false;
            try
            {
                var listaRevisoes = Revisao.GetRevisao();

                // The brand is upper-cased and searched for the substring HOND anywhere, so a
                // Marca of hond-x becomes HOND-X and matches. Because && short-circuits,
                // GetUtilizaLorneren reads the Empresa and Revenda setting only for brands that
                // match.
                if (Marca.ToUpper().Contains("HOND") && Revisao.GetUtilizaLorneren(Empresa, Revenda))
                {
                    usaLorneren = true;
                }

                return Ok(new {
                    listaRevisoes = listaRevisoes,
                    usaLorneren = usaLorneren
                });
            } 
            catch (Exception ex) 
            {
                // Conexao convention: the shared instance turns the exception into a user message
                // list, and the reply is 400 whatever failed.
                var msgMonitorSql = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(400, msgMonitorSql);
            }
        }

        [HttpGet]
        [Route("TipoRevisao/ObterEnviaSMS/{empresa}/{revenda}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(bool))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<bool> ObterEnviaSMS(int empresa, int revenda)
        {
            try {
                // Returns the bare boolean from the parameter module, matching the bool response
                // type declared above.
                return Ok(cacParametro.BuscaEnviaMensagemSMS(empresa, revenda));
            }
            catch (Exception exception)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        [HttpPost]
        [Route("TipoRevisao/IncluirRevisao")]
        public ActionResult Post(OfiRevisaoServicoModel revisao)
        {
            try
            {
                Revisao.PostRevisao(revisao);
                // The success text is fixed and does not echo anything about the inserted record.
                return Ok(string.Format("{0} inserido(a) com sucesso!", "Revisão"));
            }
            catch (Exception ex)
            {
                var msgMonitorSql = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(400, msgMonitorSql);
            }
        }

        [HttpPut]
        [Route("TipoRevisao/AlterarRevisao")]
        public ActionResult Put(OfiRevisaoServicoModel revisao)
        {
            // Existence is checked before the update, so an unknown TipoRevisaoServico gets 404
            // and PutRevisao is never called. The check sits outside the try, so only exceptions
            // from PutRevisao are converted to 400 here.
            if (Revisao.VerificaBanco(revisao.TipoRevisaoServico))
            {

                try
                {
                    Revisao.PutRevisao(revisao);
                    return Ok(string.Format("{0} alterado com sucesso!", "Revisão"));
                }
                catch (Exception ex)
                {
                    var msgMonitorSql = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                    return StatusCode(400, msgMonitorSql);
                }
            }
            else
            {
                // The 404 body is plain text naming the missing code, not a message list.
                return StatusCode(404, "Não foi encontrado o código " + revisao.TipoRevisaoServico.ToString() + " para excluí-lo.");
            }

        }

        /// <summary>
        /// The id comes from the route, and the same existence check guards the delete.
        /// </summary>
        [HttpDelete("TipoRevisao/DeletarRevisao/{TipoRevisaoServico}")]
        public ActionResult<OfiRevisaoServicoModel> Delete(int TipoRevisaoServico)
        {
            if (Revisao.VerificaBanco(TipoRevisaoServico))
            {
                try
                {
                    Revisao.DeleteRevisao(TipoRevisaoServico);
                    return Ok(string.Format("{0} excluído(s) com sucesso!", "Revisão"));
                }
                catch (Exception ex)
                {
                    // Declared before the branch so that both error paths fill the same list type.
                    List<string> msgMonitorSql;

                    // A message containing ORA-02292 is answered with the raw database text first
                    // and a fixed sentence second, which says the revision type is still used by
                    // other records. Every other failure goes through RetornaMensagemUsuario, and
                    // both branches reply 400 with a list of strings.
                    if (ex.Message.Contains("ORA-02292"))
                    {
                        msgMonitorSql = new() { ex.Message, "O Tipo de Revisão selecionado já é utilizado em outros registros. Operação cancelada." };
                        return StatusCode(400, msgMonitorSql);

                    }
                    else
                    {
                        msgMonitorSql = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                        return StatusCode(400, msgMonitorSql);
                    }

                }
            }
            else
            {
                return StatusCode(404, "Não foi encontrado o código " + TipoRevisaoServico.ToString() + " para excluí-lo.");
            }
        }

        [HttpGet]
        [Route("TipoRevisao/SelecionarTipoServico/{Empresa}")]
        public ActionResult<SelRegistro> SelecionarTipoServico(int Empresa)
        {
            try
            {
                // Builds a selection descriptor for the Empresa and lets the module turn it into a
                // SelRegistro. execute() then runs on that object before the object itself is
                // serialized as the response.
                OfiRevisaoServicoSelRegistro selRegistro = new OfiRevisaoServicoSelRegistro(Empresa);
                SelRegistro TipoServico = Revisao.SelRegistroRevisao(selRegistro);
                TipoServico.execute();

                return Ok(TipoServico);
            }
            catch(Exception exception)
            {
                // Failures here return 500 with only the exception message, not the 400 message
                // list used by most other actions.
                return StatusCode(500, exception.Message);
            }
        }

        #endregion

        #region TabelaRevisões

        /// <summary>
        /// Lists every revision-table header; there are no filter parameters.
        /// </summary>
        [HttpGet]
        [Route("TabelaRevisoes/ObterTabelaRevisao")]
        public ActionResult GetCicloTabPeriodicos()
        {
            try
            {
                var listaRevisoes = TabPeriodicos.GetCicloTabPeriodicos();

                return Ok(listaRevisoes);
            }
            catch (Exception ex)
            {
                var msgMonitorSql = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(400, msgMonitorSql);
            }
        }

        [HttpPost]
        [Route("TabelaRevisoes/IncluirTabelaRevisao")]
        public ActionResult PostTabelaRevisao(OfiCicloTabPeriodicosModel tableRevisao)
        {
            try
            {
                // Inserts a table header from the body, and any exception becomes 400 through
                // RetornaMensagemUsuario.
                TabPeriodicos.PostTabelaRevisao(tableRevisao);
                return Ok(string.Format("{0} inserido(a) com sucesso!", "Tabela Revisão"));
            }
            catch (Exception ex)
            {
                var msgMonitorSql = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(400, msgMonitorSql);
            }
        }

        [HttpPut]
        [Route("TabelaRevisoes/AlterarTabelaRevisao")]
        public ActionResult PutTabelaRevisao(OfiCicloTabPeriodicosModel revisao)
        {
            // The lookup uses the body's Id, so an update whose Id does not exist returns 404
            // without calling PutTabelaRevisao.
            if (TabPeriodicos.VerificaBanco(revisao.Id))
            {

                try
                {
                    TabPeriodicos.PutTabelaRevisao(revisao);
                    return Ok(string.Format("{0} alterado com sucesso!", "Tabela Revisões"));
                }
                catch (Exception ex)
                {
                    var msgMonitorSql = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                    return StatusCode(400, msgMonitorSql);
                }
            }
            else
            {
                return StatusCode(404, "Não foi encontrado o código " + revisao.Id.ToString() + " Tabela de Revisão para alterá-lo.");
            }

        }

        [HttpDelete("TabelaRevisoes/DeletarRevisao/{IdRevisao}")]
        public ActionResult<OfiRevisaoServicoModel> DeleteTabelaRevisao(int IdRevisao)
        {
            // Header deletion is guarded by the header module's check. Unlike the revision-type
            // delete, every failure, including constraint errors, goes through
            // RetornaMensagemUsuario.
            if (TabPeriodicos.VerificaBanco(IdRevisao))
            {
                try
                {
                    TabPeriodicos.DeleteTabelaRevisao(IdRevisao);
                    return Ok(string.Format("{0} excluído(s) com sucesso!", "Tabela Revisões"));
                }
                catch (Exception ex)
                {
                    var msgMonitorSql = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                    return StatusCode(400, msgMonitorSql);
                }
            }
            else
            {
                return StatusCode(404, "Não foi encontrado o código " + IdRevisao.ToString() + " Tabela de Revisão para excluí-lo.");
            }
        }

        [HttpGet]
        [Route("TabelaRevisoes/RetornaDadosAbaRevisoes/{Empresa}/{Revenda}")]
        public ActionResult GetDadosAbaRevisoes(int Empresa, int Revenda)
        {
            try
            {
                // A second module instance is built with Empresa and Revenda and passed as the
                // argument to FormShow on the field's instance. FormShow returns its values by
                // position.
                var formShow = new OfiCicloTabPeriodicosItensModulo(Empresa, Revenda);
                var listaRevisoes = tabPeriodicosItens.FormShow(formShow);

                // Position 0 becomes PlanoRevisaoCarro and position 1 becomes habilitarBotaoKit,
                // so the result needs at least two entries. An indexing failure is caught below
                // and reported as 400.
                return Ok(new
                {
                    PlanoRevisaoCarro = listaRevisoes[0],
                    habilitarBotaoKit = listaRevisoes[1]
                });
            }
            catch (Exception ex)
            {
                var msgMonitorSql = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(400, msgMonitorSql);
            }
        }

        [HttpGet]
        [Route("TabelaRevisoes/ObterTabPeriodicoItens/{Empresa}/{Revenda}/{IdRevisao}")]
        public ActionResult GetCicloTabPeriodicosItens(int Empresa, int Revenda, int IdRevisao)
        {
            try
            {
                // Watch the argument order. The module takes IdRevisao first and then Empresa and
                // Revenda, while the route lists Empresa, Revenda, IdRevisao.
                var listaRevisoes = tabPeriodicosItens.GetCicloTabPeriodicosItens(IdRevisao, Empresa, Revenda);

                return Ok(listaRevisoes);
            }
            catch (Exception ex)
            {
                var msgMonitorSql = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(400, msgMonitorSql);
            }
        }

        [HttpGet]
        [Route("TabelaRevisoes/ObterCicloTabPeriodicosRadio/{Empresa}/{Revenda}/{IdRevisao}/{radioGrupoManutencao}")]
        public ActionResult GetCicloTabPeriodicosItensRadio(int Empresa, int Revenda, int IdRevisao, int radioGrupoManutencao)
        {
            try
            {
                // Same item lookup, narrowed by the radioGrupoManutencao integer from the route.
                // Here the module's argument order matches the route.
                var listaRevisoes = tabPeriodicosItens.GetCicloTabPeriodicosItensRadio(Empresa, Revenda, IdRevisao, radioGrupoManutencao);
                return Ok(listaRevisoes);
            }
            catch (Exception ex)
            {
                var msgMonitorSql = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(400, msgMonitorSql);
            }
        }

        [HttpPost]
        [Route("TabelaRevisoes/IncluirTabelaPeriodico")]
        public ActionResult PostTabelaPeriodico(OfiCicloTabPeriodicosItensModel tableRevisao)
        {
            try
            {
                // Problems are reported as a returned string rather than an exception. An empty
                // string means the insert succeeded; any other text is wrapped by
                // RetornaMensagemWarning and returned as 400.
                string msg = tabPeriodicosItens.PostTabelaPeriodico(tableRevisao);
                if (msg == "")
                {
                    return Ok(string.Format("{0} inserido(a) com sucesso!", "Tabela Revisões"));
                }
                else
                {
                    return StatusCode(400, (Conexao.GetInstance().RetornaMensagemWarning(msg)));
                }
            }
            catch (Exception ex)
            {
                var msgMonitorSql = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(400, msgMonitorSql);
            }
        }

        [HttpDelete("TabelaRevisoes/DeletarTabelaPeriodico/{Id}")]
        public ActionResult<OfiRevisaoServicoModel> DeleteTabPeriodico(int Id)
        {
            // Item rows are checked with the items module's own VerificaBanco, which is separate
            // from the header check used by DeleteTabelaRevisao.
            if (tabPeriodicosItens.VerificaBanco(Id))
            {
                try
                {
                    tabPeriodicosItens.DeleteTabPeriodico(Id);
                    return Ok(string.Format("{0} excluído(s) com sucesso!", "Tabela Revisões"));
                }
                catch (Exception ex)
                {
                    var msgMonitorSql = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                    return StatusCode(400, msgMonitorSql);
                }
            }
            else
            {
                return StatusCode(404, "Não foi encontrado o código " + Id.ToString() + " Tabela de Revisão para excluí-lo.");
            }
        }

        [HttpPut]
        [Route("TabelaRevisoes/AlterarTabelaPeriodico")]
        public ActionResult<OfiRevisaoServicoModel> PutTabPeriodico(OfiCicloTabPeriodicosItensModel tabPeriodico)
        {
            // The update is attempted only when the body's Id exists among the items; otherwise
            // the reply is 404.
            if (tabPeriodicosItens.VerificaBanco(tabPeriodico.Id))
            {

                try
                {
                    tabPeriodicosItens.PutTabPeriodico(tabPeriodico);
                    return Ok(string.Format("{0} alterado com sucesso!", "Tabela Revisões"));
                }
                catch (Exception ex)
                {
                    var msgMonitorSql = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                    return StatusCode(400, msgMonitorSql);
                }
            }
            else
            {
                return StatusCode(404, "Não foi encontrado o código " + tabPeriodico.Id.ToString() + " Tabela de Revisão para excluí-lo.");
            }

        }

        [HttpGet]
        [Route("TabelaRevisoes/SelRegistroKit/{Empresa}/{Revenda}")]
        public ActionResult SelRegistroKit(int Empresa, int Revenda)
        {
            try
            {
                OfiCicloTabPeriodicosItensModulo formShow = new OfiCicloTabPeriodicosItensModulo(Empresa, Revenda);
                // SelRegistroKit is static on the items module and takes its context from the
                // instance built with Empresa and Revenda. execute() runs before the configured
                // selector is returned.
                MelveLin.Utils.CNPComponentes.SelRegistro TipoKit = MelveLin.Oficina.Modulo.OfiCicloTabPeriodicosItensModulo.SelRegistroKit(formShow);
                TipoKit.execute();
                return Ok(TipoKit);
            }
            catch (Exception exception)
            {
                // Failures return 400 with only the exception text, not the user-message list.
                return StatusCode(400, exception.Message);
            }
        }

        [HttpGet]
        [Route("TabelaRevisoes/RegravarServicosRealizados/{Empresa}/{Revenda}/{IdTabela}")]
        public ActionResult PostRegravarServicosRealizados(int Empresa, int Revenda, int? IdTabela)
        {
            try
            {
                // Reached by GET with all three values in the route. IdTabela is declared nullable
                // and is passed to the module unchanged.
                string result = tabPeriodicosItens.PostRegravarServicosRealizados(Empresa, Revenda, IdTabela);
                // Non-empty text from the module is returned as is with status 200, so its
                // messages never change the status. Only an empty result produces the fixed
                // success sentence.
                if (result != "")
                {
                    return Ok(result);
                }
                else
                {
                    return Ok(string.Format("Atualização Efetuada com Sucesso."));
                }
            }
            catch (Exception ex)
            {
                var msgMonitorSql = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(400, msgMonitorSql);
            }
        }

        [HttpGet]
        [Route("TabelaRevisoes/AtualizaServicos/{Empresa}/{Revenda}/{IdTabela}")]
        public ActionResult PostAtualizaServicos(int Empresa, int Revenda, int? IdTabela)
        {
            try
            {
                // Same contract as the regravar action: any text is returned with 200, and an
                // empty string becomes the standard success message.
                string result = tabPeriodicosItens.PostAtualizaServicos(Empresa, Revenda, IdTabela);
                if (result != "")
                {
                    return Ok(result);
                }
                else
                {
                    return Ok(string.Format("Atualização Efetuada com Sucesso."));
                }
            }
            catch (Exception ex)
            {
                var msgMonitorSql = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(400, msgMonitorSql);
            }
        }

        #endregion

        #region ModeloVeiculo

        [HttpGet]
        [Route("ModelosVeiculo/ObterListaModelos")]
        public ActionResult ObterListaModelos()
        {
            try
            {
                // Returns every vehicle model as the array produced by the module.
                OfiCicloModeloModel[] listModel = ModeloVeiculo.ObterListaModelos();

                return Ok(listModel);
            }
            catch (Exception ex)
            {
                var msgMonitorSql = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(400, msgMonitorSql);
            }
        }

        [HttpPost]
        [Route("ModelosVeiculo/AdicionarModelo")]
        public ActionResult AdicionarModelo(OfiCicloModeloModel modelo)
        {
            try
            {
                // Inserts the posted model; exceptions become 400 through RetornaMensagemUsuario.
                ModeloVeiculo.PostListaModelos(modelo);
                return Ok(string.Format("{0} inserido(a) com sucesso!", "Modelo Veículo"));
            }
            catch (Exception ex)
            {
                var msgMonitorSql = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(400, msgMonitorSql);
            }
        }

        [HttpPut]
        [Route("ModelosVeiculo/AlterarModelo")]
        public ActionResult AlterarModelo(OfiCicloModeloModel modelo)
        {
            try
            {
                // Updates without a prior existence check, unlike the model-year update, so a
                // missing Id is left to the module.
                ModeloVeiculo.PutListaModelos(modelo);
                return Ok(string.Format("{0} alterado com sucesso!", "Modelo Veículo"));
            }
            catch (Exception ex)
            {
                var msgMonitorSql = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(400, msgMonitorSql);
            }
        }

        [HttpDelete("ModelosVeiculo/DeleteModelo/{Id}")]
        public ActionResult<OfiRevisaoServicoModel> DeleteModelo(int Id)
        {
            // VerificaBancoModelo checks models, while model years use VerificaBancoModeloAno.
            if (ModeloVeiculo.VerificaBancoModelo(Id))
            {
                try
                {
                    ModeloVeiculo.DeleteModelo(Id);
                    return Ok(string.Format("{0} excluído(s) com sucesso!", "Modelo Veículo"));
                }
                catch (Exception ex)
                {
                    var msgMonitorSql = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                    return StatusCode(400, msgMonitorSql);
                }
            }
            else
            {
                return StatusCode(404, "Não foi encontrado o código " + Id.ToString() + " Tabela de Revisão para excluí-lo.");
            }
        }

        [HttpGet]
        [Route("ModelosVeiculo/ObterModeloAno/{IdModelo}")]
        public ActionResult ObterListaTabela(int IdModelo)
        {
            try
            {
                // Lists the year rows of the single model chosen by IdModelo.
                OfiCicloModeloAnoModel[] listModelTable = ModeloVeiculo.ObterListaTabela(IdModelo);

                return Ok(listModelTable);
            }
            catch (Exception ex)
            {
                var msgMonitorSql = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(400, msgMonitorSql);
            }
        }

        [HttpPost]
        [Route("ModelosVeiculo/AdicionarModeloAno")]
        public ActionResult AdicionarModeloAno(OfiCicloModeloAnoModel modeloAno)
        {
            try
            {
                string result = ModeloVeiculo.AdicionarModeloAno(modeloAno);
                // An empty result means success. Any other text is a validation message, returned
                // as 400 in a two-entry list with an empty first slot. This matches the error-list
                // shape where the first slot holds the technical text, as in the ORA-02292 branch.
                if (result != "")
                {
                    List<string> msgErro = new List<string>();
                    msgErro.Add("");
                    msgErro.Add(result);
                    return StatusCode(400, msgErro);
                }
                else
                {
                    return Ok(string.Format("{0} inserido(a) com sucesso!", "Modelo Veículo Ano"));
                    
                }
            }
            catch (Exception ex)
            {
                var msgMonitorSql = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(400, msgMonitorSql);
            }
        }

        [HttpPut]
        [Route("ModelosVeiculo/AlterarModeloAno")]
        public ActionResult AlterarModeloAno(OfiCicloModeloAnoModel modelo)
        {
            // The year row must exist by the body's Id before AlterarModeloAno runs; otherwise the
            // reply is 404.
            if (ModeloVeiculo.VerificaBancoModeloAno(modelo.Id))
            {

                try
                {
                    ModeloVeiculo.AlterarModeloAno(modelo);
                    return Ok(string.Format("{0} alterado com sucesso!", "Modelo Veículo Ano"));
                }
                catch (Exception ex)
                {
                    var msgMonitorSql = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                    return StatusCode(400, msgMonitorSql);
                }
            }
            else
            {
                return StatusCode(404, "Não foi encontrado o código " + modelo.Id.ToString() + " Tabela de Revisão para alterá-lo");
            }

        }

        [HttpDelete("ModelosVeiculo/DeletarModeloAno/{Id}")]
        public ActionResult<OfiCicloModeloAnoModel> DeleteModeloAno(int Id)
        {
            // Deletion of a year row is guarded by the same model-year existence check.
            if (ModeloVeiculo.VerificaBancoModeloAno(Id))
            {
                try
                {
                    ModeloVeiculo.DeleteModeloAno(Id);
                    return Ok(string.Format("{0} excluído(s) com sucesso!", "Modelo Veículo Ano"));
                }
                catch (Exception ex)
                {
                    var msgMonitorSql = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                    return StatusCode(400, msgMonitorSql);
                }
            }
            else
            {
                return StatusCode(404, "Não foi encontrado o código " + Id.ToString() + " Tabela de Revisão para excluí-lo.");
            }
        }

        [HttpPost]
        [Route("ModelosVeiculo/AtualizaServicos/{Empresa}/{Revenda}")]
        public ActionResult PostAtualizaServicosModelo(int Empresa, int Revenda, OfiCicloModeloModel Modelo)
        {
            try
            {
                // Empresa and Revenda come from the route and the model from the body. As with the
                // table service updates, any non-empty text is returned with 200.
                string result = ModeloVeiculo.PostAtualizaServicosModelo(Empresa, Revenda, Modelo);
                if (result != "")
                {
                    return Ok(result);
                }
                else
                {
                    return Ok(string.Format("Atualização Efetuada com Sucesso."));
                }
            }
            catch (Exception ex)
            {
                var msgMonitorSql = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(400, msgMonitorSql);
            }
        }

        //duplicar revisões 

        [HttpGet]
        [Route("ModelosVeiculo/SelecionarDuplicarRevisoes/{Id}")]
        public SelRegistro SelecionarOpcionais(int Id)
        {

            // The duplication selector is built for the model Id using the field module and
            // executed. It is returned directly as the response object, not wrapped in an
            // ActionResult.
            SelRegistro opcional = OfiCicloModeloModulo.SelRegistroDuplicarRevisoes(ModeloVeiculo, Id);
            opcional.execute();

            return opcional;
        }

        [HttpPost]
        [Route("ModelosVeiculo/SelecionadosDuplicarRevisoes")]
        public ActionResult EnviarSelecionados(SelecionadosDuplicarRevisoesRequest request)
        {

            try {

                // The whole request object is handed to the module, which reports its outcome as
                // text.
                string result = ModeloVeiculo.EnviarSelecionados(request);

                // Success is recognised only by exact equality with this sentence. Any change to
                // the module's wording, even punctuation, makes a successful duplication come back
                // as 400.
                if (result != "Duplicação concluída com sucesso!")
                {
                    List<string> msgErro = new List<string>();
                    msgErro.Add("");
                    msgErro.Add(result);
                    return StatusCode(400, msgErro);
                }
                else
                {
                    return Ok(result);
                }
            }
            catch (Exception ex)
            {
                var msgMonitorSql = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(400, msgMonitorSql);
            }
        }

        //importar modelos

        [HttpGet]
        [Route("ModelosVeiculo/SelecionarParaImportarModelos/{Empresa}")]
        public SelRegistro ImportarModelos(int Empresa)
        {
            // Builds and executes the import selector for the Empresa; it is returned directly,
            // like the duplication selector.
            SelRegistro modelos = OfiCicloModeloModulo.SelRegistroImportarModelo(ModeloVeiculo, Empresa);
            modelos.execute();

            return modelos;
        }

        [HttpPost]
        [Route("ModelosVeiculo/SelecionadosImportarModelo")]
        public ActionResult EnviarSelecionadosImportarModelo(SelecionadosImportarModeloRequest request)
        {
            try {

                // Only the Selecionados collection of the request is passed on.
                string result = ModeloVeiculo.EnviarSelecionadosImportarModelo(request.Selecionados);

                // Success again requires an exact match, here with the import sentence. Anything
                // else is returned as 400 in the two-entry list.
                if (result != "Importação concluída com sucesso!")
                {
                    List<string> msgErro = new List<string>();
                    msgErro.Add("");
                    msgErro.Add(result);
                    return StatusCode(400, msgErro);
                }
                else
                {
                    return Ok(result);
                }
            }
            catch (Exception ex)
            {
                var msgMonitorSql = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(400, msgMonitorSql);
            }
        }
        #endregion

        #region CalcularPeriodicos 

        [HttpGet]
        [Route("CalculoPeriodicos/ObterMarca")]
        public ActionResult ObterMarca()
        {
            try
            {
                // Brands come from the general brand module, called with fixed arguments, and the
                // list is returned as is.
                List<MelveLin.DTO.Models.Geral.GerMarcaModel> listMarca = GerMarca.SelecionarMarca("", true);

                return Ok(listMarca);
            }
            catch (Exception ex)
            {
                var msgMonitorSql = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(400, msgMonitorSql);
            }
        }

        [HttpGet]
        [Route("CalculoPeriodicos/ObterFamilia/{Marca}")]
        public ActionResult ObterFamilia(string Marca)
        {
            try
            {
                // Families are looked up by the brand text from the route and returned as plain
                // strings.
                List<string> listFamilia = VeiFamilia.ObterFamilia(Marca);

                return Ok(listFamilia);
            }
            catch (Exception ex)
            {
                var msgMonitorSql = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(400, msgMonitorSql);
            }
        }

        [HttpPost]
        [Route("CalculoPeriodicos/RecalcularKMMedia")]
        public ActionResult RecalculaKMMedia(CalculoPeriodicoAuxiliar Modelo)
        {
            try
            {
                // Marca, Familia and RadioTipoSelecao are read from the posted
                // CalculoPeriodicoAuxiliar, and the recalculation answers with a status sentence.
                string result = fichaSeguimento.RecalculaKMMedia(Modelo.Marca, Modelo.Familia, Modelo.RadioTipoSelecao);
                // Only this exact sentence counts as success; any other text is returned as 400 in
                // the two-entry list.
                if (result != "Operação realizada com sucesso.")
                {
                    List<string> msgErro = new List<string>();
                    msgErro.Add("");
                    msgErro.Add(result);
                    return StatusCode(400, msgErro);
                }

                // Reached only on success, so the reply carries the module's own success sentence.
                return Ok(string.Format(result));
            }
            catch (Exception ex)
            {
                var msgMonitorSql = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(400, msgMonitorSql);
            }
        }

        [HttpPost]
        [Route("CalculoPeriodicos/AtualizaServicos/{Empresa}/{Revenda}")]
        public ActionResult AtualizaServicosCalculo(int Empresa, int Revenda, CalculoPeriodicoAuxiliar Modelo)
        {
            try
            {
                // The same CalculoPeriodicoAuxiliar body is passed whole to the model module
                // together with Empresa and Revenda.
                string result = ModeloVeiculo.AtualizaServicosCalculoPeriodico(Empresa, Revenda, Modelo);
                // A non-matching result is still sent with status 200, but as the two-entry list
                // instead of a plain string. Clients must therefore tell the outcome by the shape
                // of the body, not by the status code.
                if (result ==(string.Format("Atualização Efetuada com Sucesso.")))
                {
                    return Ok(string.Format("Atualização Efetuada com Sucesso."));
                }
                else
                {
                    List<string> msgErro = new List<string>();
                    msgErro.Add("");
                    msgErro.Add(result);
                    return Ok(msgErro);
                }
            }
            catch (Exception ex)
            {
                var msgMonitorSql = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(400, msgMonitorSql);
            }
        }
        #endregion

        [HttpPost]
        [Route("CalculoPeriodicos/AtualizaContatosRevisao")]
        public ActionResult AtualizaContatosRevisao()
        {
            try
            {
                // Takes no input, and the module call returns nothing, so the success text is sent
                // whenever the call finishes without throwing.
                ModeloVeiculo.AtualizaContatosRevisao();

                return Ok("Contatos atualizados com sucesso.");
            }
            catch (Exception ex)
            {
                var msgMonitorSql = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(400, msgMonitorSql);
            }
        }
    }
}
