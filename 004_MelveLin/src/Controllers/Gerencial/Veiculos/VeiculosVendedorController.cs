/*
 * Exposes HTTP endpoints for a seller-level vehicle sales report, in a summary form and a
 * per-vehicle detail form, plus endpoints that save and read each user's filter defaults and that
 * run lookup selections for the filter fields. Both report actions follow the same path. They
 * split the branch code into empresa and revenda, then load the user's saved parameter and filter
 * JSON through GerDefault and replace any missing object with a fresh one. They then query
 * VeiculosVendedorModulo for a DataTable and map each row by column name into a response model.
 * The detail action also filters rows in memory against the seller chosen by the caller. Any
 * exception in either report becomes an error response through ExceptionManager.
 */
using MelveLin.DTO.Models.Gerencial;
using MelveLin.DTO.Models.Gerencial.Veiculos;
using MelveLin.Modulos.Faturamento;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Geral;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using System.Collections.Generic;
using System;
using System.Data;
using MelveLin.Gerencial.Modulos.Veiculos;
using MelveLin.ExceptionManager;
using MelveLin.Veiculo.Modulo;
using MelveLin.Veiculo;
using MelveLin.Geral;

namespace MelveLin.Controllers.Gerencial.Veiculos
{
    /// <summary>
    /// With ApiController, the framework binds the POSTed bodies and can reject invalid models
    /// before any action runs.
    /// </summary>
    [ApiController]
    [Route(rota)]
    public class VeiculosVendedorController : ControllerBase
    {
        /// <summary>
        /// The same constant is the route prefix and the storage key for the summary filters (read
        /// in the summary report, written by GravaFiltros, read by ObterFiltros), so changing it
        /// also moves where saved filters are found.
        /// </summary>
        private const string rota = "ConsultaGerencial/Veiculos/Vendedor";

