using System.Collections.Generic;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Atributos;
using MelveLin.Infra.Controller;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Faturamento.Cadastros.OutrasInformacoesCliente
{
    /// <summary>
    /// This route sits under Cadastros, unlike the investment routes that sit under Cliente, so
    /// clients must use this exact path.
    /// </summary>
    [Route("Faturamento/Cadastros/AdesaoLGPD")]
    [ApiController]
    public class FatClienteLgpdController : MelveLinControllerBase<FatClienteLgpdController>
    {
        /// <summary>
        /// The LGPD module is made per request, while the log endpoints below create their own log
        /// module.
        /// </summary>
        private readonly FatClienteLGPDModulo modulo = new FatClienteLGPDModulo();

        /// <summary>
        /// Obter informações que será lançadas na tela
        /// </summary>
        /// <returns>Informações sobre a empresa que será lançado na tela</returns>
        /// <response code="200">Retorna as informações das revendas</response>
        [HttpGetBeltaro("InputVisveisLgpd/{usuario}")]
        public ActionResult<InputVisveisLgpdResult> InputVisveisLgpd(int usuario)
        {
            // The screen defaults are chosen per user, unlike the other screens, which choose them
            // by company and resale.
            return Ok(modulo.InputVisveisLgpd(usuario));
        }

        /// <summary>
        /// Selecionar um registro da tabela GER_Revenda
        /// </summary>
        /// <returns>Tabela com a revenda resultante para a consulta</returns>
        /// <response code="200">Retorna a revenda</response>
        [HttpPostBeltaro("SelRegistroEmpresa")]
        public ActionResult<SelRegistro> SelRegistroEmpresa(SelRegistroRevendaSimplificadoModel registro)
        {
            // This uses the same revenda lookup as the next endpoint, but with level 2 so it
            // returns companies instead of resales.
            return Ok(new GerRevendaModulo().SelRegistroRevendaSimplificado(registro, false, 2));
        }
        
        /// <summary>
        /// Selecionar um registro da tabela GER_Revenda
        /// </summary>
        /// <returns>Tabela com a revenda resultante para a consulta</returns>
        /// <response code="200">Retorna a revenda</response>
        [HttpPostBeltaro("SelRegistroRevenda")]
        public ActionResult<SelRegistro> SelRegistroRevenda(SelRegistroRevendaSimplificadoModel registro)
        {
            // Level 3 gives resale rows, and false is passed just as in the company lookup.
            return Ok(new GerRevendaModulo().SelRegistroRevendaSimplificado(registro, false, 3));
        }

        /// <summary>
        /// Obter uma lista de eventos LGPD do cliente
        /// </summary>
        /// <returns>Uma lista de eventos LGPD do cliente</returns>
        /// <response code="200">Retorna uma lista de eventos LGPD do cliente</response>
        [HttpGetBeltaro("Lista/{cliente}")]
        public ActionResult<List<FatClienteLgpdRazaoSocialModel>> ListaRegistrosFatClienteLgpd(int cliente)
        {
            return Ok(modulo.ObterListaFatClienteLgpd(cliente));
        }

        /// <summary>
        /// Criar a adesão LGPD do cliente
        /// </summary>
        /// <response code="200">Adesão LGPD criada com sucesso!</response>
        /// <response code="412">Erro que faz parte da regra de negócio do LGPD</response>
        [HttpPostBeltaro("CriaRegistro", 412)]
        public ActionResult<string> CriaRegistroFatClienteLgpd(FatClienteLgpdModel registro)
        {
            return Ok(modulo.CriaRegistroFatClienteLgpd(registro));
        }

        /// <summary>
        /// Atualizar o Cliente Lgpd.     
        /// </summary>
        /// <response code="200">Alterado!</response>
        /// <response code="412">Erro que faz parte da regra de negócio do Cliente.</response>
        [HttpPutBeltaro("AlteraRegistro", 412)]
        public ActionResult<string> AlteraRegistroFatClienteLgpd(FatClienteLgpdEstruturaUpdateModel registro)
        {
            // The update body carries the new data and the old key separately, so the key fields
            // of a record can be changed.
            return Ok(modulo.AlteraRegistroFatClienteLgpd(registro.NovosDadosRegistro, registro.IdentificadorRegistro));
        }

        /// <summary>
        /// Obter uma lista de eventos LGPD do cliente
        /// </summary>
        /// <returns>Uma lista de eventos LGPD do cliente</returns>
        /// <response code="200">Retorna uma lista de eventos LGPD do cliente</response>
        [HttpGetBeltaro("ListaLog/{empresa}/{revenda}/{cliente}")]
        public ActionResult<List<FatClienteLgpdLogNomeUsuarioModel>> ObterListaFatClienteLgpdLog(int empresa, int revenda, int cliente)
        {
            // Log entries are keyed by company, resale and client, which is narrower than the
            // client-only consent list.
            return Ok(new FatClienteLgpdLogModulo().ObterListaFatClienteLgpdLog(empresa, revenda, cliente));
        }

        /// <summary>
        /// Obter se a pasta de documentos vinculados existe
        /// </summary>
        /// <returns>A pasta dos documentos</returns>
        /// <response code="200">Retorna a informação se a pasta existe ou não</response>
        [HttpPostBeltaro("AbrirPastaDocVinculados", 412)]
        public ActionResult<string> AbrirPastaDocVinculados(AbrirPastaDocVinculadosLgpdRequest registro)
        {
            return Ok(modulo.AbrirPastaDocVinculados(registro));
        }

        /// <summary>
        /// Obter um documento para download
        /// </summary>
        /// <returns>Documento final emitido</returns>
        /// <response code="200">Retorna o documento emitido</response>
        [HttpPostBeltaro("EmiteDocumento", 412)]
        public ActionResult<string> EmiteDocumento(EmiteDocumentoRequest registro)
        {
            // The document is returned as a string in the body, not as a file result.
            return Ok(modulo.EmiteDocumento(registro));
        }

        /// <summary>
        /// Obter a foto do log lgpd
        /// </summary>
        /// <returns>Retorna um objeto do tipo imagem da foto</returns>
        /// <response code="200">Retorna o objeto do tipo imagem da foto</response>
        [HttpGetBeltaro("RetornaFoto/{empresa}/{revenda}/{cliente}/{ocorrencia}", 412)]
        public ActionResult RetornaFoto(int empresa, int revenda, int cliente, int ocorrencia)
        {
            // The photo is always sent as an octet-stream with the fixed name Foto.jpg, whatever
            // format was stored.
            return File(new FatClienteLgpdLogModulo().RetornaFoto(empresa, revenda, cliente, ocorrencia), "application/octet-stream", "Foto.jpg");
        }

        /// <summary>
        /// Update da foto do log lgpd
        /// </summary>
        /// <response code="200">Foto adicionada com sucesso!</response>
        [HttpPutBeltaro("UpdateFoto/{empresa}/{revenda}/{cliente}/{ocorrencia}", 412)]
        public ActionResult<string> UpdateFoto(int empresa, int revenda, int cliente, int ocorrencia, [FromForm] IFormFile foto)
        {
            // The module's result is not used, so success is shown only by no exception being
            // thrown.
            new FatClienteLgpdLogModulo().UpdateFoto(empresa, revenda, cliente, ocorrencia, foto);
            // This builds the message "Foto alterado com sucesso!".
            return Ok(string.Format("{0} alterado com sucesso!", "Foto"));
        }
    }
}
