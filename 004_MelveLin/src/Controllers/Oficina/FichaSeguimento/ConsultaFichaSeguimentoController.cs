/*
 * Exposes read-only HTTP GET endpoints that gather a vehicle's follow-up record, keyed mostly by
 * chassis and sometimes by company and dealership codes, plus two endpoints that stream PDF
 * reports. Each action binds route or query values, creates a new module object, calls one method
 * on it and returns that method's result. No state is shared between actions or between requests,
 * so calls can come in any order. Only Pesquisar and ObterDadosGerais turn a null result into a
 * BeltaroException with status 412. Any other exception thrown by a module is left to the
 * exception filter declared on the class.
 */
using MelveLin.Application.Oficina.Modulo;
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Oficina.FichaConversaoAcompOsModel;
using MelveLin.DTO.Models.Oficina.FichaConversaoCapaModel;
using MelveLin.DTO.Requests.Oficina.FichaSeguimento.Consulta;
using MelveLin.DTO.Responses.Oficina.FichaSeguimento.Consulta;
using MelveLin.DTO.Responses.Oficina.FichaSeguimento.ConsultaDetalhadaHistPassConversao;
using MelveLin.DTO.Responses.Oficina.FichaSeguimento.ConsultaDetalhadaNf;
using MelveLin.DTO.Responses.Oficina.FichaSeguimento.ConsultaDetalhadaOs;
using MelveLin.ExceptionManager;
using MelveLin.Filters;
using MelveLin.Infra.Interfaces;
using MelveLin.Oficina.Model;
using MelveLin.Oficina.Modulo;
using MelveLin.Oficina.Modulo.FichaSeguimento;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Veiculo.Modulo;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;
using System.Net.Mime;