        [Route("")]
        [HttpPost]
        [ProducesResponseType(typeof(List<VeiculosVendedorModel>), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 503)]
        public ActionResult<List<VeiculosVendedorModel>> ConsultaVeiculosVendedor(GerencialConsultaModel consultaGerencialConsulta)
        {
            try
            {
                // The branch code arrives as a single value, and DesmontaEmpRev's out parameters
                // give the empresa and revenda that key the saved defaults.
                new GeralUtils().DesmontaEmpRev(consultaGerencialConsulta.codigoFilial, out int empresa, out int revenda);
                // The shared vehicle parameters are stored under their own key, apart from this
                // controller's filters, so both objects must be loaded before querying.
                FiltrosVeiculoParametros parametros = JsonConvert.DeserializeObject<FiltrosVeiculoParametros>(GerDefault.ObterDefault(empresa, revenda, "ConsultaGerencial/Veiculos/Parametros", consultaGerencialConsulta.codigoUsuario,0));
                FiltrosVeiculoVendedor filtros = JsonConvert.DeserializeObject<FiltrosVeiculoVendedor>(GerDefault.ObterDefault(empresa, revenda, rota, consultaGerencialConsulta.codigoUsuario,0));
                // A null result is replaced with a new instance, so the property reads in the
                // query call below never dereference null when the user has saved nothing.
                if (parametros == null)
                {
                    parametros = new FiltrosVeiculoParametros();
                }
                if (filtros == null)
                {
                    filtros = new FiltrosVeiculoVendedor();
                }

                // Arguments are positional, so their order must match the module method's
                // signature exactly. Swapping two filters of the same type would compile and
                // silently change the query.
                DataTable dt = new VeiculosVendedorModulo().ConsultaVeiculosVendedor(consultaGerencialConsulta.dataInicio,
                                                                                    consultaGerencialConsulta.dataFim,
                                                                                    empresa,
                                                                                    revenda,
                                                                                    consultaGerencialConsulta.empresaRevenda,
                                                                                    filtros.Cortesia,
                                                                                    filtros.TransVendaInterna,
                                                                                    filtros.ConsiderarRevenda,
                                                                                    filtros.Familia,
                                                                                    filtros.TransDevolucao,
                                                                                    filtros.Usuario,
                                                                                    filtros.VendaDireta,
                                                                                    parametros.NovoUsado,
                                                                                    parametros.ImprimirSomentePeriodo,
                                                                                    parametros.DeptoVeiculo
                                                                                        );
                var lstVeiculosVendedor = new List<VeiculosVendedorModel>();
                // Each column is read by name, so a column missing from the DataTable throws, and
                // the catch below turns that into an error response. Numeric fields go through
                // ToString and then ToInt or ToFloat, so the conversion rules of those extensions
                // decide what a null or blank cell becomes.
                foreach (DataRow row in dt.Rows)
                {
                    var VeiculosVendedor = new VeiculosVendedorModel
                    {
                        _OrdemLinha = row["_ORDEMLINHA"].ToString(),
                        vendedor = row["VENDEDOR"].ToString().ToInt(),
                        nomeVendedor = row["NOME_VENDEDOR"].ToString(),
                        valVenda = row["VAL_VENDA"].ToString().ToFloat(),
                        valObjetivo = row["VAL_OBJETIVO"].ToString().ToFloat(),
                        difVal = row["DIF_VAL"].ToString().ToFloat(),
                        valCusto = row["VAL_CUSTO"].ToString().ToFloat(),
                        valCustoPres = row["VAL_CUSTO_PRES"].ToString().ToFloat(),
                        quantidadeMa = row["QUANTIDADEMA"].ToString().ToInt(),
                        quantidade = row["QUANTIDADE"].ToString().ToInt(),
                        qtdObjetivo = row["QTD_OBJETIVO"].ToString().ToInt(),
                        difQtd = row["DIF_QTD"].ToString().ToFloat(),
                        rentabilidadePer = row["RENTABILIDADE_PER"].ToString().ToFloat(),
                        rentabilidadeLiqPer = row["RENTABILIDADE_LIQ_PER"].ToString().ToFloat(),
                        lucObjetivo = row["LUC_OBJETIVO"].ToString().ToFloat(),
                        cortesia = row["CORTESIA"].ToString().ToFloat(),
                        valVendaInterna = row["VENDA_INTERNA"].ToString().ToFloat(),
                        rentabilidade = row["RENTABILIDADE"].ToString().ToFloat(),
                        rentabilidadeLiq = row["RENTABILIDADE_LIQ"].ToString().ToFloat(),
                        valVendaPres = row["VAL_VENDA_PRES"].ToString().ToFloat()
                    };
                    lstVeiculosVendedor.Add(VeiculosVendedor);
                }
                return Ok(lstVeiculosVendedor);
            }
            catch (Exception ex)
            {
                // RetornaMensagemDeErro decides the status and body. When it gives no status, 500
                // is used.
                var ret = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(ret.StatusCode ?? 500, ret.Value);
            }
        }

