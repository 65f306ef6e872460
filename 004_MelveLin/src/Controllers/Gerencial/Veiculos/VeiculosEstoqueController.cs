/*
 * Serves a management report of vehicles in stock, plus lookup lists for its situation and family
 * filters. The query reads this page's saved filters and the shared vehicle parameters for the
 * user and branch. It passes them to VeiculosEstoqueModulo and maps each row into a
 * VeiculosEstoqueModel. GravaFiltros and ObterFiltros store and read the page filters under rota.
 * They split the company.dealership code by hand instead of calling DesmontaEmpRev.
 */
using System;
using System.Collections.Generic;
using Microsoft.AspNetCore.Mvc;
using MelveLin.DTO.Models.Gerencial;
using MelveLin.DTO.Models.Gerencial.Veiculos;
using MelveLin.Gerencial.Modulos.Veiculos;
using MelveLin.Geral;
using Newtonsoft.Json;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Veiculo;

namespace MelveLin.Controllers.Gerencial.Veiculos
{
    [Route("ConsultaGerencial/Veiculos/Estoque")]
    [ApiController]
    public class VeiculosEstoqueController : ControllerBase
    {
        /// <summary>
        /// Used as the storage key for this page's saved filters. Being public, it can be read from
        /// outside the class.
        /// </summary>
        public const string rota = "ConsultaGerencial/Veiculos/Estoque";

        #region CONSULTA

        /// <summary>
        /// There is no try/catch here, so a failed settings read, parse or column lookup reaches
        /// the framework as an unhandled exception rather than a 400.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("")]
        public List<VeiculosEstoqueModel> ConsultaVeiculoEstoque([FromBody]GerencialConsultaModel consultaGerencialConsulta)
        {
            //Empresa e Revenda
            int empresa;
            int revenda;

            // The filial code only picks which saved settings to load.
            // consultaGerencialConsulta.empresaRevenda picks the stock that is queried.
            new MelveLin.Utils.Geral.GeralUtils().DesmontaEmpRev(consultaGerencialConsulta.codigoFilial, out empresa, out revenda);

            //Filtros Página
            var value = GerDefault.ObterDefault(empresa, revenda, rota, consultaGerencialConsulta.codigoUsuario);
            var filtros = JsonConvert.DeserializeObject<FiltrosVeiculoEstoque>(value);

            //Filtros Páginas
            var fParam = GerDefault.ObterDefault(empresa, revenda, "ConsultaGerencial/Veiculos/Parametros", consultaGerencialConsulta.codigoUsuario);
            var filtroParametros = JsonConvert.DeserializeObject<FiltrosVeiculoParametros>(fParam);

            // Falls back to empty filter objects when nothing usable is stored, so the property
            // reads in the query call never hit null.
            if (filtros == null)
                filtros = new FiltrosVeiculoEstoque();

            if (filtroParametros == null)
                filtroParametros = new FiltrosVeiculoParametros();

            //Consulta
            VeiculosEstoqueModulo cVeiculoEstoqueSQL = new VeiculosEstoqueModulo();
            // Stock situation and family come from this page's filters, while new/used and vehicle
            // department come from the shared parameters.
            System.Data.DataTable cDataTableVeiculosEstoque = cVeiculoEstoqueSQL.ConsultaVeiculoEstoque(consultaGerencialConsulta.empresaRevenda, filtros.SituacaoEstoque, filtros.Familia, filtroParametros.NovoUsado, filtroParametros.DeptoVeiculo);
            List<VeiculosEstoqueModel> lstRTO = new List<VeiculosEstoqueModel>();

            //Preenche o DTO
            foreach (System.Data.DataRow row in cDataTableVeiculosEstoque.Rows)
            {
                // Some fields are renamed here: column VEICULO fills codigo and PRECO_PUBLICO
                // fills precoModelo. Each listed column must exist in the result or indexing the
                // row throws.
                VeiculosEstoqueModel cVeiculoEstoque = new VeiculosEstoqueModel
                {
                    empresa = row["EMPRESA"].ToString().ToInt(),
                    revenda = row["REVENDA"].ToString().ToInt(),
                    codigo = row["VEICULO"].ToString(),
                    chassi = row["CHASSI"].ToString(),
                    desFamilia = row["DES_FAMILIA"].ToString(),
                    codModelo = row["MODELO"].ToString(),
                    desModelo = row["DES_MODELO"].ToString(),
                    opcionais = row["OPCIONAIS"].ToString(),
                    numeroNotaNFEntrada = row["NUMERO_NOTA_NFENTRADA"].ToString(),
                    dtaEntrada = row["DTA_ENTRADA"].ToString().ToDateTime(),
                    novoUsado = row["NOVO_USADO"].ToString(),
                    precoConcesssionario = row["PRECO_CONCESSIONARIA"].ToString().ToDouble(),
                    precoModelo = row["PRECO_PUBLICO"].ToString().ToDouble(),
                    situacao = row["SITUACAO"].ToString(),

                };
                lstRTO.Add(cVeiculoEstoque);
            }

            return lstRTO;
        }

