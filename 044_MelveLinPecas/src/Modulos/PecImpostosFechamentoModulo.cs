/*
 * Works out withheld taxes and the PCC total (PIS, COFINS and CSLL) when a service order is
 * closed, all by queries through the inherited DbContext. The two CalculaImpostosRetidos methods
 * each add up one order's tax columns, from its parts table or its services table, into the same
 * model shape. CalculaPccNoEncerramentoDaOsPelaAnaliseDoFaturamento pulls the client's finalized
 * invoices (services, plus parts when the client flag asks for them), builds a CSLL base and a
 * PIS/COFINS base from them, and reads the dealer's rates. It then taxes both bases and caps the
 * total against the order value. The private helpers feed that method only, and the
 * transaction-type lookup stands apart from it.
 */
using Dapper;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Geral;
using MelveLin.Geral.Compartilhado;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Extensions;
using System.Collections.Generic;

namespace MelveLin.Pecas.Modulos
{
    public class PecImpostosFechamentoModulo : BaseModulo
    {
        public PecImpostosFechamentoModel CalculaImpostosRetidosNaOfiPecaOs(DadosIdentificacaoAtendimentoModel dadosOrigem, char tipoServico, string solicitacoesOs = null)
        {
            //ela recebe dados e não um identificador, pq pode ser que aqui ja tenhamos enviado
            //de uma origem diferente, alguns caso do webpecas onde recebemos a os e quero usar a os tbm usar para consulta de dados
            var considerarSolicitacaoEncerarPorSolicitacao = new FuncoesGerais().EncerrarOsPorSolicitacaoScania(dadosOrigem.Empresa, dadosOrigem.Revenda);
            var clausulaSolicitacoesOs = "";
            // The request filter needs both the dealer setting and a non-empty list; otherwise the
            // whole order is added up. The :solicitacoesOs parameter is always bound, even when
            // the clause is left out.
            if (considerarSolicitacaoEncerarPorSolicitacao && !string.IsNullOrEmpty(solicitacoesOs))
            {
                // Each row's NRO_SOLICITACAO is cast to text and wrapped in single quotes before
                // it is compared with the bound solicitacoesOs value, so that value must hold the
                // numbers in that quoted form.
                clausulaSolicitacoesOs = " AND CONCAT('''',CAST(NRO_SOLICITACAO AS VARCHAR(5)),'''') IN (:solicitacoesOs) ";
            }

            // An aggregate with no GROUP BY always returns one row. With no matching parts each
            // SUM is null and COALESCE gives 0. ValorPcc wraps the whole CSLL + PIS ST + COFINS ST
            // sum, so a null in any one of the three turns the total into 0. ISS and INSS columns
            // are fixed at 0 so that this query fills the same model as the services version.
            var sql = @"SELECT COALESCE (SUM(VAL_CSLL)+SUM(VAL_PIS_ST)+SUM(VAL_COFINS_ST), 0) ValorPcc,
                                0 ValorIssRetido,
                                COALESCE (SUM(VALOR_ICMS_RETIDO), 0) ValorIcmsRetido,
                                COALESCE (SUM(VAL_ICMS_COMO_DESCONTO), 0) ValorIcmsComoDesconto,
                                COALESCE (SUM(VAL_DESCONTO_IRRF), 0) ValorIr,
                                COALESCE (SUM(VAL_IPI), 0) ValorIpi,
                                0 ValorInssRetido,
                                COALESCE (SUM(VAL_RETENCAO_PIS), 0) ValorPisRetido,
                                COALESCE (SUM(VAL_RETENCAO_COFINS), 0) ValorCofinsRetido
                            FROM OFI_PECA_OS 
                            WHERE EMPRESA = :Empresa
                                AND REVENDA = :Revenda
                                AND NRO_OS = :Contato
                                AND TIPO_SERVICO IN (
                                    SELECT TIPO_SERVICO FROM OFI_TIPO_SERVICO 
                                    WHERE TIPO_SERVICO_OS = :Tipo)
                                " + clausulaSolicitacoesOs;

            // The anonymous object's property names bind the :Empresa, :Revenda, :Contato, :Tipo
            // and :solicitacoesOs markers by name. Contato is matched against NRO_OS.
            return DbContext.Obter<PecImpostosFechamentoModel>(
                sql,
                new
                {
                    Empresa = dadosOrigem.Empresa,
                    Revenda = dadosOrigem.Revenda,
                    Contato = dadosOrigem.Contato,
                    Tipo = tipoServico,
                    solicitacoesOs
                });
        }

