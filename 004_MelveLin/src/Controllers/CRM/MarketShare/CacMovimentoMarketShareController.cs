/*
 * Exposes HTTP endpoints for CacMovimentoMarketShare records: listing, fetching one record,
 * getting the next Lancamento number, create, alter and delete, plus the market-share report
 * queries. All of these go to the single modulo field. Each of the other fields serves one lookup
 * endpoint that returns a SelRegistro, and some lookups call static methods instead of a field.
 * Every action wraps the module result in Ok and none catches exceptions, so failures are handled
 * by the modules or the Beltaro attributes. The module instances are created with the controller,
 * which ASP.NET Core builds for each request, so these fields hold no state between requests.
 */
using System.Collections.Generic;
using MelveLin.CRM.Modulos;
using MelveLin.DTO.Models.CRM;
using MelveLin.Geral.Modulos;
using Microsoft.AspNetCore.Mvc;
using MelveLin.Infra.Atributos;
using MelveLin.Geral.Modulo;
using MelveLin.Utils.CNPComponentes;
using MelveLin.DTO.Requests.Geral;
using MelveLin.Veiculo.Modulo;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.Modulos.Geral.Cadastro;
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Faturamento.Modulo;

namespace MelveLin.Controllers.CRM.MarketShare
{
    [Route("CRM/MarketShare/CacMovimentoMarketShare")]
    [ApiController]
    public class CacMovimentoMarketShareController : MelveLinControllerBase<CacMovimentoMarketShareController>
    {
        private const string rota = "CRM/MarketShare/CacMovimentoMarketShare";

        /// <summary>
        /// Handles every CRUD and report call; the fields below it back only the lookup endpoints.
        /// </summary>
        private readonly CacMovimentoMarketShareModulo modulo = new CacMovimentoMarketShareModulo();
        private readonly GerRevendaModulo gerRevendaModulo = new GerRevendaModulo();
        private readonly GerUsuarioModulo gerUsuarioModulo = new GerUsuarioModulo();
        private readonly CacRamoAtividadeModulo cacRamoAtividadeModulo = new CacRamoAtividadeModulo();
        private readonly FatProfissaoModulo fatProfissaoModulo = new FatProfissaoModulo();
        private readonly GerMotivoModulo gerMotivoModulo = new GerMotivoModulo();
        private readonly FatTipoTransacaoModulo fatTipoTransacaoModulo = new FatTipoTransacaoModulo();
        private readonly VeiFamiliaModulo veiFamiliaModulo = new VeiFamiliaModulo();
        private readonly VeiModeloModulo veiModeloModulo = new VeiModeloModulo();
        private readonly FatRegiaoModulo fatRegiaoModulo = new FatRegiaoModulo();

        /// <summary>
        /// Método usado para obter uma lista de registros na tabela 'CacMovimentoMarketShare'
        /// </summary>
        [HttpGetBeltaro("Listar/{empresa}/{revenda}")]
        public ActionResult<List<CacMovimentoMarketShareModel>> ListarRegistrosCacMovimentoMarketShare(int empresa, int revenda)
        {
            // The last argument is null here, as in every modulo call in this controller; empresa
            // and revenda come straight from the route and are not checked.
            return Ok(modulo.ObterListaCacMovimentoMarketShare(empresa, revenda, null));
        }

        /// <summary>
        /// Método usado para obter um registro da tabela 'CacMovimentoMarketShare'
        /// </summary>
        [HttpPostBeltaro("ObterRegistro")]
        public ActionResult<CacMovimentoMarketShareModel> ObterRegistroCacMovimentoMarketShare(CacMovimentoMarketShareBaseModel identificador)
        {
            return Ok(modulo.ObterRegistroCacMovimentoMarketShare(identificador, null));
        }

        /// <summary>
        /// Método usado para buscar o próximo número da Lancamento na tabela 'CacMovimentoMarketShare'
        /// </summary>
        [HttpGetBeltaro("BuscarProximoLancamento")]
        public ActionResult<int> BuscarProximoLancamentoCacMovimentoMarketShare()
        {
            // Takes no route or body input; the number returned is whatever the module computes at
            // call time, and nothing in this action holds that number for the caller.
            return Ok(modulo.BuscarProximoLancamentoCacMovimentoMarketShare(null));
        }

        /// <summary>
        /// Método usado para gravar um registro na tabela 'CacMovimentoMarketShare'
        /// </summary>
        [HttpPostBeltaro("CriarRegistro", new int[] { 412 })]
        public ActionResult<string> CriarRegistroCacMovimentoMarketShare(CacMovimentoMarketShareModel registro)
        {
            return Ok(modulo.CriarRegistroCacMovimentoMarketShare(registro, null));
        }

