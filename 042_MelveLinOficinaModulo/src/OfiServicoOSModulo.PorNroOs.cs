/*
 * Reads every OFI_SERVICO_OS row of one service order, found by company, branch and order number,
 * and returns the rows as OfiServicoOSModel objects. The method belongs to the partial
 * OfiServicoOSModulo class and uses the DbContext it inherits from BaseModulo. It runs one
 * parameterized SELECT with no joins, no ORDER BY and no transaction. Each row carries the order's
 * service, mechanic, quantity, discount, tax-retention and expense-invoice columns.
 */
using System.Collections.Generic;
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;

namespace MelveLin.Oficina.Modulo
{
	public partial class OfiServicoOSModulo : BaseModulo
	{
		/// <summary>
		/// The filter uses all three arguments, so an order number matches only within the given
		/// company and branch. An order with no service rows gives an empty list. Because the query
		/// has no ORDER BY, callers must not rely on the order of the list. The method takes no
		/// transaction parameter and passes none to ObterLista.
		/// </summary>
		public List<OfiServicoOSModel> ObterRegistrosOfiServicoOSPeloNroOs(int empresa, int revenda, long nroOs)
        {
            // Each column is aliased to the OfiServicoOSModel property of the same name; for
            // example, NRO_LANCAMENTO_SOL becomes NroLancamentoSOL. An alias and its property must
            // therefore be renamed together. The placeholders :empresa, :revenda and :nroOs bind
            // by name to the members of the anonymous object, and those members take the method's
            // parameter names. Renaming a method parameter therefore also requires renaming its
            // placeholder.
            return DbContext.ObterLista<OfiServicoOSModel>(@" Select            OSO.EMPRESA Empresa,
					                                               OSO.REVENDA Revenda,
					                                               OSO.NRO_OS NroOS,
					                                               OSO.NRO_LANCAMENTO NroLancamento,
					                                               OSO.CONTATO Contato,
					                                               OSO.NRO_SOLICITACAO NroSolicitacao,
					                                               OSO.NRO_LANCAMENTO_SOL NroLancamentoSOL,
					                                               OSO.MECANICO Mecanico,
					                                               OSO.SERVICO Servico,
					                                               OSO.KIT Kit,
					                                               OSO.CODIGO_TRIBUTACAO CodigoTributacao,
					                                               OSO.TIPO_SERVICO TipoServico,
					                                               OSO.DTA_REQUISICAO DtaRequisicao,
					                                               OSO.NRO_REQUISICAO NroRequisicao,
					                                               OSO.QUANTIDADE Quantidade,
					                                               OSO.VAL_DESCONTO ValDesconto,
					                                               OSO.PER_DESCONTO PerDesconto,
					                                               OSO.VAL_SERVICO ValServico,
					                                               OSO.VAL_SERVICO_IMP ValServicoIMP,
					                                               OSO.TIPO_DESCONTO TipoDesconto,
					                                               OSO.TIPO_REQUISICAO TipoRequisicao,
					                                               OSO.VAL_ISS_RETIDO ValIssRetido,
					                                               OSO.SITUACAO Situacao,
					                                               OSO.OBSERVACAO Observacao,
					                                               OSO.DTA_INICIO_SERVICO DtaInicioServico,
					                                               OSO.SIT_GARANTIA_GM SitGarantiaGm,
					                                               OSO.NRO_PRODUTIVOS NroProdutivos,
					                                               OSO.DESCRICAO Descricao,
					                                               OSO.VAL_DESCONTO_FRANQUIA ValDescontoFranquia,
					                                               OSO.CONTATO_DES ContatoDes,
					                                               OSO.NUMERO_NF_DESPESA NumeroNFDespesa,
					                                               OSO.EMPRESA_NF_DESPESA EmpresaNFDespesa,
					                                               OSO.REVENDA_NF_DESPESA RevendaNFDespesa,
					                                               OSO.SERIE_NF_DESPESA SerieNFDespesa,
					                                               OSO.TPTRANS_NF_DESPESA TptransNFDespesa,
					                                               OSO.CONTADOR_NF_DESPESA ContadorNFDespesa,
					                                               OSO.VAL_INSS_RETIDO ValINSSRetido,
					                                               OSO.VAL_BASE_PCC ValBasePcc,
					                                               OSO.VAL_PIS_ST ValPisSt,
					                                               OSO.VAL_COFINS_ST ValCofinsSt,
					                                               OSO.VAL_CSLL ValCSLL,
					                                               OSO.VAL_DESCONTO_IRRF ValDescontoIrrf,
					                                               OSO.OBS_MECANICO OBSMecanico,
					                                               OSO.MAODEOBRA_PAF MaoDeObraPAF,
					                                               OSO.BASE_INSS BaseINSS,
					                                               OSO.VAL_BASE_ISSQN_RETIDO ValBaseISSQNRetido,
					                                               OSO.CLAIM_NO_ILS ClaimNoILS,
					                                               OSO.DAMAGE_CAUSING_ILS DamageCausingILS,
					                                               OSO.VAL_BASE_PIS_ST ValBasePisSt,
					                                               OSO.VAL_BASE_COFINS_ST ValBaseCofinsSt,
                                                                   OSO.CORRETIVO Corretivo,
					                                               OSO.COD_BARRAS CodBarras,
                                                                   OSO.NRO_REQUISICAO_SERV NroRequisicaoServ  From OFI_SERVICO_OS OSO 
                        where EMPRESA  = :empresa
                        and REVENDA  = :revenda
                        and NRO_OS  = :nroOs  ",
                new {empresa, revenda, nroOs});
		}
	}
}