        public PecImpostosFechamentoModel CalculaImpostosRetidosNaOfiServicoOs(DadosIdentificacaoAtendimentoModel dadosOrigem, char tipoServico, string solicitacoesOs = null)
        {
            //ela recebe dados e não um identificador, pq pode ser que aqui ja tenhamos enviado
            //de uma origem diferente, alguns caso do webpecas onde recebemos a os e quero usar a os tbm usar para consulta de dados
            var considerarSolicitacaoEncerarPorSolicitacao = new FuncoesGerais().EncerrarOsPorSolicitacaoScania(dadosOrigem.Empresa, dadosOrigem.Revenda);
            var clausulaSolicitacoesOs = "";
            if (considerarSolicitacaoEncerarPorSolicitacao && !string.IsNullOrEmpty(solicitacoesOs))
            {
                clausulaSolicitacoesOs = " AND CONCAT('''',CAST(NRO_SOLICITACAO AS VARCHAR(5)),'''') IN (:solicitacoesOs) ";
            }

            // Mirrors the parts query over OFI_SERVICO_OS. Here ISS and INSS retained are added
            // up, and the parts-only columns (ICMS, IPI, PIS/COFINS retention) are returned as 0.
            var sql = @"SELECT COALESCE (SUM(VAL_CSLL)+SUM(VAL_PIS_ST)+SUM(VAL_COFINS_ST), 0) ValorPcc,
                                COALESCE (SUM(VAL_ISS_RETIDO), 0) ValorIssRetido,
                                0 ValorIcmsRetido,
                                0 ValorIcmsComoDesconto,
                                COALESCE (SUM(VAL_DESCONTO_IRRF), 0) ValorIr,
                                0 ValorIpi,
                                COALESCE (SUM(VAL_INSS_RETIDO), 0) ValorInssRetido,
                                0 ValorPisRetido,
                                0 ValorCofinsRetido
                            FROM OFI_SERVICO_OS 
                            WHERE EMPRESA = :Empresa
                                AND REVENDA = :Revenda
                                AND NRO_OS = :Contato
                                AND TIPO_SERVICO IN (
                                    SELECT TIPO_SERVICO FROM OFI_TIPO_SERVICO 
                                    WHERE TIPO_SERVICO_OS = :Tipo)
                                " + clausulaSolicitacoesOs;

            return DbContext.Obter<PecImpostosFechamentoModel>(
                sql,
                new
                {
                    Empresa = dadosOrigem.Empresa,
                    Revenda = dadosOrigem.Revenda,
                    Contato = dadosOrigem.Contato,
                    Tipo = tipoServico,
                    solicitacoesOs
                });
        }

