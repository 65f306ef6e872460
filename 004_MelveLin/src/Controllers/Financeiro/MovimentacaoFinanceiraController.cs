using MelveLin.Financeiro.Modulos;
using MelveLin.DTO.Models.Financeiro;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;
using MelveLin.Infra.Atributos;
using MelveLin.DTO.Responses.Geral;

namespace MelveLin.Controllers.Financeiro
{
    /// <summary>
    /// Tabelas(38)<br/>   
    /// </summary>
    [Route("Financeiro/MovimentacaoFinanceira")]
    [ApiController]
    public class MovimentacaoFinanceiraController : MelveLinControllerBase<MovimentacaoFinanceiraController>
    {
        /// <summary>
        /// This controller has no try/catch. Exceptions propagate to whatever handling
        /// MelveLinControllerBase or the pipeline provides.
        /// </summary>
        readonly MovimentacaoFinanceiraModulo modulo = new MovimentacaoFinanceiraModulo();
        const string rota = "Financeiro/MovimentacaoFinanceira";
        
        /// <summary>
        /// Tabelas(22) <br/>
        /// BeltaroWebService.svc/DMS/MovimentacaoFinanceira/MovimentacaoFinanceiraConsulta <br/>
        /// <br/>
        /// Tabelas: <br/>
        /// CADMOB, CADMOV, CADMOVCTO, CADPLA, CADPLD, CFG_TIPO_MOVIMENTO_MAQUINAS, CX_MOVIMENTOS_QUITADOS, EMPRESA, FIN_BANCO, FIN_CONCILIACAO_BANCARIA, FIN_CONTA_CORRENTE, FIN_FLUXO_CAIXA, FIN_INDICE_FINANCEIRO, GRUPO_EMPRESA, MCT_CLIENTE, V_LOJA_LOGIN, V_MOV_FINANCEIRO_PESQUISA, REC_RECEBIMENTOS_BANCARIOS, FIN_BANCO_CAIXA, CFG_OFI_MOVIMENTO_COMPLEMENTO, CFG_OFI_MOVIMENTO_COMPLEMENTO_ITENS, USUARIOS
        /// </summary>
        [HttpPostBeltaro("MovimentacaoFinanceiraConsulta")]
        public ActionResult<MovimentacaoFinanceiraConsultaModel> MovimentacaoFinanceiraConsulta(MovimentacaoFinanceiraRequestModel request)
        {
            return Ok(modulo.MovimentacaoFinanceiraConsulta(request));
        }

        /// <summary>
        /// Tabelas(3) <br/>
        /// BeltaroWebService.svc/DMS/MovimentacaoFinanceira/MontaTela <br/>
        /// <br/>
        /// Tabelas: <br/>
        /// V_MOV_FINANCEIRO_PESQUISA, TIPO_MOVIMENTO
        /// </summary>
        [HttpPostBeltaro("MontaTela")]
        public ActionResult<MovimentacaoFinanceiraInicializaModel> MontaTela(MovimentacaoFinanceiraInicializaRequestModel request)
        {
            return Ok(modulo.MontaTela(request));
        }

        /// <summary>
        /// Tabelas(1) <br/>
        /// BeltaroWebService.svc/DMS/FinIndiceFinanceiroModulo/SelRegistroIndice <br/>
        /// <br/>
        /// Tabelas: <br/>
        /// FIN_INDICE_FINANCEIRO
        /// </summary>
        [HttpPostBeltaro("SelRegistroIndice")]
        public ActionResult<SelRegistro> SelRegistroIndice(SelRegistroIndiceRequestModel request)
        {
            return Ok(new FinIndiceFinanceiroModulo().SelRegistroIndice(request));
        }

        /// <summary>
        /// Tabelas(7) <br/>
        /// BeltaroWebService.svc/DMS/MovimentacaoFinanceira/RelatorioMovimentacaoFinanceira <br/>
        /// <br/>
        /// Tabelas: <br/>
        /// FIN_INDICE_FINANCEIRO, USUARIOS, GER_IMPRESSORA, GER_FERRAMENTAS_RELATORIO, V_MOV_FINANCEIRO_PESQUISA, EMPRESA
        /// </summary>
        [HttpPostBeltaro("RelatorioMovimentacaoFinanceira")]
        public ActionResult RelatorioMovimentacaoFinanceira(MovimentacaoFinanceiraImpRequestModel request)
        {
            MovimentacaoFinanceiraRelatorioModel retorno = modulo.RelatorioMovimentacaoFinanceira(request);
            // The response is always labelled application/pdf, whatever bytes the module put in
            // Arquivo. NomeRelatorio becomes the file name.
            return new FileResponse(retorno.Arquivo, retorno.NomeRelatorio, TipoArquivo: "application/pdf");
        }

        /// <summary>
        /// Tabelas(1) <br/>
        /// BeltaroWebService.svc/DMS/FinIndiceFinanceiroModulo/MenuPorTipo <br/>
        /// <br/>
        /// Tabelas: <br/>
        /// BIT_IndiceSolicitaExplicacao, BIT_IndiceTransferenciaEntrada, BIT_IndicePropriedade, BIT_AceitaAlterarJuro, BIT_IndiceIEnvioEstornaAgendamento 
        /// </summary>
        [HttpPostBeltaro("MenuPorTipo")]
        public ActionResult<string> MenuPorTipo(string tipo)
        {
            // tipo is bound from the request without a null or empty check, so those values reach
            // the module unchanged.
            return Ok(modulo.MenuPorTipo(tipo));
        }
    }
}