        /// <summary>
        /// Método usado para atualizar um registro na tabela 'CacMovimentoMarketShare'
        /// </summary>
        [HttpPutBeltaro("AlterarRegistro", new int[] { 412 })]
        public ActionResult<string> AlterarRegistroCacMovimentoMarketShare(CacMovimentoMarketShareEstruturaUpdateModel registro)
        {
            // The update body has two parts: NovosDadosRegistro holds the new values and
            // IdentificadorRegistro the key of the record to change, passed to the module in that
            // order.
            return Ok(modulo.AlterarRegistroCacMovimentoMarketShare(registro.NovosDadosRegistro, registro.IdentificadorRegistro, null));
        }

        /// <summary>
        /// Método usado para excluir um registro na tabela 'CacMovimentoMarketShare'
        /// </summary>
        [HttpDeleteBeltaro("ExcluirRegistro/{Empresa}/{Revenda}/{Lancamento}", new int[] { 412 })]
        public ActionResult<string> ExcluirRegistroCacMovimentoMarketShare(int empresa, int revenda, int lancamento)
        {
            // The route segments are capitalised while the parameters are lower case; ASP.NET Core
            // matches route values to parameters without regard to case, so the binding still
            // works.
            return Ok(modulo.ExcluirRegistroCacMovimentoMarketShare(empresa, revenda, lancamento, null));
        }

        /// <summary>
        /// Método usado para consultar dados de apoio e retornar registro do tipo 'SelRegistro'
        /// </summary>
        [HttpPostBeltaro("SelRegistroEmpresaRevenda/{MultiplaEscolha}")]
        public ActionResult<SelRegistro> SelRegistroGerRevenda(GerRevendaModulo filtro, bool MultiplaEscolha)
        {
            // The body is bound as a GerRevendaModulo and handed to the field's method; the second
            // argument is 9 when MultiplaEscolha is true and 0 otherwise, so
            // /SelRegistroEmpresaRevenda/true sends (filtro, 9, true).
            return Ok(gerRevendaModulo.SelRegistroGerRevenda(filtro, MultiplaEscolha ? 9 : 0, MultiplaEscolha));
        }

        /// <summary>
        /// Método usado para consultar dados de apoio e retornar registro do tipo 'SelRegistro'
        /// </summary>
        [HttpPostBeltaro("SelRegistroMarca")]
        public ActionResult<SelRegistro> SelRegistroMarca(SelRegistroMarcasModulo filtro)
        {
            // Static call, so no field is created for the marca lookup.
            return Ok(SelRegistroMarcasModulo.SelRegistroListaMarcas(filtro, true, true));
        }

        /// <summary>
        /// Método usado para consultar dados de apoio e retornar registro do tipo 'SelRegistro'
        /// </summary>
        [HttpPostBeltaro("SelRegistroFamilia")]
        public ActionResult<SelRegistro> SelRegistroFamilia(SelRegistroFamiliaMarcaModel filtro)
        {
            return Ok(veiFamiliaModulo.SelRegistroFamiliaMarca(filtro, true));
        }

        /// <summary>
        /// Método usado para consultar dados de apoio e retornar registro do tipo 'SelRegistro'
        /// </summary>
        [HttpPostBeltaro("SelRegistroVendedorConsulta")]
        public ActionResult<SelRegistro> SelRegistroVendedorConsulta(BuscaSelRegistro filtro)
        {
            // The vendor lookup for the consultation screen reads active users, unlike
            // SelRegistroVendedorManutencao below, which goes through FatVendedorModulo.
            return Ok(gerUsuarioModulo.SelRegistroUsuarioAtivo(filtro, true, true));
        }

        /// <summary>
        /// Método usado para consultar dados de apoio e retornar registro do tipo 'SelRegistro'
        /// </summary>
        [HttpPostBeltaro("SelRegistroRamoAtividade")]
        public ActionResult<SelRegistro> SelRegistroRamoAtividade(SelRegistroCacRamoAtividadeModel filtro)
        {
            return Ok(cacRamoAtividadeModulo.SelRegistroCacRamoAtividade(filtro, true));
        }

        /// <summary>
        /// Método usado para consultar dados de apoio e retornar registro do tipo 'SelRegistro'
        /// </summary>
        [HttpPostBeltaro("SelRegistroProfissao")]
        public ActionResult<SelRegistro> SelRegistroProfissao(BuscaSelRegistro filtro)
        {
            return Ok(fatProfissaoModulo.SelRegistroProfissao(filtro, true));
        }

        /// <summary>
        /// Método usado para consultar dados de apoio e retornar registro do tipo 'SelRegistro'
        /// </summary>
        [HttpPostBeltaro("SelRegistroMotivo/{MultiplaEscolha}")]
        public ActionResult<SelRegistro> SelRegistroMotivo(bool MultiplaEscolha, SelRegistroGerMotivoRequest filtro)
        {
            // TipoMotivo is overwritten before the query, so any value the client sends is ignored
            // and only "V" is requested; MultiplaEscolha comes from the route and the filter from
            // the body.
            filtro.TipoMotivo = "V";
            return Ok(gerMotivoModulo.SelRegistroGerMotivo(filtro, MultiplaEscolha));
        }

