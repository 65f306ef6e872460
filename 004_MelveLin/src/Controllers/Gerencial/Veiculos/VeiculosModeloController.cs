/*
 * Serves the vehicle-by-model management query, plus endpoints that save, load and fill its
 * filters. The query endpoint reads three saved filter sets for the user: the shared parameters,
 * this screen's own filters and the stock filters. It passes them with the requested period to
 * VeiculosModeloModulo and turns each returned row into a VeiculosModeloModel. Filters are stored
 * through GerDefault under a key of codigoEmpresa, codigoRevenda, route string and user code. A
 * screen's GravaFiltros endpoint must therefore run before the query for saved choices to take
 * effect.
 */
using System;
using System.Collections.Generic;
using System.Data;

using Newtonsoft.Json;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.SignalR;

using MelveLin.Utils;
using MelveLin.Geral;
using MelveLin.Modulos.Faturamento;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Veiculo.Modulo;
using MelveLin.DTO.Models.Gerencial.Veiculos;
using MelveLin.DTO.Models.Gerencial;
using MelveLin.Gerencial.Modulos.Veiculos;
using MelveLin.Utils.Geral;
using MelveLin.Veiculo;



namespace MelveLin.Controllers.Gerencial.Veiculos
{
    [ApiController, Route(rota)]
    public class VeiculosModeloController : ControllerBase
    {
		/// <summary>
		/// This is both the controller's route prefix and the GerDefault key for saving and reading
		/// this screen's filters. Changing it leaves filters saved under the old value unread.
		/// </summary>
		public const string rota = "ConsultaGerencial/Veiculos/Modelo";

        [AcceptVerbs("POST"), Route("")]
		public List<VeiculosModeloModel> ConsultaVeiculosModelo(GerencialConsultaModel consultaGerencialConsulta)
        {
            int codigoEmpresa;
            int codigoRevenda;

            // codigoFilial supplies the codes used to look up saved filters, while the module
            // query below receives empresaRevenda unchanged.
            new GeralUtils().DesmontaEmpRev(consultaGerencialConsulta.codigoFilial, out codigoEmpresa, out codigoRevenda);

            // The parameters key is a literal that must equal VeiculosParametrosController.rota,
            // or the filters saved there are never found.
            var filtroParam = JsonConvert.DeserializeObject<FiltrosVeiculoParametros>(GerDefault.ObterDefault(codigoEmpresa, codigoRevenda, "ConsultaGerencial/Veiculos/Parametros", consultaGerencialConsulta.codigoUsuario, 0));
            var filtroModelo = JsonConvert.DeserializeObject<FiltrosVeiculoModelo>(GerDefault.ObterDefault(codigoEmpresa, codigoRevenda, VeiculosModeloController.rota, consultaGerencialConsulta.codigoUsuario, 0));
            var filtroEstoque = JsonConvert.DeserializeObject<FiltrosVeiculoEstoque>(GerDefault.ObterDefault(codigoEmpresa, codigoRevenda, "ConsultaGerencial/Veiculos/Estoque", consultaGerencialConsulta.codigoUsuario, 0));
            
            // A null deserialization result is replaced by a fresh instance, so the query runs
            // with that type's default values instead of throwing on the member reads below.
            if(filtroParam==null){filtroParam= new FiltrosVeiculoParametros();}
            if (filtroModelo == null) { filtroModelo = new FiltrosVeiculoModelo(); }
            if (filtroEstoque == null) { filtroEstoque = new FiltrosVeiculoEstoque(); }
            
            // Arguments are positional and must follow the module's signature. Two different
            // Familia values are passed: one from the model filters and one from the stock
            // filters.
            DataTable result = new VeiculosModeloModulo().ConsultaVeiculosModelo(
                consultaGerencialConsulta.dataInicio,
                consultaGerencialConsulta.dataFim,
                consultaGerencialConsulta.empresaRevenda,
                filtroModelo.Cortesia,
                filtroModelo.TransVendaInterna,
                filtroModelo.ConsiderarRevenda,
                filtroModelo.Familia,
                filtroModelo.TransDevolucao,
                filtroModelo.VendaDireta,
                filtroParam.ImprimirSomentePeriodo,
                filtroParam.NovoUsado,
                filtroParam.DeptoVeiculo,
                filtroEstoque.SituacaoEstoque,
                filtroEstoque.Familia);

            var listaVeiculosModelo = new List<VeiculosModeloModel>();
            // Rows map one to one in the order the module returns them, so any ordering, including
            // _ORDEMLINHA, comes from the query itself.
            foreach (DataRow veiModelo in result.Rows)
            {
                // Numeric columns are parsed from their string form. GIRO is the only one
                // converted with the ToFloat extension instead of float.Parse.
                VeiculosModeloModel modelo = new VeiculosModeloModel()
                {
                    _OrdemLinha = veiModelo["_ORDEMLINHA"].ToString(),
                    modelo = veiModelo["MODELO"].ToString(),
                    desModelo = veiModelo["DES_MODELO"].ToString(),
                    cortesia = float.Parse(veiModelo["CORTESIA"].ToString()),
                    vendaInterna = float.Parse(veiModelo["VENDA_INTERNA"].ToString()),
                    valorVenda = float.Parse(veiModelo["VAL_VENDA"].ToString()),
                    valorCusto = float.Parse(veiModelo["VAL_CUSTO"].ToString()),
                    quantidade = int.Parse(veiModelo["QUANTIDADE"].ToString()),
                    valCustoHistorico = float.Parse(veiModelo["VAL_CUSTO_HIST"].ToString()),
                    valCustoPresente = float.Parse(veiModelo["VAL_CUSTO_PRES"].ToString()),
                    valVendaPresente = float.Parse(veiModelo["VAL_VENDA_PRES"].ToString()),
                    qtdeGiro = veiModelo["GIRO"].ToString().ToFloat(),
                    rentabilidade = float.Parse(veiModelo["RENTABILIDADE"].ToString()),
                    rentabilidadePer = float.Parse(veiModelo["RENTABILIDADE_PER"].ToString()),
                    rentabilidadeLiq = float.Parse(veiModelo["RENTABILIDADE_LIQ"].ToString()),
                    rentabilidadeLiqPer = float.Parse(veiModelo["RENTABILIDADE_LIQ_PER"].ToString())
                };

                listaVeiculosModelo.Add(modelo);
            }
            
            return listaVeiculosModelo;
        }
        