        /// <summary>
        /// Returns the PCC total for the client, built from two bases. The CSLL base
        /// (valorTotalNota) is retained ICMS plus the net value invoiced, less what was already
        /// PCC-based. The PIS/COFINS base (valorNotaTributaPisCofins) is the taxable TG base plus
        /// the PIS/COFINS-taxable invoiced value, less the ST base already paid. Franchises are
        /// taken off the TG base, and the parts franchise is also taken off the CSLL base when
        /// parts count. When the total would pass valorTotal, it is capped.
        /// </summary>
        public double CalculaPccNoEncerramentoDaOsPelaAnaliseDoFaturamento(
            PecFiltroPesquisaFaturamentoPccModel filtro,
            ClienteAtendimentoModel cliente,
            decimal valorTotal,
            decimal icmsRetidoParaSomarNaBasePcc,
            decimal totalAuxiliarServico,
            ValoresFranquiaPayhub valoresFranquia,
            decimal basePccPisCofinsStTg,
            bool servicoFora)
        {
            bool temValorBasePcc = false;
            bool servicoMaiorValorMinimo = true;
            // Seeding the total with retained ICMS makes that ICMS count in the CSLL base and in
            // each minimum-value comparison inside the loop.
            decimal valorTotalNota = icmsRetidoParaSomarNaBasePcc;
            decimal basePcc = 0;
            decimal basePisCofinsStPago = 0;
            decimal valorNotaTributaPisCofins = 0;

            var dadosFat = ListaDadosFaturamentoServicoParaAnalisePcc(filtro);

            // Parts invoices join the analysis only for clients flagged CalculaPccPecas. The same
            // flag also decides whether totalAuxiliarServico and the parts franchise change the
            // CSLL base further down.
            if (cliente.CalculaPccPecas)
            {
                var dadosPeca = ListaDadosFaturamentoPecasParaAnalisePcc(filtro);
                dadosFat.AddRange(dadosPeca);
            }

            foreach (var val in dadosFat)
            {
                // Sticky flag: once any row has PCC or ST already taxed, it stays true for the
                // remaining rows.
                if (val.ValorBasePcc > 0 || val.BasePisCofinsStPago > 0)
                {
                    temValorBasePcc = true;
                }

                valorTotalNota += val.ValorTotalNota;
                valorNotaTributaPisCofins += val.ValorNotaTributaPisCofins;
                if (val.ValorBasePcc > 0)
                {
                    basePcc += val.ValorBasePcc;
                }

                if (val.BasePisCofinsStPago > 0)
                {
                    basePisCofinsStPago += val.BasePisCofinsStPago;
                }

                // Compares the running total after each row, not the final one. Once the total
                // passes the client's minimum after some row that already had a base, the minimum
                // no longer exempts the order, even when later deductions bring the total back
                // under it.
                if (valorTotalNota > cliente.ValorBasePcc && temValorBasePcc)
                {
                    servicoMaiorValorMinimo = false;
                }
            }

            // Both franchises and the base already taxed as PCC come out of the TG base. For
            // example, 10000 - 500 (parts franchise) - 300 (services franchise) - 1200 = 8000.
            basePccPisCofinsStTg = basePccPisCofinsStTg - valoresFranquia.FranquiaPecas - valoresFranquia.FranquiaServico - basePcc;

            if (cliente.CalculaPccPecas)
            {
                //nesse caso estou somente jogando a franquia para o final
                valorTotalNota = valorTotalNota + totalAuxiliarServico - valoresFranquia.FranquiaPecas;
            }

            // The invoiced value that was already a PCC base is not taxed again for CSLL.
            valorTotalNota -= basePcc;

            // ST bases already paid are taken off the PIS/COFINS base. Continuing the example,
            // 8000 + 4000 taxable invoiced - 1500 ST paid = 10500.
            valorNotaTributaPisCofins = basePccPisCofinsStTg + valorNotaTributaPisCofins - basePisCofinsStPago;

            // Under the client's minimum, both bases are zeroed when no earlier crossing was seen
            // or the client is a public body. For example, a minimum of 5000 and a CSLL base of
            // 3000 with servicoMaiorValorMinimo still true gives a tax of 0.
            if (valorTotalNota < cliente.ValorBasePcc && (servicoMaiorValorMinimo || cliente.OrgaoPublico))
            {
                valorTotalNota = 0;
                valorNotaTributaPisCofins = 0;
            }

            var aliquotasRevenda = AliquotasPccRevenda(filtro.Empresa, filtro.Revenda);

            // PIS and COFINS use the PIS/COFINS base, and CSLL uses the invoiced CSLL base. Each
            // is worked out on its own, so the total is the sum of three separately handled
            // amounts.
            var valorPis = CalculaImpostoPcc(cliente.IncidePisSt, servicoFora, valorNotaTributaPisCofins, aliquotasRevenda.AliquotaPis);
            var valorCofins = CalculaImpostoPcc(cliente.IncideCofinsSt, servicoFora, valorNotaTributaPisCofins, aliquotasRevenda.AliquotaCofins);
            var valorCsll = CalculaImpostoPcc(cliente.IncideCsll, servicoFora, valorTotalNota, aliquotasRevenda.AliquotaCsll);
            var totalImposto = valorPis + valorCofins + valorCsll;
            // If the taxes would be more than the order's value, each base is worked back from
            // valorTotal by dividing it by the combined rate, less 1, and the taxes are computed
            // again. For example, with rates of 0.65 + 3 + 1 = 4.65%, a valorTotal of 465 gives
            // 465 / 0.0465 - 1 = 9999. Both bases are recomputed from valorTotal. The second
            // result is not checked against valorTotal again.
            if (totalImposto > valorTotal)
            {
                var totalAliquota = (aliquotasRevenda.AliquotaCofins + aliquotasRevenda.AliquotaCsll + aliquotasRevenda.AliquotaPis) / 100;
                valorTotalNota = (valorTotal / totalAliquota).Arredonda(2) - 1;
                valorNotaTributaPisCofins = valorTotalNota;
                valorPis = CalculaImpostoPcc(cliente.IncidePisSt, servicoFora, valorNotaTributaPisCofins, aliquotasRevenda.AliquotaPis);
                valorCofins = CalculaImpostoPcc(cliente.IncideCofinsSt, servicoFora, valorNotaTributaPisCofins, aliquotasRevenda.AliquotaCofins);
                valorCsll = CalculaImpostoPcc(cliente.IncideCsll, servicoFora, valorTotalNota, aliquotasRevenda.AliquotaCsll);
                totalImposto = valorPis + valorCofins + valorCsll;
            }
            // The decimal total is turned into double only at return. Callers receive double.
            return (double)totalImposto;
        }

