/*
 * Exposes the CRM seller agenda screen as HTTP endpoints. Each action either builds a fresh module
 * object or calls a static module method, forwards route values and the bound request body to it,
 * and wraps the result in a 200 response. The controller holds no fields, so nothing carries over
 * between requests and this code requires no call order between endpoints. Empresa, revenda and
 * usuario travel in the URL path, while filters and call rows arrive as the request body.
 * Exceptions thrown by the modules are not caught here and pass on to the request pipeline.
 */
using MelveLin.Application.CRM.Modulo.AgendaVendedor;
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Veiculo.Atendimento;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Results.Veiculo;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral.Compartilhado.Modulo;
using MelveLin.Geral.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Atributos;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Model;
using MelveLin.Veiculo.Modulo;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;

namespace MelveLin.Controllers.CRM
{
    /// <summary>
    /// Every action template below is appended to this route prefix. ApiController binds simple
    /// parameters from the route and complex ones from the body, which is why most lookups take
    /// their filter as a body object. The actions are grouped as follows: agenda status and
    /// configuration; contact blocking and vehicle updates; tab lists; telephony through
    /// LigacoesDigitroModulo; and many SelRegistro lookups that feed selection fields.
    /// </summary>
    [Route("CRMPlus/AgendaVendedor")]
    [ApiController]
    public class AgendaVendedorController : MelveLinControllerBase<AgendaVendedorController>
    {
        /// <summary>
        /// Retorna as configurações principais da página agenda do vendedor, tais como colunas tabela.
        /// </summary>
        /// <param name="empresa">Empresa do DMS.</param>
        /// <param name="revenda">Revenda do DMS.</param>
        /// <param name="usuario">Usuário logado</param>
        /// <returns>AgendaVendedorConfiguracoesGeraisModel</returns>
        [HttpGetBeltaro("ObterConfiguracoesGerais/{empresa}/{revenda}/{usuario}")]
        public ActionResult<AgendaVendedorConfiguracoesGeraisModel> ObterConfiguracoesGerais(int empresa, int revenda, int usuario)
        {
            // A new AgendaVendedorModulo is built for this call, so anything it caches lasts only
            // for this request. The three route integers are passed in the order the template
            // declares them, and no range check is done here, so zero or negative values reach the
            // module unchanged.
            return Ok(new AgendaVendedorModulo().ObterConfiguracoesGerais(empresa, revenda, usuario));
        }

        /// <summary>
        /// Retorna o status do vendedor. Preenche novamente a Agenda do vendedor se necessário.
        /// </summary>
        /// <param name="empresa">Empresa do DMS.</param>
        /// <param name="revenda">Revenda do DMS.</param>
        /// <param name="usuario">Usuário logado</param>
        /// <returns>AgendaVendedorStatusVendedorModel</returns>
        [HttpGetBeltaro("ObterAgendaVendedorStatus/{empresa}/{revenda}/{usuario}")]
        public ActionResult<AgendaVendedorStatusVendedorModel> ObterAgendaVendedorStatus(int empresa, int revenda, int usuario)
        {
            // Uses the same module type as the configuration endpoint but a separate instance. The
            // status model is returned exactly as the module builds it, with no extra mapping in
            // this layer.
            return Ok(new AgendaVendedorModulo().ObterAgendaVendedorStatus(empresa, revenda, usuario));
        }

        /// <summary>
        /// Executa a importação da conferência na Agenda.
        /// </summary>
        /// <param name="empresa">Empresa do DMS.</param>
        /// <param name="revenda">Revenda do DMS.</param>
        /// <param name="usuario">Usuário logado.</param>
        /// <returns></returns>
        [HttpPostBeltaro("ExecutarConferencia/{empresa}/{revenda}/{usuario}")]
        public ActionResult<string> ExecutarConferencia(int empresa, int revenda, int usuario)
        {
            // The string produced by ContatosAgendadosModulo.ExecutarConferencia becomes the
            // response body unchanged, so its content and meaning are set entirely by that module.
            return Ok(new ContatosAgendadosModulo().ExecutarConferencia(empresa, revenda, usuario));
        }

        /// <summary>
        /// Bloqueia o contato na agenda.
        /// </summary>
        /// <param name="empresa">Empresa do DMS.</param>
        /// <param name="revenda">Revenda do DMS.</param>
        /// <param name="usuario">Usuário logado.</param>
        /// <param name="contato">Contato.</param>
        /// <returns></returns>
        [HttpPostBeltaro("BloquearContato/{empresa}/{revenda}/{usuario}/{contato}")]
        public ActionResult<string> BloquearContato(int empresa, int revenda, int usuario, int contato)
        {
            // Blocking and unblocking share BloquearDesbloquearContato, and its last argument
            // picks the direction: true here, false in DesbloquearContato. A change to that
            // method's signature must keep both callers in step.
            new ContatosAgendadosModulo().BloquearDesbloquearContato(empresa, revenda, usuario, contato, true);
            // Returns an empty 200 even though the declared type is ActionResult<string>. A client
            // can detect success only by the absence of an error response.
            return Ok();
        }

