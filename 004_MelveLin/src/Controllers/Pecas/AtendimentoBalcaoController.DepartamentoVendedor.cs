/*
 * Holds more actions of the partial AtendimentoBalcaoController, covering tipo de venda,
 * departamento, vendedor, forma de contato, client swap, item release and transaction selections.
 * Most actions pass their values to the atendimentoBalcao field. Others call
 * AtendimentoBalcaoModulo or GerDepartamento directly, and one builds a GerRevendaModulo from the
 * posted filter. The catch blocks use the same RetornaMensagemDeErro mapping as the other part of
 * this controller, written with ?? 500, which gives the same result as GetValueOrDefault(500).
 * Some SelRegistro actions run execute before returning; SelecionarVendedor and
 * SelRegistroGerDepartamento wrap the module result in Ok without calling it here.
 */
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.Atendimentos;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Requests.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Pecas
{
    public partial class AtendimentoBalcaoController : ControllerBase
    {
        [ProducesResponseType(200, Type = typeof(MultiplasMensagensDeRetornoModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPut("AbaGeral/AlteraTipoVenda/{TipoVenda}")]
        public ActionResult<MultiplasMensagensDeRetornoModel> AlteraTipoVenda([FromBody] DadosIdentificacaoAtendimentoModel atendimento, char TipoVenda)
        {
            try
            {
                // TipoVenda is a single char taken from the route, and only Empresa, Revenda and
                // Contato are read from the body. A null body would throw at the property access
                // and be handled in the catch.
                var result = atendimentoBalcao.AlteraTipoVenda(atendimento.Empresa, atendimento.Revenda, atendimento.Contato, TipoVenda);
                return Ok(result);
            }
            catch (Exception ex)
            {
                var objRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objRetorno.StatusCode ?? 500, objRetorno.Value);
            }
        }

        [ProducesResponseType(200, Type = typeof(GerDepartamentoModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpGet("AbaGeral/Departamento/{Empresa}/{Revenda}/{Contato}")]
        public ActionResult<GerDepartamentoModel> GetDepartamentoSelecionado(int Empresa, int Revenda, int Contato)
        {
            try
            {
                // This goes through AtendimentoBalcaoModulo rather than the atendimentoBalcao
                // field that most actions here use.
                var depart = AtendimentoBalcaoModulo.GetDepartamentoSelecionado(Empresa, Revenda, Contato);
                return Ok(depart);
            }
            catch (Exception ex)
            {
                var objRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objRetorno.StatusCode ?? 500, objRetorno.Value);
            }
        }

        [ProducesResponseType(200, Type = typeof(ComprometimentoItensRequest))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpGet("AbaGeral/ConsultaComprometimentoDeItens/{Empresa}/{Revenda}/{Contato}")]
        public ActionResult<ComprometimentoItensRequest> GetComprometimentoItens(int Empresa, int Revenda, int Contato)
        {
            try
            {
                // The response type is ComprometimentoItensRequest, a request type used here as
                // the output of GetComprometimentoItens.
                var comprometimentoItens = atendimentoBalcao.GetComprometimentoItens(Empresa, Revenda, Contato);
                return Ok(comprometimentoItens);
            }
            catch (Exception ex)
            {
                var objRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objRetorno.StatusCode ?? 500, objRetorno.Value);
            }
        }

        [ProducesResponseType(200, Type = typeof(ValorizacaoTransacao))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpGet("AbaGeral/Transacao/RadioButtonValorizacao")]
        public ActionResult<ValorizacaoTransacao> GetValorizacao()
        {
            try
            {
                // GetValorizacao takes no parameters, so every caller gets the same
                // ValorizacaoTransacao back.
                var valorizacao = atendimentoBalcao.GetValorizacao();
                return Ok(valorizacao);
            }
            catch (Exception ex)
            {
                var objRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objRetorno.StatusCode ?? 500, objRetorno.Value);
            }
        }

        [ProducesResponseType(200, Type = typeof(TipoTransacaoModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpGet("AbaGeral/TransacaoEValorizacao/{Empresa}/{Revenda}/{Contato}")]
        public ActionResult<TipoTransacaoModel> GetTransacaoValorizacao(int Empresa, int Revenda, long Contato, int? CodigoOrigem = null)
        {
            try
            {
                // CodigoOrigem is not in the route template, so it is bound from the query string
                // and stays null when absent. That null is passed on to
                // GetTipoTransacaoEValorizacao.
                var valorizacao = AtendimentoBalcaoModulo.GetTipoTransacaoEValorizacao(Empresa, Revenda, Contato, CodigoOrigem);
                return Ok(valorizacao);
            }
            catch (Exception ex)
            {
                var objRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objRetorno.StatusCode ?? 500, objRetorno.Value);
            }
        }

        [ProducesResponseType(200, Type = typeof(List<TipoTransacaoModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpGet("AbaGeral/Transacao/Lista")]
        public ActionResult<List<TipoTransacaoModel>> GetTransacao()
        {
            try
            {
                // RetornaListaParaSelectTransacao takes no parameters; its list is returned
                // unchanged.
                var listaTransacao = atendimentoBalcao.RetornaListaParaSelectTransacao();
                return Ok(listaTransacao);
            }
            catch (Exception ex)
            {
                var objRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objRetorno.StatusCode ?? 500, objRetorno.Value);
            }
        }

        [Route("SelRegistroFilial")]
        [AcceptVerbs("POST")]
        public SelRegistro SelRegistroEmpresaRevenda([FromBody] GerRevendaModulo pFiltro)
        {
            // The posted GerRevendaModulo serves two roles: a new GerRevendaModulo is built from
            // its Empresa and Revenda to run the selection, and the posted instance is then passed
            // as the filter together with the constant 8. There is no try/catch, so an exception
            // here, including one from a null body, reaches the framework without the
            // RetornaMensagemDeErro mapping.
            var modulo = new GerRevendaModulo(pFiltro.Empresa, pFiltro.Revenda);
            var retorno = modulo.SelRegistroGerRevenda(pFiltro, 8);

            return retorno;
        }


        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpGet("AbaGeral/Transacao/SelRegistroTodasTransacoes")]
        public ActionResult<SelRegistro> SelecionaTransacao()
        {
            try
            {
                // execute runs on the selection before it is returned. This action differs from
                // SelRegistroTodasTransacoesPecas only in which module method builds the
                // selection.
                var listaTransacao = atendimentoBalcao.ListaTransacaoModalImportaNotaFiscal();
                listaTransacao.execute();
                return listaTransacao;
            }
            catch (Exception ex)
            {
                var objRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objRetorno.StatusCode ?? 500, objRetorno.Value);
            }
        }

        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpGet("AbaGeral/Transacao/SelRegistroTodasTransacoesPecas")]
        public ActionResult<SelRegistro> SelRegistroTodasTransacoesPecas()
        {
            try
            {
                // Same shape as SelecionaTransacao, but the SelRegistro comes from
                // ListaTransacaoPecasModal.
                var listaTransacao = atendimentoBalcao.ListaTransacaoPecasModal();
                listaTransacao.execute();
                return listaTransacao;
            }
            catch (Exception ex)
            {
                var objRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objRetorno.StatusCode ?? 500, objRetorno.Value);
            }
        }

        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpGet("SelRegistroVendedor/{empresa}/{revenda}/{contato}")]
        public ActionResult<SelRegistro> SelecionarVendedor(int empresa, int revenda, long contato)
        {
            try
            {
                // The result of GetVendedoresAtivos goes out inside Ok, and this action never
                // calls execute, unlike SelecionaTransacao.
                return Ok(atendimentoBalcao.GetVendedoresAtivos(empresa, revenda, contato));
            }
            catch (Exception ex)
            {
                var objRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objRetorno.StatusCode ?? 500, objRetorno.Value);
            }
        }


        [HttpPost("SelRegistroDepartamento")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroGerDepartamento([FromBody] GerDepartamento departamento)
        {
            try
            {
                // This is a static call on GerDepartamento with the posted GerDepartamento as its
                // argument; as with SelecionarVendedor, no execute call happens here.
                return Ok(GerDepartamento.SelRegistroGerDepartamento(departamento));
            }
            catch (Exception ex)
            {
                var objRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objRetorno.StatusCode ?? 500, objRetorno.Value);
            }
        }


        [ProducesResponseType(200, Type = typeof(MultiplasMensagensDeRetornoModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPut("AbaGeral/AlteraDepartamento/{usuario}")]
        [MethodGroup("Catalogo.Pecas.BalcaoPremium")]
        [MethodGroup("Catalogo.Pecas.BalcaoPremiumPlus")]
        public ActionResult<MultiplasMensagensDeRetornoModel> AlteraDepartamento([FromBody] SelRegistroModel departamento, int usuario)
        {
            try
            {
                // The module receives the body's SelRegistroModel together with the usuario from
                // the route. The resulting MultiplasMensagensDeRetornoModel is returned whole.
                return Ok(atendimentoBalcao.AlteraDepartamento(departamento, usuario));
            }
            catch (Exception ex)
            {
                var objRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objRetorno.StatusCode ?? 500, objRetorno.Value);
            }
        }

        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPut("AbaGeral/Vendedor/{usuario}")]
        public ActionResult<string> AlteraVendedor([FromBody] SelRegistroModel vendedor, int usuario)
        {
            try
            {

                // Nothing from AlteraVendedor is used. The reply is always "Vendedor alterado com
                // sucesso!".
                atendimentoBalcao.AlteraVendedor(vendedor, usuario);
                return Ok(string.Format("{0} alterado com sucesso!", "Vendedor"));
            }
            catch (Exception ex)
            {
                var objRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objRetorno.StatusCode ?? 500, objRetorno.Value);
            }
        }

        [ProducesResponseType(200, Type = typeof(object))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpGet("AbaGeral/FormaDeContato/{Empresa}/{Revenda}/{Contato}")]
        public ActionResult<object> GetFormaContato(int Empresa, int Revenda, int Contato)
        {
            try
            {
                // The current forma is read for this Contato, but the list on the next line is
                // read per Empresa only, so Revenda and Contato do not affect it.
                var forma = atendimentoBalcao.GetFormaContato(Empresa, Revenda, Contato);
                var listaFormaContato = atendimentoBalcao.GetListaFormaContato(Empresa);
                // An anonymous object carries both values, which is why the declared response type
                // is object.
                return Ok(new { listaFormaContato, forma });
            }
            catch (Exception ex)
            {
                var objRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objRetorno.StatusCode ?? 500, objRetorno.Value);
            }
        }

        [ProducesResponseType(200, Type = typeof(PecResumoGeralAtendimentoBalcaoModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpGet("AbaGeral/ResumoAtendimento/{Empresa}/{Revenda}/{Contato}/{ConsiderarCustoFinanceiro}/{SomarIcmsNormalEmNotasComPecasImportadas}")]
        public ActionResult<PecResumoGeralAtendimentoBalcaoModel> GetValorTotalERentabilidade(int Empresa, int Revenda, long Contato, bool ConsiderarCustoFinanceiro, bool SomarIcmsNormalEmNotasComPecasImportadas, DateTime? DataProcessamento)
        {
            try
            {
                // DataProcessamento is not a route segment, so it comes from the query string and
                // is null when omitted. The two bool flags are route segments, and the last
                // argument is always true. For example, ".../ResumoAtendimento/1/2/300/true/false"
                // gives ConsiderarCustoFinanceiro true and
                // SomarIcmsNormalEmNotasComPecasImportadas false.
                var valorRentabilidade = atendimentoBalcao.RetornaValorRentabilidadeETotal(Empresa, Revenda, Contato, ConsiderarCustoFinanceiro, SomarIcmsNormalEmNotasComPecasImportadas, DataProcessamento, true);
                return Ok(valorRentabilidade);
            }
            catch (Exception ex)
            {
                var objRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objRetorno.StatusCode ?? 500, objRetorno.Value);
            }
        }

        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPut("AbaGeral/AlteraCliente/{Empresa}/{Revenda}/{Contato}/{ClienteAntigo}/{ClienteAtual}")]
        public ActionResult<string> AlteraCliente(int Empresa, int Revenda, int Contato, int ClienteAntigo, int ClienteAtual)
        {
            try
            {
                // TrocaCliente gets both the old and the new client id from the route. The reply
                // is a fixed warning text and is not built from any result.
                atendimentoBalcao.TrocaCliente(Empresa, Revenda, Contato, ClienteAntigo, ClienteAtual);
                return Ok("Atenção! Você trocou o cliente deste atendimento!\nVerifique, na próxima tela, se o Indicador de Presença permanece o mesmo. Se for necessário, altere-o!");
            }
            catch (Exception ex)
            {
                var objRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objRetorno.StatusCode ?? 500, objRetorno.Value);
            }
        }

        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(208, Type = typeof(BeltaroDialogConfirmationModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPut("AbaGeral/DescomprometerTodosOsItens/{Empresa}/{Revenda}/{Contato}/{UsuarioLogado}")]
        [MethodGroup("Catalogo.Pecas.BalcaoPremium")]
        [MethodGroup("Catalogo.Pecas.BalcaoPremiumPlus")]
        public ActionResult<string> DescomprometerTodosItens(int Empresa, int Revenda, int Contato, int UsuarioLogado)
        {
            try
            {
                // The 200 body is the module's message. The 208 dialog and the 412 listed above
                // can only come through the catch, because the try path always returns Ok.
                var mensagem = atendimentoBalcao.DescomprometerTodosItens(Empresa, Revenda, Contato, UsuarioLogado);
                return Ok(mensagem);
            }
            catch (Exception ex)
            {
                var objRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objRetorno.StatusCode ?? 500, objRetorno.Value);
            }
        }

        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(208, Type = typeof(BeltaroDialogConfirmationModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPut("AbaGeral/DescomprometerUmItem/{Contato}/{UsuarioLogado}")]
        [MethodGroup("Catalogo.Pecas.BalcaoPremium")]
        [MethodGroup("Catalogo.Pecas.BalcaoPremiumPlus")]
        public ActionResult<object> DescomprometerUmItem([FromBody] PecPecaBalcaoModel item, int Contato, int UsuarioLogado)
        {
            try
            {
                // The item comes from the body, and Contato and UsuarioLogado come from the route.
                // Unlike DescomprometerTodosItens, this route has no Empresa or Revenda segments.
                atendimentoBalcao.DescomprometerUmItem(item, Contato, UsuarioLogado);

                return Ok("Item descomprometido com sucesso!");
            }
            catch (Exception ex)
            {
                var objRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objRetorno.StatusCode ?? 500, objRetorno.Value);
            }
        }
    }
}
