/*
 * Serves the vehicle proposal management query, plus endpoints that save, load and fill its
 * filters. The query reads this screen's saved filters and the shared vehicle parameters through
 * GerDefault. It then awaits VeiculosPropostaModelo for the period and empresaRevenda and maps
 * each row to a VeiculosPropostaModel. Unlike the model query, it catches every exception and
 * turns it into a status code and body through ExceptionManager. Filters must be saved through
 * GravaFiltros before they can shape the query; otherwise type defaults apply.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.SignalR;

using MelveLin.Utils;
using MelveLin.Utils.Geral;
using MelveLin.Geral;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Veiculo.Modulo;
using MelveLin.DTO.Models.Gerencial.Veiculos;
using MelveLin.DTO.Models.Gerencial;
using MelveLin.Gerencial.Modulos.Veiculos;
using MelveLin.ExceptionManager;
using MelveLin.Modulos.Faturamento;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;

namespace MelveLin.Controllers.Gerencial.Veiculos
{
    [ApiController, Route(rota)]
    public class VeiculosPropostaController : ControllerBase
    {
        /// <summary>
        /// Though private here, it still serves both as the route prefix and as the key for saving
        /// and reading this screen's filters.
        /// </summary>
        private const string rota = "ConsultaGerencial/Veiculos/Proposta";

        [AcceptVerbsAttribute("POST"), Route("")]
        [ProducesResponseType(200, Type = (typeof(List<VeiculosPropostaModel>)))]
        [ProducesResponseType(412, Type = (typeof(string)))]
        [ProducesResponseType(500, Type = (typeof(BeltaroExceptionModel)))]
        [ProducesResponseType(503, Type = (typeof(BeltaroExceptionModel)))]
        public async Task<ActionResult> ConsultaVeiculosProposta(GerencialConsultaModel consultaGerencialConsulta)
        {
            // Filter loading, the query and row conversion all run inside the try. Any failure in
            // them therefore becomes an error response instead of escaping the action.
            try
            {

                int codigoEmpresa;
                int codigoRevenda;

                // codigoFilial supplies the codes for reading saved filters; empresaRevenda goes
                // to the query unchanged.
                new GeralUtils().DesmontaEmpRev(consultaGerencialConsulta.codigoFilial, out codigoEmpresa, out codigoRevenda);

                // The parameters key is a literal that must equal
                // VeiculosParametrosController.rota to pick up the filters saved there.
                var filtroProposta = JsonConvert.DeserializeObject<FiltrosVeiculoProposta>(GerDefault.ObterDefault(codigoEmpresa, codigoRevenda, VeiculosPropostaController.rota, consultaGerencialConsulta.codigoUsuario, 0));
                var filtroParam = JsonConvert.DeserializeObject<FiltrosVeiculoParametros>(GerDefault.ObterDefault(codigoEmpresa, codigoRevenda, "ConsultaGerencial/Veiculos/Parametros", consultaGerencialConsulta.codigoUsuario, 0));

                // A null result is replaced by a fresh instance, so the property reads below get
                // type defaults instead of throwing.
                if (filtroProposta == null) { filtroProposta = new FiltrosVeiculoProposta(); }
                if (filtroParam == null) { filtroParam = new FiltrosVeiculoParametros(); }

                // Numeric filters are sent as strings, and zero or less becomes an empty string:
                // Proposta 1542 is sent as "1542" and Proposta 0 as "". Chassi, Vendedor and
                // CondPagamento pass through unchanged.
                DataTable result = await new VeiculosPropostaModelo().ConsultaVeiculosPropostaAsync(
                    consultaGerencialConsulta.dataInicio,
                    consultaGerencialConsulta.dataFim,
                    consultaGerencialConsulta.empresaRevenda,
                    filtroProposta.Proposta > 0 ? filtroProposta.Proposta.ToString() : "",
                    filtroProposta.NotaFiscal > 0 ? filtroProposta.NotaFiscal.ToString() : "",
                    filtroProposta.Chassi,
                    filtroProposta.Cliente > 0 ? filtroProposta.Cliente.ToString() : "",
                    filtroProposta.Vendedor,
                    filtroProposta.CondPagamento,
                    filtroParam.NovoUsado,
                    filtroParam.DeptoVeiculo,
                    false);

                var listaVeiculosFicha = new List<VeiculosPropostaModel>();
                // Each row becomes one VeiculosPropostaModel in the returned order. Values are
                // converted with the ToInt, ToFloat and ToDateTime string extensions, and any
                // exception they raise is handled by the catch below.
                foreach (DataRow veiconsulta in result.Rows)
                {
                    VeiculosPropostaModel filtroConsulta = new VeiculosPropostaModel()
                    {
                        proposta = veiconsulta["PROPOSTA"].ToString().ToInt(),
                        notaFiscal = veiconsulta["NOTA_FISCAL"].ToString().ToInt(),
                        empresaRevenda = veiconsulta["EMPREV"].ToString(),
                        dtaEmissao = veiconsulta["DTA_EMISSAO"].ToString().ToDateTime(),
                        dtaAtual = veiconsulta["DTA_ATUAL"].ToString().ToDateTime(),
                        mesEmissao = veiconsulta["MES_EMISSAO"].ToString().ToInt(),
                        dias = veiconsulta["DIAS"].ToString().ToInt(),
                        cliente = veiconsulta["CLIENTE"].ToString().ToInt(),
                        nomeCliente = veiconsulta["NOME_CLIENTE"].ToString(),
                        chassi = veiconsulta["CHASSI"].ToString(),
                        valVenda = veiconsulta["VAL_VENDA"].ToString().ToFloat(),
                        situacao = veiconsulta["SITUACAO"].ToString(),
                        valRecebido = veiconsulta["VAL_RECEBIDO"].ToString().ToFloat(),
                        valUsado = veiconsulta["VAL_USADO"].ToString().ToFloat(),
                        valUsadoPendente = veiconsulta["VAL_USADO_PENDENTE"].ToString().ToFloat(),
                        valAdiantamento = veiconsulta["VAL_ADIANTAMENTO"].ToString().ToFloat(),
                        valDesconto = veiconsulta["VAL_DESCONTO"].ToString().ToFloat(),
                        valReceber = veiconsulta["VAL_ARECEBER"].ToString().ToFloat(),
                        valCheque = veiconsulta["VAL_CHEQUE"].ToString().ToFloat(),
                        perPendente = veiconsulta["PER_PENDENTE"].ToString().ToFloat(),
                        veiculo = veiconsulta["VEICULO"].ToString(),
                        empresa = veiconsulta["EMPRESA"].ToString().ToInt(),
                        revenda = veiconsulta["REVENDA"].ToString().ToInt(),

                    };
                    listaVeiculosFicha.Add(filtroConsulta);
                }

                // Wraps the list in a 200 response, matching the type declared for success.
                return Ok(listaVeiculosFicha);
            }
            catch (Exception ex)
            {
                // RetornaMensagemDeErro chooses the status and body. When it leaves StatusCode
                // null, the response falls back to 500.
                var objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }

        [AcceptVerbsAttribute("POST"), Route("SelecionarVendedor")]
        public SelRegistro SelecionarVendedor(UsuariosModulo usuarioVendedor)
        {
            // Builds the vendor lookup from the posted UsuariosModulo and executes it before
            // returning it.
            var resultadoSelecao = UsuariosModulo.SelRegistroBuscaUsuarioVendedor(usuarioVendedor);
            resultadoSelecao.execute();

            return resultadoSelecao;
        }

        [AcceptVerbsAttribute("POST"), Route("SelecionarCondPagamento")]
        public SelRegistro SelecionarCondPagamento(FatCondicaoPagamento condPagamento)
        {
            // Unlike the other selection endpoints, this one returns the SelRegistro without
            // calling execute on it.
            return FatCondicaoPagamento.SelRegistroFatCondicaoPagamento(condPagamento, 0);
        }


        [AcceptVerbsAttribute("POST"), Route("GravaFiltros")]
        public bool GravaFiltrosVeiculosPropostatros(GravaFiltrosProposta filtro)
        {
            // Splits empresaRevenda at its first dot: "7.2" gives codigoEmpresa 7 and
            // codigoRevenda 2. Without a dot, Substring throws.
            int codigoEmpresa = int.Parse(filtro.empresaRevenda.Substring(0, filtro.empresaRevenda.IndexOf(".")));
            int codigoRevenda = int.Parse(filtro.empresaRevenda.Substring(filtro.empresaRevenda.IndexOf(".") + 1, filtro.empresaRevenda.Length - (filtro.empresaRevenda.IndexOf(".") + 1)));

            // Saved under this controller's rota, the same key the query endpoint reads. Null
            // properties are left out, so they take FiltrosVeiculoProposta defaults when read
            // back.
            return GerDefault.GravaDefault(codigoEmpresa, codigoRevenda, VeiculosPropostaController.rota, filtro.codigoUsuario, JsonConvert.SerializeObject(filtro.veiculoProposta, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore }), 0);
        }

        [AcceptVerbsAttribute("POST"), Route("ObterFiltros")]
        public FiltrosVeiculoProposta ObterFiltrosVeiculosProposta(GerencialFiltroPadraoModel filtro)
        {
            int codigoEmpresa = int.Parse(filtro.empresaRevenda.Substring(0, filtro.empresaRevenda.IndexOf(".")));
            int codigoRevenda = int.Parse(filtro.empresaRevenda.Substring(filtro.empresaRevenda.IndexOf(".") + 1, filtro.empresaRevenda.Length - (filtro.empresaRevenda.IndexOf(".") + 1)));

            // Returns the stored filters deserialized directly. No default instance is
            // substituted, so null reaches the caller when deserialization yields nothing.
            return JsonConvert.DeserializeObject<FiltrosVeiculoProposta>(GerDefault.ObterDefault(codigoEmpresa, codigoRevenda, rota, filtro.codigoUsuario, 0));
        }
    }
}
