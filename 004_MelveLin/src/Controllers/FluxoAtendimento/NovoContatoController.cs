/*
 * An ASP.NET Core API controller that backs the simplified new-contact screen. A set of GET
 * actions fills lookup lists: contact forms, brands and models, colors, vehicle families and
 * models, traffic origins, salespeople and reasons. Each of these creates a fresh module object
 * and returns its list, so no state is shared between requests. The single POST validates the
 * filter and registers the attendance. It then uses the returned Ficha and Contato numbers to link
 * a lead and a campaign-client record and to record a loss when asked, so those steps must run
 * after registration.
 */
using System;
using System.Collections.Generic;
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Financeiro;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.Financeiro.Modulo;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Fabrica;
using MelveLin.CRM.Modulo;
using MelveLin.Faturamento.Modulo;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Geral;
using MelveLin.Geral.Modulo;
using MelveLin.DTO.Models.Fabrica.Selrozo;
using MelveLin.CRM.Compartilhado.Modulo;
using MelveLin.DTO.Models.CRM.Compartilhado;


namespace MelveLin.Controllers.FluxoAtendimento
{
    [Route("FluxoAtendimento/NovoContato")]
    [ApiController]

    public class NovoContatoController : ControllerBase
    {
        #region Controler Novo Contato Cadastro Simplificado

        [HttpGet("SelecionarFormaDeContato/{Empresa}/{Prospeccao}")]
        public ActionResult<List<CacFormaContatoModel>> SelecionarFormaDeContato(int Empresa, bool Prospeccao)
        {
            try
            {
                var Funcoes = new CacFormaContatoModulo();
                // Prospeccao is passed directly as the last argument and negated as the fourth, so
                // those two flags always hold opposite values.
                return Ok(Funcoes.SelecionarFormaDeContato(Empresa, true, true, !Prospeccao, "", false, true, Prospeccao));
            }
            catch (Exception ex)
            {
                // Every action catches any exception and answers HTTP 400 with only the exception
                // message, whether through StatusCode(400, ...) or BadRequest.
                return StatusCode(400, ex.Message);
            }
        }

        [HttpGet("SelecionarMarca/{Empresa}/{Revenda}")]
        public ActionResult<List<ToyAutomakerMarcasModel>> SelecionaMarca(int Empresa, int Revenda)
        {
            try
            {
                return Ok(new MelveLin.Fabrica.Selrozo.Modulos.ToyAutomakerMarcasModulo().ObterMarcas(Empresa, Revenda, true));
            }
            catch (Exception e)
            {
                return BadRequest(e.Message);
            }
        }

        [HttpGet("SelecionarModeloMarca/{Empresa}/{Revenda}/{Marca}")]
        public ActionResult<List<ToyAutomakerMarcasModel>> SelecionarModeloMarca(int Empresa, int Revenda, int Marca)
        {
            try
            {
                return Ok(new MelveLin.Fabrica.Selrozo.Modulos.ToyAutomakerModelosModulo().ObterModelos(Empresa, Revenda, Marca, true));
            }
            catch (Exception e)
            {
                return BadRequest(e.Message);
            }
        }

        [HttpGet("SelecionarCor/{empresa}")]
        public ActionResult<List<VeiCorModel>> SelecionarCor(int empresa)
        {
            try
            {
                var Funcoes = new MelveLin.Veiculo.Modulo.VeiCorModulo();
                return Ok(Funcoes.SelecionarCor(empresa,"","E","","",true));
            }
            catch (Exception ex)
            {
                return StatusCode(400, ex.Message);
            }
        }

        [HttpGet("SelecionarFamilia/{empresa}")]
        public ActionResult<List<VeiFamiliaModel>> SelecionaFamilia(int empresa)
        {
            try
            {
                var Funcoes = new MelveLin.Veiculo.Modulo.VeiFamiliaModulo();

                // The -1 and the "SELECIONE" text are passed to the module unchanged; this
                // controller adds no filtering of its own.
                return Ok(Funcoes.SelecionarFamilia(empresa,-1,true,true,"SELECIONE"));
            }
            catch (Exception ex)
            {
                return StatusCode(400, ex.Message);
            }
        }

        [HttpGet("SelecionarModeloFamilia/{empresa}/{familia}")]
        public ActionResult<List<VeiFamiliaModel>> SelecionarModeloFamilia(int empresa, int familia)
        {
            try
            {
                var Funcoes = new MelveLin.Veiculo.Modulo.VeiModeloModulo();
                return Ok(Funcoes.SelecionarModelo(empresa,"",familia,"",true,true,true,true,false));
            }
            catch (Exception ex)
            {
                return StatusCode(400, ex.Message);
            }
        }

        [HttpGet("SelecionarOrigemTrafego/{empresa}/{FormaContato}")]
        public ActionResult<List<CacOrigemTrafegoModel>> SelecionarOrigemTrafego(int empresa, int FormaContato)
        {
            try
            {
                var Funcoes = new MelveLin.CRM.Modulo.CacOrigemTrafegoModulo();
                return  Ok(Funcoes.SelecionarOrigemTrafego(empresa,true,true,FormaContato,false,false,0,false));
            }
            catch (Exception ex)
            {
                return StatusCode(400, ex.Message);
            }
        }

