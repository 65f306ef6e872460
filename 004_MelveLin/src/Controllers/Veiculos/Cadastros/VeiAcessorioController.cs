/*
 * Serves the Acessorio records of an Empresa and the families linked to each accessory, using
 * three module fields: one for accessories, one for family lookup and one for the accessory-family
 * link. Every action forwards its route or body values to a single module call. Success maps to
 * 200 with data or a fixed message, and any exception maps to 400 with the message built by
 * Conexao. Update and delete of an accessory first check the key with VerificaBanco, while the
 * family link actions do no such check.
 */
using System;
using System.Collections.Generic;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.Veiculo.Modulo;
using Microsoft.AspNetCore.Mvc;
using MelveLin.Utils;
using MelveLin.DTO.Requests.Veiculo;
using MelveLin.Geral;

namespace MelveLin.Controllers.Veiculos.Cadastros
{
    [Route("Veiculos/Cadastros/Acessorio")]
    [ApiController]
    public class VeiAcessorioController : ControllerBase
    {
        #region PROPERTYS
        /// <summary>
        /// All three modules are created along with each controller instance and kept only for that
        /// request.
        /// </summary>
        VeiAcessorioModulo modulo = new VeiAcessorioModulo();
        VeiFamiliaModulo moduloVeiFamilia = new VeiFamiliaModulo();
        VeiAcessorioFamiliaModulo moduloVeiAcessorioFamilia = new VeiAcessorioFamiliaModulo();
        #endregion

        /// <summary>
        /// Responsável por carregar as variaveis visiveis e não visiveis
        /// </summary>
        /// <param name="Usuario"></param>
        /// <returns></returns>
        [AcceptVerbs("GET"), Route("ObterInputVisiveis/{Usuario}")]
        public ActionResult ObterInputVisiveis(int Usuario)
        {
            try
            {
                FuncoesGerais Geral = new FuncoesGerais();

                // The single permission result for this user and function 682 becomes the only
                // field of the returned anonymous object, named NaoCarregarFamiliasVeiculos.
                bool NaoCarregarFamiliasVeiculos = Geral.PermissaoFuncao(Usuario, 682);

                return Ok(new { NaoCarregarFamiliasVeiculos = NaoCarregarFamiliasVeiculos } );
            }
            catch (Exception ex)
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(ex, ""));

            }
        }

        [AcceptVerbs("GET"), Route("GetVeiAcessorio/{Empresa}")]
        public ActionResult<List<VeiAcessorioModel>> GetVeiAcessorio(int Empresa)
        {
            try
            {
                return Ok(modulo.GetVeiAcessorio(Empresa));
            }
            catch (Exception ex)
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(ex, ""));
            }
        }

        [AcceptVerbs("POST"), Route("PostVeiAcessorio")]
        public ActionResult PostVeiAcessorio(VeiAcessorioModel model)
        {
            try
            {
                modulo.PostVeiAcessorio(model);
                // Success returns only the text message, not the stored record.
                return Ok(string.Format("{0} inserido(a) com sucesso!", "Acessorio"));
            }
            catch (Exception ex)
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(ex, ""));
            }
        }

        [AcceptVerbs("PUT"), Route("PutVeiAcessorio/{Acessorio}")]
        public ActionResult PutVeiAcessorio(VeiAcessorioModel model, string Acessorio)
        {
            // Unlike the other failures, a rejected key returns a plain string rather than a
            // Conexao message. The check is outside the try block, so its own exceptions are not
            // turned into a 400 here.
            if (!modulo.VerificaBanco(model.Empresa, Acessorio))
            {
                return BadRequest("Erro ao identificar o campo Acessorio");
            }
            try
            {
                modulo.PutVeiAcessorio(model, Acessorio);
                return Ok(string.Format("{0} alterado com sucesso!", "Acessorio"));
            }
            catch (Exception ex)
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(ex, ""));
            }
        }

        [AcceptVerbs("DELETE"), Route("DeleteVeiAcessorio/{Empresa}/{Acessorio}")]
        public ActionResult DeleteVeiAcessorio(int Empresa, string Acessorio)
        {
            if (!modulo.VerificaBanco(Empresa, Acessorio))
            {
                return BadRequest("Erro ao identificar o campo Acessorio");
            }
            try
            {
                // Runs only when VerificaBanco accepted the same Empresa and Acessorio from the
                // route.
                modulo.DeleteVeiAcessorio(Empresa, Acessorio);
                return Ok(string.Format("{0} excluído(s) com sucesso!", "Acessorio"));
            }
            catch (Exception ex)
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(ex, ""));
            }
        }

        #region Familias
        [AcceptVerbs("GET"), Route("GetFamilias/{Empresa}/{Acessorio}")]
        public ActionResult<List<VeiAcessorioFamiliaRequest>> GetFamilias(int Empresa, string Acessorio)
        {
            try
            {
                // Family lookup for an accessory goes through the family module, not the
                // accessory-family module used for insert and delete.
                return Ok(moduloVeiFamilia.ObterAcessoriosFamilias(Empresa, Acessorio));
            }
            catch (Exception ex)
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(ex, ""));
            }
        }

        [AcceptVerbs("POST"), Route("SelRegistroFamilia")]
        public ActionResult SelRegistroFamilia(VeiFamiliaModulo pFiltro)
        {
            try
            {
                // Calls the static SelRegistroFamilia with the posted object as filter and true as
                // the second argument; no instance field is involved.
                return Ok(VeiFamiliaModulo.SelRegistroFamilia(pFiltro, true));
            }
            catch (Exception ex)
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(ex, ""));
            }
        }

        /// <summary>
        /// All three values, including the selected families as one string, come from the route,
        /// and the string is handed as is to IncluiListaFamilias.
        /// </summary>
        [AcceptVerbs("POST"), Route("PostListaFamilia/{Empresa}/{Acessorio}/{FamiliasSelecionadas}")]
        public ActionResult PostListaFamilia(int Empresa, string Acessorio, string FamiliasSelecionadas)
        {
            try
            {
                moduloVeiAcessorioFamilia.IncluiListaFamilias(Empresa, Acessorio, FamiliasSelecionadas);
                return Ok(string.Format("{0} inserido(a) com sucesso!", "Família"));
            }
            catch (Exception ex)
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(ex, ""));
            }
        }

        [AcceptVerbs("DELETE"), Route("DeleteFamilia/{Empresa}/{Acessorio}/{Familia}")]
        public ActionResult DeleteFamilia(int Empresa, string Acessorio, int Familia)
        {
            try
            {
                // Removes one family link identified by Empresa, Acessorio and the numeric
                // Familia, with no VerificaBanco check first.
                moduloVeiAcessorioFamilia.DeleteVeiAcessorioFamilia(Empresa, Acessorio, Familia);
                return Ok(string.Format("{0} excluído(s) com sucesso!", "Família"));
            }
            catch (Exception ex)
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(ex, ""));
            }
        }

        /// <summary>
        /// Sits in the Familias region but calls the accessory module's AtualizarValores for the
        /// whole Empresa, and takes no accessory key.
        /// </summary>
        [AcceptVerbs("PUT"), Route("Atualizar/{Empresa}")]
        public ActionResult Atualizar(int Empresa)
        {
            try
            {
                modulo.AtualizarValores(Empresa);
                return Ok("Valores Atualizados com sucesso !");
            }
            catch (Exception ex)
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(ex, ""));
            }
        }

        #endregion
    }
}