        [Route("Analitico")]
        [HttpPost]
        [ProducesResponseType(typeof(List<VeiculosVendedorAnaliticoModel>), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 503)]
        public ActionResult<List<VeiculosVendedorAnaliticoModel>> ConsultaVeiculosVendedorAnalitico(ConsultaVeiculosVendedorAnaliticoDetalhesModel consultaGerencialConsulta)
        {
            try
            {
                // The detail report uses the same split of the branch code, but the module call
                // below receives only empresaRevenda, not the split values.
                new GeralUtils().DesmontaEmpRev(consultaGerencialConsulta.codigoFilial, out int empresa, out int revenda);
                
                FiltrosVeiculoParametros parametros = JsonConvert.DeserializeObject<FiltrosVeiculoParametros>(GerDefault.ObterDefault(empresa, revenda, "ConsultaGerencial/Veiculos/Parametros", consultaGerencialConsulta.codigoUsuario,0));
                // The filter key here ends in Vendedor/Analitico. GravaFiltros in this controller
                // writes under rota, so it never writes these detail filters.
                FiltrosVeiculoVendedor filtros = JsonConvert.DeserializeObject<FiltrosVeiculoVendedor>(GerDefault.ObterDefault(empresa, revenda, "ConsultaGerencial/Veiculos/Vendedor/Analitico", consultaGerencialConsulta.codigoUsuario,0));
                
                if (parametros == null)
                {
                    parametros = new FiltrosVeiculoParametros();
                }
                if (filtros == null)
                {
                    filtros = new FiltrosVeiculoVendedor();
                }

                // For smart_api callers the saved defaults are overwritten with fixed values. The
                // same request then gives the same result whatever the user has stored. Only the
                // fields passed to the detail query are reset.
                if(consultaGerencialConsulta.smart_api == true)
                {
                    parametros.NovoUsado = 2;
                    parametros.ImprimirSomentePeriodo = true;
                    parametros.DeptoVeiculo = "";
                    filtros.ConsiderarRevenda = 0;
                    filtros.Familia = "";
                    filtros.TransDevolucao = "";
                    filtros.Usuario = false;
                    filtros.VendaDireta = false;
                }
                
                // Cortesia and TransVendaInterna are not passed to the detail query, so those
                // saved filters have no effect on this report.
                DataTable dt = new VeiculosVendedorModulo().ConsultaVeiculosVendedorAnalitico(consultaGerencialConsulta.dataInicio,
                                                                                    consultaGerencialConsulta.dataFim,
                                                                                    consultaGerencialConsulta.empresaRevenda,
                                                                                    parametros.NovoUsado,
                                                                                    parametros.ImprimirSomentePeriodo,
                                                                                    parametros.DeptoVeiculo,
                                                                                    filtros.ConsiderarRevenda,
                                                                                    filtros.Familia,
                                                                                    filtros.TransDevolucao,
                                                                                    filtros.Usuario,
                                                                                    filtros.VendaDireta
                                                                                        );
                var lstVeiculosVendedor = new List<VeiculosVendedorAnaliticoModel>();
                foreach (DataRow row in dt.Rows)
                {
                    // Unlike the summary model, vendedor is kept as a string here. The seller code
                    // comparisons further down therefore convert the request's numeric vendedor
                    // with ToString.
                    var VeiculosVendedor = new VeiculosVendedorAnaliticoModel
                    {
                        desFamilia = row["DES_FAMILIA"].ToString(),
                        desModelo = row["DES_MODELO"].ToString(),
                        chassi = row["CHASSI"].ToString(),
                        veiculo = row["VEICULO"].ToString(),
                        nomeVendedor = row["NOME_VENDEDOR"].ToString(),
                        nomeCliente = row["NOME_CLIENTE"].ToString(),
                        cliente_cpf_cnpj = row["CLIENTE_CPF_CNPJ"].ToString(),
                        cidade = row["CIDADE"].ToString(),
                        dtaEntrada = row["DTA_ENTRADA"].ToString().ToDateTime(),
                        dtaVenda = row["DTA_VENDA"].ToString().ToDateTime(),
                        tipoTransacao = row["TIPO_TRANSACAO"].ToString(),
                        numeroNotaNfSaida = row["NUMERO_NOTA_NFSAIDA"].ToString().ToInt(),
                        numeroNotaNfEntrada = row["NUMERO_NOTA_NFENTRADA"].ToString().ToInt(),
                        departamento = row["DEPARTAMENTO"].ToString(),
                        novoUsado = row["NOVO_USADO"].ToString(),
                        situacao = row["SITUACAO"].ToString(),
                        valorVenda = row["VALOR_VENDA"].ToString().ToFloat(),
                        valorVendaPres = row["VALOR_VENDA_PRES"].ToString().ToFloat(),
                        valorCustoContabil = row["VALOR_CUSTO_CONTABIL"].ToString().ToFloat(),
                        valorCustoHist = row["VALOR_CUSTO_HIST"].ToString().ToFloat(),
                        valorCustoPres = row["VALOR_CUSTO_PRES"].ToString().ToFloat(),
                        perRentabilidadeBruta = row["PER_RENTABILIDADE_BRUTA"].ToString().ToFloat(),
                        perRentabilidadeHist = row["PER_RENTABILIDADE_HIST"].ToString().ToFloat(),
                        perRentabilidadePres = row["PER_RENTABILIDADE_PRES"].ToString().ToFloat(),
                        valorRentBruta = row["VALOR_RENT_BRUTA"].ToString().ToFloat(),
                        valorRentHist = row["VALOR_RENT_HIST"].ToString().ToFloat(),
                        valorRentPres = row["VALOR_RENT_PRES"].ToString().ToFloat(),
                        tipoMov = row["TIPO_MOV"].ToString(),
                        proposta = row["PROPOSTA"].ToString(),
                        negociacao = row["NEGOCIACAO"].ToString(),
                        vendedor = row["VENDEDOR"].ToString(),
                        _ordemLinha = row["_ORDEMLINHA"].ToString(),
                        empresa = row["EMPRESA"].ToString().ToInt(),
                        revenda = row["REVENDA"].ToString().ToInt(),
                        tipoVenda = row["TIPO_VENDA"].ToString()
                    };
                    // The checks below run in order, and the first one that matches decides
                    // whether the row is kept. A request with this seller code returns every row
                    // without looking at names, values or VendaDireta.
                    if (consultaGerencialConsulta.vendedor == 99999997) //Vendedor Devolucao
                    {
                        lstVeiculosVendedor.Add(VeiculosVendedor);
                        continue;
                    }
                    if (consultaGerencialConsulta.val_venda < 0) //Devolucao venda.
                    {
                        // The name is compared against a 16-character literal taken from what Copy
                        // returns for (0, 16). When the request's name does not match, every row
                        // is dropped by the continue further down.
                        if (consultaGerencialConsulta.nome_vendedor.Copy(0, 16) == "VENDEDOR - DEVOL")
                        {
                            // Within a matching request, only rows whose own valorVenda is
                            // negative are kept. For example, a row of -35000 is added, and a row
                            // of 42000 falls through and is skipped.
                            if (VeiculosVendedor.valorVenda < 0)
                            {
                                lstVeiculosVendedor.Add(VeiculosVendedor);
                                continue;
                            }
                            if (VeiculosVendedor.valorVenda < 0 && VeiculosVendedor.vendedor == consultaGerencialConsulta.nome_vendedor)
                            {
                                lstVeiculosVendedor.Add(VeiculosVendedor);
                                continue;
                            }
                        }
                        // Reached when the row was not added above, so under a negative val_venda
                        // no other row is ever returned.
                        continue;
                    }
                    // When the saved or forced VendaDireta flag is true, the decision ends inside
                    // this branch and the generic name checks below are never used.
                    if (filtros.VendaDireta == true)
                    {
                        // A request name starting with "V." is taken apart by position. The row
                        // matches only if its nomeVendedor equals what Copy returns for (13, 63)
                        // and its tipoVenda equals what Copy returns for (0, 10).
                        if(consultaGerencialConsulta.nome_vendedor.Copy(0,2) == "V.")
                        {
                            if (VeiculosVendedor.nomeVendedor == consultaGerencialConsulta.nome_vendedor.Copy(13, 63) && VeiculosVendedor.tipoVenda == consultaGerencialConsulta.nome_vendedor.Copy(0, 10))
                            {
                                lstVeiculosVendedor.Add(VeiculosVendedor);
                                continue;
                            }
                            continue;
                        }
                        // With VendaDireta on and a name that does not start with "V.", every row
                        // is returned.
                        lstVeiculosVendedor.Add(VeiculosVendedor);
                        continue;
                    }
                    if(consultaGerencialConsulta.nome_vendedor.ToUpper().Equals("TODOS"))
                    {
                        lstVeiculosVendedor.Add(VeiculosVendedor);
                        continue;
                    }
                    // Here the name and the seller code must both match, for example the request
                    // name "ANA" with vendedor 15 against a row "ANA" with "15".
                    if ((VeiculosVendedor.nomeVendedor == consultaGerencialConsulta.nome_vendedor) && (VeiculosVendedor.vendedor == consultaGerencialConsulta.vendedor.ToString()))
                    {
                        lstVeiculosVendedor.Add(VeiculosVendedor);
                        continue;
                    }
                    // A request vendedor of 0 means matching by name alone, whatever code the row
                    // has.
                    if (VeiculosVendedor.nomeVendedor == consultaGerencialConsulta.nome_vendedor && consultaGerencialConsulta.vendedor == 0)
                    {
                        lstVeiculosVendedor.Add(VeiculosVendedor);
                        continue;
                    }
                    // An empty request name means matching by code alone. Rows that pass none of
                    // these checks are left out of the result.
                    if (consultaGerencialConsulta.nome_vendedor == "" && VeiculosVendedor.vendedor == consultaGerencialConsulta.vendedor.ToString())
                    {
                        lstVeiculosVendedor.Add(VeiculosVendedor);
                        continue;
                    }
                }
                return Ok(lstVeiculosVendedor);
            }
            catch (Exception ex)
            {
                var ret = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(ret.StatusCode ?? 500, ret.Value);
            }
        }