        /// <summary>
        /// Desbloqueia o contato na agenda.
        /// </summary>
        /// <param name="empresa">Empresa do DMS.</param>
        /// <param name="revenda">Revenda do DMS.</param>
        /// <param name="usuario">Usuário logado.</param>
        /// <param name="contato">Contato.</param>
        /// <returns></returns>
        [HttpPostBeltaro("DesbloquearContato/{empresa}/{revenda}/{usuario}/{contato}")]
        public ActionResult<string> DesbloquearContato(int empresa, int revenda, int usuario, int contato)
        {
            // Same call and same route values as BloquearContato except for the final false, so
            // the action segment of the URL alone decides which state is applied.
            new ContatosAgendadosModulo().BloquearDesbloquearContato(empresa, revenda, usuario, contato, false);
            return Ok();
        }

        /// <summary>
        /// Atualiza o chassi do contato na agenda.
        /// </summary>
        /// <param name="empresa">Empresa do DMS.</param>
        /// <param name="revenda">Revenda do DMS.</param>
        /// <param name="contato">Contato.</param>
        /// <param name="chassi">Chassi a atualizar.</param>
        /// <returns></returns>
        [HttpPostBeltaro("AtualizarVeiculoContato/{empresa}/{revenda}/{contato}/{chassi}")]
        public ActionResult<string> AtualizarVeiculoContato(int empresa, int revenda, int contato, string chassi)
        {
            // Goes through CacContatoModulo rather than ContatosAgendadosModulo, and its route
            // carries no usuario. The chassi arrives as a raw path string and is passed on with no
            // trimming or format check.
            new CacContatoModulo().AtualizarCacContatoChassi(empresa, revenda, contato, chassi);
            // Same empty-body success response as the block and unblock endpoints.
            return Ok();
        }

        /// <summary>
        /// Pesquisa contatos agendados.
        /// </summary>
        /// <param name="parametros">Parâmetros.</param>
        /// <returns></returns>
        [HttpPostBeltaro("ObterPesquisaContatosAgendados")]
        public ActionResult<AgendaVendedorContatosAgendadosResult> ObterPesquisaContatosAgendados(AgendaVendedorContatosAgendadosPesquisaModel parametros)
        {
            // The whole search model is bound from the body and forwarded in one piece. Any
            // filtering rules live in ContatosAgendadosModulo, and the result object is returned
            // unmodified.
            return Ok(new ContatosAgendadosModulo().ObterPesquisaContatosAgendados(parametros));
        }

        /// <summary>
        /// Obterr a lista de registros de Carteira de clientes.
        /// </summary>
        /// <param name="parametros">AgendaVendedorCarteiraClientesModel</param>
        /// <returns></returns>
        [HttpPostBeltaro("ObterListaCarteiraClientes")]
        public ActionResult<List<AgendaVendedorCarteiraClientesResult>> ObterListaCarteiraClientes(AgendaVendedorCarteiraClientesModel parametros)
        {
            // The filter model comes from the body, and the list of portfolio rows is returned
            // exactly as CarteiraClientesModulo produces it.
            return Ok(new CarteiraClientesModulo().ObterListaCarteiraClientes(parametros));
        }

        /// <summary>
        /// Obter a lista de registros da legenda da Carteira de clientes.
        /// </summary>
        /// <returns></returns>
        [HttpGetBeltaro("ObterListaLegendaCarteiraClientes")]
        public ActionResult<List<ListaSelectAux>> ObterListaLegendaCarteiraClientes()
        {
            // Takes no input at all, not even empresa or revenda. At this layer every caller gets
            // whatever legend list the module returns, as ListaSelectAux items.
            return Ok(new CarteiraClientesModulo().ObterListaLegendaCarteiraClientes());
        }

        /// <summary>
        /// Obter a lista de registros do Controle de Contatos de veículos (tela).
        /// </summary>
        /// <param name="parametros">AgendaVendedorControleContatosVeiculoModel</param>
        /// <returns>AgendaVendedorControleContatosVeiculoResult</returns>
        [HttpPostBeltaro("ObterListaControleContatosVeiculo")]
        public ActionResult<List<AgendaVendedorControleContatosVeiculoResult>> ObterListaControleContatosVeiculo(AgendaVendedorControleContatosVeiculoModel parametros)
        {
            // Shares its filter model and module with the analytic variant below. This one returns
            // the screen rows; the other adds a forwarded user taken from the route.
            return Ok(new ControleContatosVeiculosModulo().ObterListaControleContatosVeiculo(parametros));
        }

