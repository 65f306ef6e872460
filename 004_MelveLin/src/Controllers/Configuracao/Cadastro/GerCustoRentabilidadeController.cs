using MelveLin.DTO.Models.Geral;
using MelveLin.Geral;
using MelveLin.Geral.Compartilhado.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;
using Swashbuckle.AspNetCore.Annotations;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Configuracao.Cadastro
{
    /// <summary>
    /// All the lookup and maintenance endpoints for the monthly profitability cost screen share
    /// this route prefix.
    /// </summary>
    [Microsoft.AspNetCore.Mvc.Route("Configuracao/Cadastros/ManutencaoCustoRentabilidadeMensal")]
    [Microsoft.AspNetCore.Mvc.ApiController]
    public class GerCustoRentabilidadeController : Microsoft.AspNetCore.Mvc.ControllerBase
    {
        /// <summary>
        /// Retorno da empresa e revenda com os dados buscados
        /// </summary>
        /// <param name="model"> Empresa, Revenda e Filtro buscado pelo seu Código ou Nome são parametros de entrada.
        ///<pre>
        ///{
        ///"Empresa": 5,
        ///"Revenda": 1,
        ///"FiltroCod": 1,
        ///"FiltroDes": BELTARO
        ///}
        ///</pre>
        /// </param>
        /// <returns> Selects com os campos da empresa que buscar.
        ///<para></para>
        /// </returns>
        [Microsoft.AspNetCore.Mvc.AcceptVerbs("POST")]
        [Microsoft.AspNetCore.Mvc.Route("SelRegistroEmpresaRevenda")]
        public MelveLin.Utils.CNPComponentes.SelRegistro SelRegistroEmpresaRevenda([FromBody] GerRevendaModulo pFiltro)
        {
            // This module is built with no arguments, unlike the company and dealership lookups,
            // which build it from the filter's Empresa and Revenda.
            GerRevendaModulo gerRevendaModulo = new GerRevendaModulo();
            // The number passed in picks the lookup. Here 5 is used for company plus dealership, 3
            // for company and 4 for dealership. Changing it changes which search runs.
            return gerRevendaModulo.SelRegistroGerRevenda(pFiltro, 5, false);
        }

        /// <summary>
        /// Retorno do departamento com os dados buscados
        /// </summary>
        /// <param name="model">  Empresa, Revenda e Filtro buscado pelo seu Código ou Nome são parametros de entrada.
        ///<pre>
        ///{
        ///"empresa": 3,
        ///"revenda": 0,
        ///"filtroCod": 1,
        ///"filtroDes": "Oficina",
        ///"todosDepartamentos": false,
        ///"lstDepSelec": [
        ///1,
        ///10
        ///  ],
        ///"consideraSomenteDepUsuAprov": true,
        ///"todos": false
        ///}
        ///</pre>
        ///</param>
        /// <returns>Selects com os campos do departamento que buscar.
        ///<para></para>
        /// </returns>
        [Microsoft.AspNetCore.Mvc.AcceptVerbs("POST")]
        [Microsoft.AspNetCore.Mvc.Route("SelRegistroGerDepartamentoMultiplo")]
        public MelveLin.Utils.CNPComponentes.SelRegistro SelRegistroGerDepartamentoMultiplo([FromBody] GerDepartamentoAux pFiltro)
        {
            // The second argument is true here. The single-department lookup passes different
            // values instead, so the two results can differ.
            MelveLin.Utils.CNPComponentes.SelRegistro? Sel = GerDepartamento.SelDepartamentoEmpresaRevenda(pFiltro, true);
            // The query has to run before the object is returned, or the client gets it back
            // without results.
            Sel.execute();
            return Sel;
        }

        /// <summary>
        /// Retorno da empresa com os dados buscados
        /// </summary>
        /// <param name="model"> Empresa, Revenda e Filtro buscado pelo seu Código ou Nome são parametros de entrada.
        ///<pre>
        ///{
        ///"empresa": 5,
        ///"revenda": 1,
        ///"filtroCod": 1,
        ///"filtroDes": "BELTARO"
        ///}
        ///</pre>
        /// </param>
        /// <returns>Selects com os campos da Empresa que buscar.
        ///<para></para>
        /// </returns>
        [Microsoft.AspNetCore.Mvc.AcceptVerbs("POST")]
        [Microsoft.AspNetCore.Mvc.Route("SelRegistroEmpresa")]
        public MelveLin.Utils.CNPComponentes.SelRegistro SelRegistroEmpresa([FromBody] GerRevendaModulo pFiltro)
        {
            // The module is built from the filter's own company and dealership, so the search is
            // scoped to them.
            GerRevendaModulo gerRevendaModulo = new GerRevendaModulo(pFiltro.Empresa, pFiltro.Revenda);
            // Lookup number 3 gives the company search.
            return gerRevendaModulo.SelRegistroGerRevenda(pFiltro, 3, false);
        }

        /// <summary>
        /// Retorno da revenda com os dados buscados
        /// </summary>
        /// <param name="model"> Empresa, Revenda e Filtro buscado pelo seu Código ou Nome são parametros de entrada.
        ///<pre>
        ///{
        ///"empresa": 5,
        ///"revenda": 1,
        ///"filtroCod": 1,
        ///"filtroDes": "BELTARO"
        ///}
        ///</pre>
        /// </param>
        /// <returns>Selects com os campos da Revenda que buscar.
        ///<para></para>
        /// </returns>
        [Microsoft.AspNetCore.Mvc.AcceptVerbs("POST")]
        [Microsoft.AspNetCore.Mvc.Route("SelRegistroRevenda")]
        public MelveLin.Utils.CNPComponentes.SelRegistro SelRegistroRevenda([FromBody] GerRevendaModulo pFiltro)
        {
            // The module is scoped the same way as the company lookup. Only the lookup number
            // differs.
            GerRevendaModulo gerRevendaModulo = new GerRevendaModulo(pFiltro.Empresa, pFiltro.Revenda);
            // Lookup number 4 gives the dealership search.
            return gerRevendaModulo.SelRegistroGerRevenda(pFiltro, 4, false);
        }

        /// <summary>
        /// Retorno da departamento com os dados buscados
        /// </summary>
        /// <param name="model">  Empresa, Revenda e Filtro buscado pelo seu Código ou Nome são parametros de entrada.
        ///<pre>
        ///{
        ///"departamento": 10,
        ///"filtroCod":1,
        ///"filtroDes":"Veiculos",
        ///"revenda":0,
        ///"usuarioLogado":""
        ///"somenteFiltroCodigoDescricao":false
        ///}
        ///</pre>
        ///</param>
        /// <returns>Selects com os campos do departamento que buscar.
        ///<para></para>
        /// </returns>
        [Microsoft.AspNetCore.Mvc.AcceptVerbs("POST")]
        [Microsoft.AspNetCore.Mvc.Route("SelRegistroGerDepartamentoUnico")]
        public MelveLin.Utils.CNPComponentes.SelRegistro SelRegistroGerDepartamentoUnico([FromBody] GerDepartamento pFiltro)
        {
            // The arguments 0 and false pick the single-department search. The multi-select
            // endpoint uses a different method.
            MelveLin.Utils.CNPComponentes.SelRegistro? Sel = GerDepartamento.SelRegistroGerDepartamento(pFiltro, 0, false);
            // Without execute the returned object would carry no rows.
            Sel.execute();
            return Sel;
        }


        /// <summary>
        /// The field is set when the controller is created. ASP.NET Core creates a new controller
        /// for each request by default, so this module is not shared between requests.
        /// </summary>
        private GerCustoRentabilidadeModulo modulo = new GerCustoRentabilidadeModulo();

    /// <summary>
    /// MÉTODO RESPONSAVEL POR TRAZER TODAS AS INFORMAÇÕES
    /// </summary>
    /// <param name="model">
    ///<pre>
    ///}
    ///  Empresa = 5;
    ///  Revenda = 1;
    ///  Departamento = {};
    ///  AnoMes = {};
    ///  Custo = {};
    ///  DiasUteis = {};
    ///  TaxaEmpresarial = {};
    ///}
    ///</pre>

        [Microsoft.AspNetCore.Mvc.AcceptVerbs("Post")]
        [Microsoft.AspNetCore.Mvc.Route("GetGerCustoRentabilidade")]
        public ActionResult GetGerCustoRentabilidade(BuscaCustoRentabilidade pFiltro)
        {
            // Any failure here is turned into a 400 with the user message list, not a 500.
            try
            {
                // The module query runs here once to check for null, and again below to build the
                // body. Each request therefore hits the data source twice, and the two results can
                // differ.
                if (modulo.GetGerCustoRentabilidade(pFiltro) == null)
                {
                    // A null result is sent as 400 with a warning message, not as 404 or an empty
                    // 200.
                    return StatusCode(400, Conexao.GetInstance().RetornaMensagemWarning("Nenhum registro foi encontrado para as opções informadas."));
                }
                else
                {
                    return Ok(modulo.GetGerCustoRentabilidade(pFiltro));
                }
            }
            catch (Exception ex)
            {
                // The message list is built from the exception with an empty context string.
                List<string> erro = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(400, erro);
            }
        }


        /// <summary>
        /// MÉTODO RESPONSAVEL POR POSTAR TODAS AS INFORMAÇÕES
        /// </summary>
        /// <param name="model">
        ///<pre>
        ///{
        ///  Empresa = {};
        ///  Revenda = {};
        ///  Departamento = {};
        ///  AnoMes = {};
        ///  Custo = {};
        ///  DiasUteis = {};
        ///  TaxaEmpresarial = {};
        ///}
        ///</pre>
        [Microsoft.AspNetCore.Mvc.AcceptVerbs("POST")]
        [Microsoft.AspNetCore.Mvc.Route("PostGerCustoRentabilidade")]
        public ActionResult PostGerCustoRentabilidade(GerCustoRentabilidadeModel model)
        {
            try
            {
                // If the insert returns without throwing, the fixed success text is sent.
                modulo.PostGerCustoRentabilidade(model);
                return Ok(string.Format("{0} inserido(a) com sucesso!", "Custo da Rentabilidade Mensal"));
            }
            catch (Exception ex)
            {
                // Insert failures become a 400 carrying the user-facing messages.
                List<string> erro = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(400, erro);
            }
        }


        /// <summary>
        /// MÉTODO RESPONSAVEL POR ALTERAR TODAS AS INFORMAÇÕES
        /// </summary>
        /// <param name="model">
        ///<pre>
        ///{
        ///  Empresa = {};
        ///  Revenda = {};
        ///  Departamento = {};
        ///  AnoMes = {};
        ///  Custo = {};
        ///  DiasUteis = {};
        ///  TaxaEmpresarial = {};
        ///}
        ///</pre>

        [Microsoft.AspNetCore.Mvc.AcceptVerbs("PUT")]
        [Microsoft.AspNetCore.Mvc.Route("PutGerCustoRentabilidade/{Empresa}/{Revenda}/{Departamento}/{AnoMes}")]
        public ActionResult PutGerCustoRentabilidade(GerCustoRentabilidadeModel model, int Empresa, int Revenda, int Departamento, int AnoMes)
        {
            // The record key comes from the route: company, dealership, department and year-month.
            // If the existence check fails, the request is rejected before the update runs.
            if (!modulo.VerificaBanco(Empresa, Revenda, Departamento, AnoMes))
            {
                // This early return is outside the try block, so if the check itself throws, that
                // exception is not converted into a 400 here.
                return StatusCode(400, "Erro ao identificar a informação");
            }
            try
            {
                // The key used for the update is the route key. The matching fields in the body
                // are not what selects the row.
                modulo.PutGerCustoRentabilidade(model, Empresa, Revenda, Departamento, AnoMes);
                return Ok(string.Format("{0} alterado com sucesso!", "Custo da Rentabilidade Mensal"));
            }
            catch (Exception ex)
            {
                // Failures during the update are sent back as 400 with the message list.
                List<string> erro = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(400, erro);
            }
        }


        /// <summary>
        /// MÉTODO RESPONSAVEL POR EXCLUIR TODAS AS INFORMAÇÕES
        /// </summary>
        /// <param name="model">
        ///<pre>
        ///{
        ///  Empresa = {};
        ///  Revenda = {};
        ///  Departamento = {};
        ///  AnoMes = {};
        ///}
        ///</pre>
        [Microsoft.AspNetCore.Mvc.AcceptVerbs("DELETE")]
        [Microsoft.AspNetCore.Mvc.Route("DeleteGerCustoRentabilidade/{Empresa}/{Revenda}/{Departamento}/{AnoMes}")]
        public ActionResult DeleteGerCustoRentabilidade(int Empresa, int Revenda, int Departamento, int AnoMes)
        {
            // This delete uses the same four-part check as the update, and it also sits outside
            // the try block.
            if (!modulo.VerificaBanco(Empresa, Revenda, Departamento, AnoMes))
            {
                return StatusCode(400, "Erro ao identificar a informação");
            }
            try
            {
                // The delete runs only after the check has confirmed the record exists.
                modulo.DeleteGerCustoRentabilidade(Empresa, Revenda, Departamento, AnoMes);
                return Ok(string.Format("{0} excluído(s) com sucesso!", "Custo da Rentabilidade Mensal"));
            }
            catch (Exception ex)
            {
                // Failures during the delete are sent back as 400.
                List<string> erro = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(400, erro);
            }
        }
    }
}