        [HttpGet("SelecionarVendedores/{empresa}/{revenda}")]
        public ActionResult<List<FatVendedorModel>> SelecionarVendedores(int empresa, int revenda)
        {
            try
            {
                var Funcoes = new MelveLin.Faturamento.Modulo.FatVendedorModulo();
                return Ok(Funcoes.SelecionarVendedores(empresa,revenda,false,"TODOS"));

            }
            catch (Exception ex)
            {
                return StatusCode(400, ex.Message);
            }
        }

        [HttpPost]
        public ActionResult<CacContatoModel> NovoContato(FiltroCacContatoModel pFiltro)
        {
            try
            {
                var FuncoesVendedor = new FatVendedorModulo();

                var Funcoes = new MelveLin.CRM.Modulo.CacContatoModulo();
                // Validation receives the result of VerificaFamiliaCBU for the family of interest,
                // which is converted with ToInt. It runs before anything is recorded, so an
                // exception here ends the request with a 400 and nothing is written.
                Funcoes.ValidaParametros(pFiltro, new MelveLin.Veiculo.Modulo.VeiFamiliaModulo().VerificaFamiliaCBU(pFiltro.empresa, pFiltro.familiaVeiculoInteresse.ToInt()), false);

                // A null or empty flag becomes "N", which means the later ToUpper calls never run
                // on null and an unset value counts as not lost.
                if(string.IsNullOrEmpty(pFiltro.ProspecaoPerdida)){
                    pFiltro.ProspecaoPerdida = "N";
                }

                // The department comes from the salesperson the contact was forwarded to. The lost
                // flag is upper-cased, so "s" and "S" act alike. The returned Ficha supplies the
                // numbers that every following step uses.
                var Ficha = Funcoes.RegistrarAtendimento(pFiltro, FuncoesVendedor.ObterDepartamento(pFiltro.empresa, pFiltro.revenda, pFiltro.vendedorEncaminhado, null), true, 1, pFiltro.ProspecaoPerdida.ToUpper(), false);

                // The lead is linked only when a code is present and greater than zero; for
                // example, null or 0 skips the update.
                if(pFiltro.codigoLead.HasValue){
                    if(pFiltro.codigoLead.Value > 0){
                        ToyLeadsUpdateModel pAtualizar = new ToyLeadsUpdateModel();
                        pAtualizar.Empresa = pFiltro.empresa;
                        
                        pAtualizar.Revenda = pFiltro.revenda;
                        pAtualizar.LeadId = pFiltro.codigoLead.Value;
                        // The sheet number is narrowed with an explicit int cast before it is
                        // stored on the lead update.
                        pAtualizar.NumeroDaFicha = (int)Ficha.Ficha;

                        new MelveLin.Fabrica.Selrozo.Modulos.ToyLeadsEntradaModulo().UpdateFicha(pAtualizar, null);
                    }
                }

                // GetValueOrDefault(0) turns a missing id into 0, so only positive campaign-client
                // ids reach UpdateFicha.
                if(pFiltro.CampanhaClienteId.GetValueOrDefault(0)>0){
                    var Campanha = new MelveLin.Fabrica.Selrozo.Modulos.ToyCampanhaClienteModulo();
                    ToyCampanhaClienteFichaUpdateModel pUpdate = new ToyCampanhaClienteFichaUpdateModel();
                    pUpdate.CampanhaClienteId = pFiltro.CampanhaClienteId.Value;
                    pUpdate.NumeroDaFicha = (int)Ficha.Ficha;
                    Campanha.UpdateFicha(pUpdate);
                }

                // The check is on the upper-cased value, so a lowercase "s" also records the loss.
                if (pFiltro.ProspecaoPerdida.ToUpper() == "S")
                {
                    DesistenciaModel desistencia = new DesistenciaModel();
                    desistencia.Empresa = pFiltro.empresa;
                    desistencia.Revenda = pFiltro.revenda;
                    desistencia.Contato = (int)Ficha.Contato;
                    desistencia.Ficha = (int)Ficha.Ficha;
                    desistencia.FormaContato = pFiltro.formaContato;
                    // Reading .Value on an empty nullable throws InvalidOperationException. The
                    // request then ends with a 400 even though the attendance, lead and campaign
                    // updates above have already been carried out.
                    desistencia.Motivo = pFiltro.MotivoProspecaoPerdida.Value;
                    desistencia.Usuario = pFiltro.codigoUsuario;
                    new DesistenciaModulo().RegistrarDesistenciaFicha(desistencia, false);
                }

                return Ok(Ficha);
            }
            catch (Exception ex)
            {
                // The earlier steps are not undone here, so a 400 from a late step can follow
                // writes that already succeeded.
                return StatusCode(400, ex.Message);
            }
        }

        [HttpGet("SelecionarMotivo/{Empresa}/{Revenda}/{ContatoRealizado}")]
        public ActionResult<List<GerMotivoContatoModel>> SelecionarMotivo(int Empresa, int Revenda, string ContatoRealizado)
        {
            try{
                var Funcoes = new GerMotivoModulo();
                // Any casing of "S" selects motive type '6' and every other value selects '5'; the
                // route makes the segment required, so it arrives non-null.
                return Ok(Funcoes.SelecionarMotivoContato(Empresa, Revenda, ContatoRealizado.ToUpper() == "S" ? '6' : '5', null));
            }
            catch(Exception e){
                return BadRequest(e.Message);
            }
        }
        #endregion
    }
}