        /// <summary>
        /// Obter a lista de registros do Controle de Contatos de veículos (analítico).
        /// </summary>
        /// <param name="parametros">AgendaVendedorControleContatosVeiculoModel</param>
        /// <param name="usuarioEncaminhado">Usuário encaminhado.</param>
        /// <returns>AgendaVendedorControleContatosVeiculoAnaliticoResult</returns>
        [HttpPostBeltaro("ObterListaControleContatosVeiculoAnalitico/{usuarioEncaminhado}")]
        public ActionResult<List<AgendaVendedorControleContatosVeiculoAnaliticoResult>> ObterListaControleContatosVeiculoAnalitico(AgendaVendedorControleContatosVeiculoModel parametros, int usuarioEncaminhado)
        {
            // Mixes binding sources: usuarioEncaminhado is read from the route and parametros from
            // the body, so a client must send both for the module to receive the full filter.
            return Ok(new ControleContatosVeiculosModulo().ObterListaControleContatosVeiculoAnalitico(parametros, usuarioEncaminhado));
        }

        /// <summary>
        /// Obter a lista de registros da tela de Geração da Agenda.
        /// </summary>
        /// <param name="parametros">AgendaVendedorGeracaoAgendaModel</param>
        /// <returns>AgendaVendedorGeracaoAgendaResult</returns>
        [HttpPostBeltaro("ObterListaGeracaoAgenda")]
        public ActionResult<List<AgendaVendedorGeracaoAgendaResult>> ObterListaGeracaoAgenda(AgendaVendedorGeracaoAgendaModel parametros)
        {
            // A new GeracaoAgendaModulo is built and given the body filter. The generated rows
            // come back as a list of AgendaVendedorGeracaoAgendaResult.
            return Ok(new GeracaoAgendaModulo().ObterListaGeracaoAgenda(parametros));
        }

        /// <summary>
        /// Obter a lista de contatos para o cliente.
        /// </summary>
        /// <param name="cliente">Cliente.</param>
        /// <returns>AgendaVendedorGeracaoAgendaClienteResult</returns>
        [HttpGetBeltaro("ObterListaGeracaoAgendaCliente/{cliente}")]
        public ActionResult<List<AgendaVendedorGeracaoAgendaClienteResult>> ObterListaGeracaoAgendaCliente(int cliente)
        {
            // Only the client code from the route is needed. No empresa or revenda scoping is
            // applied in this layer before the module is called.
            return Ok(new GeracaoAgendaModulo().ObterListaGeracaoAgendaCliente(cliente));
        }

        /// <summary>
        /// Obter a lista de registros da tela de Ligações do Digitro.
        /// </summary>
        /// <param name="parametros">AgendaVendedorLigacoesDigitroModel</param>
        [HttpPostBeltaro("ObterListaLigacoesDigitro")]
        public ActionResult<List<AgendaVendedorLigacoesDigitroResult>> ObterListaLigacoesDigitro(AgendaVendedorLigacoesDigitroModel parametros)
        {
            // This endpoint and the three below all use LigacoesDigitroModulo, but each action
            // creates its own instance, so no call data is shared between them through the
            // controller.
            return Ok(new LigacoesDigitroModulo().ObterListaLigacoesDigitro(parametros));
        }

        /// <summary>
        /// Chamar o número informado.
        /// </summary>
        /// <param name="empresa">Empresa do DMS.</param>
        /// <param name="revenda">Revenda do DMS.</param>
        /// <param name="usuario">Usuário logado.</param>
        /// <param name="pNumeroDestino">Número destino.</param>
        /// <returns></returns>
        [HttpGetBeltaro("ChamarEsteNumero/{empresa}/{revenda}/{usuario}/{pNumeroDestino}")]
        public ActionResult<string> ChamarEsteNumero(int empresa, int revenda, int usuario, string pNumeroDestino)
        {
            // A GET that asks the module to place a call. The destination number is a path
            // segment, so a client must URL-encode any characters not allowed there, and the
            // module's string result becomes the body.
            return Ok(new LigacoesDigitroModulo().ChamarEsteNumero(empresa, revenda, usuario, pNumeroDestino));
        }

