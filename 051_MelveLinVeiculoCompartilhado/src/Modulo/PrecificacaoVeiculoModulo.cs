using System;
using MelveLin.DTO.Interfaces.VeiculoCompartilhado;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Veiculo.Modulo;

namespace MelveLin.VeiculoCompartilhado.Modulo
{
    /// <summary>
    /// Pricing of a vehicle sold to a company of the group (FAT_PESSOA_JURIDICA.EH_EMPRESA_DO_GRUPO)
    /// under a transaction valued by "Valor da Operação/Precificação" (FAT_TIPO_TRANSACAO.VALORIZACAO
    /// 'F'). The price is worked out as the group-company price of parts
    /// (SelPecaPaiModulo.MontaPrecoComExclusaoICMSPisCofins), with the vehicle's figures of
    /// CustoVeiculoModel: the accounting cost less the ICMS "outros" and ICMS ST of the last entry
    /// note, grossed up so that the sale's ICMS (rate of the chosen CFOP) and PIS/COFINS (rates of
    /// the dealership, on the sale value) are covered.
    /// </summary>
    public class PrecificacaoVeiculoModulo : BaseModulo, IPrecificacaoVeiculoModulo
    {
        public PrecificacaoVeiculoModulo() : this(null)
        {
        }

        public PrecificacaoVeiculoModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        /// <summary>
        /// CalcularPrecificacao when the client is a company of the group, a vehicle is given and
        /// the transaction, when one is given, is valued by pricing ('F'); without a transaction
        /// only the client and the vehicle count.
        /// </summary>
        public PrecificacaoRetornoModel VerificaPrecificacao(VerificaPrecificacaoVeiculoModel request)
        {
            var resultado = new PrecificacaoRetornoModel();

            string empresaGrupo = DbContext.ObterScalar<string>(@"SELECT FPJ.EH_EMPRESA_DO_GRUPO
                                                                    FROM FAT_PESSOA_JURIDICA FPJ
                                                                   INNER JOIN FAT_CLIENTE FC ON (FPJ.CLIENTE = FC.CLIENTE)
                                                                   WHERE FC.CLIENTE = :Cliente
                                                                     AND FC.FISJUR  = 'J'", new { request.Cliente });
            resultado.ClienteEmpresaGrupo = empresaGrupo == "S";

            if (!string.IsNullOrEmpty(request.Transacao))
            {
                string valorizacao = DbContext.ObterScalar<string>(@"SELECT VALORIZACAO
                                                                       FROM FAT_TIPO_TRANSACAO
                                                                      WHERE TIPO_TRANSACAO = :Transacao", new { request.Transacao });
                resultado.ValorizacaoTransacaoPrecificacao = valorizacao == "F";
            }

            resultado.CalcularPrecificacao = resultado.ClienteEmpresaGrupo
                                             && !string.IsNullOrEmpty(request.Veiculo)
                                             && (string.IsNullOrEmpty(request.Transacao) || resultado.ValorizacaoTransacaoPrecificacao);

            return resultado;
        }

        /// <summary>
        /// The flags of VerificaPrecificacao and, when they let pricing run, ValorPrecificacao for
        /// the chosen transaction, destination tax code and CFOP. As for parts, a destination tax
        /// code with substitution (GER_CODIGO_TRIBUTACAO.SUBSTITUICAO 'S') in the dealership's own
        /// state only grosses the cost up, without taking the entry note's ICMS off.
        /// </summary>
        public PrecificacaoRetornoModel BuscaPrecificacaoVeiculo(PrecificacaoVeiculoModel request)
        {
            var resultado = VerificaPrecificacao(request);
            if (!resultado.CalcularPrecificacao)
                return resultado;

            var custo = ObterCustoVeiculo(request);

            decimal aliquotaIcms = DbContext.ObterScalar<decimal?>(@"SELECT CASE
                                                                              WHEN COALESCE(CALC_ICMS_DIFER_NT201305, 'N') = 'S'
                                                                                THEN ALIQUOTA_ICMS - (ALIQUOTA_ICMS * (ALIQ_DIFERIMENTO_ICMS / 100))
                                                                              ELSE ALIQUOTA_ICMS
                                                                            END
                                                                       FROM FAT_CODFISCAL_OPERACAO
                                                                      WHERE EMPRESA = :Empresa
                                                                        AND REVENDA = :Revenda
                                                                        AND CODFISCAL_OPERACAO = :CodigoFiscal",
                new { request.Empresa, request.Revenda, request.CodigoFiscal }) ?? 0;

            var revenda = GerRevendaModulo.BuscaAliquotasPisCofins(request.Empresa, request.Revenda);

            string substituicao = DbContext.ObterScalar<string>(@"SELECT COALESCE(SUBSTITUICAO, 'N')
                                                                    FROM GER_CODIGO_TRIBUTACAO
                                                                   WHERE EMPRESA = :Empresa
                                                                     AND CODIGO_TRIBUTACAO = :CodigoTributacao",
                new { request.Empresa, request.CodigoTributacao });

            string ufRevenda = revenda.Uf;
            string ufCliente = new FatClienteModulo(DbContext).ObterClienteSimplificado(request.Cliente)?.UfEntrega;
            if (string.IsNullOrEmpty(ufCliente))
                ufCliente = ufRevenda;

            // Share of the sale value left after ICMS, PIS and COFINS, e.g. 12% + 1,65% + 7,6%
            // leaves 0,7875.
            decimal baseSemImpostos = (100 - aliquotaIcms - (decimal)revenda.PctPis - (decimal)revenda.PctCofins) / 100;

            decimal valorVenda = (substituicao == "S" && ufCliente == ufRevenda)
                ? custo.CustoContabil / baseSemImpostos
                : (custo.CustoContabil - (custo.IcmsOutrosNotaEntrada + custo.IcmsStNotaEntrada)) / baseSemImpostos;

            resultado.ValorPrecificacao = Math.Round(valorVenda, 2);
            return resultado;
        }

        /// <summary>
        /// Accounting cost of the vehicle and the ICMS "outros" and ICMS ST of its last finished
        /// normal entry note at the dealership (FAT_MOVIMENTO_VEICULO), 0 when it has none.
        /// </summary>
        private CustoVeiculoModel ObterCustoVeiculo(VerificaPrecificacaoVeiculoModel request)
        {
            var veiculo = new VeiVeiculoModulo(DbContext).ObterVeiculo(request.Empresa, request.Veiculo);

            var notaEntrada = DbContext.Obter<CustoVeiculoModel>(@"SELECT COALESCE(FMV.VALOR_ICMS_AUX_OUTROS, 0) IcmsOutrosNotaEntrada,
                                                                         COALESCE(FMV.VAL_ICMS_RETIDO, 0) IcmsStNotaEntrada
                                                                    FROM FAT_MOVIMENTO_VEICULO FMV
                                                                   INNER JOIN FAT_MOVIMENTO_CAPA FMC
                                                                      ON (FMV.EMPRESA = FMC.EMPRESA)
                                                                     AND (FMV.REVENDA = FMC.REVENDA)
                                                                     AND (FMV.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL)
                                                                     AND (FMV.SERIE_NOTA_FISCAL = FMC.SERIE_NOTA_FISCAL)
                                                                     AND (FMV.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO)
                                                                     AND (FMV.CONTADOR = FMC.CONTADOR)
                                                                   INNER JOIN FAT_TIPO_TRANSACAO FTT
                                                                      ON (FMV.TIPO_TRANSACAO = FTT.TIPO_TRANSACAO)
                                                                   WHERE FMV.EMPRESA = :Empresa
                                                                     AND FMV.REVENDA = :Revenda
                                                                     AND FMV.VEICULO = :Veiculo
                                                                     AND FTT.TIPO = 'E'
                                                                     AND FMC.STATUS = 'F'
                                                                     AND FTT.SUBTIPO_TRANSACAO = 'N'
                                                                     AND FMC.OPERACAO = (SELECT MAX(FMC2.OPERACAO)
                                                                                           FROM FAT_MOVIMENTO_VEICULO FMV2
                                                                                          INNER JOIN FAT_MOVIMENTO_CAPA FMC2
                                                                                             ON (FMV2.EMPRESA = FMC2.EMPRESA)
                                                                                            AND (FMV2.REVENDA = FMC2.REVENDA)
                                                                                            AND (FMV2.NUMERO_NOTA_FISCAL = FMC2.NUMERO_NOTA_FISCAL)
                                                                                            AND (FMV2.SERIE_NOTA_FISCAL = FMC2.SERIE_NOTA_FISCAL)
                                                                                            AND (FMV2.TIPO_TRANSACAO = FMC2.TIPO_TRANSACAO)
                                                                                            AND (FMV2.CONTADOR = FMC2.CONTADOR)
                                                                                          INNER JOIN FAT_TIPO_TRANSACAO FTT2
                                                                                             ON (FMV2.TIPO_TRANSACAO = FTT2.TIPO_TRANSACAO)
                                                                                          WHERE FMV2.EMPRESA = :Empresa
                                                                                            AND FMV2.REVENDA = :Revenda
                                                                                            AND FMV2.VEICULO = :Veiculo
                                                                                            AND FTT2.TIPO = 'E'
                                                                                            AND FMC2.STATUS = 'F'
                                                                                            AND FTT2.SUBTIPO_TRANSACAO = 'N')",
                new { request.Empresa, request.Revenda, request.Veiculo });

            var custo = notaEntrada ?? new CustoVeiculoModel();
            custo.CustoContabil = veiculo?.ValCustoContabil ?? 0;
            return custo;
        }
    }
}
