/*
 * Serves the screen that maintains client categories. It offers GET lookups that fill combo boxes,
 * SelRegistro search endpoints, and create, update and delete actions keyed by a category code. It
 * also has an endpoint that tells the client which inputs to show for a vehicle brand. Most
 * actions delegate to one FatCategoriaClienteModulo field and map any exception to a 400 carrying
 * Conexao's message list. The SelRegistro endpoints differ. One has no try and lets exceptions
 * propagate. The other two use ExceptionManager's status code, falling back to 500. Update and
 * delete call VerificaBanco with the category before writing and stop with a 400 when it returns
 * false.
 */
using MelveLin.DTO.Models.Fabrica.VW;
using MelveLin.DTO.Models.Geral;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Fabrica.VW.Modulo;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;


namespace MelveLin.Controllers.Faturamento.Cadastros
{
    [Route("Cadastros/FatCategoriaCliente")]
    [ApiController]
    public class FatCategoriaClienteController : ControllerBase
    {
        /// <summary>
        /// Created with each controller instance and shared by the combo, CRUD and key-check
        /// actions of a single request.
        /// </summary>
        FatCategoriaClienteModulo modulo = new FatCategoriaClienteModulo();

        #region ComboBox
        #region Categoria GUDB

        [AcceptVerbs("GET")]
        [Route("CategoriaGUDB")]
        public ActionResult CategoriaGUDB()
        {
            try
            {
                // The module's result is returned as is in the 200 body; the other combo endpoints
                // below follow the same shape.
                var lretorno = modulo.CategoriaGUDB();

                return Ok(lretorno);
            }
            catch (Exception e)
            {
                List<String> lretorno = Conexao.GetInstance().RetornaMensagemUsuario(e, string.Empty);
                return StatusCode(400, lretorno);
            }
        }

        #endregion

        #region Categoria Prim

        [AcceptVerbs("GET")]
        [Route("CategoriaPrim")]
        public ActionResult CategoriaPrim()
        {
            try
            {
                var lretorno = modulo.CategoriaPrim();

                return Ok(lretorno);
            }
            catch (Exception e)
            {
                List<String> lretorno = Conexao.GetInstance().RetornaMensagemUsuario(e, string.Empty);
                return StatusCode(400, lretorno);
            }
        }

        #endregion

        #region Segmento

        [AcceptVerbs("GET")]
        [Route("Segmento")]
        public ActionResult Segmento()
        {
            try
            {
                var lretorno = modulo.Segmento();

                return Ok(lretorno);
            }
            catch (Exception e)
            {
                List<String> lretorno = Conexao.GetInstance().RetornaMensagemUsuario(e, string.Empty);
                return StatusCode(400, lretorno);
            }
        }

        #endregion

        #region Código Myhonda

        [AcceptVerbs("GET")]
        [Route("CodigoMyhonda")]
        public ActionResult CodigoMyhonda()
        {
            try
            {
                var lretorno = modulo.CodigoMyhonda();

                return Ok(lretorno);
            }
            catch (Exception e)
            {
                List<String> lretorno = Conexao.GetInstance().RetornaMensagemUsuario(e, string.Empty);
                return StatusCode(400, lretorno);
            }
        }

        #endregion

        #region Categoria Speeder

        [AcceptVerbs("GET")]
        [Route("CategoriaSpeeder")]
        public ActionResult CategoriaSpeeder()
        {
            try
            {
                var lretorno = modulo.CategoriaSpeeder();

                return Ok(lretorno);
            }
            catch (Exception e)
            {
                List<String> lretorno = Conexao.GetInstance().RetornaMensagemUsuario(e, string.Empty);
                return StatusCode(400, lretorno);
            }
        }

        #endregion

        #region SelRegistro

        [AcceptVerbs("POST")]
        [Route("SelRegistroAutoService")]
        public SelRegistro SelRegistroAutoService(VwbCatClienteAutoserviceModulo pFiltro)
        {
            // The filter arrives typed as the module class itself and is handed to that class's
            // static SelRegistroAutoService. The returned SelRegistro runs execute() before being
            // serialized. With no try/catch, any exception here goes to the framework's own error
            // handling instead of the 400 message list.
            SelRegistro lRetorno = VwbCatClienteAutoserviceModulo.SelRegistroAutoService(pFiltro);
            lRetorno.execute();
            return lRetorno;
        }