        /// <summary>
        /// Localiza os dados do ramal.
        /// </summary>
        /// <param name="ligacao">AgendaVendedorLigacoesDigitroResult</param>
        [HttpPostBeltaro("LocalizarClienteRamal")]
        public ActionResult<AgendaVendedorLigacoesDigitroResult> LocalizarClienteRamal(AgendaVendedorLigacoesDigitroResult ligacao)
        {
            // Input and output share the AgendaVendedorLigacoesDigitroResult type. A client can
            // send a row taken from ObterListaLigacoesDigitro and receive the located extension
            // and client data back in the same shape.
            return Ok(new LigacoesDigitroModulo().LocalizarClienteRamal(ligacao));
        }

        /// <summary>
        /// Reproduz a gravação de uma ligação.
        /// </summary>
        /// <param name="usuario">Usuário logado.</param>
        /// <param name="ramal">Ramal.</param>
        /// <param name="ligacao">AgendaVendedorLigacoesDigitroResult</param>
        /// <returns></returns>
        [HttpPostBeltaro("ReproduzirGravacao/{usuario}/{ramal}")]
        public ActionResult<string> ReproduzirGravacao(int usuario, string ramal, AgendaVendedorLigacoesDigitroResult ligacao)
        {
            // usuario and ramal come from the route and the call row from the body. All three go
            // to ReproduzirGravacao, whose string result is returned as the body.
            return Ok(new LigacoesDigitroModulo().ReproduzirGravacao(usuario, ramal, ligacao));
        }

        /// <summary>
        /// Obter a lista de registros da tela de Contatos por origem.
        /// </summary>
        /// <param name="parametros">CacContatoSituacaoPorOrigemParametrosModel</param>
        [HttpPostBeltaro("ObterListaSituacaoPorOrigem")]
        public ActionResult<List<CacContatoSituacaoPorOrigemResult>> ObterListaSituacaoPorOrigem(CacContatoSituacaoPorOrigemParametrosModel parametros)
        {
            // The per-origin situation list comes from CacContatoModulo using the body parameters,
            // and is returned without reshaping.
            return Ok(new CacContatoModulo().ObterListaSituacaoPorOrigem(parametros));
        }
        
        /// <summary>
        /// Obter a lista de Contatos por origem.
        /// </summary>
        /// <param name="parametros">CacContatoVendedorPorOrigemParametrosModel</param>
        [HttpPostBeltaro("ObterListaVendedorPorOrigem")]
        public ActionResult<List<CacContatoVendedorPorOrigemResult>> ObterListaVendedorPorOrigem(CacContatoVendedorPorOrigemParametrosModel parametros)
        {
            // Uses its own parameter model, not the one used for the situation list above,
            // although both go through CacContatoModulo.
            return Ok(new CacContatoModulo().ObterListaVendedorPorOrigem(parametros));
        }
        
        /// <summary>
        /// Select registro de GER_REVENDA através de Empresa, Revenda e Usuario Vendedor.
        /// </summary>
        /// <param name="pFiltro">GerRevendaSelRegistroEmpresaRevendaUsuarioVendedorModel</param>
        [HttpPostBeltaro("SelRegistroEmpresaRevendaUsuarioVendedor")]
        public ActionResult<SelRegistroListaFixa<RevendaBaseModel>> SelRegistroEmpresaRevendaUsuarioVendedor(GerRevendaSelRegistroEmpresaRevendaUsuarioVendedorModel pFiltro)
        {
            // The literal 20020 is passed on every call as a fixed second argument. Clients cannot
            // change it, and its effect is defined inside GerRevendaModulo.
            return Ok(new GerRevendaModulo().SelRegistroEmpresaRevendaUsuarioVendedor(pFiltro, 20020));
        }
        
        /// <summary>
        /// Select registro de GER_USUARIO através de Vendedor, Empresa e Revenda.
        /// </summary>
        /// <param name="pFiltro">GerUsuarioSelRegistroBuscaVendedorModel</param>
        [HttpPostBeltaro("SelRegistroVendedorEmpresaRevenda")]
        public ActionResult<SelRegistroListaFixa<GerUsuarioBuscaVendedorModel>> SelRegistroVendedorEmpresaRevenda(GerUsuarioSelRegistroBuscaVendedorModel pFiltro)
        {
            // Forwards the body filter to GerUsuarioModulo and returns its fixed-list result typed
            // as GerUsuarioBuscaVendedorModel.
            return Ok(new GerUsuarioModulo().SelRegistroVendedorEmpresaRevenda(pFiltro));
        }

        /// <summary>
        /// Select registro de FAT_REGIAO_USUARIO através do código de usuário Vendedor.
        /// </summary>
        /// <param name="pFiltro">FatRegiaoSelRegistroUsuarioVendedorModel</param>
        [HttpPostBeltaro("SelRegistroRegiaoUsuarioVendedor")]
        public ActionResult<SelRegistroListaFixa<FatRegiaoUsuarioVendedorModel>> SelRegistroRegiaoUsuarioVendedor(FatRegiaoSelRegistroUsuarioVendedorModel pFiltro)
        {
            // Regions tied to a seller user are looked up through FatRegiaoModulo, using the body
            // filter as sent.
            return Ok(new FatRegiaoModulo().SelRegistroRegiaoUsuarioVendedor(pFiltro));
        }

