using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Financeiro;
using MelveLin.Faturamento.Modulo;
using MelveLin.Financeiro.Modulo;
using MelveLin.Infra.Atributos;
using MelveLin.Infra.Controller;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;
using Swashbuckle.AspNetCore.Annotations;
using System.Collections.Generic;

namespace MelveLin.Controllers.Faturamento.Cadastros.OutrasInformacoesCliente
{
    /// <summary>
    /// The origin routes sit under Cliente, like the investment routes.
    /// </summary>
    [Route("Faturamento/Cliente/Origem")]
    [ApiController]
    public class FatClienteOrigemController : MelveLinControllerBase<FatClienteOrigemController>
    {
        private readonly FatClienteOrigemModulo modulo = new FatClienteOrigemModulo();
        /// <summary>
        /// Seleção de Origem
        /// </summary>
        [HttpPostBeltaro("SelecionarFinOrigem")]
        public ActionResult<SelRegistro> SelecionarFinOrigem(SelRegistroFinOrigemRevendasRequest registro)
        {
            // The origin search is filtered by resales through the request model.
            return Ok(new FinOrigemModulo().SelecionarFinOrigem(registro, false));
        }

        /// <summary>
        /// Obter uma lista de origem do cliente
        /// </summary>
        /// <returns>Uma lista de unidades origem do cliente</returns>
        /// <response code="200">Retorna uma lista de unidades de origem do cliente</response>
        [HttpGetBeltaro("Lista/{cliente}")]
        public ActionResult<List<FatClienteOrigemDescricaoModel>> ListaRegistrosFatClienteOrigem(int cliente)
        {
            return Ok(modulo.ObterListaFatClienteOrigem(cliente));
        }

        /// <summary>
        /// Criar a origem do cliente
        /// </summary>
        /// <response code="200">Origem criado com sucesso!</response>
        /// <response code="412">Erro que faz parte da regra de negócio do Processo.</response>
        [HttpPostBeltaro("CriaRegistro", 412)]
        public ActionResult<string> CriaRegistroFatClienteOrigem(FatClienteOrigemModel registro)
        {
            return Ok(modulo.CriaRegistroFatClienteOrigem(registro));
        }

        /// <summary>
        /// Permitir alteração do Fat_ClienteOrigem
        /// </summary>
        /// <response code="200">Alterado!</response>
        /// <response code="412">Erro que faz parte da regra de negócio do Cliente.</response>
        [HttpPutBeltaro("AlteraRegistro", 412)]
        public ActionResult<string> AlteraRegistroFatClienteOrigem(FatClienteOrigemEstruturaUpdateModel registro)
        {
            // The new data and the old key are sent apart, as in the other update endpoints.
            return Ok(modulo.AlteraRegistroFatClienteOrigem(registro.NovosDadosRegistro, registro.IdentificadorRegistro));
        }

        /// <summary>
        /// Excluir o Origem de um Cliente.
        /// </summary>
        /// <response code="200">excluído com sucesso!</response>
        /// <response code="412">Erro que faz parte da regra de negócio do Processo.</response>
        [HttpDeleteBeltaro("ExcluiRegistro/{Cliente}/{Empresa}/{Revenda}/{Origem}", 412)]
        public ActionResult<string> ExcluiRegistroFatClienteOrigem(int cliente, int empresa, int revenda, int origem)
        {
            // The route placeholders are capitalised while the parameters are not. ASP.NET Core
            // matches route values without regard to case, so they still bind.
            return Ok(modulo.ExcluiRegistroFatClienteOrigem(cliente, empresa, revenda, origem));
        }
    }
}