        /// <summary>
        /// Método usado para consultar dados de apoio e retornar registro do tipo 'SelRegistro'
        /// </summary>
        [HttpGetBeltaro("SelRegistroTransacao/{selecionados}")]
        public ActionResult<SelRegistro> SelRegistroTransacao(string selecionados)
        {
            // A GET action: the selected items arrive as one route string and are passed through
            // unparsed, together with fixed flags and "E".
            return Ok(fatTipoTransacaoModulo.SelRegistrosFatTipoTransacao(true, selecionados, true, "E"));
        }

        /// <summary>
        /// Método usado para consultar dados de apoio e retornar registro do tipo 'SelRegistro'
        /// </summary>
        [HttpPostBeltaro("SelRegistroModeloVeiculo")]
        public ActionResult<SelRegistro> SelRegistroModeloVeiculo(VeiModeloModulo filtro)
        {
            // MultiplaEscolha is nullable on the filter; if the client leaves it out,
            // GetValueOrDefault gives false, so single choice is the default.
            return Ok(veiModeloModulo.SelRegistroVeiModelo(filtro, false, "", filtro.MultiplaEscolha.GetValueOrDefault(), false, true));
        }

        /// <summary>
        /// Método usado para consultar dados de apoio e retornar registro do tipo 'SelRegistro'
        /// </summary>
        [HttpPostBeltaro("SelRegistroRegiao")]
        public ActionResult<SelRegistro> SelRegistroRegiao(SelRegistroFatRegiaoModel filtro)
        {
            return Ok(fatRegiaoModulo.SelRegistroFatRegiao(filtro, false, 1));
        }

        /// <summary>
        /// Método usado para consultar dados de apoio e retornar registro do tipo 'SelRegistro'
        /// </summary>
        [HttpPostBeltaro("SelRegistroVendedorManutencao")]
        public ActionResult<SelRegistro> SelRegistroVendedorManutencao(FatVendedorModulo filtro)
        {
            // Static call with the fixed arguments 7 and false; the body is bound as a
            // FatVendedorModulo and passed on unchanged.
            return Ok(FatVendedorModulo.SelRegistroVendedor(filtro, 7, false));
        }

        /// <summary>
        /// Método usado para realizar a consulta do Resumo do Mercado do relatório de 'MarketShare'
        /// </summary>
        [HttpPostBeltaro("ConsultarResumoMercado", new int[] { 412 })]
        public ActionResult<List<CacMovimentoMarketShareConsultaMovimentoResumoMercadoResponse>> ConsultarResumoMercado(CacMovimentoMarketShareConsultaMovimentoRequest request)
        {
            // The three summary queries share one request type, so the same filter drives the
            // market, family and vendor views; each returns a list of its own response rows.
            return Ok(modulo.ConsultarResumoMercado(request));
        }

        /// <summary>
        /// Método usado para realizar a consulta do Resumo por Família do relatório de 'MarketShare'
        /// </summary>
        [HttpPostBeltaro("ConsultarResumoFamilia", new int[] { 412 })]
        public ActionResult<List<CacMovimentoMarketShareConsultaMovimentoResumoFamiliaResponse>> ConsultarResumoFamilia(CacMovimentoMarketShareConsultaMovimentoRequest request)
        {
            return Ok(modulo.ConsultarResumoFamilia(request));
        }

        /// <summary>
        /// Método usado para realizar a consulta do Resumo por Vendedor do relatório de 'MarketShare'
        /// </summary>
        [HttpPostBeltaro("ConsultarResumoVendedor", new int[] { 412 })]
        public ActionResult<List<CacMovimentoMarketShareConsultaMovimentoResumoVendedorResponse>> ConsultarResumoVendedor(CacMovimentoMarketShareConsultaMovimentoRequest request)
        {
            return Ok(modulo.ConsultarResumoVendedor(request));
        }

        /// <summary>
        /// Método usado para realizar a consulta da manutenção do relatório de 'MarketShare'
        /// </summary>
        [HttpPostBeltaro("ObterConsulta", new int[] { 412 })]
        public ActionResult<List<CacMovimentoMarketShareManutencaoMovimentoResponse>> ObterConsultaCacMovimentoMarketShare(CacMovimentoMarketShareManutencaoMovimentoRequest request)
        {
            // The maintenance view has its own request and response types, separate from the
            // summary queries above.
            return Ok(modulo.ObterConsultaCacMovimentoMarketShare(request));
        }
    }
}
