/*
 * Manages vehicle usage-type records per empresa and revenda through an OfiTipoUsoVeiculoModulo.
 * Each CRUD action makes its module call inside a try, and any exception becomes a 400 list of
 * user messages built through Conexao. PUT and DELETE check that the record exists with
 * VerificaBanco before touching it. A separate GET returns a flag that combines the revenda's
 * Marca, read by GerRevendaModulo, with a parameter read by HonParametroModulo.
 */
using System;
using System.Collections.Generic;
using Microsoft.AspNetCore.Mvc;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Utils;
using MelveLin.Geral.Modulos;
using MelveLin.Fabrica.Lorneren.Modulo;
using MelveLin.Oficina.Modulo;

namespace MelveLin.Controllers.Oficina.Cadastros
{
    [Route("Oficina/Cadastros/MntTipoUsoVeiculo")]
    [ApiController]
    public class OfiTipoUsoVeiculoController : ControllerBase
    {
        [AcceptVerbs("GET")]
        [Route("MntTipoUsoVeiculo/{empresa}/{revenda}")]
        public ActionResult<OfiTipoUsoVeiculoModel> GetMntTipoUsoVeiculo(int empresa, int revenda)
        {
            try
            {
                return Ok(modulo.GetOfiMntTipoUsoVeiculo(empresa, revenda));
            }
            catch (Exception e)
            {
                List<string> mensagens = Conexao.GetInstance().RetornaMensagemUsuario(e, "");
                return StatusCode(400, mensagens);
            }
        }

        [AcceptVerbs("GET")]
        [Route("ObterInputVisiveis/{empresa}/{revenda}")]
        public ActionResult ObterInputVisiveis(int empresa, int revenda)
        {
            // Stays false unless the dealership is Lorneren and its parameter is exactly "S"; any
            // other value, including null, keeps the field hidden.
            bool utilizaMyLorneren = false;

            // Unlike the other actions, this one has no try block. An exception from the revenda
            // lookup or the parameter read is therefore not converted into a 400 message list.
            GerRevendaModulo moduloRevenda = new GerRevendaModulo(empresa, revenda);
            // The parameter is read only when Marca equals "HOND". C# string == is ordinal and
            // case-sensitive, so "hond" skips the read and the flag stays false.
            if (moduloRevenda.Marca == "HOND" && moduloRevenda != null)
            {
                HonParametroModulo moduloParametro = new HonParametroModulo();
                // For example, a revenda with Marca "HOND" and parameter "S" sets the flag, while
                // the same revenda with "N" or a lowercase "s" leaves it false.
                string utilizaLorneren = moduloParametro.EnableUtiliza_MyLorneren(empresa, revenda);
                if (utilizaLorneren != null && utilizaLorneren == "S")
                {
                    utilizaMyLorneren = true;
                }
            }
            // The response is always an object with the single flag utilizaMyLorneren, which the
            // client uses to decide which inputs to show.
            return Ok(new { utilizaMyLorneren });
        }

        [AcceptVerbs("POST")]
        [Route("PostMntTipoUsoVeiculo")]
        public ActionResult PostMntTipoUsoVeiculo(OfiTipoUsoVeiculoModel model)
        {
            try
            {
                modulo.PostOfiMntTipoUsoVeiculo(model);
                return Ok(String.Format("{0} inserido(a) com sucesso!", "Tipo de Uso do Veículo"));
            }
            catch (Exception e)
            {
                List<string> erro = Conexao.GetInstance().RetornaMensagemUsuario(e, "");
                return StatusCode(400, erro);
            }
        }

        [AcceptVerbs("PUT")]
        [Route("PutMntTipoUsoVeiculo/{tipoUso}")]
        public ActionResult PutMntTipoUsoVeiculo(OfiTipoUsoVeiculoModel model, int tipoUso)
        {
            // PUT takes empresa and revenda from the body and only the code from the route, so the
            // existence check uses model.Empresa and model.Revenda. DELETE, by contrast, takes all
            // three from the route.
            if (!modulo.VerificaBanco(model.Empresa, model.Revenda, tipoUso))
            {
                return StatusCode(400, $"Erro ao identificar o campo Código {tipoUso}");
            }
            try
            {
                // The module receives the route code separately from the body and applies it to
                // find the record.
                modulo.PutOfiMntTipoUsoVeiculo(model, tipoUso);
                return Ok(String.Format("{0} alterado com sucesso!", "Tipo de Uso do Veículo"));
            }
            catch (Exception e)
            {
                List<string> erro = Conexao.GetInstance().RetornaMensagemUsuario(e, "");
                return StatusCode(400, erro);
            }
        }

        [AcceptVerbs("DELETE")]
        [Route("DeleteMntTipoUsoVeiculo/{empresa}/{revenda}/{tipoUso}")]
        public ActionResult DeleteMntTipoUsoVeiculo(int empresa, int revenda, int tipoUso)
        {
            // A missing record answers 400 with a single string naming the code. For example,
            // tipoUso 7 gives "Erro ao identificar o campo Código 7".
            if (!modulo.VerificaBanco(empresa, revenda, tipoUso))
            {
                return StatusCode(400, $"Erro ao identificar o campo Código {tipoUso}");
            }

            try
            {
                modulo.DeleteOfiMntTipoUsoVeiculo(empresa, revenda, tipoUso);
                return Ok(String.Format("{0} excluído(s) com sucesso!", "Tipo de Uso do Veículo"));
            }
            catch (Exception e)
            {
                List<string> erro = Conexao.GetInstance().RetornaMensagemUsuario(e, "");
                return StatusCode(400, erro);
            }
        }

        /// <summary>
        /// This instance is created with each controller, so it is not shared across requests under
        /// ASP.NET Core's default per-request activation.
        /// </summary>
        OfiTipoUsoVeiculoModulo modulo = new OfiTipoUsoVeiculoModulo();
    }
}
