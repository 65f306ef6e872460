/*
 * Serves the client bank-account screen: which inputs a user may see, the client's name, the
 * client's accounts, and creation, change and removal of one account. Most actions go through one
 * FatClienteBancoModulo held in a field, while the name lookup builds a FatClienteModulo. The
 * write actions return the module's own message text rather than a fixed one.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Faturamento.Modulo;
using MelveLin.Infra.Atributos;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;

namespace MelveLin.Controllers.Faturamento.Cadastros.OutrasInformacoesCliente
{
    [Route(rota)]
    [ApiController]
    public class FatClienteBancoController : MelveLinControllerBase<FatClienteBancoController>
    {
        /// <summary>
        /// Kept as a const because attribute arguments such as the Route template must be
        /// compile-time constants.
        /// </summary>
        private const string rota = "Faturamento/Cadastros/FatClienteBanco";
        private readonly FatClienteBancoModulo modulo = new FatClienteBancoModulo();
        [HttpGetBeltaro("InputVisiveisTelaBanco/{usuario}")]
        public ActionResult<InputVisiveisTelaBancoResult> InputVisiveisTelaBanco(int usuario)
        {
            return Ok(modulo.InputVisiveisTelaBanco(usuario));
        }

        /// <summary>
        /// cliente is not in the route template, so with ApiController binding it is read from the
        /// query string, as in RetornaNomeCliente?cliente=15.
        /// </summary>
        [HttpGetBeltaro("RetornaNomeCliente")]
        public ActionResult<string> RetornaNomeCliente(int cliente)
        {
            return Ok(new FatClienteModulo().ObterClienteNome(cliente));
        }
        [HttpGetBeltaro("Lista/{cliente}")]
        public ActionResult<List<FatClienteBancoModel>> ListaRegistrosFatClienteBanco(int cliente)
        {
            return Ok(modulo.ObterListaFatClienteBanco(cliente));
        }
        [HttpPostBeltaro("CriaRegistro", new int[] { (int)EnumProgramas.FatClienteCadastro })]
        public ActionResult<string> CriaRegistroFatClienteBanco(FatClienteBancoModel registro)
        {
            return Ok(modulo.CriaRegistroFatClienteBanco(registro));
        }
        [HttpPutBeltaro("AlteraRegistro", new int[] { (int)EnumProgramas.FatClienteCadastro })]
        public ActionResult<string> AlteraRegistroFatClienteBanco(FatClienteBancoEstruturaUpdateModel registro)
        {
            return Ok(modulo.AlteraRegistroFatClienteBanco(registro.NovosDadosRegistro, registro.IdentificadorRegistro));
        }
        [HttpDeleteBeltaro("ExcluiRegistro/{cliente}/{contaCorrente}", new int[] { (int)EnumProgramas.FatClienteCadastro })]
        public ActionResult<string> ExcluiRegistroFatClienteBanco(int cliente, string contaCorrente)
        {
            return Ok(modulo.ExcluiRegistroFatClienteBanco(cliente, contaCorrente));
        }

    }
}