        /// <summary>
        /// Select registro de Município através de Município e Região
        /// </summary>
        /// <param name="pFiltro">FatClienteSelRegistroMunicipioRegiaoModel</param>
        [HttpPostBeltaro("SelRegistroMunicipioRegiao")]
        public ActionResult<SelRegistroListaFixa<FatClienteMunicipioRegiaoModel>> SelRegistroMunicipioRegiao(FatClienteSelRegistroMunicipioRegiaoModel pFiltro)
        {
            // Looks up municipalities by region through FatClienteModulo. The result is a fixed
            // list of FatClienteMunicipioRegiaoModel.
            return Ok(new FatClienteModulo().SelRegistroMunicipioRegiao(pFiltro));
        }

        /// <summary>
        /// Select registro da procedure SEL_FAT_PROFISSAO_SELREGISTRO.
        /// </summary>
        [HttpGetBeltaro("SelRegistroProfissao")]
        public ActionResult<SelRegistro> SelRegistroProfissao()
        {
            // No request input exists, so the filter argument is always null and the flag always
            // true. Every call therefore passes the same arguments to FatProfissaoModulo.
            return Ok(new FatProfissaoModulo().SelRegistroProfissao(null, true));
        }

        /// <summary>
        /// Select registro de GER_SEGMENTO_MERCADO e CAC_RAMO_ATIVIDADE através de CODIGO_SEGMENTO e DESC_SEGMENTO.
        /// </summary>
        /// <param name="pFiltro">SelRegistroCacRamoAtividadeModel</param>
        [HttpPostBeltaro("SelRegistroCacRamoAtividade")]
        public ActionResult<SelRegistro> SelRegistroCacRamoAtividade(SelRegistroCacRamoAtividadeModel pFiltro)
        {
            // The body filter is forwarded together with a fixed true flag that clients cannot
            // override.
            return Ok(new CacRamoAtividadeModulo().SelRegistroCacRamoAtividade(pFiltro, true));
        }

        /// <summary>
        /// Select registro de GER_DEPARTAMENTO através de Empresa...
        /// </summary>
        /// <param name="pFiltro">GerDepartamentoSelRegistroRevendasModel</param>
        [HttpPostBeltaro("SelRegistroDepartamentoRevendaPorEmpresa")]
        public ActionResult<SelRegistroListaFixa<ComboGerDepartamento>> SelRegistroDepartamentoRevendaPorEmpresa(GerDepartamentoSelRegistroRevendasModel pFiltro)
        {
            // Departments are looked up through GerDepartamentoModulo using the body filter, and
            // the result is returned as ComboGerDepartamento items.
            return Ok(new GerDepartamentoModulo().SelRegistroDepartamentoRevendaPorEmpresa(pFiltro));
        }

        /// <summary>
        /// Select registro da procedure SEL_GER_MARCA_SELREGISTRO.
        /// </summary>
        /// <param name="pFiltro">Instância de GerMarcaModulo</param>
        [HttpPostBeltaro("SelRegistroMarca")]
        public ActionResult<SelRegistro> SelRegistroMarca(GerMarcaModulo pFiltro)
        {
            // The request body binds to a GerMarcaModulo instance, which is then passed as the
            // filter to a separate, newly built GerMarcaModulo. Both flags are fixed at false and
            // true.
            return Ok(new GerMarcaModulo().SelRegistroMarca(pFiltro, false, true));
        }

        /// <summary>
        /// Select registro de VEI_MODELO através de Marca.
        /// </summary>
        /// <param name="pFiltro">VeiModeloSelRegistroPorMarca</param>
        [HttpPostBeltaro("SelRegistroVeiModeloPorMarca")]
        public ActionResult<SelRegistroListaFixa<VeiModeloResult>> SelRegistroVeiModeloPorMarca(VeiModeloSelRegistroPorMarca pFiltro)
        {
            // Models are looked up by brand through VeiModeloModulo, and the VeiModeloResult fixed
            // list is returned as built.
            return Ok(new VeiModeloModulo().SelRegistroVeiModeloPorMarca(pFiltro));
        }

