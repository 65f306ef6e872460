/*
 * Backs the import of transfer invoices with one validation call and several lookups: company
 * names, departments, transaction types and a supplier check. Each action forwards its route or
 * body values to one of four modules created with the controller, and no action combines results
 * from more than one module. Validation reports success only as an empty 200, so any problem has
 * to surface as an exception. Like every failure here, that exception goes through the shared
 * error mapper, which supplies the status code, or 500.
 */
using Microsoft.AspNetCore.Mvc;
using MelveLin.Utils;
using MelveLin.Veiculo.Modulo;
using System;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Veiculos;
using MelveLin.ExceptionManager;
using System.Collections.Generic;
using MelveLin.Geral.Modulos;
using MelveLin.Faturamento.Modulo;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Controllers.Veiculos
{
    [Route("Veiculos/ImportarNfTransferencia")]
    [ApiController]
    public class ImportarNfTransferenciaController : ControllerBase
    {
        private const string rota = "Veiculos/ImportarNfTransferencia";
        /// <summary>
        /// Only the validation action uses the import module. The revenda, department and
        /// transaction-type modules serve the lookups, and the revenda module serves two of them.
        /// </summary>
        private readonly ImportarNfTransferenciaModulo modulo = new ImportarNfTransferenciaModulo();
        private readonly GerRevendaModulo gerRevendaModulo = new GerRevendaModulo();
        private readonly GerDepartamentoModulo gerDepartamentoModulo = new GerDepartamentoModulo();
        private readonly FatTipoTransacaoModulo fatTipoTransacaoModulo = new FatTipoTransacaoModulo();

        [AcceptVerbs("POST")]
        [Route("ValidaInformacoesImportacaoNotaFiscal")]
        [ProducesResponseType(200, Type = typeof(ImportarNotaFiscalResult))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ImportarNotaFiscalResult> ValidaInformacoesImportacaoNotaFiscal(ValidaParametrosImportacaoNotaFiscalModel model)
        {
            try
            {
                // Nothing from the module goes into the response. Reaching the next line means the
                // model passed, and the client receives a 200 with no body.
                modulo.ValidaInformacoesImportacaoNotaFiscal(model);
                return Ok();
            }
            catch (Exception e)
            {
                ObjectResult err = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(err.StatusCode ?? 500, err.Value);
            }
        }

        [AcceptVerbs("GET")]
        [Route("ComboBoxRazaoSocial/{empresa}")]
        [ProducesResponseType(200, Type = typeof(List<ComboBoxRazaoSocialModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ComboBoxRazaoSocialModel>> ComboBoxRazaoSocial(int empresa)
        {
            try
            {
                // The company from the route is the only value passed to the module.
                return Ok(gerRevendaModulo.ComboBoxRazaoSocial(empresa));
            }
            catch (Exception e)
            {
                ObjectResult err = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(err.StatusCode ?? 500, err.Value);
            }
        }

        /// <summary>
        /// The department type is fixed inside the action, so callers of this route cannot ask for
        /// any other type.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("ComboBoxDepartamento/{empresa}/{revenda}")]
        [ProducesResponseType(200, Type = typeof(List<GerDepartamentoManutencao>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]       
        public ActionResult<List<GerDepartamentoManutencao>> GetListGerDepartamento(int empresa, int revenda)
        {
            try
            {
                //default para compatibilidade continua V = Vendas
                return Ok(gerDepartamentoModulo.GetListGerDepartamento(empresa, revenda, "V"));
            }
            catch (Exception e)
            {
                ObjectResult err = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(err.StatusCode ?? 500, err.Value);
            }
        }

        
        
        [AcceptVerbs("POST")]
        [Route("SelRegistroTipoTransacao")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroTipoTransacao(BuscaSelRegistro filtro)
        {
            try
            {
                // The filter is passed on with a fixed 0 and false as the other two arguments, and
                // this route offers no way to change them.
                return Ok(fatTipoTransacaoModulo.SelRegistroTipoTransacao(filtro, 0, false));
            }
            catch (Exception e)
            {
                ObjectResult err = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(err.StatusCode ?? 500, err.Value);
            }
        }

        [AcceptVerbs("GET")]
        [Route("ValidaFornecedor/{revendaLogada}/{revendaSelecionada}/{codClienteRevendaSelecionada}")]
        [ProducesResponseType(200, Type = typeof(ValidaFornecedorComRevendaResult))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ValidaFornecedorComRevendaResult> ValidaFornecedorComRevenda(int revendaLogada, int revendaSelecionada, int codClienteRevendaSelecionada)
        {
            try
            {
                // The three route values reach the revenda module in route order: logged-in
                // revenda, then selected revenda, then the client code within the selected
                // revenda.
                return Ok(gerRevendaModulo.ValidaFornecedorComRevenda(revendaLogada, revendaSelecionada, codClienteRevendaSelecionada));
            }
            catch (Exception e)
            {
                ObjectResult err = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(err.StatusCode ?? 500, err.Value);
            }
        }

    }
}
