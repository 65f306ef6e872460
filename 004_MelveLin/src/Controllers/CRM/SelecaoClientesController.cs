using MelveLin.Application.CRM.Modulo;
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Enums;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Atributos;
using MelveLin.Infra.Controller;
using MelveLin.Utils.FENLEMEXComponentes;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;

namespace MelveLin.Controllers.CRM
{
    /// <summary>
    /// Controller responsavel pelo retorno e envio de dados referente a tela "Selecao de Clientes" na opção "Gerar Contatos"
    /// </summary>
    [Route("CRM/SelecaoClientes")]
    [ApiController]
    public class SelecaoClientesController : MelveLinControllerBase<MelveLin.DTO.Models.Pecas.SelecaoClientes>
    {
        /// <summary>
        /// Função responsavel por executar a consulta de selecao de clientes de acordo com o filtro selecionado
        /// </summary>
        /// <param name="request">Filtros usado na Selecao de Clientes para executar a consulta</param>
        /// <returns>Tabela com os Resultados da consulta e Campos de Exceção se necesssário</returns>
        [HttpPostBeltaro("ConsultaSelecaoClientes", new int[] { (int)MelveLinStatusCode.PreconditionFailed })]
        public ActionResult<DadosSelecaoClientes> ConsultaSelecaoClientes(CoonsultaSelecaoClientesRequest request)
        {
            // A new module instance is built per request, so no state carries over between calls;
            // the same holds for every action in this controller.
            return Ok(new SelecaoClientesModulo().ConsultaSelecaoClientes(request));
        }

        /// <summary>
        /// Inicializa a tela de Seleção de Clientes 
        /// </summary>
        /// <param name="request">Dados Passados para Inicializar os dados da tela</param>
        /// <returns>Dados Necessarios para preenchimentos dos filtros da tela</returns>
        [HttpPostBeltaro("InicializaSelecaoClientes", new int[] { (int)MelveLinStatusCode.PreconditionFailed })]
        public ActionResult<InicializaModalSelecaoClienteResult> InicializaSelecaoClientes(InicializaModalSelecaoClienteRequest request)
        {
            // Like the query above, this action declares PreconditionFailed (412) as an expected
            // response, so a failed screen precondition reaches the client as that status rather
            // than as a generic error.
            return Ok(new SelecaoClientesModulo().InicializaSelecaoClientes(request));
        }

        /// <summary>
        /// Retorna Listas Fixas para os filtros da Tela de Selecao de Clientes
        /// </summary>
        /// <param name="indice">Indice de filtro que for passado</param>
        /// <returns>Lista de dados para os filtros conforme o indice</returns>
        [HttpPostBeltaro("RetornaListasFixasSelecaoClientes", new int[] { (int)MelveLinStatusCode.PreconditionFailed })]
        public ActionResult<List<RetornaListasFixasSelecaoClientesResult>> RetornaListasFixasSelecaoClientes(RetornaListasFixas indice)
        {
            // The index selects which fixed list comes back; each filter on the screen asks with
            // its own index.
            return Ok(new SelecaoClientesModulo().RetornaListasFixasSelecaoClientes(indice));
        }

        /// <summary>
        /// Função responsavel por retornar os Combos da aba Gerar Contatos
        /// </summary>
        /// <returns>Lista de todos os Combos da aba Gerar Contatos</returns>
        [HttpGetBeltaro("ObterComboBoxesAbaClientes")]
        public ActionResult<RetornaComboBoxesAbaClietnesResult> ObterComboBoxesAbaClientes()
        {
            // Answered by GET with no parameters, so the combos returned do not depend on the
            // caller's filters.
            return Ok(new SelecaoClientesModulo().ObterComboBoxesAbaClientes());
        }

        /// <summary>
        /// SelRegistro do Campo Código do Vendedor.
        /// </summary>
        /// <param name="request">Descrição do Vendedor.</param>
        /// <returns>Retorna o Código do Vendedor.</returns>
        [HttpPostBeltaro("SelRegistroVendedorSelecaoClientes")]
        public ActionResult<SelRegistro> SelRegistroVendedorSelecaoClientes(SelRegistroVendedorSelecaoClientesRequest request)
        {
            // Same module call as SelRegistroVendedorCampanha below; the two routes differ only in
            // the request type they bind.
            return Ok(new MelveLin.Faturamento.Modulo.FatVendedorModulo().SelRegistroVendedorSelecaoClientes(request));
        }

        /// <summary>
        /// SelRegistro do Campo Código da Região
        /// </summary>
        /// <param name="request">Descrição da Região</param>
        /// <returns>Retorna Código da Região</returns>
        [HttpPostBeltaro("SelRegistroFatRegiao")]
        public ActionResult<SelRegistro> SelRegistroFatRegiao(SelRegistroFatRegiaoModel request)
        {
            // The true flag is passed on every call from this screen; changing it alters the
            // lookup for this route only.
            return Ok(new MelveLin.Faturamento.Modulo.FatRegiaoModulo().SelRegistroFatRegiao(request, true));
        }