        /// <summary>
        /// Select registro de GER_MOTIVO através de TIPO_MOTIVO.
        /// </summary>
        /// <param name="pFiltro">BuscaSelRegistro</param>
        /// <param name="empresa">Empresa.</param>
        /// <param name="revenda">Revenda.</param>
        [HttpPostBeltaro("SelRegistroGerMotivoTipoMotivo/{empresa}/{revenda}")]
        public ActionResult<SelRegistroListaFixa<GerMotivoContatoModel>> SelRegistroGerMotivoTipoMotivo(BuscaSelRegistro pFiltro, int empresa, int revenda)
        {
            // empresa and revenda come from the route and pFiltro from the body. The character 'V'
            // and the flag true are fixed, so this endpoint always queries the same motive type.
            return Ok(new GerMotivoModulo().SelRegistroGerMotivoTipoMotivo(pFiltro, empresa, revenda, 'V', true));
        }

        /// <summary>
        /// Select registro de GER_USUARIO através de Vendedor, Empresa e Revenda.
        /// </summary>
        /// <param name="pFiltro">GerUsuarioSelRegistroVendedorDepartamentoIdentificacaoModel</param>
        [HttpPostBeltaro("SelRegistroVendedorDepartamentoIdentificacao")]
        public ActionResult<SelRegistroListaFixa<GerUsuarioBuscaVendedorModel>> SelRegistroVendedorDepartamentoIdentificacao(GerUsuarioSelRegistroVendedorDepartamentoIdentificacaoModel pFiltro)
        {
            // Goes through GerUsuario, not the GerUsuarioModulo used by
            // SelRegistroVendedorEmpresaRevenda, although both endpoints return
            // GerUsuarioBuscaVendedorModel lists.
            return Ok(new GerUsuario().SelRegistroVendedorDepartamentoIdentificacao(pFiltro));
        }

        /// <summary>
        /// Select registro de SEL_FRO_VEI_TIPO_FROTA_SELREGISTRO
        /// </summary>
        [HttpPostBeltaro("SelRegistroTipoFrota")]
        public ActionResult<SelRegistro> SelRegistroTipoFrota(GerMarcaModulo pFiltro)
        {
            // Like SelRegistroMarca, this binds the body to a GerMarcaModulo, but it forwards that
            // object to OfiTipoFrotaModulo instead.
            return Ok(new OfiTipoFrotaModulo().SelRegistroTipoFrota(pFiltro));
        }

        /// <summary>
        /// Select registro GER_SEGMENTO_MERCADO através de Segmento.
        /// </summary>
        /// <param name="pFiltro">SelRegistroSegmentoRequest</param>
        [HttpPostBeltaro("SelRegistroSegmento")]
        public ActionResult<SelRegistro> SelRegistroSegmento(SelRegistroSegmentoRequest pFiltro)
        {
            // The segment lookup request goes unchanged to a new FatSegmentoModulo.
            return Ok(new FatSegmentoModulo().SelRegistroSegmento(pFiltro));
        }

        /// <summary>
        /// Select registro de VEI_FAMILIA através de CODIGO_FAMILIA
        /// </summary>
        [HttpPostBeltaro("SelRegistroFamilia")]
        public ActionResult<SelRegistro> SelRegistroFamilia(BuscaSelRegistro pFiltro)
        {
            // Calls a static method on VeiFamiliaModulo, so no module instance is created for this
            // request.
            return Ok(VeiFamiliaModulo.SelRegistroVeiFamilia(pFiltro));
        }

        /// <summary>
        /// Select registro de VEI_FAMILIA_GRUPO através de Family Group.
        /// </summary>
        /// <param name="pFiltro">BuscaSelRegistro</param>
        /// <param name="empresa">Empresa</param>
        [HttpPostBeltaro("SelRegistroVeiFamiliaGrupo/{empresa}")]
        public ActionResult<SelRegistroListaFixa<RevendaBaseModel>> SelRegistroVeiFamiliaGrupo(BuscaSelRegistro pFiltro, int empresa)
        {
            // Builds the request from two sources: Empresa from the route and only Selecionados
            // from the body filter. Any other BuscaSelRegistro field the client sends does not
            // reach the module, and the trailing flag is fixed at true.
            return Ok(new VeiGrupoFamiliaModulo().SelRegistroFamiliaGrupo(new MelveLin.DTO.Requests.Veiculo.SelRegistroFamiliaGrupoModel { Empresa = empresa, Selecionados = pFiltro.Selecionados }, true));
        }

        /// <summary>
        /// Select registro de CAC_FORMA_CONTATO
        /// </summary>
        /// <param name="pFiltro">Instância de CacFormaContatoSelRegistro</param>
        [HttpPostBeltaro("SelRegistroFormaContatoCodigo")]
        public ActionResult<SelRegistro> SelRegistroFormaContatoCodigo(CacFormaContatoSelRegistro pFiltro)
        {
            // Static call on CacFormaContatoModulo; the body filter is its only argument.
            return Ok(CacFormaContatoModulo.SelRegistroFormaContatoCodigo(pFiltro));
        }

