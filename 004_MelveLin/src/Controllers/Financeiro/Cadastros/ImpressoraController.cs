/*
 * Provides a single GET endpoint that returns the RetornarImpressoraModels array
 * CaixaModulos.BuscaImpressora finds for a company and dealership. Any exception propagates
 * unhandled to the framework.
 */
using MelveLin.DTO.Models.Faturamento;
using Microsoft.AspNetCore.Mvc;
using MelveLin.Modulos.Financeiro.Caixa;

namespace MelveLin.Controllers.Financeiro.Cadastros
{
    [Route("Cadastro")]
    [ApiController]
    public class ImpressoraController : ControllerBase
    {
        private const string rota = "Cadastro";

        [AcceptVerbs("GET")]
        [Route("SelecionaImpressora/{Empresa}/{Revenda}")]
        public RetornarImpressoraModels[] SelecionarImpressoraGet(int Empresa, int Revenda)
        {
            var c = new CaixaModulos();
            return c.BuscaImpressora(Empresa, Revenda);
        }

    }
}
