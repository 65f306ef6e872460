using MelveLin.DTO.Models.Faturamento;
using MelveLin.Faturamento.Modulo;
using MelveLin.Faturamento.Modulos;
using MelveLin.Infra.Atributos;
using MelveLin.Infra.Controller;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;
using Swashbuckle.AspNetCore.Annotations;
using System.Collections.Generic;

namespace MelveLin.Controllers.Faturamento.Cadastros.OutrasInformacoesCliente
{
    /// <summary>
    /// The route comes from the rota constant below, so the path is changed in one place.
    /// </summary>
    [Route(rota)]
    [ApiController]
    public class FatClienteMunicipioController : MelveLinControllerBase<FatClienteMunicipioController>
    {
        private const string rota = "Faturamento/Cadastros/FatClienteMunicipio";

        private readonly FatClienteMunicipioModulo modulo = new FatClienteMunicipioModulo();
        /// <summary>
        /// Obter um cep de município
        /// </summary>
        /// <returns>A cep de acordo com o filtro fornecido</returns>
        /// <response code="200">Retorna o cep carregado</response>
        [HttpPostBeltaro("SelRegistroCep")]
        public ActionResult<SelRegistro> SelRegistroCep(SelRegistroCepRequest registro)
        {
            // The CEP lookup passes false just as the other lookup endpoints do.
            return Ok(new FatCepModulo().SelRegistroCep(registro, false));
        }

        /// <summary>
        /// Obter uma lista de clientes município do cliente
        /// </summary>
        /// <returns>Uma lista de clientes município do cliente</returns>
        /// <response code="200">Retorna uma lista de clientes município do cliente</response>
        [HttpGetBeltaro("Lista/{cliente}")]
        public ActionResult<List<FatClienteMunicipioCidadeModel>> ListaRegistrosFatClienteMunicipio(int cliente)
        {
            return Ok(modulo.ObterListaFatClienteMunicipio(cliente));
        }


        /// <summary>
        /// Criar a destinação de município do cliente
        /// </summary>
        /// <response code="200">Destinação de Municipio criado com sucesso!</response>
        /// <response code="412">Erro que faz parte da regra de negócio do Processo.</response>
        [HttpPostBeltaro("CriaRegistro", 412)]
        public ActionResult<string> CriaRegistroFatClienteMunicipio(FatClienteMunicipioModel registro)
        {
            return Ok(modulo.CriaRegistroFatClienteMunicipio(registro));
        }

        [HttpPutBeltaro("AlteraRegistro", 412)]
        public ActionResult<string> AlteraRegistroFatClienteMunicipio(FatClienteMunicipioEstruturaUpdateModel registro)
        {
            // The new data and the old key are passed separately, so the identifying fields can be
            // changed.
            return Ok(modulo.AlteraRegistroFatClienteMunicipio(registro.NovosDadosRegistro, registro.IdentificadorRegistro));
        }

        /// <summary>
        /// Excluir um Cliente Município
        /// </summary>
        /// <response code="200">Cliente Municipio excluído com sucesso!</response>
        [HttpDeleteBeltaro("ExcluiRegistro/{cliente}/{codMunicipio}", 412)]
        public ActionResult<string> ExcluiRegistroFatClienteMunicipio(int cliente, int codMunicipio)
        {
            // A municipality link is keyed by client and municipality code.
            return Ok(modulo.ExcluiRegistroFatClienteMunicipio(cliente, codMunicipio));
        }
    }
}
