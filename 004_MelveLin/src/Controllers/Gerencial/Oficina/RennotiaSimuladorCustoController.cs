/*
 * Serves a cost simulator's HTTP endpoints under ConsultaGerencial/Oficina/SimuladorCustos. Each
 * query endpoint builds a RennotiaSimuladorCustoModulo through NewSimuladorCustoPadrao, which
 * splits the branch code and loads the user's saved filter set, then asks ProjetoRENNOTIALiberado
 * before delegating; when that answers false the caller gets 200 with an empty list. Exceptions
 * inside the try become a status code and body from ExceptionManager. GravaFiltros and
 * ObterFiltros store and reload the filter set as JSON, and because NewSimuladorCustoPadrao reuses
 * ObterFiltrosSimuladorServico, whatever was saved last shapes every simulation result.
 */
using Microsoft.AspNetCore.Mvc;
using MelveLin.DTO.Models.Gerencial.Oficina;
using MelveLin.Fabrica.RENNOTIA.Modulo;
using MelveLin.Geral;
using MelveLin.DTO.Models.Gerencial;
using System.ComponentModel;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Controllers.Gerencial.Oficina
{
    [Route("ConsultaGerencial/Oficina/SimuladorCustos")]
    [ApiController]
    public class RennotiaSimuladorCustoController : ControllerBase
    {
        [AcceptVerbs("POST")]
        [Route("ValorHoraSimular")]
        public ActionResult<List<RennotiaSimuladorCustosValorHoraSimularModel>> ValorHoraSimular(GerencialConsultaModel filtros)
        {
            // The module is built before the try, so a malformed codigoFilial or a failure while
            // reading the saved filters is not handled by the catch below and leaves the action
            // unhandled.
            RennotiaSimuladorCustoModulo moduloSimuladorCustos = NewSimuladorCustoPadrao(filtros);

            try
            {
                // An unreleased project is not an error: the response is a normal 200 with an
                // empty list of the expected type, so clients must treat empty as "nothing to
                // show".
                if (!moduloSimuladorCustos.ProjetoRENNOTIALiberado())
                {
                    return Ok(new List<RennotiaSimuladorCustosValorHoraSimularModel>());
                }

                // Unlike the other endpoints, no filters are passed here; the result depends only
                // on the branch codes and saved filters given to the module's constructor.
                return Ok(moduloSimuladorCustos.ValorHoraSimular());
            }
            catch (Exception e)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                // When the mapped error carries no status code, the response falls back to 500
                // with the mapped message as body.
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("SimularoPorNivel")]
        public ActionResult<List<RennotiaSimuladorCustosPorNivelModel>> SimularoPorNivel(GerencialConsultaModel filtros)
        {
            RennotiaSimuladorCustoModulo moduloSimuladorCustos = NewSimuladorCustoPadrao(filtros);

            try
            {
                if (!moduloSimuladorCustos.ProjetoRENNOTIALiberado())
                {
                    return Ok(new List<RennotiaSimuladorCustosPorNivelModel>());
                }

                // The request filters are passed again here, on top of the saved filters the
                // module already holds.
                return Ok(moduloSimuladorCustos.SimularoPorNivel(filtros));
            }
            catch (Exception e)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }


        [AcceptVerbs("POST")]
        [Route("TotalizadoresCards")]
        public ActionResult<List<RennotiaSimuladorCustosTotalizadoresCardsModel>> TotalizadoresCards(GerencialConsultaModel filtros)
        {
            RennotiaSimuladorCustoModulo moduloSimuladorCustos = NewSimuladorCustoPadrao(filtros);

            try
            {
                if (!moduloSimuladorCustos.ProjetoRENNOTIALiberado())
                {
                    return Ok(new List<RennotiaSimuladorCustosTotalizadoresCardsModel>());
                }

                return Ok(moduloSimuladorCustos.TotalizadoresCards(filtros));
            }
            catch (Exception e)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("CrescimentoMensal")]
        public ActionResult<List<RennotiaSimuladorCustosCrecimentoMensalModel>> CrescimentoMensal(GerencialConsultaModel filtros)
        {
            RennotiaSimuladorCustoModulo moduloSimuladorCustos = NewSimuladorCustoPadrao(filtros);

            try
            {
                if (!moduloSimuladorCustos.ProjetoRENNOTIALiberado())
                {
                    return Ok(new List<RennotiaSimuladorCustosCrecimentoMensalModel>());
                }

                return Ok(moduloSimuladorCustos.CrescimentoMensal(filtros));
            }
            catch (Exception e)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("ComparativoMensal")]
        public ActionResult<List<RennotiaSimuladorCustosComparativoMensalModel>> ComparativoMensal(GerencialConsultaModel filtros)
        {
            RennotiaSimuladorCustoModulo moduloSimuladorCustos = NewSimuladorCustoPadrao(filtros);

            try
            {
                if (!moduloSimuladorCustos.ProjetoRENNOTIALiberado())
                {
                    return Ok(new List<RennotiaSimuladorCustosComparativoMensalModel>());
                }

                return Ok(moduloSimuladorCustos.ComparativoMensal(filtros));
            }
            catch (Exception e)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("GravaFiltros")]
        public bool GravaFiltrosSimuladorServico(FiltroAvancadoSimuladorCusto filtro)
        {
            var utils = new MelveLin.Utils.Geral.GeralUtils();
            utils.DesmontaEmpRev(filtro.empresaRevenda, out int empresa, out int revenda);

            // The key path string here must stay identical to the one in
            // ObterFiltrosSimuladorServico, along with the trailing 0, or saved filters will never
            // be found again. Null properties are left out of the JSON, so on reload they take the
            // type's defaults.
            return GerDefault.GravaDefault(empresa, revenda, "ConsultaGerencial/Oficina/SimuladorCustos", filtro.codigoUsuario, Newtonsoft.Json.JsonConvert.SerializeObject(filtro, new Newtonsoft.Json.JsonSerializerSettings
            {
                NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore
            }), 0);
        }

        [AcceptVerbs("POST")]
        [Route("ObterFiltros")]
        public FiltroAvancadoSimuladorCusto? ObterFiltrosSimuladorServico(GerencialFiltroPadraoModel filtro)
        {
            var utils = new MelveLin.Utils.Geral.GeralUtils();
            utils.DesmontaEmpRev(filtro.empresaRevenda, out int empresa, out int revenda);

            var resultado = GerDefault.ObterDefault(empresa, revenda, "ConsultaGerencial/Oficina/SimuladorCustos", filtro.codigoUsuario, 0);

            // No saved record yields null, which NewSimuladorCustoPadrao hands to the module as
            // its filter set.
            if (string.IsNullOrEmpty(resultado))
            {
                return null;
            }

            return Newtonsoft.Json.JsonConvert.DeserializeObject<FiltroAvancadoSimuladorCusto>(resultado);
        }

        [AcceptVerbs("GET")]
        [Route("TiposSolicitacoes")]
        public ActionResult<List<TipoSolicitacaoInfoModel>> ObterTiposSolicitacoes()
        {
            // Index is the position in Enum.GetValues order, which sorts by underlying value, not
            // the enum's numeric value itself; members valued 1, 2 and 5 come out with Index 0, 1
            // and 2.
            var tipoSolicitacoes = Enum.GetValues(typeof(TiposSolicitacoes))
                                       .Cast<TiposSolicitacoes>()
                                       .Select((value, index) => new TipoSolicitacaoInfoModel
                                       {
                                           Index = index,
                                           Description = GetEnumDescription(value)
                                       })
                                       .ToList();

            return Ok(tipoSolicitacoes);
        }


        private string GetEnumDescription(Enum value)
        {
            // The member name is looked up as a field; the null-forgiving operator assumes every
            // value passed is a defined member.
            var field = value.GetType().GetField(value.ToString());
            var attribute = Attribute.GetCustomAttribute(field!, typeof(DescriptionAttribute)) as DescriptionAttribute;
            // Members without a Description attribute are shown by their member name.
            return attribute?.Description ?? value.ToString();
        }

        #region Métodos Internos

        private RennotiaSimuladorCustoModulo NewSimuladorCustoPadrao(GerencialConsultaModel filtros)
        {
            // codigoFilial must hold two dot-separated parts: "12.3" gives cnpj 12 and cnpjFilial
            // 3, while a value with no dot makes index 1 throw IndexOutOfRangeException.
            var splitCodigoFilial = filtros.codigoFilial.Split('.');
            int cnpj = splitCodigoFilial[0].ToInt();
            int cnpjFilial = splitCodigoFilial[1].ToInt();
            // Only the user and empresaRevenda go into the lookup, so the saved filter set is per
            // user and company/revenda pair, shared by every branch code sent in codigoFilial.
            var filtrosSimuladorCusto = ObterFiltrosSimuladorServico(new GerencialFiltroPadraoModel
            {
                codigoUsuario = filtros.codigoUsuario,
                empresaRevenda = filtros.empresaRevenda
            });

            return new RennotiaSimuladorCustoModulo(cnpj, cnpjFilial, filtrosSimuladorCusto);
        }
        #endregion
    }
}