        /// <summary>
        /// Select registro de FAT_TIMEVENDAS através de Usuario.
        /// </summary>
        /// <param name="pFiltro">FatTimeVendaSelRegistroUsuario</param>
        [HttpPostBeltaro("SelRegistroTimeVendasUsuario")]
        public ActionResult<SelRegistroListaFixa<FatTimeVendaChaveValorModel>> SelRegistroTimeVendasUsuario(FatTimeVendaSelRegistroUsuario pFiltro)
        {
            // Sales teams are looked up by user through FatTimeVendaModulo, and a fixed list of
            // key/value models is returned.
            return Ok(new FatTimeVendaModulo().SelRegistroTimeVendasUsuario(pFiltro));
        }

        /// <summary>
        /// Select registro de C_OFI_SERVICO através de SERVICO.
        /// </summary>
        /// <param name="pFiltro">CacFormaContatoSelRegistro</param>
        [HttpPostBeltaro("SelRegistroRevisaoServico")]
        public ActionResult<SelRegistro> SelRegistroRevisaoServico(CacFormaContatoSelRegistro pFiltro)
        {
            // Static call with a fixed true flag. The filter type is CacFormaContatoSelRegistro,
            // the same one SelRegistroFormaContatoCodigo binds.
            return Ok(OfiRevisaoServicoModulo.SelRegistroRevisaoServico(pFiltro, true));
        }

        /// <summary>
        /// Select registro através de Empresa em GER_REVENDA.
        /// </summary>
        /// <param name="pFiltro">SelRegistroGerRevendaModel</param>
        [HttpPostBeltaro("SelRegistroRevenda")]
        public ActionResult<SelRegistro> SelRegistroRevenda(SelRegistroGerRevendaModel pFiltro)
        {
            // Uses the same GerRevendaModulo type as SelRegistroEmpresaRevendaUsuarioVendedor, but
            // a different method with no fixed extra argument.
            return Ok(new GerRevendaModulo().SelRegistroRevenda(pFiltro));
        }

        /// <summary>
        /// Select registro de GER_TIPO através de Descrição.
        /// </summary>
        /// <param name="pFiltro">SelRegistroTipoRequest</param>
        [HttpPostBeltaro("SelRegistroTipoContato")]
        public ActionResult<SelRegistro> SelRegistroTipoContato(SelRegistroTipoRequest pFiltro)
        {
            // The contact type lookup request is forwarded to CacTipoContatoModulo, and its
            // SelRegistro result is returned as is.
            return Ok(new CacTipoContatoModulo().SelRegistroTipoContato(pFiltro));
        }
               
        /// <summary>
        /// Select registro de CAC_SUBTIPO_CONTATO através de Tipo Contato.
        /// </summary>
        /// <param name="pFiltro">CacSubTipoContatoSelRegistroTipoContato</param>
        [HttpPostBeltaro("SelRegistroSubTipoContatoTipoContato")]
        public ActionResult<SelRegistroListaFixa<FatTimeVendaChaveValorModel>> SelRegistroSubTipoContatoTipoContato(CacSubTipoContatoSelRegistroTipoContato pFiltro)
        {
            // The result is typed with FatTimeVendaChaveValorModel, the same key/value model the
            // sales team lookup returns, even though the source here is CacSubTipoContatoModulo.
            return Ok(new CacSubTipoContatoModulo().SelRegistroSubTipoContatoTipoContato(pFiltro));
        }

        /// <summary>
        /// Select registro de CAC_CAMPANHA através de CODIGO_CAMPANHA ou DESCRICAO_CAMPANHA.
        /// </summary>
        /// <param name="pFiltro">CacCampanhaSelRegistroDestino</param>
        [HttpPostBeltaro("SelRegistroCampanhaDestino")]
        public ActionResult<SelRegistroListaFixa<CacCampanhaChaveValorModel>> SelRegistroCampanhaDestino(CacCampanhaSelRegistroDestino pFiltro)
        {
            // Campaigns are searched through CacCampanhaModulo with the body filter, and a fixed
            // list of CacCampanhaChaveValorModel is returned.
            return Ok(new CacCampanhaModulo().SelRegistroCampanhaDestino(pFiltro));
        }

