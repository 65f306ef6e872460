/*
 * Exposes HTTP endpoints that maintain vendedor records and the data tied to them: monthly
 * objetivos, regiões, tipos de frota per região, empresa links and the photo. It also serves the
 * lookup lists and selector queries the maintenance screen needs. Every action is a thin
 * pass-through that binds route, header, form or body values, calls one or two module objects and
 * wraps the result in a 200 response. Most actions share module instances held in readonly fields,
 * while a few build their own module locally. Failures take one path: the exception goes to
 * ExceptionManager.RetornaMensagemDeErro, and the client gets that result's status code (or 500
 * when it has none) and its value. Updates and deletes first confirm the target row exists, and
 * the vendedor insert and update fetch a Drabetix flag for the empresa and revenda before saving.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral.Cadastro.Usuarios;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Results.Faturamento;
using MelveLin.Faturamento.Modulo;
using MelveLin.Fabrica.Ralretor.Modulo;
using MelveLin.Geral;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.ExceptionManager;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net;
using MelveLin.Application.Faturamento.Modulo;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.Oficina.Modulo;
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.CRM;
using MelveLin.Modulos.Faturamento;

namespace MelveLin.Controllers.Faturamento.Cadastros.Vendedores
{
    /// <summary>
    /// Every action route below is appended to this fixed prefix, so ObterVendedores, for example,
    /// answers at
    /// Faturamento/Cadastros/Vendedores/FatMntVendedor/ObterVendedores/{empresa}/{revenda}.
    /// ApiController makes ASP.NET Core bind the complex parameters of the POST and PUT actions
    /// from the request body. It also returns an automatic 400 when model validation fails, before
    /// the action body runs.
    /// </summary>
    [Route("Faturamento/Cadastros/Vendedores/FatMntVendedor")]
    [ApiController]
    public class FatVendedorController : ControllerBase
    {
        /// <summary>
        /// This is the main module for vendedor rows, and most actions in this class use it.
        /// ASP.NET Core creates a controller per request by default, so these field initializers
        /// run for every request. Instance state in these modules is therefore not carried between
        /// requests through these fields.
        /// </summary>
        private readonly FatVendedorModulo modulo = new FatVendedorModulo();
        /// <summary>
        /// Used only by the Objetivo Mensal actions for reading, inserting, updating, checking and
        /// deleting objetivo rows.
        /// </summary>
        private readonly FatObjetivoVendedor moduloObjetivo = new FatObjetivoVendedor();
        /// <summary>
        /// Serves GetVendedorRegiao, PostVendedorRegiao and DeleteVendedorRegiao. GetListaRegiao
        /// does not use this field; it creates a FatRegiaoModulo of its own.
        /// </summary>
        private readonly FatRegiaoVendedorModulo moduloRegiaoVendedor = new FatRegiaoVendedorModulo();
        /// <summary>
        /// Serves GetTiposFrotasRegiao, PostTiposFrotasRegiao and DeleteTiposFrotasRegiao.
        /// GetListaTipoFrotaVendedor uses a locally created OfiTipoFrotaModulo instead.
        /// </summary>
        private readonly FatRegVenTipoFrotaModulo moduloRegVenTipoFrota = new FatRegVenTipoFrotaModulo();
        /// <summary>
        /// Used only by GetListaCentralTelefonicaNome.
        /// </summary>
        private readonly CacLigacaoCentralModulo moduloLigacaoCentral = new CacLigacaoCentralModulo();
        /// <summary>
        /// Supplies the visible-input configuration and the VerificarUsoDrabetix result.
        /// PostMntVendedor and PutMntVendedor pass that result on to the main vendedor module.
        /// </summary>
        private readonly FatApplicationVendedorModulo moduloFatApplicationVendedor = new FatApplicationVendedorModulo();

        #region MntVendedor

        /// <summary>
        /// Obter os campos visiveis, somente em casos específicos
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        [Route("ObterInputVisiveis/{UsuarioSite}/{Empresa}/{Revenda}")]
        [ProducesResponseType(200, Type = typeof(InputVisiveisMntVendedorModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<InputVisiveisMntVendedorModel> ObterInputVisiveisMntVendedor(int UsuarioSite, int Empresa, int Revenda)
        {
            // The three route segments go straight through in the same order: user, empresa,
            // revenda. Whatever model the module builds is returned unchanged, so the rules for
            // which inputs appear live entirely in FatApplicationVendedorModulo.
            try
            {
                return Ok(moduloFatApplicationVendedor.ObterInputVisiveisMntVendedor(UsuarioSite, Empresa, Revenda));
            }
            catch (Exception exception)
            {
                // This is the shared error path that closes every action in this class. The
                // handler turns any exception into an ObjectResult, and when that result carries
                // no status code the response falls back to 500. Its value becomes the response
                // body.
                ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }

        /// <summary>
        /// Busca os usuarios com vinculados a um determinado site e pelo nome e login
        /// </summary>
        /// <param name="Nome">Nome do usuarios</param>
        /// <param name="Login">Login do usuarios</param>
        /// <returns></returns>
        [HttpGet]
        [Route("ListaUsuarios")]
        [ProducesResponseType(200, Type = typeof(List<BuscaUsuario>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<BuscaUsuario>> ListaUsuarios([FromHeader(Name = "nome")]string Nome = null, [FromHeader(Name = "login")]string Login = null)
        {
            // nome and login are read from request headers, not from the route or query string.
            // When a header is absent, the parameter keeps its default null and is forwarded to
            // the module as null.
            try
            {
                // This local variable shadows the class field of the same name. Inside this block
                // modulo is a UsuariosModulo, not the shared FatVendedorModulo, so edits here must
                // not assume the field's methods.
                UsuariosModulo modulo = new UsuariosModulo();
                return Ok(modulo.GetUsuarioLoginUsuarios(Nome, Login));
            }
            catch (Exception exception)
            {
                ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }

        /// <summary>
        /// Busca Todos os Horarios ativos pela empresa e revenda
        /// </summary>
        /// <param name="Empresa">Código da Empresa</param>
        /// <param name="Revenda">Código da Revenda</param>
        /// <returns></returns>
        [HttpGet]
        [Route("GetSelecionaHorarioRecepcao/{Empresa}/{Revenda}")]
        [ProducesResponseType(200, Type = typeof(List<SelecionaHorarioRecepcao>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<SelecionaHorarioRecepcao>> GetSelecionaHorarioRecepcao(int Empresa, int Revenda)
        {
            try
            {
                // A local module serves this list; the empresa and revenda route values are its
                // only inputs, passed in route order.
                OfiHorarioRecepcaoModulo modulo = new OfiHorarioRecepcaoModulo();
                return Ok(modulo.SelecionaHorarioRecepcao(Empresa, Revenda));
            }
            catch (Exception exception)
            {
                ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }



        /// <summary>
        /// Busca Todos os Departamentos ativos pela empresa e revenda
        /// </summary>
        /// <param name="Empresa">Código da Empresa</param>
        /// <param name="Revenda">Código da Revenda</param>
        /// <returns></returns>
        [HttpGet]
        [Route("GetSelecionaDepartamento/{Empresa}/{Revenda}")]
        [ProducesResponseType(200, Type = typeof(List<GerDepartamentoModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<GerDepartamentoModel>> GetSelecionaDepartamento(int Empresa, int Revenda)
        {
            try
            {
                // GerDepartamento receives empresa and revenda in its constructor, and
                // SelecionaDepartamento takes no arguments. The filter therefore travels in the
                // object's state, and swapping the constructor arguments swaps the filter.
                GerDepartamento modulo = new GerDepartamento(Empresa, Revenda);
                return Ok(modulo.SelecionaDepartamento());
            }
            catch (Exception exception)
            {
                ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }



        /// <summary>
        /// Obter o registro para o seletor passando o Departamento selecionado para filtrar os Vendedores
        /// </summary>
        /// <param name="departamentos">DTO com os parametros de Empresa, Revenda e o codigo do Departamento</param>
        /// <returns></returns>
        [HttpPost]
        [Route("PostSelecionaDepartamento")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> PostSelecionaDepartamento(GerDepartamento departamentos)
        {
            try
            {
                // The request body is bound into a GerDepartamento instance, which the static
                // SelRegistroGerDepartamento turns into a SelRegistro. The method is called
                // through its full namespace path.
                var retorno = MelveLin.Geral.GerDepartamento.SelRegistroGerDepartamento(departamentos);
                // execute is called on the built selector before it is returned, so the client
                // receives the object as it stands after execution. Every selector action in this
                // class follows the same order: build, execute, return.
                retorno.execute();
                
                // The SelRegistro is returned directly rather than through Ok. The implicit
                // conversion to ActionResult<SelRegistro> still produces a 200 response carrying
                // the object, the same outcome as Ok in the other selector actions.
                return retorno;
            }
            catch (Exception exception)
            {
                ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }

        /// <summary>
        /// Obter o registro para o seletor por idVendedor
        /// </summary>
        /// <param name="pFiltro">DTO com o parametro IdVendedorLanreria</param>
        /// <returns></returns>
        [HttpPost]
        [Route("SelecionarIdVendedorLanreria")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelecionarIdVendedorLanreria(LanreriaTabelasApiModulo pFiltro)
        {
            try
            {
                // The body is bound to LanreriaTabelasApiModulo and handed to its static factory.
                // The second argument is always 1 from this endpoint, and the built selector is
                // executed before it is returned.
                SelRegistro retorno = LanreriaTabelasApiModulo.SelRegistroSelecao(pFiltro, 1);
                retorno.execute();
                return retorno;
            }
            catch (Exception exception)
            {
                ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }


        /// <summary>
        /// Consulta empresa de vendedor para duplicar os dados para outras empresas
        /// </summary>
        /// <param name="Empresa">Empresa de origem</param>
        /// <param name="Revenda">Revenda de origem</param>
        /// <param name="Usuario">Usuario que esta duplicando</param>
        /// <param name="Vendedor">Vendedor de origem</param>
        [HttpGet]
        [Route("SelecionaEmpresaDuplicacaoVendedor/{Empresa}/{Revenda}/{Usuario}/{Vendedor}")]
        [ProducesResponseType(200, Type = typeof(List<ListaEmpresaUsuario>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ListaEmpresaUsuario>> SelecionaEmpresaDuplicacaoVendedor(int Empresa, int Revenda, int Usuario, int Vendedor)
        {
            try
            {
                // Arguments are forwarded in route order (Empresa, Revenda, Usuario, Vendedor) to
                // the shared vendedor module. Its list of ListaEmpresaUsuario items is returned
                // unchanged.
                return Ok(modulo.SelecionaEmpresaVendedor(Empresa, Revenda, Usuario, Vendedor));
            }
            catch (Exception exception)
            {
                ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }

        /// <summary>
        /// Busca o vendedor de Codigo automatico
        /// </summary>
        /// <param name="model">O model deste objeto nao sera utilizado, portanto nao deve ser instanciado.</param>
        /// <returns></returns>
        [HttpPost]
        [Route("GetCodigoAutomaticoVendedor")]
        [ProducesResponseType(200, Type = typeof(Int32))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<int> GetCodigoAutomaticoVendedor(BuscaSelRegistro model)
        {
            try
            {
                // The bound BuscaSelRegistro body is still forwarded to CodigoAutomaticoVendedor.
                // The integer the module returns becomes the entire response body.
                return Ok(modulo.CodigoAutomaticoVendedor(model));
            }
            catch (Exception exception)
            {
                ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }

        /// <summary>
        /// Consulta se existe vendedor duplicado com novo codigo da empresa filha
        /// </summary>
        /// <param name="Empresa">Código da Empresa Filha</param>
        /// <param name="Revenda">Código da Revenda Filha</param>
        /// <param name="Vendedor">Código do Vendedor Filho</param>
        /// <returns></returns>
        [HttpGet]
        [Route("VerificaNovoCodigoManualVendedor/{Empresa}/{Revenda}/{Vendedor}")]
        [ProducesResponseType(200, Type = typeof(object))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<object> VerificaNovoCodigoVendedor(int Empresa, int Revenda, int Vendedor)
        {
            try
            {
                // The route segment is VerificaNovoCodigoManualVendedor while the C# method is
                // VerificaNovoCodigoVendedor, and clients depend only on the route string. The
                // bool from VerificaCodigoVendedorDuplicado is returned unchanged.
                bool verifica = modulo.VerificaCodigoVendedorDuplicado(Empresa, Revenda, Vendedor);
                // The anonymous object makes the body a JSON object with a single existeCodigo
                // property rather than a bare true or false. Clients must read that property.
                return Ok(new { existeCodigo = verifica });
            }
            catch (Exception exception)
            {
                ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }

        /// <summary>
        /// Duplica vendedor
        /// </summary>
        /// <param name="modelDuplica">Model duplica vendedor empresa</param>
        /// <returns></returns>
        [HttpPost]
        [Route("DuplicarVendedorEmpresa")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(208, Type = typeof(BeltaroDialogConfirmationModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> DuplicarVendedorEmpresa(DuplicaVendedor modelDuplica)
        {
            try
            {
                // The whole duplication is one module call, and the success text is built only
                // after it returns without throwing. The 208 listed among the responses can reach
                // the client only through the catch block, because this success path always
                // returns 200.
                modulo.DuplicaCadastroVendedor(modelDuplica);
                return Ok(string.Format("{0} inserido(a) com sucesso!", "Vendedor"));
            }
            catch (Exception exception)
            {
                ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }

        }

        /// <summary>
        /// Busca a Foto
        /// </summary>
        /// <param name="Empresa">Código da Empresa</param>
        /// <param name="Revenda">Código da Revenda</param>
        /// <param name="Vendedor">Código de verificadores do Vendedor</param>
        /// <returns></returns>
        [HttpGet]
        [Route("GetFotoVendedor/{Empresa}/{Revenda}/{Vendedor}")]
        [ProducesResponseType(200, Type = typeof(object))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<object> GetFotoVendedor(int Empresa, int Revenda, int Vendedor)
        {
            try
            {
                // The module returns the stored photo bytes, or null when there is none; the null
                // case is handled before any file is built.
                Byte[] image = modulo.GetFotoVendedor(Empresa, Revenda, Vendedor);
                
                // A missing photo becomes a BeltaroException that carries 412, the same code
                // listed among this action's documented responses. The catch below hands it to the
                // shared handler like any other failure, so the client gets the handler's result
                // instead of an empty file.
                if (image == null)
                    throw new BeltaroException("Esse vendedor não possui foto", "", null, 412);

                // File sends the raw bytes with the generic application/octet-stream content type
                // and a download name of FotoVendedor.jpg. The bytes are sent as stored, without
                // checking their real image format.
                return File(image, "application/octet-stream", "FotoVendedor.jpg");
            }
            catch (Exception exception)
            {
                ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }

        /// <summary>
        /// Update da foto do vendedor.
        /// </summary>
        /// <param name="Empresa">Código da Empresa</param>
        /// <param name="Revenda">Código da Revenda</param>
        /// <param name="Vendedor">Código de verificadores do Vendedor</param>
        /// <param name="FotoVendedor">Foto do Vendedor</param>
        /// <returns></returns>
        [HttpPut]
        [Route("UpdateFotoVendedor/{Empresa}/{Revenda}/{Vendedor}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> UpdateFotoVendedor(int Empresa, int Revenda, int Vendedor,  [FromForm] IFormFile FotoVendedor)
        {
            try
            {
                // FotoVendedor is bound from multipart form data, so this PUT must be sent as a
                // form with a field of that name. If the field is missing, the parameter is null
                // and is passed to the module as null.
                modulo.UpdateFotoVendedor(Empresa, Revenda, Vendedor, FotoVendedor);
                return Ok(string.Format("{0} inserido(a) com sucesso!", "Foto do Vendedor"));
            }
            catch (Exception exception)
            {
                ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }


        /// <summary>
        /// Obter a lista de vendedores para consulta simples
        /// </summary>
        /// <param name="Empresa">Código da Empresa</param>
        /// <param name="Revenda">Código da Revenda</param>
        /// <returns></returns>
        [HttpGet]
        [Route("GetVendedorConsultaSimples/{Empresa}/{Revenda}")]
        [ProducesResponseType(200, Type = typeof(List<FatVendedorConsultaSimplesModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<FatVendedorConsultaSimplesModel>> GetVendedorConsultaSimples(int Empresa, int Revenda)
        {
            try
            {
                // The simple list for the empresa and revenda comes straight from the shared
                // module and is returned unchanged.
                return Ok(modulo.GetVendedorConsultaSimples(Empresa, Revenda));
            }
            catch (Exception exception)
            {
                ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }

        /// <summary>
        /// Obter o registro para o seletor
        /// </summary>
        /// <param name="Empresa">Código da Empresa</param>
        /// <param name="Revenda">Código da Revenda</param>
        /// <param name="Vendedor">Vendedor</param>
        /// <returns></returns>
        [HttpGet]
        [Route("GetMntVendedor/{Empresa}/{Revenda}/{Vendedor}")]
        [ProducesResponseType(200, Type = typeof(FatMntVendedorModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<FatMntVendedorModel> GetMntVendedor(int Empresa, int Revenda, int Vendedor)
        {
            try
            {
                // Returns the full FatMntVendedorModel for one vendedor. This is the same model
                // shape that PostMntVendedor and PutMntVendedor accept back in their request
                // bodies.
                return Ok(modulo.GetFatMntVendedor(Empresa, Revenda, Vendedor));
            }
            catch (Exception exception)
            {
                ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }

        /// <summary>
        /// Postar o registro no mntvendedor
        /// </summary>
        /// <param name="model">model de vendedor</param>
        /// <param name="UsuarioSite">Usuario ativo da Janela</param>
        /// <returns></returns>
        [HttpPost]
        [Route("PostMntVendedor/{UsuarioSite}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> PostMntVendedor(FatMntVendedorModel model, int UsuarioSite)
        {
            try
            {
                // The Drabetix check reads empresa and revenda from the body, since this route
                // carries only the user. It must run first because its result is an argument to
                // the insert.
                bool usoDrabetix = moduloFatApplicationVendedor.VerificarUsoDrabetix(model.Empresa, model.Revenda);

                // The insert receives the body model, the acting user from the route and the
                // Drabetix flag. VerificaAlteracaoRENA runs only after the insert returns
                // normally, and any exception from either call ends in the catch instead of the
                // success message.
                modulo.PostFatMntVendedor(model, UsuarioSite, usoDrabetix);
                modulo.VerificaAlteracaoRENA(model);
                return Ok(string.Format("{0} inserido(a) com sucesso!", "Vendedor"));
            }
            catch (Exception exception)
            {
                ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }

        /// <summary>
        /// Putar o registro no mntvendedor
        /// </summary>
        /// <param name="model">model de vendedor</param>
        /// <param name="Vendedor">Vendedor Ativo da Janela</param>
        /// <param name="UsuarioSite">Usuario ativo da Janela</param>
        /// <returns></returns>
        [HttpPut]
        [Route("PutMntVendedor/{Vendedor}/{UsuarioSite}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> PutMntVendedor(FatMntVendedorModel model, int Vendedor, int UsuarioSite)
        {
            try
            {
                // Existence is checked with empresa and revenda from the body but the vendedor
                // code from the route. For PutMntVendedor/15/3 with a body for empresa 1 and
                // revenda 2, the lookup is (1, 2, 15), whatever vendedor value the body holds. A
                // missing row raises a BeltaroException with 412 inside the try, so it goes
                // through the shared handler.
                if (!modulo.ExisteRegistro(model.Empresa, model.Revenda, Vendedor))
                {
                    throw new BeltaroException($"Erro ao identificar o Vendedor {Vendedor}", null, 412);
                }

                // The flag is computed here from the body's empresa and revenda exactly as in the
                // insert, but it is passed only to VerificaVendedor and never to
                // PutFatMntVendedor.
                bool usoDrabetix = moduloFatApplicationVendedor.VerificarUsoDrabetix(model.Empresa, model.Revenda);

                // Validation comes before the write. If VerificaVendedor throws, PutFatMntVendedor
                // and VerificaAlteracaoRENA are never reached and the catch returns the handler's
                // result.
                modulo.VerificaVendedor(model, UsuarioSite, usoDrabetix);
                // The vendedor code from the route is passed separately from the model, so the
                // route value is the key argument this update receives.
                modulo.PutFatMntVendedor(model, Vendedor, UsuarioSite);
                // This is the same post-write step as in the insert, reached only when the update
                // has returned without throwing.
                modulo.VerificaAlteracaoRENA(model);
                return Ok(string.Format("{0} alterado com sucesso!", "Vendedor"));
            }
            catch (Exception exception)
            {
                ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }

        /// <summary>
        /// Deleta o Registro do mntVendedor pelo código do vendedor
        /// </summary>
        /// <param name="Empresa">Código da Empresa</param>
        /// <param name="Revenda">Código da Revenda</param>
        /// <param name="Vendedor">Código do Vendedor</param>
        /// <param name="UsuarioSite">Usuario do site</param>
        /// <returns></returns>
        [HttpDelete]
        [Route("DeleteMntVendedor/{Empresa}/{Revenda}/{Vendedor}/{UsuarioSite}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> DeleteMntVendedor(int Empresa, int Revenda, int Vendedor, int UsuarioSite)
        {
            // This existence check runs before the try block. A missing vendedor therefore gets a
            // direct 400 with the message text instead of a result built by the shared handler,
            // which differs from the 412 path used in PutMntVendedor.
            if (!modulo.ExisteRegistro(Empresa, Revenda, Vendedor))
            {
                return StatusCode((int)HttpStatusCode.BadRequest, $"Erro ao identificar o Vendedor {Vendedor}");
            }

            try
            {
                // The acting user from the route is handed to the delete along with the three key
                // codes. The success text is built only after the delete returns.
                modulo.DeleteFatMntVendedor(Empresa, Revenda, Vendedor, UsuarioSite);
                return Ok(string.Format("{0} excluído(s) com sucesso!", "Vendedor"));
            }
            catch (Exception exception)
            {
                ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }
        #endregion

        #region Objetivo Mensal

        /// <summary>
        /// Obtem os Objetivos Mensais do vendedor
        /// </summary>
        /// <param name="Empresa">Código da Empresa</param>
        /// <param name="Revenda">Código da Revenda</param>
        /// <param name="Vendedor">Código do Vendedor</param>
        /// <returns></returns>
        [HttpGet]
        [Route("GetObjetivoMensal/{Empresa}/{Revenda}/{Vendedor}")]
        [ProducesResponseType(200, Type = typeof(List<FatObjetivoVendedorModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<FatObjetivoVendedorModel>> GetObjetivoMensal(int Empresa, int Revenda, int Vendedor)
        {
            try
            {
                // Returns every objetivo row for the vendedor. The update and delete actions below
                // pick a single row by adding AnoMes to these three codes.
                return Ok(moduloObjetivo.GetFatObjetivoVendedor(Empresa, Revenda, Vendedor));
            }
            catch (Exception exception)
            {
                ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }

        /// <summary>
        /// Postar o registro no MntObjetivoMensal
        /// </summary>
        /// <param name="UsuarioSite">Usuario Ativo da Janela</param>
        /// <param name="model">model modal Mntobjetivomensal</param>
        /// <returns></returns>
        [HttpPost]
        [Route("PostObjetivoMensal/{UsuarioSite}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> PostObjetivoMensal(FatObjetivoVendedorModel model, int UsuarioSite)
        {
            try
            {
                // Empresa and revenda travel inside the body model, and only the acting user comes
                // from the route. This action makes no existence check of its own before calling
                // the module.
                moduloObjetivo.PostFatObjetivoVendedor(model, UsuarioSite);
                return Ok(string.Format("{0} inserido(a) com sucesso!", "Objetivo Mensal"));
            }
            catch (Exception exception)
            {
                ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }

        /// <summary>
        /// putar o registro no MntObjetivoMensal
        /// </summary>
        /// <param name="Vendedor">Vendedor Ativo da Janela</param>
        /// <param name="AnoMes">AnoMes Ativo da Janela</param> 
        /// <param name="UsuarioSite">Usuario Ativo da Janela</param>
        /// <param name="model">model modal Mntobjetivomensal</param>
        /// <returns></returns>
        [HttpPut]
        [Route("PutObjetivoMensal/{Vendedor}/{AnoMes}/{UsuarioSite}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> PutObjetivoMensal(FatObjetivoVendedorModel model, int Vendedor, int AnoMes, int UsuarioSite)
        {
            // The row is looked up with empresa and revenda from the body and with vendedor and
            // AnoMes from the route, before the try block. When it is not found, the action
            // returns 400 with a fixed message and the update is never attempted.
            if (!moduloObjetivo.VerificaBanco(model.Empresa, model.Revenda, Vendedor, AnoMes))
                return StatusCode((int)HttpStatusCode.BadRequest, "Erro ao identificar a informação");

            try
            {
                // Vendedor and AnoMes are passed from the route as separate arguments, so those
                // route values, not any held in the model, are what the update receives as its
                // key.
                moduloObjetivo.PutFatObjetivoVendedor(model, Vendedor, AnoMes, UsuarioSite);
                return Ok(string.Format("{0} alterado com sucesso!", "Objetivo Mensal"));
            }
            catch (Exception exception)
            {
                ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }

        /// <summary>
        /// Deleta o registro do objetivo mensal
        /// </summary>
        /// <param name="Empresa">Código da Empresa</param>
        /// <param name="Revenda">Código da Revenda</param>
        /// <param name="Vendedor">Código do Vendedor</param>
        /// <param name="AnoMes">Ano + Mês Ativo da Janela</param>
        /// <param name="UsuarioSite">Usuario ativo da janela</param>
        /// <returns></returns>
        [HttpDelete]
        [Route("DeleteObjetivoMensal/{Empresa}/{Revenda}/{Vendedor}/{AnoMes}/{UsuarioSite}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> DeleteObjetivoMensal(int Empresa, int Revenda, int Vendedor, int AnoMes, int UsuarioSite)
        {
            // This is the same pre-check as in the update, except that all four key values come
            // from the route. A missing row returns 400 before the try, and the delete is skipped.
            if (!moduloObjetivo.VerificaBanco(Empresa, Revenda, Vendedor, AnoMes))
                return StatusCode((int)HttpStatusCode.BadRequest, "Erro ao identificar a informação");

            try
            {
                // The acting user is passed with the four key values. The success message is built
                // only after the delete returns normally.
                moduloObjetivo.DeleteFatObjetivoVendedor(Empresa, Revenda, Vendedor, AnoMes, UsuarioSite);
                return Ok(string.Format("{0} excluído(s) com sucesso!", "Objetivo Mensal"));
            }
            catch (Exception exception)
            {
                ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }

        #endregion

        #region Regiao Vendedor

        /// <summary>
        /// Obtem a Regiao de Atuação pelos Dados enviados
        /// </summary>
        /// <param name="Empresa">Código da Empresa</param>
        /// <param name="Revenda">Código da Revenda</param>
        /// <param name="Vendedor">Código do Vendedor</param>
        /// <returns></returns>
        [HttpGet]
        [Route("GetListaRegiao/{Empresa}/{Revenda}/{Vendedor}")]
        [ProducesResponseType(200, Type = typeof(List<FatRegiaoModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<FatRegiaoModel>> GetListaRegiao(int Empresa, int Revenda, int Vendedor)
        {
            try
            {
                // This local FatRegiaoModulo shadows the field named modulo. The list here comes
                // from a different module than GetVendedorRegiao below, which uses
                // moduloRegiaoVendedor and returns FatRegiaoVendedorMnt rows instead of
                // FatRegiaoModel.
                FatRegiaoModulo modulo = new FatRegiaoModulo();
                return Ok(modulo.GetFatRegiaoVendedor(Empresa, Revenda, Vendedor));
            }
            catch (Exception exception)
            {
                ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }

        /// <summary>
        /// Obtem a Regiao de Atuação pelos Dados enviados
        /// </summary>
        /// <param name="Empresa">Código da Empresa</param>
        /// <param name="Revenda">Código da Revenda</param>
        /// <param name="Vendedor">Código do Vendedor</param>
        /// <returns></returns>
        [HttpGet]
        [Route("GetVendedorRegiao/{Empresa}/{Revenda}/{Vendedor}")]
        [ProducesResponseType(200, Type = typeof(List<FatRegiaoVendedorMnt>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<FatRegiaoVendedorMnt>> Get(int Empresa, int Revenda, int Vendedor)
        {
            try
            {
                // The C# method is named just Get, but ASP.NET Core routes by the attribute, so
                // the URL is GetVendedorRegiao/{Empresa}/{Revenda}/{Vendedor}. Renaming the method
                // would not change the endpoint.
                return Ok(moduloRegiaoVendedor.GetVendedorRegiao(Empresa, Revenda, Vendedor));
            }
            catch (Exception exception)
            {
                ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }

        /// <summary>
        /// Postar o model enviado, sendo este responsável pela criação da Região de Atuação relacionada ao Vendedor.
        /// </summary>
        /// <param name="model">model de Região de Atuação</param>
        /// <returns></returns>
        [HttpPost]
        [Route("PostVendedorRegiao")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> PostVendedorRegiao(FatRegiaoVendedorModel model)
        {
            try
            {
                // All key values travel in the body model. This action performs no existence or
                // duplicate check of its own before handing the model to the module.
                moduloRegiaoVendedor.PostVendedorRegiao(model);
                return Ok(string.Format("{0} inserido(a) com sucesso!", "Região de Atuação"));
            }
            catch (Exception exception)
            {
                ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }

        /// <summary>
        /// Deleta o Registro da Região Pelo Código.
        /// </summary>
        /// <param name="Empresa">Código da Empresa</param>
        /// <param name="Revenda">Código da Revenda</param>
        /// <param name="Vendedor">Código do Vendedor</param>
        /// <param name="Regiao">Código da Região</param>
        /// <returns></returns>
        [HttpDelete]
        [Route("DeleteVendedorRegiao/{Empresa}/{Revenda}/{Vendedor}/{Regiao}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> DeleteVendedorRegiao(int Empresa, int Revenda, int Vendedor, int Regiao)
        {
            try
            {
                // Unlike the objetivo endpoints, the missing-row case here is raised inside the
                // try as a BeltaroException carrying 500. It reaches the client through the shared
                // handler rather than as a direct 400, and DeleteVendedorRegiao is never called.
                if (!moduloRegiaoVendedor.VerificaBanco(Empresa, Revenda, Vendedor, Regiao))
                {
                    throw new BeltaroException("Erro ao identificar a informação", null, 500);
                }
                moduloRegiaoVendedor.DeleteVendedorRegiao(Empresa, Revenda, Vendedor, Regiao);
                return Ok(string.Format("{0} excluído(s) com sucesso!", "Região de Atuação"));
            }
            catch (Exception exception)
            {
                ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }

        #endregion

        #region RegVenTipoFrota

        /// <summary>
        /// Retorna a lista de Tipos de Frotas que não existem na região
        /// </summary>
        /// <param name="Empresa">Código da Empresa</param>
        /// <param name="Revenda">Código da Revenda</param>
        /// <param name="Vendedor">Código do Vendedor</param>
        /// <param name="Regiao">Código da Região</param>
        [HttpGet]
        [Route("GetListaTipoFrotaVendedor/{Empresa}/{Revenda}/{Vendedor}/{Regiao}")]
        [ProducesResponseType(200, Type = typeof(List<OfiTipoFrotaModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<OfiTipoFrotaModel>> GetListaTipoFrotaVendedor(int Empresa, int Revenda, int Vendedor, int Regiao)
        {
            try
            {
                // This local OfiTipoFrotaModulo also shadows the field named modulo. It receives
                // all four route values, including the região, and its list is returned unchanged.
                OfiTipoFrotaModulo modulo = new OfiTipoFrotaModulo();
                return Ok(modulo.GetOfiTipoFrotaVendedor(Empresa, Revenda, Vendedor, Regiao));
            }
            catch (Exception exception)
            {
                ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }

        /// <summary>
        /// Retorna a lista de Tipos de Frotas existentes na região
        /// </summary>
        /// <param name="Empresa">Código da Empresa</param>
        /// <param name="Revenda">Código da Revenda</param>
        /// <param name="Vendedor">Código do Vendedor</param>
        /// <param name="Regiao">Código da Região</param>
        [HttpGet]
        [Route("GetTiposFrotasRegiao/{Empresa}/{Revenda}/{Vendedor}/{Regiao}")]
        [ProducesResponseType(200, Type = typeof(List<FatRegVenTipoFrotaVendedor>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<FatRegVenTipoFrotaVendedor>> GetTiposFrotasRegiao(int Empresa, int Revenda, int Vendedor, int Regiao)
        {
            try
            {
                // The tipos de frota already linked to the região come from the shared
                // moduloRegVenTipoFrota, keyed by the same four route values.
                return Ok(moduloRegVenTipoFrota.GetFatRegVenTipoFrotaVendedor(Empresa, Revenda, Vendedor, Regiao));
            }
            catch (Exception exception)
            {
                ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }


        /// <summary>
        /// Postar o registro do Tipo de Frota na Região
        /// </summary>
        /// <param name="model">model de Tipos Frotas Região</param>
        /// <returns></returns>
        [HttpPost]
        [Route("PostTiposFrotasRegiao")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> PostTiposFrotasRegiao(FatRegVenTipoFrotaModel model)
        {
            try
            {
                // As with the região insert, the whole key travels in the body. This action makes
                // no check of its own before the module saves it.
                moduloRegVenTipoFrota.PostFatRegVenTipoFrota(model);
                return Ok(string.Format("{0} inserido(a) com sucesso!", "Tipos de Frota da Região"));
            }
            catch (Exception exception)
            {
                ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }

        /// <summary>
        /// Deleta o Registro do Tipo de Frota na Região pelos campos chaves.
        /// </summary>
        /// <param name="Empresa">Código da Empresa</param>
        /// <param name="Revenda">Código da Revenda</param>
        /// <param name="Vendedor">Código do Vendedor</param>
        /// <param name="Regiao">Código da Região</param>
        /// <param name="TipoFrota">Código do tipo de frota</param>
        /// <returns></returns>
        [HttpDelete]
        [Route("DeleteTiposFrotasRegiao/{Empresa}/{Revenda}/{Vendedor}/{Regiao}/{TipoFrota}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> DeleteTiposFrotasRegiao(int Empresa, int Revenda, int Vendedor, int Regiao, int TipoFrota)
        {
            try
            {
                // The row is identified by a five-part key from the route. A missing row becomes a
                // BeltaroException with 500 handled by the catch, and the delete below is never
                // called.
                if (!moduloRegVenTipoFrota.VerificaBanco(Empresa, Revenda, Vendedor, Regiao, TipoFrota))
                {
                    throw new BeltaroException("Erro ao identificar a informação", null, 500);
                }
                moduloRegVenTipoFrota.DeleteFatRegVenTipoFrota(Empresa, Revenda, Vendedor, Regiao, TipoFrota);
                return Ok(string.Format("{0} excluído(s) com sucesso!", "Tipos de Frota da Região"));
            }
            catch (Exception exception)
            {
                ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }

        #endregion

        #region Métodos Sel Registro

        /// <summary>
        /// Seleciona um questionario de agenda filtrado por
        /// </summary>
        /// <param name="pFiltro">DTO de CacQuestionarioModulo</param>
        [HttpPost]
        [Route("SelecionaQuestionarioAgenda")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelecionarQuestionarioAgenda(CacQuestionarioModulo pFiltro)
        {
            try
            {
                // multiplaEsc is passed as false. campoChave is a single string holding two names,
                // Código and Descrição, separated by a semicolon and spelled with their accents.
                // The factory receives that exact string.
                SelRegistro selRegistro = CacQuestionarioModulo.SelRegistroQuestionarioAgenda(pFiltro,
                    multiplaEsc: false,
                    campoChave: "Código;Descrição");

                // As in the other selectors, execute runs on the built object before it is wrapped
                // in Ok.
                selRegistro.execute();
                return Ok(selRegistro);
            }
            catch (Exception exception)
            {
                ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }

        /// <summary>
        /// Seleciona um time Vendas filtrado por
        /// </summary>
        /// <param name="tVendas">DTO de FatTimeVendasModulo</param>
        [HttpPost]
        [Route("SelecionaTimeVendas")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelecionarTimeVendas(MelveLin.Modulos.Faturamento.SelRegistroTimeVendasModulo tVendas)
        {
            try
            {
                // The factory is called through the fully qualified SelRegistroTimeVendasModulo,
                // the same type the body is bound to. campoChave holds Time and Nome separated by
                // a semicolon, and IndiceCase is always 0 from this endpoint.
                SelRegistro selRegistro = MelveLin.Modulos.Faturamento.SelRegistroTimeVendasModulo.SelRegistroListaTimeVendas(
                    tVendas, 
                    campoChave: "Time;Nome",
                    IndiceCase: 0  
                    );

                // The flag is assigned after the factory returns and before execute. Whatever the
                // factory set for fMultiplaEscolha is overwritten with false before the selector
                // runs.
                selRegistro.fMultiplaEscolha = false;

                selRegistro.execute();
                return Ok(selRegistro);
            }
            catch (Exception exception)
            {
                ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }

        #endregion

        #region Sel Registro Empresa

        /// <summary>
        /// Método responsável por filtrar as empresas da aba Empresa do MntVendedor
        /// </summary>
        /// <param name="pFiltro">Dto com os filtros de pesquisa</param>
        /// <returns></returns>
        [HttpPost]
        [Route("SelSelecionaEmpresa")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelSelecionaEmpresa(FatVendedorModulo pFiltro)
        {
            try
            {
                // The request body is bound into a new FatVendedorModulo that carries the filters,
                // while the field instance modulo builds the selector. These are two separate
                // instances of the same type.
                SelRegistro selRegistro = modulo.SelSelecionaEmpresa(pFiltro);
                selRegistro.execute();
                return Ok(selRegistro);
            }
            catch (Exception exception)
            {
                ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }


        /// <summary>
        /// Método responsavel por remover logicamente o vendedor na aba empresas
        /// </summary>
        /// <param name="pFiltro">Dto com as informações</param>
        /// <returns></returns>
        [HttpPut]
        [Route("InativaVendedorEmpresas")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> InativaVendedorEmpresas(FatVendedorModulo pFiltro)
        {
            try
            {
                // This uses the same binding pattern as SelSelecionaEmpresa: the body becomes a
                // FatVendedorModulo passed to the field instance. The success message is built
                // only after InativaVendedorEmpresas returns.
                modulo.InativaVendedorEmpresas(pFiltro);
                return Ok(string.Format("{0} alterado com sucesso!", "Vendedores"));
            }
            catch (Exception exception)
            {
                ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }

        #endregion

        #region CentralTelefonica

        /// <summary>
        /// Obtem os Nomes dos Operadores que tiveram registros realizados na Central Telefonica
        /// </summary>
        [MethodGroup("CentralTelefonica")]
        [HttpGet]
        [Route("GetListaCentralTelefonica")]
        [ProducesResponseType(200, Type = typeof(ListaCentralTelefonicaNome))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ListaCentralTelefonicaNome> GetListaCentralTelefonicaNome()
        {
            try
            {
                // The action takes no parameters; the whole list comes from moduloLigacaoCentral.
                // It is the only action in this class carrying a MethodGroup attribute.
                return Ok(moduloLigacaoCentral.GetListaCentralTelefonicaNome());
            }
            catch (Exception exception)
            {
                ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }

        #endregion

        /// <summary>
        /// Obtem os vendedores de uma empresa e revenda
        /// </summary>
        /// <param name="empresa">Empresa que sera utilizada para filtrar os vendedores</param>
        /// <param name="revenda">Revenda que sera utilizada para filtrar os vendedores</param>
        /// <param name="nome">Parametro opcional da pesquisa</param>
        /// <param name="login">Parametro opcional da pesquisa</param>
        /// <returns></returns>
        [HttpGet]
        [Route("ObterVendedores/{empresa}/{revenda}")]
        [ProducesResponseType(200, Type = typeof(IList<ObterVendedoresItemResult>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<IList<ObterVendedoresItemResult>> ObterVendedores(int empresa, int revenda, [FromHeader(Name = "nome")] string nome = null, [FromHeader(Name = "login")] string login = null)
        {
            try
            {
                // nome and login come from headers as in ListaUsuarios, and empresa and revenda
                // come from the lower-case route segments. The fifth argument is always false from
                // this endpoint.
                return Ok(modulo.ObterVendedores(empresa, revenda, nome, login, false));
            }
            catch (Exception exception)
            {
                ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }


        /// <summary>
        /// Obter o registro para o seletor, filtrando pelo departamento.
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        [Route("SelRegistroVendedorPorDepartamento")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroVendedorPorDepartamento(SelRegistroComDepartamento pFiltro)
        {
            try
            {
                // The static factory on FatVendedorModulo is called with the flag true, so the
                // field instance is not involved. The filter body carries the department used to
                // narrow the vendedores, and execute runs before the result is returned.
                var retorno = FatVendedorModulo.SelRegistroVendedorPorDepartamento(pFiltro, true);
                retorno.execute();
                return Ok(retorno);
            }
            catch (Exception exception)
            {
                ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }

        /// <summary>
        /// Obter o registro para o seletor, filtrando pela empresa e revenda.
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        [Route("SelRegistroVendedorPorEmpresaRevenda")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroVendedorPorEmpresaRevenda(SelRegistroVendedorPorEmpresaRevenda pFiltro)
        {
            try
            {
                // This mirrors the department selector but takes a
                // SelRegistroVendedorPorEmpresaRevenda filter. The static factory is again given
                // true, and the result is executed before being wrapped in Ok.
                var retorno = FatVendedorModulo.SelRegistroVendedorPorEmpresaRevenda(pFiltro, true);
                retorno.execute();
                return Ok(retorno);
            }
            catch (Exception exception)
            {
                ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }
    }
}