        /// <summary>
        /// Buscar a Descrição da Origem do Cliente
        /// </summary>
        /// <param name="request">Codigo da Origem a ser Buscada a Descrição</param>
        /// <returns>Retorna a Descrição da Origem</returns>
        [HttpPostBeltaro("SelRegistroOrigem")]
        public ActionResult<SelRegistro> SelRegistroOrigem(SelRegistroOrigemRequest request)
        {
            // The fixed arguments true and 1 are this screen's settings for the shared origin
            // lookup; other screens may pass different values.
            return Ok(new MelveLin.Faturamento.Modulo.FatOrigemCadastroModulo().SelRegistroOrigem(request, true, 1));
        }

        /// <summary>
        /// SelRegistro de Empresa Evento
        /// </summary>
        /// <param name="request">Filtro para buscar as Empresas Eventos.</param>
        /// <returns>Retorna uma lista de Empresas Eventos</returns>
        [HttpPostBeltaro("SelRegistroEmpresaEventos")]
        public ActionResult<SelRegistro> SelRegistroEmpresaEventos(SelRegistroEventos request)
        {
            // The literal 2 and true select this screen's variant of the event lookup; keep them
            // in step with the front end that reads the result.
            return Ok(new CacListaEventosModulo().SelRegistroEmpresaEventos(request, 2, true));
        }

        /// <summary>
        /// SelRegistro do Campo Familia do Cliente
        /// </summary>
        /// <param name="request">Filtor para buscar a Família do Cliente.</param>
        /// <returns>Retorna o Codigo da Família do Cliente</returns>
        [HttpPostBeltaro("SelRegistroGerRevenda")]
        public ActionResult<SelRegistro> SelRegistroGerRevenda(GerRevendaModulo request)
        {
            // The request is bound directly as a GerRevendaModulo and also passed back into a new
            // instance of that same type; 5 and true are fixed for this screen.
            return Ok(new GerRevendaModulo().SelRegistroGerRevenda(request, 5, true));
        }

        /// <summary>
        /// SelRegistro do Campo Profissão do Cliente
        /// </summary>
        /// <returns>Retorna Codigo do Campo Profissão</returns>
        [HttpGetBeltaro("SelRegistroProfissao")]
        public ActionResult<SelRegistro> SelRegistroProfissao()
        {
            // Served by GET with a null filter and false, so the full profession list is returned
            // without narrowing.
            return Ok(new MelveLin.Faturamento.Modulo.FatProfissaoModulo().SelRegistroProfissao(null, false));
        }

        /// <summary>
        /// SelRegistro do Campo Usuario VIP na Tela de Seleção de Clientes 
        /// </summary>
        /// <param name="request">Filtro do Usuário VIP</param>
        /// <returns>Retorna Descrição do Usuário VIP</returns>
        [HttpPostBeltaro("SelRegistroUsuariosVip")]
        public ActionResult<SelRegistro> SelRegistroUsuariosVip(SelRegistroUsuariosAtivosModel request)
        {
            // The literal 4 picks the active users variant used for the VIP field on this screen.
            return Ok(new GerUsuarioModulo().SelRegistroUsuariosAtivos(request, 4));
        }

        /// <summary>
        /// SelRegistro do Campo Segmento do Cliente
        /// </summary>
        /// <param name="request">Descrição do Segmento</param>
        /// <returns>Retorna o Código do Segmento</returns>
        [HttpPostBeltaro("SelRegistroSegmento")]
        public ActionResult<SelRegistro> SelRegistroSegmento(SelRegistroSegmentoRequest request)
        {
            // Same fixed arguments (true, 1) as the origin lookup, keeping both fields' lookups
            // configured alike.
            return Ok(new MelveLin.Faturamento.Modulo.FatSegmentoModulo().SelRegistroSegmento(request, true, 1));
        }

        /// <summary>
        /// Inicializa os Dados da Tela Encaminha Clientes
        /// </summary>
        /// <param name="request">Dados para inicializar os filtros da tela de Encaminhar Clientes</param>
        /// <returns>Dados de inicialização dos filtros da tela Encaminhar Clientes</returns>
        [HttpPostBeltaro("InicializaTelaEncaminhar")]
        public ActionResult<InicializaDadosTelaEncaminhar> InicializaTelaEncaminhar(InicializaEncaminharClientesRequest request)
        {
            return Ok(new SelecaoClientesModulo().InicializaTelaEncaminhar(request));
        }