        /// <summary>
        /// Select registro de STATUS do CONTATO através de CODIGO e DESCRICAO.
        /// </summary>
        /// <param name="pFiltro">CacStatusContatoSelRegistro</param>
        [HttpPostBeltaro("SelRegistroStatusContato")]
        public ActionResult<SelRegistroListaFixa<CacStatusContatoModel>> SelRegistroStatusContato(CacStatusContatoSelRegistro pFiltro)
        {
            // Contact statuses come from CacStatusContatoModulo as a fixed list of
            // CacStatusContatoModel.
            return Ok(new CacStatusContatoModulo().SelRegistroStatusContato(pFiltro));
        }

        /// <summary>
        /// Select registro de Canal de Acesso através de Codigo ou Descricao.
        /// </summary>
        /// <param name="pFiltro">SelRegistroCacCanalAcessoRequest</param>
        [HttpPostBeltaro("SelRegistroCacCanalAcesso")]
        public ActionResult<SelRegistro> SelRegistroCacCanalAcesso(SelRegistroCacCanalAcessoRequest pFiltro)
        {
            // The access channel request is forwarded to a new CacCanalAcessoModulo.
            return Ok(new CacCanalAcessoModulo().SelRegistroCacCanalAcesso(pFiltro));
        }

        /// <summary>
        /// Select registro de CAC_TIPO_TRAFEGO através de Código ou Descrição...
        /// </summary>
        /// <param name="pFiltro">CacTipoTrafegoSelRegistro</param>
        [HttpPostBeltaro("SelRegistroTipoTrafego")]
        public ActionResult<SelRegistroListaFixa<CacTipoTrafegoModel>> SelRegistroTipoTrafego(CacTipoTrafegoSelRegistro pFiltro)
        {
            // Traffic types come from CacTipoTrafegoModulo as a fixed list of CacTipoTrafegoModel.
            return Ok(new CacTipoTrafegoModulo().SelRegistroTipoTrafego(pFiltro));
        }

        /// <summary>
        /// Select registro de CAC_ORIGEM_TRAFEGO através de CODIGO_ORIGEM e DESCRICAO_ORIGEM.
        /// </summary>
        /// <param name="pFiltro">Instância de SelRegistroOrigemTrafegoRequest</param>
        [HttpPostBeltaro("SelRegistroOrigemTrafego")]
        public ActionResult<SelRegistro> SelRegistroOrigemTrafego(SelRegistroOrigemTrafegoRequest pFiltro)
        {
            // Static call on CacOrigemTrafegoModulo, so no instance is created.
            return Ok(CacOrigemTrafegoModulo.SelRegistroOrigemTrafego(pFiltro));
        }

        /// <summary>
        /// Select registro da procedure SEL_OFI_NROOS_SELREGISTRO.
        /// </summary>
        /// <param name="pFiltro">Instância de BuscaSelRegistro</param>
        /// <param name="empresa">Empresa</param>
        /// <param name="revenda">Revenda</param>
        [HttpPostBeltaro("SelRegistroNroOsOrdemServico/{empresa}/{revenda}")]
        public ActionResult<SelRegistro> SelRegistroNroOsOrdemServico(BuscaSelRegistro pFiltro, int empresa, int revenda)
        {
            // Static call: empresa and revenda from the route scope the work order number lookup,
            // and the search text comes in the body filter.
            return Ok(OfiOrdemServicoModulo.SelRegistroNroOsOrdemServico(pFiltro, empresa, revenda));
        }

        /// <summary>
        /// Select registro de FAT_VENDEDOR através de Ramal.
        /// </summary>
        /// <param name="pFiltro">Instância de BuscaSelRegistro</param>
        /// <param name="empresa">Empresa</param>
        /// <param name="revenda">Revenda</param>
        [HttpPostBeltaro("SelRegistroRamaisVendedor/{empresa}/{revenda}")]
        public ActionResult<SelRegistro> SelRegistroRamaisVendedor(BuscaSelRegistro pFiltro, int empresa, int revenda)
        {
            // Static call with empresa and revenda from the route and a fixed true flag that
            // clients cannot override.
            return Ok(FatVendedorModulo.SelRegistroRamaisVendedor(pFiltro, empresa, revenda, true));
        }

        /// <summary>
        /// Select registro de VEI_VEICULO através de BuscaSelRegistro.
        /// </summary>
        /// <param name="pFiltro">Instância de BuscaSelRegistro</param>
        /// <param name="cliente">Cliente</param>
        [HttpPostBeltaro("SelRegistroChassiPlacaModelo/{cliente}")]
        public ActionResult<SelRegistro> SelRegistroChassiPlacaModelo(BuscaSelRegistro pFiltro, int cliente)
        {
            // Static call: the client code comes from the route and is passed with the body filter
            // and a fixed false flag to OfiFichaProprietarioModulo.
            return Ok(OfiFichaProprietarioModulo.SelRegistroChassiPlacaModelo(pFiltro, cliente, false));
        }
    }
}