        #endregion

        #region SELREGISTROS

        [AcceptVerbs("POST")]
        [Route("SelecionarSituacao")]
        public SelRegistro SelecionarSituacaoVeiculosEstoque([FromBody]VeiSituacao veiSituacao)
        {
            SelRegistro cSelRegistro = VeiSituacao.SelRegistroVeiSituacao(veiSituacao, false);
            cSelRegistro.execute();
            return cSelRegistro;

        }

        [AcceptVerbs("POST")]
        [Route("SelecionarFamilia")]
        public SelRegistro SelecionarFamiliaVeiculosEstoque([FromBody]VeiTipoFamilia veiTipoFamilia)
        {
            SelRegistro cSelRegistro = VeiTipoFamilia.SelRegistroVeiTipoFamilia(veiTipoFamilia);
            cSelRegistro.execute();
            return cSelRegistro;
        }

        #endregion

        #region FILTROS

        [AcceptVerbs("POST")]
        [Route("GravaFiltros")]
        public bool GravaFiltrosVeiculosEstoque([FromBody]GravaFiltrosVeiculoEstoque filtro)
        {
            // Splits empresaRevenda at its first dot. For "12.3", IndexOf gives 2, so empresa
            // parses "12" and revenda parses Substring(3, 1) = "3". With no dot, IndexOf returns
            // -1, and Substring(0, -1) throws ArgumentOutOfRangeException before anything is
            // saved.
            int empresa = int.Parse(filtro.empresaRevenda.Substring(0, filtro.empresaRevenda.IndexOf(".")));
            int revenda = int.Parse(filtro.empresaRevenda.Substring(filtro.empresaRevenda.IndexOf(".") + 1, filtro.empresaRevenda.Length - (filtro.empresaRevenda.IndexOf(".") + 1)));

            // Null properties of veiculoEstoque are left out of the stored JSON, so on reload they
            // take their defaults. The result of GravaDefault is returned as is.
            return GerDefault.GravaDefault(empresa, revenda, rota, filtro.codigoUsuario, JsonConvert.SerializeObject(filtro.veiculoEstoque, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore }));
        }

        [AcceptVerbs("POST")]
        [Route("ObterFiltros")]
        public FiltrosVeiculoEstoque ObterFiltrosVeiculosEstoque([FromBody]GerencialFiltroPadraoModel filtro)
        {
            // Same split as in GravaFiltros. A value without a dot, or with non-numeric parts,
            // throws here.
            int empresa = int.Parse(filtro.empresaRevenda.Substring(0, filtro.empresaRevenda.IndexOf(".")));
            int revenda = int.Parse(filtro.empresaRevenda.Substring(filtro.empresaRevenda.IndexOf(".") + 1, filtro.empresaRevenda.Length - (filtro.empresaRevenda.IndexOf(".") + 1)));


            var filtros = GerDefault.ObterDefault(empresa, revenda, rota, filtro.codigoUsuario);

            // Returns whatever deserializes, which can be null. Unlike the query, there is no
            // empty-object fallback.
            return JsonConvert.DeserializeObject<FiltrosVeiculoEstoque>(filtros);
        }

        #endregion
    }
}