        /// <summary>
        /// Metodo responsavel por inicializar o encaminhamento de clientes
        /// </summary>
        /// <param name="request">Dados para encaminhar cliente</param>
        /// <returns>Retornar se o prcessamento foi iniciado com sucesso</returns>
        [HttpPostBeltaro("EncaminhaClientes")]
        public ActionResult<string> EncaminhaClientes(EncaminharClientesRequest request)
        {
            // The returned string only reports that processing started, as the method's own
            // summary says; callers should not read it as the result of the forwarding.
            return Ok(new SelecaoClientesModulo().EncaminhaClientes(request));
        }


        /// <summary>
        /// SelRegistro da Campanha de Cliente do 360
        /// </summary>
        /// <param name="request">Campo filtro para buscar descrição da campanha</param>
        /// <returns>Retorna uma Lista com as Campanhas</returns>
        [HttpPostBeltaro("SelRegistroCacCampanha")]
        public ActionResult<SelRegistro> SelRegistroCacCampanha(SelRegistroCacCampanhaModel request)
        {
            // Called as a static member, unlike most lookups here, and false is fixed for this
            // screen.
            return Ok(CacCampanhaModulo.SelRegistro(request, false));
        }

        /// <summary>
        /// SelRegistro Do CacTipoContato
        /// </summary>
        /// <param name="empresa">Código da Empresa</param>
        /// <returns>Retorna o Codigo do Tipo de Contato</returns>
        [HttpGetBeltaro("SelRegistroCacTipoContato/{empresa}")]
        public ActionResult<SelRegistro> SelRegistroCacTipoContato(int empresa)
        {
            // The company comes from the route, so the caller must send a valid integer or routing
            // fails before the action runs.
            return Ok(new CacTipoContatoModulo().SelRegistroCacTipoContato(empresa));
        }

        /// <summary>
        /// SelRegistro Do CacSubTipoContato
        /// </summary>
        /// <param name="request">Filtro para buscar o SubTipoContato</param>
        /// <returns>Retorna um SelRegistro do SubTipoContato</returns>
        [HttpPostBeltaro("SelRegistroSubTipoContato")]
        public ActionResult<SelRegistro> SelRegistroSubTipoContato(CacSubTipoContaSelRegistro request)
        {
            // The flags false and true are this screen's fixed options for the subtype lookup.
            return Ok(new CacSubTipoContatoModulo().SelRegistroSubTipoContato(request, false, true));
        }

        /// <summary>
        /// SelRegistro para buscar a descrição da forma de Contato do 360
        /// </summary>
        /// <param name="request">Filtro para buscar os Contatos</param>
        /// <returns>Retorna a Lista de Forma de Contatos</returns>
        [HttpPostBeltaro("SelRegistroFormaContato")]
        public ActionResult<SelRegistro> SelRegistroFormaContato(CacFormaContatoSelRegistro request)
        {
            // Static call with no extra flags; the request alone decides the result.
            return Ok(CacFormaContatoModulo.SelRegistroFormaContatoCodigo(request));
        }

        /// <summary>
        /// SelRegistro Origem ou Investimento
        /// </summary>
        /// <param name="request">Descrição da Origem ou Investimento</param>
        /// <returns>Retorna o Código da Origem ou Investimento</returns>
        [HttpPostBeltaro("SelRegistroOrigemTrafego")]
        public ActionResult<SelRegistro> SelRegistroOrigemTrafego(SelRegistroOrigemTrafegoRequest request)
        {
            return Ok(new CacOrigemTrafegoModulo().SelRegistroCacOrigemTrafego(request));
        }

        /// <summary>
        /// SelRegistro do Campo Departamento do Vendedor.
        /// </summary>
        /// <param name="request">Descrição do Departamento.</param>
        /// <returns>Retorna o Código do Departamento.</returns>
        [HttpPostBeltaro("SelRegistroDepartamento")]
        public ActionResult<SelRegistro> SelRegistroDepartamento(GerDepartamentoModuloSelRegistro request)
        {
            // The literal 13 and true are this screen's fixed options for the department lookup.
            return Ok(GerDepartamentoModulo.SelRegistroGerDepartamentoModulo(request, 13, true));
        }

        /// <summary>
        /// SelRegistro do Campo Código do Vendedor da Campanha da tela de Selecão de Clienes
        /// </summary>
        /// <param name="request">Descrição do Vendedor.</param>
        /// <returns>Retorna o Código do Vendedor.</returns>
        [HttpPostBeltaro("SelRegistroVendedorCampanha")]
        public ActionResult<SelRegistro> SelRegistroVendedorCampanha(SelRegistroVendedorCampanhaRequest request)
        {
            // Reuses the seller lookup from SelRegistroVendedorSelecaoClientes with a
            // campaign-specific request type.
            return Ok(new MelveLin.Faturamento.Modulo.FatVendedorModulo().SelRegistroVendedorSelecaoClientes(request));
        }
    }
}