namespace MelveLin.Controllers.Oficina.FichaSeguimento
{
    /// <summary>
    /// Every action path is prefixed with this route. Because of ApiController, a request object
    /// bound from the query that fails model validation gets an automatic 400 before the action
    /// body runs. The TypeFilter creates DefaultExceptionHandler through dependency injection and
    /// applies it to all actions, so exceptions thrown here, such as the 412 BeltaroException
    /// below, pass through it.
    /// </summary>
    [Route("Oficina/FichaSeguimento/Consulta")]
    [ApiController]
    [TypeFilter(typeof(DefaultExceptionHandler))]
    public class ConsultaFichaSeguimentoController : ControllerBase
    {
        /// <summary>
        /// Company and dealership come from path segments rather than the query. A segment that is
        /// not numeric still matches the route, but binding to int fails, and ApiController answers
        /// that with 400.
        /// </summary>
        [HttpGet("ObterParametrosInicializacao/{empresa}/{revenda}")]
        [ProducesResponseType(typeof(InicializacaoResponse), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<InicializacaoResponse> ObterParametrosInicializacao(int empresa, int revenda)
        {
            // The module result is wrapped in Ok as it comes, with no null check.
            return Ok(new ConsultaFichaSeguimentoModulo().ObterParametrosInicializacao(empresa, revenda));
        }
        
        [HttpGet("SelRegistroModelo")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> SelRegistroModelo([FromQuery] SelRegistroModeloRequest request)
        {
            // The incoming request is copied into the vehicle module's own request type. The fully
            // qualified name is needed because the short name SelRegistroModeloRequest already
            // refers to this action's parameter type. Only Empresa and Selecionados are carried
            // over, so any other property added to the incoming request is ignored.
            var itensSelecionados = new VeiModeloModulo()
                .SelRegistroModelo(
                    new MelveLin.DTO.Models.Veiculo.SelRegistroModeloRequest
                    {
                        Empresa = request.Empresa,
                        Selecionados = request.Selecionados
                    });

            return Ok(itensSelecionados);
        }

        [HttpGet("Pesquisar")]
        [ProducesResponseType(typeof(IEnumerable<PesquisarResponse>), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<IEnumerable<PesquisarResponse>> Pesquisar([FromQuery] PesquisarRequest request)
        {
            // A null result from the module becomes a BeltaroException with status 412 and the
            // user-facing message, so the client sees a precondition failure instead of a 200. An
            // empty list that is not null passes the ?? and is returned with 200.
            var lista = new ConsultaFichaSeguimentoModulo()
                .Pesquisar(request) ?? throw new BeltaroException("Nenhum registro foi encontrado para as opções informadas.", null, 412);

            return Ok(lista);
        }

        [HttpGet("ObterDadosGerais/{chassi}")]
        [ProducesResponseType(typeof(DadosGeraisResponse), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<DadosGeraisResponse> ObterDadosGerais(string chassi)
        {
            // The same null-to-412 rule as Pesquisar applies here. The lookup uses only the
            // chassis from the path segment, with no company or dealership.
            var dados = new ConsultaFichaSeguimentoModulo()
                .ObterDadosGerais(chassi) ?? throw new BeltaroException("Nenhum registro foi encontrado para as opções informadas.", null, 412);

            return Ok(dados);
        }

        [HttpGet("ListarOpcionais")]
        [ProducesResponseType(typeof(IEnumerable<OfiFichaOpcionalDescricaoModel>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<IEnumerable<OfiFichaOpcionalDescricaoModel>> ListarOpcionais([FromQuery] ListarOpcionaisRequest request)
        {
            // Only Chassi from the query is forwarded; any other request property is not used by
            // this action.
            var lista = new ConsultaFichaSeguimentoModulo().ListarOpcionais(request.Chassi);

            return Ok(lista);
        }

        [HttpGet("ListarProprietarios")]
        [ProducesResponseType(typeof(IEnumerable<ListarProprietariosResponse>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<IEnumerable<ListarProprietariosResponse>> ListarProprietarios([FromQuery] ListarProprietariosRequest request)
        {
            // Owners are requested by chassis alone, with no company or dealership passed to the
            // module.
            var lista = new ConsultaFichaSeguimentoModulo()
                .ListarProprietarios(request.Chassi);

            return Ok(lista);
        }

        [HttpGet("ListarOrdensServicos")]
        [ProducesResponseType(typeof(IEnumerable<ListarOrdensServicosResponse>), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<IEnumerable<ListarOrdensServicosResponse>> ListarOrdensServicos([FromQuery] ListarOrdemServicoRequest request)
        {
            // Empresa, Revenda and Chassi are forwarded together with the ExibirMovimentoGeral
            // flag, and its effect is decided inside the module. ListarMovimentos and
            // ListarLocacoes forward the same four values in the same order.
            var lista = new ConsultaFichaSeguimentoModulo()
                .ListarOrdensServicos(
                    request.Empresa,
                    request.Revenda,
                    request.Chassi,
                    request.ExibirMovimentoGeral);

            return Ok(lista);
        }

        [HttpGet("ObterDetalhamentoOrdemServico")]
        [ProducesResponseType(typeof(ObterDetalhesOsResponse), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<ObterDetalhesOsResponse> ObterDetalhamentoOrdemServico([FromQuery] ObterDetalhamentoOrdemServicoRequest request)
        {
            // Unlike the other actions, this detail call receives two extra module instances as
            // arguments. They are created here for this call only and are discarded with it.
            var detalhes = new ConsultaDetalhadaOsModulo()
                .ObterDetalhesOs(
                    request.Empresa,
                    request.Revenda,
                    request.NroOs,
                    new CacContatoModulo(),
                    new CacRespostaModulo());

            return Ok(detalhes);
        }

        [HttpGet("ListarServicosRealizados")]
        [ProducesResponseType(typeof(IEnumerable<ListarServicosRealizadosResponse>), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<IEnumerable<ListarServicosRealizadosResponse>> ListarServicosRealizados([FromQuery] ListarServicosRealizadosRequest request)
        {
            // This call takes the widest argument set of the listing actions: both display flags
            // and NroOs are forwarded together with company, dealership and chassis, in that
            // order.
            var lista = new ConsultaFichaSeguimentoModulo()
                .ListarServicosRealizados(
                    request.Empresa,
                    request.Revenda,
                    request.Chassi,
                    request.ExibirMovimentoGeral,
                    request.ExibirServicosGeral,
                    request.NroOs);

            return Ok(lista);
        }

        [HttpGet("ListarMovimentos")]
        [ProducesResponseType(typeof(IEnumerable<ListarMovimentosResponse>), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<IEnumerable<ListarMovimentosResponse>> ListarMovimentos([FromQuery] ListarMovimentosRequest request)
        {
            // The argument order matches ListarOrdensServicos: company, dealership, chassis, then
            // the general-movement flag.
            var lista = new ConsultaFichaSeguimentoModulo()
                .ListarMovimentos(
                    request.Empresa,
                    request.Revenda,
                    request.Chassi,
                    request.ExibirMovimentoGeral);

            return Ok(lista);
        }

        [HttpGet("ObterDetalhamentoMovimento")]
        [ProducesResponseType(typeof(ObterDetalhesNfResponse), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<ObterDetalhesNfResponse> ObterDetalhamentoMovimento([FromQuery] ObterDetalhamentoMovimentoRequest request)
        {
            // A movement is identified by transaction type, invoice number, series and counter,
            // forwarded in that order after company and dealership. The chassis is not part of
            // this lookup.
            var detalhes = new ConsultaDetalhadaNfModulo()
                .ObterDetalhesNf(
                    request.Empresa,
                    request.Revenda,
                    request.TipoTransacao,
                    request.NumeroNotaFiscal,
                    request.SerieNotaFiscal,
                    request.Contador);

            return Ok(detalhes);
        }


        [HttpGet("ListarHistoricoSeguros")]
        [ProducesResponseType(typeof(IEnumerable<ListarHistoricoSegurosResponse>), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<IEnumerable<ListarHistoricoSegurosResponse>> ListarHistoricoSeguros([FromQuery] ListarHistoricoSegurosRequest request)
        {
            // Insurance history is requested by chassis alone.
            var lista = new ConsultaFichaSeguimentoModulo()
                .ListarHistoricoSeguros(request.Chassi);

            return Ok(lista);
        }

        [HttpGet("ListarObservacoes")]
        [ProducesResponseType(typeof(IEnumerable<OfiFichaObservacao>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<IEnumerable<OfiFichaObservacao>> ListarObservacoes([FromQuery] ListarObservacoesRequest request)
        {
            // Observations come from a different module than the other chassis listings, but are
            // keyed the same way.
            var lista = new OfiFichaObservacaoModulo()
                .ObterObservacoes(request.Chassi);

            return Ok(lista);
        }

        [HttpGet("ListarLocacoes")]
        [ProducesResponseType(typeof(IEnumerable<ListarLocacoesResponse>), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<IEnumerable<ListarLocacoesResponse>> ListarLocacoes([FromQuery] ListarLocacoesRequest request)
        {
            // The same four arguments as ListarMovimentos are forwarded, in the same order.
            var lista = new ConsultaFichaSeguimentoModulo()
                .ListarLocacoes(
                    request.Empresa,
                    request.Revenda,
                    request.Chassi,
                    request.ExibirMovimentoGeral);

            return Ok(lista);
        }

        [HttpGet("ListarRevisoesPeriodicas")]
        [ProducesResponseType(typeof(IEnumerable<ListarRevisoesPeriodicasResponse>), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<IEnumerable<ListarRevisoesPeriodicasResponse>> ListarRevisoesPeriodicas(
            [FromQuery] ListarRevisoesPeriodicasRequest request)
        {
            // Periodic revisions are requested by chassis alone; no company, dealership or display
            // flag is passed.
            var lista = new ConsultaFichaSeguimentoModulo()
                .ListarRevisoesPeriodicas(request.Chassi);

            return Ok(lista);
        }

        [HttpGet("ListarMovimentoHistoricoConversao")]
        [ProducesResponseType(typeof(IEnumerable<OfiFichaConversaoCapaModel>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<IEnumerable<OfiFichaConversaoCapaModel>> ListarMovimentoHistoricoConversao([FromQuery] ListarMovimentoHistoricoConversaoRequest request)
        {
            // The conversion movement list is requested by chassis alone.
            var lista = new ConsultaFichaSeguimentoModulo()
                .ListarMovimentoHistoricoConversao(request.Chassi);

            return Ok(lista);
        }

        [HttpGet("ObterDetalhamentoMovHistConversao")]
        [ProducesResponseType(typeof(ObterDetalhesNfResponse), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<ObterDetalhesNfResponse> ObterDetalhamentoMovHistConversao([FromQuery] ObterDetalhamentoMovHistConversaoRequest request)
        {
            // This reuses the invoice detail response type but comes from a separate module. It
            // takes only company, dealership, invoice number and series, with no transaction type
            // or counter.
            var detalhes = new ConsultaDetalhadaMovHistConversaoModulo()
                .ObterDetalhesMovimentoHistoricoConversao(request.Empresa, request.Revenda, request.NumeroNotaFiscal, request.SerieNotaFiscal);

            return Ok(detalhes);
        }

        [HttpGet("ListarRelatoriosVisitas")]
        [ProducesResponseType(typeof(IEnumerable<OfiRelatorioVisitaModel>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<IEnumerable<OfiRelatorioVisitaModel>> ListarRelatoriosVisitas([FromQuery] ListarRelatoriosVisitasRequest request)
        {
            // The module's list is returned directly instead of through Ok, and it is looked up by
            // chassis alone.
            return new OfiRelatorioVisitaModulo().ListarRelatorioVisitaPorChassi(request.Chassi);
        }

        [HttpGet("ListarSintomasRelatoriosVisitas")]
        [ProducesResponseType(typeof(IEnumerable<OfiRelatorioVisitaSintomaModel>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<IEnumerable<OfiRelatorioVisitaSintomaModel>> ListarSintomasRelatoriosVisitas([FromQuery] ListarSintomasRelatoriosVisitasRequest request)
        {
            List<OfiRelatorioVisitaSintomaModel> listOfiRelatorioVisitaSintoma;
            int empresa = request.Empresa;
            int revenda = request.Revenda;
            int nroRelatorio = request.NroRelatorio;
            // No problem id is read from the request, so this endpoint always passes null for it.
            // Whatever the module does with a null id applies to every call.
            int? idProblemaRelatorioVisita = null;
            listOfiRelatorioVisitaSintoma = new OfiRelatorioVisitaSintomaModulo().ObterListaOfiRelatorioVisitaSintoma(empresa, revenda, nroRelatorio, idProblemaRelatorioVisita);

            return listOfiRelatorioVisitaSintoma;
        }

        [HttpGet("ListarRevisoesRealizadas")]
        [ProducesResponseType(typeof(IEnumerable<OfiVWOSModel>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<IEnumerable<OfiVWOSModel>> ListarRevisoesRealizadas([FromQuery] ListarRevisoesRealizadasRequest request)
        {
            // Revisions are requested from the OS module by chassis alone and returned inside Ok.
            return Ok(new OfiVWOSModulo().ObterListaRevisaoVW(request.Chassi));
        }

        [HttpGet("ListarNecessidadesEspeciais")]
        [ProducesResponseType(typeof(IEnumerable<OfiNecessidadeEspecialModel>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<IEnumerable<OfiNecessidadeEspecialModel>> ListarNecessidadesEspeciais([FromQuery] ListarNecessidadesEspeciaisRequest request)
        {
            // Special-need descriptions are requested by chassis alone.
            return Ok(new OfiNecessidadeEspecialModulo().RetornaDescricaoNecessidadeVeiculo(request.Chassi));
        }

        [HttpGet("ListarHistoricoPassagensConversao")]
        [ProducesResponseType(typeof(IEnumerable<ConsultaPorChassiModel>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<IEnumerable<ConsultaPorChassiModel>> ListarHistoricoPassagensConversao([FromQuery] ListarHistoricoPassagensConversaoRequest request)
        {
            // Conversion passages are listed by chassis; a single entry's detail is fetched
            // through ObterDetalhamentoHistPassConversao.
            return Ok(new ConsultaFichaSeguimentoModulo().ListarHistoricoPassagensConversao(request.Chassi));
        }

        [HttpGet("ObterDetalhamentoHistPassConversao")]
        [ProducesResponseType(typeof(ObterDetalhesHistPassConversaoResponse), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<ObterDetalhesHistPassConversaoResponse> ObterDetalhamentoHistPassConversao([FromQuery] ObterDetalhamentoHistPassConversao request)
        {
            // A passage detail is keyed by chassis plus OS number. By contrast,
            // ObterDetalhamentoOrdemServico uses company, dealership and OS number.
            var detalhes = new ConsultaDetalhadaHistPassConversaoModulo()
                .ObterDetalhesHistoricoPassagemConversao(request.Chassi, request.NroOs);

            return Ok(detalhes);
        }

        [HttpGet("ListarReparosPendentes")]
        [ProducesResponseType(typeof(IEnumerable<ListarReparosPendentesResponse>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<IEnumerable<ListarReparosPendentesResponse>> ListarReparosPendentes([FromQuery] ListarReparosPendentesRequest request)
        {
            // Pending repairs are requested with company, dealership and chassis, in that order.
            var lista = new ConsultaFichaSeguimentoModulo()
                .ListarReparosPendentes(request.Empresa, request.Revenda, request.Chassi);

            return Ok(lista);
        }

        [HttpGet("ListarDetalhamentoReparosPendentes")]
        [ProducesResponseType(typeof(IEnumerable<ListarReparosPendentesDetalheResponse>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<IEnumerable<ListarReparosPendentesDetalheResponse>> ListarDetalhamentoReparosPendentes([FromQuery] ListarReparosPendentesDetalheRequest request)
        {
            // Chave is forwarded unchanged alongside company, dealership and chassis. This action
            // neither checks nor parses it.
            var lista = new ConsultaFichaSeguimentoModulo()
                .ListarDetalhamentoReparosPendentes(
                    request.Empresa,
                    request.Revenda,
                    request.Chassi,
                    request.Chave);

            return Ok(lista);
        }

        [HttpGet("ObterUrlConsultaWhiScania")]
        [ProducesResponseType(typeof(ObterUrlConsultaWhiScaniaResponse), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<ObterUrlConsultaWhiScaniaResponse> ObterUrlConsultaWhiScania([FromQuery] ObterUrlConsultaWhiScaniaRequest request)
        {
            // The module returns only the URL, and this action forwards it without checking it.
            var url = new ConsultaFichaSeguimentoModulo().ConsultarWhiScania(request.Empresa, request.Revenda, request.Chassi);

            // Wrapping the string in a response object means the client receives a JSON object
            // with a Url property instead of a bare string.
            return Ok(new ObterUrlConsultaWhiScaniaResponse
            {
                Url = url
            });
        }

        [HttpGet("ImprimirRelatorioVisita/{empresa}/{revenda}/{nroRelatorio}")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult ImprimirRelatorioVisita(int empresa, int revenda, int nroRelatorio)
        {
            // The report is built from the three path values before any header is set. If
            // generation throws, no header has been added yet and the exception filter handles the
            // failure.
            var pdf = new RelatorioImprOsModulo().GeraRelatorio(empresa, revenda, nroRelatorio);
            // Inline = true makes the header value start with inline rather than attachment, so a
            // browser shows the PDF in place instead of saving it. The file name has no extension
            // and only serves as a hint if the user saves the file.
            var cd = new ContentDisposition
            {
                FileName = "RelatorioImprOs",
                Inline = true
            };
            // Headers must be added here, before the returned FileResult executes and starts the
            // response. File is called without a download name, so it does not write
            // Content-Disposition itself, and the header set here is the one sent.
            Response.Headers.Add("Content-Disposition", cd.ToString());
            // nosniff tells browsers to use the declared application/pdf type instead of guessing
            // the type from the bytes.
            Response.Headers.Add("X-Content-Type-Options", "nosniff");

            // The generated bytes are returned with the standard PDF media type constant from
            // System.Net.Mime.
            return File(pdf, System.Net.Mime.MediaTypeNames.Application.Pdf);
        }

        [HttpGet("ImprimirAcompanhamentoServico/{empresa}/{revenda}/{nroOs}")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult ImprimirAcompanhamentoServico(int empresa, int revenda, int nroOs)
        {
            // This follows the same steps as ImprimirRelatorioVisita, except that the third path
            // segment is an OS number and a different report module builds the PDF.
            var pdf = new RelatorioAcompanhamentoServicoZentemexModulo().GeraRelatorio(empresa, revenda, nroOs);
            var cd = new ContentDisposition
            {
                FileName = "RelatorioAcompanhamentoServico",
                Inline = true
            };
            // As in ImprimirRelatorioVisita, these headers are added before the FileResult runs,
            // and File is called without a download name, so this Content-Disposition is the one
            // sent.
            Response.Headers.Add("Content-Disposition", cd.ToString());
            Response.Headers.Add("X-Content-Type-Options", "nosniff");

            return File(pdf, System.Net.Mime.MediaTypeNames.Application.Pdf);
        }
    }
}