        /// <summary>
        /// Reads the dealer's PIS ST, COFINS ST and CSLL rates as percentages. CalculaImpostoPcc
        /// and the cap in the caller both divide them by 100.
        /// </summary>
        private AliquotasPccRevendaModel AliquotasPccRevenda(int empresa, int revenda)
        {
            var sql = @"SELECT PCT_PIS_ST AliquotaPis,
                            PCT_COFINS_ST AliquotaCofins,
                            PCT_CSLL AliquotaCsll
                        FROM GER_REVENDA
                        WHERE EMPRESA = :Empresa
                            AND REVENDA = :Revenda
                            ";

            return DbContext.Obter<AliquotasPccRevendaModel>(sql, new { Empresa = empresa, Revenda = revenda });
        }

        /// <summary>
        /// The tax applies when the client has the tax's incidence flag or when servicoFora is set.
        /// Otherwise it is 0, whatever the base. 0.005 is added before Trunca(2): a base of 1000 at
        /// 0.65% gives 6.5 + 0.005 = 6.505, which is then passed to Trunca(2).
        /// </summary>
        private decimal CalculaImpostoPcc(bool incideImposto, bool servicoFora, decimal baseImposto, decimal aliquotaPercentual)
        {
            if (incideImposto || servicoFora)
            {
                return (baseImposto * aliquotaPercentual / 100 + 0.005m).Trunca(2);
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Gives one aggregated row, since there is no GROUP BY, over the client's finalized
        /// invoices of transaction type 'S' dated from DataInicio on. Only service lines whose
        /// order service type is marked TRIBUTA_PISST_COFINSST_CSLL (or has it null) count. All of
        /// that net value counts toward both bases, and no ST is paid on services.
        /// </summary>
        private List<PecFaturamentoPccModel> ListaDadosFaturamentoServicoParaAnalisePcc(PecFiltroPesquisaFaturamentoPccModel filtro)
        {
            var sql = @"SELECT 
                            SUM(FMS.VAL_NOTA_TOTAL) - SUM(coalesce(FMS.VAL_DESCONTO, 0)) ValorTotalNota,
                            SUM(FMS.VAL_NOTA_TOTAL) - SUM(coalesce(FMS.VAL_DESCONTO, 0)) ValorNotaTributaPisCofins,
                            SUM(coalesce(FMS.VAL_BASE_PCC, 0)) ValorBasePcc,
                            0 BasePisCofinsStPago
                        FROM FAT_MOVIMENTO_CAPA FMC
                            INNER JOIN FAT_MOVIMENTO_SERVICO FMS ON (
                                FMS.EMPRESA = FMC.EMPRESA
                                AND FMS.REVENDA = FMC.REVENDA
                                AND FMS.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL
                                AND FMS.SERIE_NOTA_FISCAL = FMC.SERIE_NOTA_FISCAL
                                AND FMS.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO
                                AND FMS.CONTADOR = FMC.CONTADOR
                            )
                            INNER JOIN FAT_TIPO_TRANSACAO FTT ON (
                                FTT.TIPO = 'S'
                                AND FTT.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO
                            )
                            INNER JOIN (SELECT OSO.EMPRESA, OSO.REVENDA, OSO.CONTATO, OSO.SERVICO 
                                FROM OFI_SERVICO_OS OSO 
                                INNER JOIN OFI_TIPO_SERVICO OTP ON (
                                    OTP.EMPRESA = OSO.EMPRESA
                                    AND OTP.REVENDA = OSO.REVENDA
                                    AND OTP.TIPO_SERVICO = OSO.TIPO_SERVICO
                                    AND COALESCE(OTP.TRIBUTA_PISST_COFINSST_CSLL, 'S') = 'S')
                                    GROUP BY OSO.EMPRESA, OSO.REVENDA, OSO.CONTATO, OSO.SERVICO
                                ) OSO1 ON (
                                OSO1.EMPRESA = FMS.EMPRESA
                                AND OSO1.REVENDA = FMS.REVENDA
                                AND OSO1.CONTATO = FMC.CONTATO
                                AND OSO1.SERVICO = FMS.SERVICO
                            )
                        WHERE FMC.EMPRESA = :Empresa
                            AND FMC.REVENDA = :Revenda
                            AND FMC.DTA_ENTRADA_SAIDA >= :DataInicio
                            AND FMC.STATUS = 'F'
                        ";

            // The appended filter follows the WHERE text. It picks either the billing client or
            // the invoice client column, so the same :Cliente value can select different invoices.
            if (filtro.UsaClienteFaturamento)
            {
                sql += "AND FMC.CLIENTE_FATURAMENTO = :Cliente ";
            }
            else
            {
                sql += "AND FMC.CLIENTE = :Cliente ";
            }

            // The whole filter object is the parameter source, so its property names must match
            // :Empresa, :Revenda, :DataInicio and :Cliente.
            return DbContext.ObterLista<PecFaturamentoPccModel>(sql, filtro);
        }

        /// <summary>
        /// Parts version of the same analysis. The net value counts toward the PIS/COFINS base only
        /// when the summed PIS base is positive. When any PIS ST was charged, the ST base already
        /// paid is the summed ST base if positive, or else the net value.
        /// </summary>
        private List<PecFaturamentoPccModel> ListaDadosFaturamentoPecasParaAnalisePcc(PecFiltroPesquisaFaturamentoPccModel filtro)
        {
            var sql = @"SELECT 
                            COALESCE(SUM(FMI.VAL_TOTAL_NOTA_ITEM) - SUM(coalesce(FMI.VAL_DESCONTO, 0)), 0) ValorTotalNota,
                            (
                                CASE WHEN SUM(COALESCE(FMI.BASE_PIS, 0)) > 0
                                    THEN COALESCE(SUM(FMI.VAL_TOTAL_NOTA_ITEM) - SUM(coalesce(FMI.VAL_DESCONTO, 0)), 0) 
                                    ELSE 0
                                END
                            )
                            ValorNotaTributaPisCofins,
                            SUM(coalesce(FMI.VAL_BASE_PCC, 0)) ValorBasePcc,
                            (
                                CASE WHEN SUM(coalesce(FMI.VAL_PIS_SUBTRIBUTARIA, 0)) > 0 
                                    THEN (
                                        CASE WHEN SUM(coalesce(FMI.VAL_BASE_PIS_ST, 0)) > 0 
                                            THEN SUM(coalesce(FMI.VAL_BASE_PIS_ST , 0)) 
                                            ELSE COALESCE(SUM(FMI.VAL_TOTAL_NOTA_ITEM) - SUM(coalesce(FMI.VAL_DESCONTO, 0)), 0) 
                                        END
                                    ) 
                                    ELSE 0 
                                END
                            ) 
                            BasePisCofinsStPago
                        FROM FAT_MOVIMENTO_CAPA FMC
                            INNER JOIN FAT_MOVIMENTO_ITEM FMI ON (
                                FMI.EMPRESA = FMC.EMPRESA
                                AND FMI.REVENDA = FMC.REVENDA
                                AND FMI.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL
                                AND FMI.SERIE_NOTA_FISCAL = FMC.SERIE_NOTA_FISCAL
                                AND FMI.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO
                                AND FMI.CONTADOR = FMC.CONTADOR
                            )
                            INNER JOIN FAT_TIPO_TRANSACAO FTT ON (
                                FTT.TIPO = 'S'
                                AND FTT.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO
                            )
                            INNER JOIN (SELECT OPO.EMPRESA, OPO.REVENDA, OPO.CONTATO, OPO.ITEM_ESTOQUE, OPO.TIPO_SERVICO 
                                FROM OFI_PECA_OS OPO 
                                INNER JOIN OFI_TIPO_SERVICO OTP ON (
                                    OTP.EMPRESA = OPO.EMPRESA
                                    AND OTP.REVENDA = OPO.REVENDA
                                    AND OTP.TIPO_SERVICO = OPO.TIPO_SERVICO
                                    AND COALESCE(OTP.TRIBUTA_PISST_COFINSST_CSLL, 'S') = 'S')
                                    GROUP BY OPO.EMPRESA, OPO.REVENDA, OPO.CONTATO, OPO.ITEM_ESTOQUE, OPO.TIPO_SERVICO
                                ) OPO1 ON (
                                    OPO1.EMPRESA = FMI.EMPRESA
                                    AND OPO1.REVENDA = FMI.REVENDA
                                    AND OPO1.CONTATO = FMC.CONTATO
                                    AND OPO1.ITEM_ESTOQUE = FMI.ITEM_ESTOQUE
                                )
                        WHERE FMC.EMPRESA = :Empresa
                            AND FMC.REVENDA = :Revenda
                            AND FMC.DTA_ENTRADA_SAIDA >= :DataInicio
                            AND FMC.STATUS = 'F'
                        ";

            if (filtro.UsaClienteFaturamento)
            {
                sql += "AND FMC.CLIENTE_FATURAMENTO = :Cliente ";
            }
            else
            {
                sql += "AND FMC.CLIENTE = :Cliente ";
            }

            return DbContext.ObterLista<PecFaturamentoPccModel>(sql, filtro);
        }

        /// <summary>
        /// Reads the PIS/COFINS switches of one invoice transaction type. No other method of this
        /// class calls it.
        /// </summary>
        public ParametrosPccFatTipoTransacaoModel ConsultaParametrosPccFatTipoTransacao(string tipoTransacao)
        {
            var sql = @"SELECT FTT.CALCULA_PIS_COFINS CalculaPisCofins,
                            FTT.ISENTO_PIS_COFINS_PECAS IsentoPisCofinsPecas,
                            FTT.EXCLUIR_ICMS_BASE_PIS_COFINS ExcluirIcmsBasePisCofins,
                            FTT.EXCLUIR_FCP_BASE_PIS_COFINS ExcluirFcpBasePisCofins
                        FROM FAT_TIPO_TRANSACAO FTT 
                        WHERE FTT.TIPO_TRANSACAO = :tipoTransacao ";

            return DbContext.Obter<ParametrosPccFatTipoTransacaoModel>(sql,
                new
                {
                    tipoTransacao = tipoTransacao
                }
            );
        }

    }

}