        [AcceptVerbsAttribute("POST"), Route("GravaFiltros")]
        public bool GravaFiltrosVeiculosModelo(GravaFiltrosModelo filtro)
        {
            // empresaRevenda is split at its first dot. For "3.12", Substring(0, 1) gives "3" and
            // Substring(2, 4 - 2) gives "12", so codigoEmpresa is 3 and codigoRevenda is 12. A
            // value without a dot makes Substring throw.
            int codigoEmpresa = int.Parse(filtro.empresaRevenda.Substring(0, filtro.empresaRevenda.IndexOf(".")));
            int codigoRevenda = int.Parse(filtro.empresaRevenda.Substring(filtro.empresaRevenda.IndexOf(".") + 1, filtro.empresaRevenda.Length - (filtro.empresaRevenda.IndexOf(".") + 1)));

            // NullValueHandling.Ignore leaves null properties out of the stored JSON. When it is
            // read back, those properties keep the defaults FiltrosVeiculoModelo gives them.
            return GerDefault.GravaDefault(codigoEmpresa, codigoRevenda, VeiculosModeloController.rota, filtro.codigoUsuario, JsonConvert.SerializeObject(filtro.veiculoModelo, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore }), 0);
        }

        [AcceptVerbsAttribute("POST"), Route("ObterFiltros")]
        public FiltrosVeiculoModelo ObterFiltrosVeiculosModelo(GerencialFiltroPadraoModel filtro)
        {
            int codigoEmpresa = int.Parse(filtro.empresaRevenda.Substring(0, filtro.empresaRevenda.IndexOf(".")));
            int codigoRevenda = int.Parse(filtro.empresaRevenda.Substring(filtro.empresaRevenda.IndexOf(".") + 1, filtro.empresaRevenda.Length - (filtro.empresaRevenda.IndexOf(".") + 1)));

            // Returns the stored JSON deserialized directly with no fallback instance, so the
            // caller can receive null where the query endpoint would use defaults.
            return JsonConvert.DeserializeObject<FiltrosVeiculoModelo>(GerDefault.ObterDefault(codigoEmpresa, codigoRevenda, rota, filtro.codigoUsuario, 0));
        }

        [AcceptVerbsAttribute("POST"), Route("SelecionarTransacaoDevolucao")]
        public SelRegistro SelecionarTransacaoDevolucaoVeiculosModelo(FatTipoTransacao tipoTransacao)
        {
            // The two transaction selectors differ only in the numeric second argument. Each
            // builds the lookup, calls execute and then returns it.
            var resultadoSelecao = FatTipoTransacao.SelRegistroFatTipoTransacao(tipoTransacao, 1, false);
            resultadoSelecao.execute();

            return resultadoSelecao;
        }

        [AcceptVerbsAttribute("POST"), Route("SelecionarTransacaoVendaInterna")]
        public SelRegistro SelecionarTransacaoVendaInternaVeiculosModelo(FatTipoTransacao tipoTransacao)
        {
            var resultadoSelecao = FatTipoTransacao.SelRegistroFatTipoTransacao(tipoTransacao, 2, false);
            resultadoSelecao.execute();

            return resultadoSelecao;
        }

        [AcceptVerbsAttribute("POST"), Route("SelecionarCortesia")]
        public SelRegistro SelecionarCortesiaVeiculosModelo(VeiTipoRetornoModulo veiTipoRetorno)
        {
            // Same build-execute-return pattern over VeiTipoRetornoModulo, here with arguments 0
            // and true.
            var resultadoSelecao = VeiTipoRetornoModulo.SelRegistroVeiTipoRetorno(veiTipoRetorno, 0, true);
            resultadoSelecao.execute();

            return resultadoSelecao;
        }

        [AcceptVerbsAttribute("POST"), Route("SelecionarFamilia")]
        public SelRegistro SelecionarFamiliaVeiculosModelo(VeiTipoFamilia veiTipoFamilia)
        {
            var resultadoSelecao = VeiTipoFamilia.SelRegistroVeiTipoFamilia(veiTipoFamilia);
            resultadoSelecao.execute();

            return resultadoSelecao;
        }
    }
}