        /// <summary>
        /// Null properties are left out of the stored JSON, so reading it back gives those members
        /// their default values. This action has no try/catch, so failures go to the framework's
        /// error handling instead of ExceptionManager.
        /// </summary>
        [Route("GravaFiltros")]
        [HttpPost]
        public bool GravaFiltrosVeiculosVendedor(GravaFiltrosVeiculosVendedor filtro)
        {
            new GeralUtils().DesmontaEmpRev(filtro.empresaRevenda, out int empresa, out int revenda);
            // Saves under rota, the same key that the summary report and ObterFiltros read, and
            // returns GravaDefault's boolean result unchanged.
            return GerDefault.GravaDefault(empresa, revenda, rota, filtro.codigoUsuario, JsonConvert.SerializeObject(filtro.veiculoVendedor,new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore }),0);
        }
        [Route("ObterFiltros")]
        [HttpPost]
        public FiltrosVeiculoVendedor ObterFiltrosVeiculosVendedor(GerencialFiltroPadraoModel filtro)
        {
            new GeralUtils().DesmontaEmpRev(filtro.empresaRevenda, out int empresa, out int revenda);
            // Unlike the report actions, this action does not replace a null result with a new
            // object, so a user with nothing saved may receive an empty body.
            return JsonConvert.DeserializeObject<FiltrosVeiculoVendedor>(GerDefault.ObterDefault(empresa, revenda, rota,filtro.codigoUsuario,0));
        }

