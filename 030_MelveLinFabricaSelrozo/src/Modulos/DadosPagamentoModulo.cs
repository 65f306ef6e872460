/*
 * Loads the payment lines of a vehicle proposal, split the way a sales order prints them:
 * own-resources payments, the financed payment, other-type payments, trade-in vehicles, and a
 * per-condition total. Each query shares one FROM and one WHERE template with the same company,
 * dealer, proposal and final-negotiation filter. The select list is chosen by database dialect
 * because string concatenation differs between Oracle and SQL Server. Inside a negotiation with a
 * financing company, the highest-numbered payment is treated as the financed one. The other
 * queries exclude that payment, and GetFinanciamento returns only it.
 */
using MelveLin.DTO.Models.Fabrica.Selrozo;
using MelveLin.Infra;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MelveLin.Fabrica.Selrozo.Modulos
{
    public class DadosPagamentoModulo : BaseModulo
    {
        /// <summary>
        /// Oracle form of the payment list. For consortium conditions the description is extended
        /// with group, quota, administrator code and administrator name using the || operator.
        /// </summary>
        private const string SQL_SELECT_PAGAMENTO_ORACLE = @" SELECT PAG.NUMERO_PAGAMENTO as numeropagamento,
                                                       CASE
		                                                 WHEN COALESCE(FCP.CONSORCIO_VEICULO,'N') = 'S' THEN 
	                                                        FCP.DES_CONDICAO || ' Grupo: ' || CAST(VN.GRUPO_CONSORCIO_NEGOC AS VARCHAR(6)) || ' Cota: ' || CAST(VN.COTA_CONSORCIO_NEGOC AS VARCHAR(6)) || ' Administradora: ' ||CAST(VN.ADMINISTRADORA_CONSORCIO_NEGOC AS VARCHAR(8))|| '-'||CAST(FC.NOME  AS VARCHAR(70))
		                                                 ELSE FCP.DES_CONDICAO
	                                                   END descpagamento,
                                                       PAG.IDENTIFICACAO as identificacao,
                                                       PAG.VAL_PAGAMENTO as valorpagamento,
                                                       PAG.DTA_VENCIMENTO as DataVencimento ";

        /// <summary>
        /// SQL Server form of the same list, built with +. The administrator name is wrapped in
        /// COALESCE because, under the default null handling, + with a null from the outer join
        /// would turn the whole description null.
        /// </summary>
        private const string SQL_SELECT_PAGAMENTO_SQLSERVER = @" SELECT PAG.NUMERO_PAGAMENTO as numeropagamento,
                                                           CASE
		                                                     WHEN COALESCE(FCP.CONSORCIO_VEICULO,'N') = 'S' THEN 
	                                                            FCP.DES_CONDICAO + ' Grupo: ' + CAST(VN.GRUPO_CONSORCIO_NEGOC AS VARCHAR(6)) + ' Cota: ' + CAST(VN.COTA_CONSORCIO_NEGOC AS VARCHAR(6)) + ' Administradora: ' + CAST(VN.ADMINISTRADORA_CONSORCIO_NEGOC AS VARCHAR(8)) + '-'+COALESCE(CAST(FC.NOME  AS VARCHAR(70)),'')
		                                                     ELSE FCP.DES_CONDICAO
	                                                       END descpagamento,
                                                           PAG.IDENTIFICACAO as identificacao,
                                                           PAG.VAL_PAGAMENTO as valorpagamento,
                                                           PAG.DTA_VENCIMENTO as DataVencimento ";

        /// <summary>
        /// FAT_CLIENTE is outer joined on the consortium administrator, so payments without an
        /// administrator still come back.
        /// </summary>
        private const string SQL_FROM_PAGAMENTO = @"  FROM VEI_PAGAMENTO PAG
                                             inner join VEI_PROPOSTA PRO on PAG.EMPRESA = PRO.EMPRESA AND PAG.REVENDA = PRO.REVENDA AND PAG.PROPOSTA = PRO.PROPOSTA
                                             inner join FAT_CONDICAO_PAGAMENTO FCP on FCP.EMPRESA = PAG.EMPRESA and FCP.CONDICAO = PAG.CONDICAO
                                             inner join VEI_NEGOCIACAO VN on VN.EMPRESA = PAG.EMPRESA and VN.REVENDA = PAG.REVENDA and VN.PROPOSTA = PAG.PROPOSTA and VN.NEGOCIACAO = PAG.NEGOCIACAO 
                                             left outer join FAT_CLIENTE FC on FC.CLIENTE = VN.ADMINISTRADORA_CONSORCIO_NEGOC ";

        /// <summary>
        /// String.Format fills the ids into {0}, {1} and {2}. When PRO.NEGOCIACAO_FINAL is null,
        /// negotiation 1 is used, so a proposal with no final negotiation still lists its first
        /// negotiation's payments.
        /// </summary>
        private const string SQL_WHERE_PAGAMENTO = @" WHERE PRO.EMPRESA = {0} AND PRO.REVENDA = {1} AND PRO.PROPOSTA = {2} AND PAG.NEGOCIACAO = coalesce(PRO.NEGOCIACAO_FINAL,1) ";

        /// <summary>
        /// AND binds tighter than OR. With a financing company, every payment except the
        /// highest-numbered one passes. Without one (null), only payment numbers above zero pass. A
        /// FINANCEIRA of zero or below meets neither branch, so its rows drop. Example: financed
        /// payments 1, 2 and 3 keep 1 and 2.
        /// </summary>
        private const string SQL_AND_NOT_FINANCIAMENTO = @" and ((VN.FINANCEIRA > 0 and PAG.NUMERO_PAGAMENTO <> (select max(PAG2.NUMERO_PAGAMENTO)
                                                                                                           from VEI_PAGAMENTO PAG2
                                                                                                          where PAG2.EMPRESA = PAG.EMPRESA
                                                                                                            and PAG2.REVENDA = PAG.REVENDA
                                                                                                            and PAG2.PROPOSTA = PAG.PROPOSTA
                                                                                                            and PAG2.NEGOCIACAO = PAG.NEGOCIACAO)
                                                         ) or VN.FINANCEIRA is null and PAG.NUMERO_PAGAMENTO > 0) ";

        /// <summary>
        /// Payments linked to an appraisal (AVALIACAO above zero) are left out here. GetUsados
        /// returns exactly those rows.
        /// </summary>
        private const string SQL_AND_NOT_AVALIACAO = @" and coalesce(PAG.AVALIACAO,0) <= 0 ";

        /// <summary>
        /// This older query compares directly with PRO.NEGOCIACAO_FINAL, with no fallback to 1, so
        /// a null final negotiation matches no payment. The description comes from the payment
        /// itself, not from the condition.
        /// </summary>
        public List<DadosPagamentoModel> Get(int empresa, int revenda, int proposta)
        {
            string SQL = @"
                        SELECT 
                            PAG.NUMERO_PAGAMENTO as numeropagamento,
                            PAG.DES_PAGAMENTO as descpagamento,
                            PAG.IDENTIFICACAO as identificacao,
                            PAG.VAL_PAGAMENTO as valorpagamento,
                            PAG.DTA_VENCIMENTO as DataVencimento
                        FROM VEI_PAGAMENTO PAG, VEI_PROPOSTA PRO 
                        WHERE PAG.EMPRESA = PRO.EMPRESA 
                          AND PAG.REVENDA = PRO.REVENDA 
                          AND PAG.PROPOSTA = PRO.PROPOSTA 
                          AND PAG.NEGOCIACAO = PRO.NEGOCIACAO_FINAL 
            ";
            SQL += $" AND PRO.EMPRESA = {empresa} AND PRO.REVENDA = {revenda} AND PRO.PROPOSTA = {proposta} ";

            return base.DbContext.ObterLista<DadosPagamentoModel>(SQL);
        }

        /// <summary>
        /// Own-resources payments are every payment of the final negotiation except type 'O', the
        /// financed last payment and trade-ins. Example: financed payments 1, 2 and 3, where
        /// payment 2 is of type 'O', return only payment 1 here. Payment 2 goes to GetOutros and
        /// payment 3 to GetFinanciamento.
        /// </summary>
        public List<DadosPagamentoModel> GetRecursosProprios(int empresa, int revenda, int proposta)
        {
            try
            {
                string SQL = base.DbContext.IsOracle() ? SQL_SELECT_PAGAMENTO_ORACLE : SQL_SELECT_PAGAMENTO_SQLSERVER;

                SQL += SQL_FROM_PAGAMENTO + 
                       String.Format(SQL_WHERE_PAGAMENTO, empresa, revenda, proposta) + 
                       @" and FCP.TIPO_PAGTO not in ('O') and ((VN.FINANCEIRA > 0 and PAG.NUMERO_PAGAMENTO <> (select max(PAG2.NUMERO_PAGAMENTO)
                                                                                                           from VEI_PAGAMENTO PAG2
                                                                                                          where PAG2.EMPRESA = PAG.EMPRESA
                                                                                                            and PAG2.REVENDA = PAG.REVENDA
                                                                                                            and PAG2.PROPOSTA = PAG.PROPOSTA
                                                                                                            and PAG2.NEGOCIACAO = PAG.NEGOCIACAO)
                                                         ) or VN.FINANCEIRA is null and PAG.NUMERO_PAGAMENTO > 0) " +
                       SQL_AND_NOT_AVALIACAO;

                return base.DbContext.ObterLista<DadosPagamentoModel>(SQL);
            }
            catch (Exception ex)
            {
                // Callers see a context prefix followed by the original message, as a plain
                // Exception.
                throw new Exception("Falha ao carregar pagamento Recursos Próprios. " + ex.Message);
            }

        }

        /// <summary>
        /// Returns a single record: the financing company's name, joined through VN.FINANCEIRA,
        /// with the highest-numbered payment's due date and value and the negotiation's instalment
        /// count and value. Inner joins plus FINANCEIRA above zero mean there is no row when the
        /// negotiation has no financing.
        /// </summary>
        public DadosPagamentoFinanciamentoModel GetFinanciamento(int empresa, int revenda, int proposta)
        {
            try
            {
                string SQL = @"SELECT FC.NOME as NomeFinanceira,
                                   PAG.DTA_VENCIMENTO as DataVencimento,
                                   PAG.VAL_PAGAMENTO as ValPagamento,
                                   VN.VAL_PARCELAS as ValParcelas,
                                   VN.QTD_PARCELAS as QtdParcelas
                              FROM VEI_PAGAMENTO PAG
                             inner join VEI_PROPOSTA PRO on PAG.EMPRESA = PRO.EMPRESA AND PAG.REVENDA = PRO.REVENDA AND PAG.PROPOSTA = PRO.PROPOSTA
                             inner join VEI_NEGOCIACAO VN on VN.EMPRESA = PAG.EMPRESA and VN.REVENDA = PAG.REVENDA and VN.PROPOSTA = PAG.PROPOSTA and VN.NEGOCIACAO = PAG.NEGOCIACAO
                             inner join FAT_CLIENTE FC on FC.CLIENTE = VN.FINANCEIRA " +
           String.Format(SQL_WHERE_PAGAMENTO, empresa, revenda, proposta) + SQL_AND_NOT_AVALIACAO + @"and VN.FINANCEIRA > 0 
                            and PAG.NUMERO_PAGAMENTO = (select max(PAG2.NUMERO_PAGAMENTO) 
                                                          from VEI_PAGAMENTO PAG2
                                                         where PAG2.EMPRESA = PAG.EMPRESA
                                                           and PAG2.REVENDA = PAG.REVENDA
                                                           and PAG2.PROPOSTA = PAG.PROPOSTA
                                                           and PAG2.NEGOCIACAO = PAG.NEGOCIACAO) ";

                return base.DbContext.Obter<DadosPagamentoFinanciamentoModel>(SQL);
            }
            catch (Exception ex)
            {
                throw new Exception("Falha ao carregar pagamento Financiamento. " + ex.Message);
            }
        }

        /// <summary>
        /// The mirror of GetRecursosProprios. It applies the same financing and appraisal
        /// exclusions but keeps only type 'O' conditions, so together the two cover every
        /// non-financed, non-trade-in payment.
        /// </summary>
        public List<DadosPagamentoModel> GetOutros(int empresa, int revenda, int proposta)
        {
            try
            {
                string SQL = base.DbContext.IsOracle() ? SQL_SELECT_PAGAMENTO_ORACLE : SQL_SELECT_PAGAMENTO_SQLSERVER;

                SQL += SQL_FROM_PAGAMENTO + 
                       String.Format(SQL_WHERE_PAGAMENTO, empresa, revenda, proposta) + @" AND FCP.TIPO_PAGTO = 'O' and ((VN.FINANCEIRA > 0 and PAG.NUMERO_PAGAMENTO <> (select max(PAG2.NUMERO_PAGAMENTO)
                                                                                                           from VEI_PAGAMENTO PAG2
                                                                                                          where PAG2.EMPRESA = PAG.EMPRESA
                                                                                                            and PAG2.REVENDA = PAG.REVENDA
                                                                                                            and PAG2.PROPOSTA = PAG.PROPOSTA
                                                                                                            and PAG2.NEGOCIACAO = PAG.NEGOCIACAO)
                                                         ) or VN.FINANCEIRA is null and PAG.NUMERO_PAGAMENTO > 0) " +
                       SQL_AND_NOT_AVALIACAO;

                return base.DbContext.ObterLista<DadosPagamentoModel>(SQL);
            }
            catch (Exception ex)
            {
                throw new Exception("Falha ao carregar pagamento Outros. " + ex.Message);
            }

        }

        /// <summary>
        /// Trade-in vehicles are payments whose AVALIACAO is above zero, joined to the appraisal
        /// record for the vehicle details. The colour is outer joined, so an appraisal without a
        /// colour match still appears, with a null colour.
        /// </summary>
        public List<DadosPagamentoUsadoModel> GetUsados(int empresa, int revenda, int proposta)
        {
            try
            {
                string SQL = @"SELECT VA.RENAVAM,
                                   VA.MODELO,
                                   PAG.VAL_PAGAMENTO as ValPagamento,
                                   VA.ANO_FABRICACAO as AnoFabricacao,
                                   VA.ANO_MODELO as AnoModelo,
                                   VC.DES_COR as Cor,
                                   VA.COMBUSTIVEL,
                                   VA.PLACA,
                                   VA.PORTAS,
                                   VA.CHASSI,
                                   VA.KILOMETRAGEM
                              FROM VEI_PAGAMENTO PAG
                             inner join VEI_PROPOSTA PRO on PAG.EMPRESA = PRO.EMPRESA AND PAG.REVENDA = PRO.REVENDA AND PAG.PROPOSTA = PRO.PROPOSTA
                             inner join VEI_AVALIACAO VA on VA.EMPRESA = PAG.EMPRESA and VA.AVALIACAO = PAG.AVALIACAO
                              left join VEI_COR VC on VC.EMPRESA = VA.EMPRESA and VC.COR = VA.COR " +
                       String.Format(SQL_WHERE_PAGAMENTO, empresa, revenda, proposta) + @" and coalesce(PAG.AVALIACAO,0) > 0 ";

                return base.DbContext.ObterLista<DadosPagamentoUsadoModel>(SQL);
            }
            catch (Exception ex)
            {
                throw new Exception("Falha ao carregar pagamento Usados. " + ex.Message);
            }

        }

        /// <summary>
        /// Sums the payment value per condition description across the whole final negotiation,
        /// including financed and trade-in payments. Conditions that share a description merge into
        /// one line. Example: two payments of 1000 and 500 under the same description give one line
        /// of 1500.
        /// </summary>
        public List<DadosPagamentoResumoModel> GetResumo(int empresa, int revenda, int proposta)
        {
            try
            {
                string SQL = @"SELECT FCP.DES_CONDICAO as DesCondicao,
                                   sum(PAG.VAL_PAGAMENTO) as ValPagamento
                              FROM VEI_PAGAMENTO PAG
                             inner join VEI_PROPOSTA PRO on PAG.EMPRESA = PRO.EMPRESA AND PAG.REVENDA = PRO.REVENDA AND PAG.PROPOSTA = PRO.PROPOSTA
                             inner join FAT_CONDICAO_PAGAMENTO FCP on FCP.EMPRESA = PAG.EMPRESA and FCP.CONDICAO = PAG.CONDICAO " +
           String.Format(SQL_WHERE_PAGAMENTO, empresa, revenda, proposta) + " group by FCP.DES_CONDICAO";

                return base.DbContext.ObterLista<DadosPagamentoResumoModel>(SQL);
            }
            catch (Exception ex)
            {
                throw new Exception("Falha ao carregar Resumo dos pagamentos. " + ex.Message);
            }
        }

    }
}
