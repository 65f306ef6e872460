/*
 * Serves HTTP endpoints under "Configuracao/Cadastros" that list, insert, change and delete
 * departments for an empresa and revenda, and that look up transaction types and approver users.
 * Each endpoint hands its work to module code, mostly through the module objects held in fields.
 * Put and Delete first check the route keys with VerificaBanco and stop with a 400 when that check
 * fails. Errors are mapped in two ways: the CRUD and approver endpoints turn any exception into a
 * 400 carrying Conexao's message list, while the SelRegistro endpoints at the end let
 * ExceptionManager choose the status, falling back to 500.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Geral.Cadastro.Usuarios;
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral;
using MelveLin.Geral.Compartilhado.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils;
using Microsoft.AspNetCore.Mvc;
using Swashbuckle.AspNetCore.Annotations;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Configuracao.Cadastro
{
    /// <summary>
    /// Every route below is appended to this prefix, so the list call is, for example, GET
    /// Configuracao/Cadastros/GerDepartamento/1/1.
    /// </summary>
    [Microsoft.AspNetCore.Mvc.Route("Configuracao/Cadastros")]
    [Microsoft.AspNetCore.Mvc.ApiController]
    public class GerDepartamentoController : Microsoft.AspNetCore.Mvc.ControllerBase
    {
        /// <summary>
        /// Department module used for listing, writing and the VerificaBanco existence check.
        /// ASP.NET Core creates a controller for each request, so all four fields are built anew
        /// each time and share nothing between requests.
        /// </summary>
        private GerDepartamentoModulo modulo = new GerDepartamentoModulo();
        /// <summary>
        /// Used only by the two approver lookups, which read approvers by empresa, revenda and
        /// departamento.
        /// </summary>
        private GerUsuario moduloUsuario = new GerUsuario();
        /// <summary>
        /// Used only by the transaction-type lookup.
        /// </summary>
        private FatTipoTransacaoModulo moduloTipoTrans = new FatTipoTransacaoModulo();
        /// <summary>
        /// Used only to save the approver selection posted to
        /// InserirUsuariosAprovadoresSelecionados.
        /// </summary>
        private OfiDepartamentoUsuarioAprovModulo moduloDepUsAprov = new OfiDepartamentoUsuarioAprovModulo();


        /// <summary>
        /// Retorno vazio ou Retorna dados da tabela GerDepartamento
        /// </summary>
        /// <param name="Empresa">Empresa que deseja selecionar</param>
        /// <param name="Revenda">Revenda que deseja selecionar</param>
        /// <returns>
        /// <para>{`Empresa`:`1`,`Revenda`:`1`,`Departamento`:`1`,`Descricao`:`Compras`,`Direitos`:`0`,`GeraRPS`:`false`,`GeraNF`:`false`,`GeraBoleto`:`false`,`ValidaIdentificacao`:`false`,`UtilizarProcTransmisao`:`false`,`UsuarioInclusao`:``,`DepartamentoDescricao`:``,`UsuarioAlteracao`:``,`UsuarioExclusao`:`` }</para>
        ///<para><see cref="GerDepartamentoManutencao"/></para>
        ///</returns>

        [Microsoft.AspNetCore.Mvc.AcceptVerbs("GET")]
        [Microsoft.AspNetCore.Mvc.Route("GerDepartamento/{empresa}/{revenda}")]

        public Microsoft.AspNetCore.Mvc.ActionResult<List<GerDepartamentoManutencao>> GetGerDepartamento(int empresa, int revenda)
        {
            try
            {
                // The third argument is always an empty string here, so callers cannot set it
                // through this route.
                return Ok(modulo.GetListGerDepartamento(empresa, revenda, ""));
            }
            catch (Exception ex)
            {
                // Every exception, whatever its kind, becomes a 400 here rather than a 500, and
                // the body is a list of strings instead of a single message.
                List<string> erro = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(400, erro);
            }
        }

        [Microsoft.AspNetCore.Mvc.AcceptVerbs("POST")]
        [Microsoft.AspNetCore.Mvc.Route("InserirGerDepartamento")]
        public ActionResult PostGerDepartamento(GerDepartamentoManutencao model)
        {
            try
            {
                // Because of ApiController, the complex model parameter is read from the request
                // body without a FromBody attribute. Unlike Put and Delete, there is no
                // VerificaBanco check before the write.
                modulo.PostGerDepartamento(model);
                return Ok(string.Format("{0} inserido(a) com sucesso!", "Departamento"));
            }
            catch (Exception ex)
            {
                List<string> erro = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(400, erro);
            }
        }

        [Microsoft.AspNetCore.Mvc.AcceptVerbs("PUT")]
        [Microsoft.AspNetCore.Mvc.Route("AlterarGerDepartamento/{empresa}/{revenda}/{departamento}")]
        public ActionResult PutGerDepartamento(int empresa, int revenda, int departamento, GerDepartamentoManutencao model)
        {
            // This check runs outside the try, so an exception thrown by VerificaBanco is not
            // turned into the 400 message list below.
            if (!modulo.VerificaBanco(empresa, revenda, departamento))
            {
                // The message names the route value; for /AlterarGerDepartamento/1/1/7 it reads
                // "Erro ao identificar o campo Departamento 7".
                return StatusCode(400, $"Erro ao identificar o campo Departamento {departamento}");
            }

            try
            {
                // The record's keys come from the route and are passed separately from the body
                // model.
                modulo.PutGerDepartamento(empresa, revenda, departamento, model);
                return Ok(string.Format("{0} alterado com sucesso!", "Departamento"));
            }
            catch (Exception ex)
            {
                List<string> erro = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(400, erro);
            }
        }

        [Microsoft.AspNetCore.Mvc.AcceptVerbs("DELETE")]
        [Microsoft.AspNetCore.Mvc.Route("DeletarGerDepartamento/{empresa}/{revenda}/{departamento}")]
        public ActionResult DeleteGerDepartamento(int empresa, int revenda, int departamento)
        {
            // Same existence guard as Put. When it fails, no delete is attempted and the caller
            // gets 400 with the department number.
            if (!modulo.VerificaBanco(empresa, revenda, departamento))
            {
                return StatusCode(400, $"Erro ao identificar o campo Departamento {departamento}");
            }

            try
            {
                modulo.DeleteGerDepartamento(empresa, revenda, departamento);
                return Ok(string.Format("{0} excluído(s) com sucesso!", "Departamento"));
            }
            catch (Exception ex)
            {
                List<string> erro = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(400, erro);
            }
        }

        [Microsoft.AspNetCore.Mvc.AcceptVerbs("GET")]
        [Microsoft.AspNetCore.Mvc.Route("SelRegistroTipoTransacao")]
        public ActionResult<MelveLin.Utils.CNPComponentes.SelRegistro> SelRegistroTipoTransaca()
        {
            try
            {
                // The module only builds the SelRegistro; execute is called on it before it is
                // wrapped in Ok, and that same object is returned.
                MelveLin.Utils.CNPComponentes.SelRegistro Sel = moduloTipoTrans.SelRegistroTipoTransacaoDepartamentos();
                Sel.execute();
                return Ok(Sel);
            }
            catch (Exception ex)
            {
                List<string> erro = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(400, erro);
            }
        }

        /// <summary>
        /// MÉTODOS RESPONSAVEIS POR BUSCAR OS USUÁRIOS APROVADORES SELECIONADOS PARA UM DEPARTAMENTO
        /// </summary>
        [Microsoft.AspNetCore.Mvc.AcceptVerbs("GET")]
        [Microsoft.AspNetCore.Mvc.Route("SelRegistroUsuariosAprovadores/{empresa}/{revenda}/{departamento}")]
        public ActionResult<MelveLin.Utils.CNPComponentes.SelRegistro> SelRegistroUsuariosAprovadores(int empresa, int revenda, int departamento)
        {
            try
            {
                // Builds the approver lookup for one department and executes it before returning,
                // the same way as the transaction-type lookup.
                MelveLin.Utils.CNPComponentes.SelRegistro Sel = moduloUsuario.SelecionarUsuariosAprovadores(empresa, revenda, departamento);
                Sel.execute();
                return Ok(Sel);
            }
            catch (Exception ex)
            {
                List<string> erro = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(400, erro);
            }
        }


        [Microsoft.AspNetCore.Mvc.AcceptVerbs("GET")]
        [Microsoft.AspNetCore.Mvc.Route("GetUsuariosAprovadoresSelecionados/{empresa}/{revenda}/{departamento}")]
        public ActionResult<List<BuscaUsuario>> GetUsuariosAprovadoresSelecionados(int empresa, int revenda, int departamento)
        {
            try
            {
                // Returns the approvers already chosen for the department as a plain list, not a
                // SelRegistro.
                return Ok((moduloUsuario.UsuariosAprovadoresSelecionados(empresa, revenda, departamento)));
            }
            catch (Exception ex)
            {
                List<string> erro = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(400, erro);
            }
        }


        [Microsoft.AspNetCore.Mvc.AcceptVerbs("POST")]
        [Microsoft.AspNetCore.Mvc.Route("InserirUsuariosAprovadoresSelecionados")]
        public ActionResult PostUsuariosAprovadoresSelecionados(OfiDepUsuAprovRequest model)
        {
            try
            {
                // The whole selection in the request model is passed in one call, and the success
                // text is the same whatever the module changed.
                moduloDepUsAprov.PostOfiDepUsuAprov(model);
                return Ok(string.Format("{0} alterado com sucesso!", "Usuários Aprovadores"));
            }
            catch (Exception ex)
            {
                List<string> erro = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(400, erro);


            }
        }

        /// <summary>
        /// Retorna o <see cref="MelveLin.Utils.CNPComponentes.SelRegistro"/> e seus respectivos programaticos para a <see cref="MelveLin.Geral.Modulos.GerDepartamentoModulo"/>.
        /// </summary>
        /// <param name="model">Modelo utilizado na pesquisa do <see cref="MelveLin.Utils.CNPComponentes.SelRegistro"/>.</param>
        [Microsoft.AspNetCore.Mvc.AcceptVerbs("POST")]
        [Microsoft.AspNetCore.Mvc.Route("GerDepartamento/SelRegistro")]
        [Microsoft.AspNetCore.Mvc.ProducesResponseType(200, Type = typeof(MelveLin.Utils.CNPComponentes.SelRegistro))]
        [Microsoft.AspNetCore.Mvc.ProducesResponseType(400, Type = typeof(string))]
        [Microsoft.AspNetCore.Mvc.ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public Microsoft.AspNetCore.Mvc.ActionResult GerDepartamentoSelRegistro([Microsoft.AspNetCore.Mvc.FromBody] GerDepartamentoModuloSelRegistro model)
        {
            try
            {
                return Ok(GerDepartamentoModulo.SelRegistroGerDepartamentoModulo(model, 1));
            }
            catch (System.Exception exception)
            {
                // ExceptionManager turns the exception into an ObjectResult. If that result has no
                // StatusCode, GetValueOrDefault gives 500. The ! only silences the nullable
                // warning on Value and does not check it.
                Microsoft.AspNetCore.Mvc.ObjectResult erros = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(erros.StatusCode.GetValueOrDefault(500), erros.Value!);
            }
        }

        /// <summary>
        /// Retorna o <see cref="MelveLin.Utils.CNPComponentes.SelRegistro"/> do departamento.
        /// </summary>
        /// <param name="filtro">Modelo utilizado na pesquisa do <see cref="MelveLin.Utils.CNPComponentes.SelRegistro"/>.</param>
        [Microsoft.AspNetCore.Mvc.AcceptVerbs("POST")]
        [Microsoft.AspNetCore.Mvc.Route("ObterSelRegistroDepartamento")]
        [Microsoft.AspNetCore.Mvc.ProducesResponseType(200, Type = typeof(MelveLin.Utils.CNPComponentes.SelRegistro))]
        [Microsoft.AspNetCore.Mvc.ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public Microsoft.AspNetCore.Mvc.ActionResult<MelveLin.Utils.CNPComponentes.SelRegistro> ObterSelRegistroDepartamento([FromBody] GerDepartamentoSelRegistro filtro)
        {
            try
            {
                // Uses a fresh module instance rather than the field, and returns whatever
                // SelRegistroDepartamento gives without calling execute here.
                return Ok(new GerDepartamentoModulo().SelRegistroDepartamento(filtro));
            }
            catch (Exception exception)
            {
                Microsoft.AspNetCore.Mvc.ObjectResult erros = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(erros.StatusCode.GetValueOrDefault(500), erros.Value!);
            }
        }

        /// <summary>
        ///     Retorna o registros de departamentos de acordo com a descrição e ativo / inativo
        ///        <para></para><para>pFiltro: { Todos, Ativo, Inativo }</para><para></para>
        ///        <para>Programáticos</para>
        ///        <para>"GerDepartamento.Descricao"</para>
        /// </summary>
        /// <returns>SelReg</returns>
        [Microsoft.AspNetCore.Mvc.HttpPost("SelRegistroGerDepartamento")]
        [Microsoft.AspNetCore.Mvc.ProducesResponseType(200, Type = typeof(MelveLin.Utils.CNPComponentes.SelRegistro))]
        [Microsoft.AspNetCore.Mvc.ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public Microsoft.AspNetCore.Mvc.ActionResult<MelveLin.Utils.CNPComponentes.SelRegistro> SelRegistroGerDepartamento([FromBody] MelveLin.Geral.GerDepartamento pFiltro)
        {
            try
            {
                // The cost controller's SelRegistroGerDepartamentoUnico makes this same call with
                // false as the third argument. Here it is true, and the result is executed before
                // it is returned.
                MelveLin.Utils.CNPComponentes.SelRegistro Sel = GerDepartamento.SelRegistroGerDepartamento(pFiltro, 0, true);
                Sel.execute();
                return Ok(Sel);
            }
            catch (System.Exception exception)
            {
                Microsoft.AspNetCore.Mvc.ObjectResult erros = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(erros.StatusCode.GetValueOrDefault(500), erros.Value!);
            }
        }
    }
}