        [Route("SelecionarTransacaoDevolucao")]
        [HttpPost]
        public SelRegistro SelecionarTransacaoDevolucaoVeiculosVendedor(FatTipoTransacao tipoTransacao)
        {
            // The four selection endpoints share one pattern. They build a SelRegistro from the
            // posted model, call execute on it, and return the same object after the call. These
            // first two differ only in the second argument passed to SelRegistroFatTipoTransacao.
            SelRegistro sel = FatTipoTransacao.SelRegistroFatTipoTransacao(tipoTransacao, 1, false);
            sel.execute();
            return sel;
        }

        [Route("SelecionarTransacaoVendaInterna")]
        [HttpPost]
        public SelRegistro SelecionarTransacaoVendaInternaVeiculosVendedor(FatTipoTransacao tipoTransacao)
        {
            SelRegistro sel = FatTipoTransacao.SelRegistroFatTipoTransacao(tipoTransacao, 2, false);
            sel.execute();
            return sel;
        }

        [Route("SelecionarCortesia")]
        [HttpPost]
        public SelRegistro SelecionarCortesiaVeiculosVendedor(VeiTipoRetornoModulo veiTipoRetorno)
        {
            // Cortesia selection uses VeiTipoRetornoModulo with arguments 0 and true, and execute
            // must run before the object is returned.
            SelRegistro sel = VeiTipoRetornoModulo.SelRegistroVeiTipoRetorno(veiTipoRetorno, 0, true);
            sel.execute();
            return sel;
        }

        [Route("SelecionarFamilia")]
        [HttpPost]
        public SelRegistro SelecionarFamiliaVeiculosVendedor(VeiTipoFamilia veiTipoFamilia)
        {
            // The family lookup takes only the posted model. Like the other selection endpoints,
            // it returns the SelRegistro after execute.
            SelRegistro sel = VeiTipoFamilia.SelRegistroVeiTipoFamilia(veiTipoFamilia);
            sel.execute();
            return sel;
        }
    }
}