        [HttpPost]
        [Route("SelRegistroGerUsuario")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> SelRegistroGerUsuario(GerUsuarioSelRegistroModel pFiltro)
        {
            try
            {
                // A new GerUsuario module is built per call. As above, execute() must run before
                // the SelRegistro is returned.
                MelveLin.Geral.Compartilhado.Modulo.GerUsuario beltaroGerUsuario = new();
                SelRegistro lRetorno = beltaroGerUsuario.GerUsuarioSelRegistro(pFiltro);
                lRetorno.execute();
                return Ok(lRetorno);
            }
            catch (Exception e)
            {
                // ExceptionManager produces an ObjectResult; its status code is reused and 500 is
                // the fallback when it is null, matching the documented 500 response type.
                ObjectResult lRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(lRetorno.StatusCode ?? 500, lRetorno.Value);
            }
        }

        #endregion

        #region Obter Inputs Visíveis

        [AcceptVerbs("GET")]
        [Route("ObterInputVisiveis/{Marca}/{empresa}/{revenda}")]
        public ActionResult ObterInputVisiveis(string Marca, int empresa, int revenda)
        {
            try
            {
                // All flags start false, so a Marca that matches no branch, or a match whose
                // parameter check is not "S", returns every flag as false. utilizahcampocuidado is
                // not set in any branch and is always returned false.
                bool ghCadCatCliente_UtilizaMyhonda = false;
                bool utilizahcampocuidado = false;
                bool idVINConexao = false;
                bool ghCadCatCliente_Label1 = false;
                bool ghCadCatCliente_Label2 = false;
                bool ghCadCatCliente_Label3 = false;
                bool ghCadCatCliente_CFinanceiro = false;
                bool ghCadCatCliente_FontePagadora = false;
                bool gbfabrica = false;
                bool ghCadCatCliente_FatApurCumulativo = false;

                // Marca is compared with exact, case-sensitive string equality, so "vw" falls
                // through to the all-false result.
                if (Marca == "VW")
                {
                    idVINConexao = true;
                    ghCadCatCliente_CFinanceiro = true;
                    ghCadCatCliente_FatApurCumulativo = true;
                }
                else if (Marca == "CITR" || Marca == "PEUG")
                {
                    // Citroën and Tordavik each read their own parameter module, but both drive
                    // the same flag, and only an exact "S" turns it on. Example: Marca CITR,
                    // empresa 1, revenda 2, with CitrUtilizaSpeeder(1, 2) returning "S", yields
                    // ghCadCatCliente_UtilizaMyhonda true and every other flag false.
                    if (Marca == "CITR")
                    {
                        if (new MelveLin.Fabrica.Citroen.Modulo.CitParametroModulo().CitrUtilizaSpeeder(empresa, revenda) == "S")
                        {
                            ghCadCatCliente_UtilizaMyhonda = true;
                        }
                    }
                    else
                    {
                        if (new MelveLin.Fabrica.Tordavik.Modulo.PeuParametroModulo().PeugUtilizaSpeeder(empresa, revenda) == "S")
                        {
                            ghCadCatCliente_UtilizaMyhonda = true;
                        }
                    }
                }
                else if (Marca == "HOND")
                {
                    // For Lorneren the parameter switches on Label2, not the UtilizaMyhonda flag used
                    // by Citroën and Tordavik.
                    if (new MelveLin.Fabrica.Lorneren.Modulo.HonParametroModulo().EnableUtiliza_MyLorneren(empresa, revenda) == "S")
                    {
                        ghCadCatCliente_Label2 = true;
                    }
                }
                else if (Marca == "FORD")
                {
                    // Ford needs no parameter lookup; these two flags are set for every Ford
                    // request.
                    ghCadCatCliente_FontePagadora = true;
                    ghCadCatCliente_Label1 = true;
                }
                else if (Marca == "RALRETOR" || Marca == "CHRY" || Marca == "JEEP")
                {
                    // These three brands share one branch, and no parameter is consulted.
                    ghCadCatCliente_Label3 = true;
                    gbfabrica = true;
                }

                // Every flag is returned whether true or false, so the client receives the same
                // set of keys for any Marca.
                return Ok(new
                {
                    ghCadCatCliente_Label2 = ghCadCatCliente_Label2,
                    utilizahcampocuidado = utilizahcampocuidado,
                    idVINConexao = idVINConexao,
                    ghCadCatCliente_UtilizaMyhonda = ghCadCatCliente_UtilizaMyhonda,
                    ghCadCatCliente_Label3 = ghCadCatCliente_Label3,
                    gbfabrica = gbfabrica,
                    ghCadCatCliente_FontePagadora = ghCadCatCliente_FontePagadora,
                    ghCadCatCliente_Label1 = ghCadCatCliente_Label1,
                    ghCadCatCliente_CFinanceiro = ghCadCatCliente_CFinanceiro,
                    ghCadCatCliente_FatApurCumulativo = ghCadCatCliente_FatApurCumulativo,
                });
            }
            catch (Exception e)
            {
                List<String> lretorno = Conexao.GetInstance().RetornaMensagemUsuario(e, string.Empty);
                return StatusCode(400, lretorno);
            }
        }

        #endregion
        #endregion

        #region Action

        [AcceptVerbs("GET")]
        [Route("FatCategoriaCliente")]
        public ActionResult<DTO.Models.Faturamento.FatCategoriaClienteModel> GetCategoriaCliente()
        {
            try
            {
                return Ok(modulo.GetFatCategoriaClienteModulo());
            }
            catch (Exception e)
            {
                List<String> lretorno = Conexao.GetInstance().RetornaMensagemUsuario(e, string.Empty);
                return StatusCode(400, lretorno);
            }
        }

        [AcceptVerbs("POST")]
        [Route("InserirFatCategoriaCliente")]
        public ActionResult PostCategoriaCliente(DTO.Models.Faturamento.FatCategoriaClienteModel model)
        {
            try
            {
                modulo.PostFatCategoriaCliente(model);
                return Ok("Manutenção de Categorias Cliente inserido(a) com sucesso!");
            }
            catch (Exception e)
            {
                List<String> lretorno = Conexao.GetInstance().RetornaMensagemUsuario(e, string.Empty);
                return StatusCode(400, lretorno);
            }
        }

        [AcceptVerbs("PUT")]
        [Route("AlterarFatCategoriaCliente/{categoria}")]
        public ActionResult PutCategoriaCliente(DTO.Models.Faturamento.FatCategoriaClienteModel model, int categoria)
        {
            // The category comes from the route, not the model. VerificaBanco runs outside the
            // try, so an exception it throws escapes the 400 mapping.
            if (!modulo.VerificaBanco(categoria))
            {
                // Unlike the catch below, this 400 body is a single string rather than a message
                // list.
                return StatusCode(400, "Erro ao identificar o campo");
            }

            try
            {
                modulo.PutFatCategoriaCliente(model, categoria);
                return Ok("Manutenção de Categorias Cliente alterado com sucesso!");
            }
            catch (Exception e)
            {
                List<String> lretorno = Conexao.GetInstance().RetornaMensagemUsuario(e, string.Empty);
                return StatusCode(400, lretorno);
            }
        }

        [AcceptVerbs("DELETE")]
        [Route("DeletarFatCategoriaCliente/{categoria}")]
        public ActionResult DeleteCategoriaCliente(int categoria)
        {
            // The delete goes through the same key check as the update, again outside the try.
            if (!modulo.VerificaBanco(categoria))
            {
                return StatusCode(400, "Erro ao identificar o campo");
            }

            try
            {
                modulo.DeleteFatCategoriaCliente(categoria);
                return Ok("Manutenção de Categorias Cliente excluído(s) com sucesso!");
            }
            catch (Exception e)
            {
                List<String> lretorno = Conexao.GetInstance().RetornaMensagemUsuario(e, string.Empty);
                return StatusCode(400, lretorno);
            }
        }
        #endregion
        
        #region SelRegistro

        [HttpPost]
        [Route("SelRegistroVwbFontePagadora")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> SelRegistroVwbFontePagadora(VwbFontePagadoraSelRegistro pFiltro)
        {
            try
            {
                // This local shadows the class-level modulo field and is used only for this call.
                // Unlike the other SelRegistro endpoints, execute() is not called here on the
                // returned object.
                var modulo = new VwbFontePagadoraModulo();
                return Ok(modulo.SelRegistroVwbFontePagadora(pFiltro));
            }
            catch (Exception e)
            {
                // The same status mapping as SelRegistroGerUsuario applies: ExceptionManager's
                // code is used when present, otherwise 500.
                ObjectResult lRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(lRetorno.StatusCode ?? 500, lRetorno.Value);
            }
        }
        #endregion
    }
}
