/*
 * Reads and updates request rows in GMC_GWM_SG_SOLICITACAO for one service order. The two detail
 * reads first pass Empresa, Revenda and NroOs through ValidaParametros and require a non-blank
 * Transacao. They then join each request to its stock item prices, its OFI_ORDEM_SERVICO row and,
 * through that order's CONTATO, the OFI_ATENDIMENTO chassis. Two methods pick transactions with
 * status 02 or 05 not yet listed in OFI_PECA_DEFEITUOSA: one reads a scalar through DbContext, the
 * other hands the same query to a SelRegistro selection component.
 */
using System.Collections.Generic;
using System.Data;
using MelveLin.DTO.Models.Fabrica.GM;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Fabrica.GM.Modulo
{
    public class GmcGwmSgSolicitacaoModulo : BaseModulo
    {
        /// <summary>
        /// Messages for the 412 errors raised by ValidaParametros and by the Transacao checks.
        /// </summary>
        private const string strEmpresa = "Nenhuma empresa informada!";
        private const string strRevenda = "Nenhuma revenda informada!";
        private const string strNroOs = "Nenhum número de ordem de serviço informado!";
        private const string strTrasancao = "Nenhuma transação informada!";


        public GmcGwmSgSolicitacaoModulo() { }
        public GmcGwmSgSolicitacaoModulo(IMelveLinDbContext dbContext)
            : base(dbContext) { }


        public List<ObterListaGwmSgSolicitacaoResponseModel> ObterListaGwmSgSolicitacao(ObterListaGwmSgSolicitacaoRequestModel pFiltro, IDbTransaction transaction = null)
        {
            ValidaParametros(new ValidaParametrosRequestModel { Empresa = pFiltro.Empresa, Revenda = pFiltro.Revenda, NroOs = pFiltro.NroOs});

            // Checked after ValidaParametros, so a zero company is reported before a missing
            // transaction.
            if (string.IsNullOrWhiteSpace(pFiltro.Transacao))
                throw new BeltaroException(strTrasancao, httpStatusCode: 412);

            // Transacao is a comma-separated list that CNPUtils.RetornaFiltroStringParaIn turns
            // into the IN list spliced into the text. All joins are inner, so a request lacking a
            // stock item, order or attendance row is left out.
            var strSQL = @"SELECT
								SG.CODIGO_BAC CodigoBac
								,SG.CONJUNTO Conjunto
								,SG.NRO_OS NroOs
								,SG.QUANTIDADE_DEFEITUOSA QuantidadeDefeituosa
								,SG.LANCAMENTO Lancamento
								,SG.TRANSACAO Transacao
								,SG.ITEM_ESTOQUE ItemEstoque
								,IE.PRECO_PUBLICO_ATUAL PrecoPublicoAtual
								,IE.PRECO_GARANTIA PrecoGarantia
								,IE.PRECO_A_VISTA PrecoAVista
								,AA.CHASSI Chassi
							FROM GMC_GWM_SG_SOLICITACAO SG
								,PEC_ITEM_ESTOQUE IE
								,OFI_ORDEM_SERVICO OS
								,OFI_ATENDIMENTO AA
							WHERE SG.EMPRESA = :Empresa
								AND SG.REVENDA = :Revenda
								AND SG.NRO_OS = :NroOs
								AND SG.TRANSACAO IN (" + CNPUtils.RetornaFiltroStringParaIn(pFiltro.Transacao, ',') + @")
								AND IE.EMPRESA = SG.EMPRESA
								AND IE.ITEM_ESTOQUE = SG.ITEM_ESTOQUE
								AND OS.EMPRESA = SG.EMPRESA
								AND OS.REVENDA = SG.REVENDA
								AND OS.NRO_OS = SG.NRO_OS
								AND AA.EMPRESA = OS.EMPRESA
								AND AA.REVENDA = OS.REVENDA
								AND AA.CONTATO = OS.CONTATO";

            return DbContext.ObterLista<ObterListaGwmSgSolicitacaoResponseModel>(strSQL, pFiltro, transaction); 
        }

        /// <summary>
        /// Uses the same joins as the list query, but matches one exact Transacao plus CodigoBac
        /// and Lancamento, and returns a single record through Obter.
        /// </summary>
        public ObterRegistroSgGwmResponseModel ObterRegistroSgGwm(ObterRegistroSgGwmRequestModel pFiltro, IDbTransaction transaction = null)
        {
            ValidaParametros(new ValidaParametrosRequestModel { Empresa = pFiltro.Empresa, Revenda = pFiltro.Revenda, NroOs = pFiltro.NroOs });

            if (string.IsNullOrWhiteSpace(pFiltro.Transacao))
                throw new BeltaroException(strTrasancao, httpStatusCode: 412);

            var strSQL = @"SELECT
								SG.CODIGO_BAC CodigoBac
								,SG.CONJUNTO Conjunto
								,SG.NRO_OS NroOs
								,SG.QUANTIDADE_DEFEITUOSA QuantidadeDefeituosa
								,SG.LANCAMENTO Lancamento
								,SG.TRANSACAO Transacao
								,SG.ITEM_ESTOQUE ItemEstoque
								,IE.PRECO_PUBLICO_ATUAL PrecoPublicoAtual
								,IE.PRECO_GARANTIA PrecoGarantia
								,IE.PRECO_A_VISTA PrecoAVista
								,AA.CHASSI Chassi
							FROM GMC_GWM_SG_SOLICITACAO SG
								,PEC_ITEM_ESTOQUE IE
								,OFI_ORDEM_SERVICO OS
								,OFI_ATENDIMENTO AA
							WHERE SG.EMPRESA = :Empresa
								AND SG.REVENDA = :Revenda
								AND SG.NRO_OS = :NroOs
								AND SG.CODIGO_BAC = :CodigoBac
								AND SG.LANCAMENTO = :Lancamento
								AND SG.TRANSACAO = :Transacao
								AND IE.EMPRESA = SG.EMPRESA
								AND IE.ITEM_ESTOQUE = SG.ITEM_ESTOQUE
								AND OS.EMPRESA = SG.EMPRESA
								AND OS.REVENDA = SG.REVENDA
								AND OS.NRO_OS = SG.NRO_OS
								AND AA.EMPRESA = OS.EMPRESA
								AND AA.REVENDA = OS.REVENDA
								AND AA.CONTATO = OS.CONTATO";

            return DbContext.Obter<ObterRegistroSgGwmResponseModel>(strSQL, pFiltro, transaction);
        }

        /// <summary>
        /// Selects transactions of the order with STATUS 02 or 05 and either DEVOLVER = 'S' or
        /// CONJUNTO = 'D', whose number is not yet an NRO_SG in OFI_PECA_DEFEITUOSA for that order.
        /// ExecuteScalar yields only the first value, so further matches are not returned.
        /// </summary>
        public string RetornaTransacaoGmcGwmSgSolicitacao(GmcGwmSgSolicitacaoBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            var strSQL = $@"SELECT 
						TRANSACAO Transacao
					FROM GMC_GWM_SG_SOLICITACAO 
					WHERE 
						EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND NRO_OS = :NroOs
					AND STATUS IN (02, 05)
					AND ((DEVOLVER = 'S') OR (CONJUNTO = 'D'))
					AND TRANSACAO NOT IN (SELECT NRO_SG FROM OFI_PECA_DEFEITUOSA
                                            WHERE EMPRESA = :Empresa
                                              AND REVENDA = :Revenda
                                              AND NRO_OS  = :NroOs)";

            return DbContext.ExecuteScalar<string>(strSQL, identificadorRegistro, transaction);
        }

        public SelRegistro SelRegistroRetornaTransacao(SelRegistroRetornaTransacaoRequestModel pFiltro, bool fMultiplaEscolha)
        {
            // SelRegistro only receives fCommandText, with no parameters, so the filter values are
            // interpolated straight into the query text instead of bound.
            string strSQL = $@"SELECT 
						TRANSACAO Transacao
					FROM GMC_GWM_SG_SOLICITACAO 
					WHERE 
						EMPRESA = {pFiltro.Empresa}
					AND REVENDA = {pFiltro.Revenda}
					AND NRO_OS = {pFiltro.NroOs}
					AND STATUS IN (02, 05)
					AND ((DEVOLVER = 'S') OR (CONJUNTO = 'D'))
					AND TRANSACAO NOT IN (SELECT NRO_SG FROM OFI_PECA_DEFEITUOSA
                                            WHERE EMPRESA = {pFiltro.Empresa}
                                              AND REVENDA = {pFiltro.Revenda}
                                              AND NRO_OS  = {pFiltro.NroOs})";

            // Sets up the selection with the single Transação column as key, "." between fields
            // and "," between records. Entries from pFiltro.Selecionados start preselected, and
            // multiple choice follows the argument. The component is returned after execute().
            var cnpSelRegistro = new SelRegistro
            {
                fChaveTipoString = false,
                fCampoChave = "Transação",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fCommandText = strSQL,
                Colunas = new[] { "Transação" },
                fIndice = 0,
                fMultiplaEscolha = fMultiplaEscolha,
                fSelecionados = pFiltro.Selecionados
            };

            cnpSelRegistro.execute();

            return cnpSelRegistro;
        }

        /// <summary>
        /// Rejects only a supplied zero: a null field is skipped and negative values pass. Checks
        /// run company, then dealer, then order, so with Empresa 0 and Revenda 0 only strEmpresa is
        /// thrown.
        /// </summary>
        public static void ValidaParametros(ValidaParametrosRequestModel pFiltro) {
            if (pFiltro.Empresa != null) {
                if (pFiltro.Empresa == 0)
                    throw new BeltaroException(strEmpresa, httpStatusCode: 412);
            }

            if (pFiltro.Revenda != null) {
                if (pFiltro.Revenda == 0)
                    throw new BeltaroException(strRevenda, httpStatusCode: 412);
            }

            if (pFiltro.NroOs != null) {
                if (pFiltro.NroOs == 0)
                    throw new BeltaroException(strNroOs, httpStatusCode: 412);
            }
        }

        /// <summary>
        /// TOTAL_HORAS drops the old quantity and adds the new time, so 5 hours with quantidade 2
        /// and tempo 3 become 6. The change applies to every request of the order on the old
        /// servico, and no transaction is passed.
        /// </summary>
        public void AlteraServicoTotalHorasGwm(int empresa, int revenda, int nroOs, int? servico, int? novoServico, double quantidade, double tempo)
        {
            var strSQL = @"Update GMC_GWM_SG_SOLICITACAO set SERVICO = :novoServico,
                                         TOTAL_HORAS = (TOTAL_HORAS - :quantidade) + :tempo
                                         where EMPRESA = :empresa
                                           and REVENDA = :revenda
                                           and NRO_OS  = :nroOs
                                           and SERVICO = :servico ";
            DbContext.Execute(strSQL, new { empresa, revenda, nroOs, servico, novoServico, quantidade, tempo});
        }
    }
}
