using MelveLin.DTO.Models.Geral;
using MelveLin.Infra;
using MelveLin.Utils.Model;

namespace MelveLin.Utils.CNPComponentes
{
    public static partial class CNPUtils
    {
        #region ICMS retido (substituição tributária) e DIFAL

        /// <summary>
        /// ICMS retido (ST) of an item, by the basis of the CFO (paraIcmsRetido):
        /// 'V' the item value (plus IPI when somaIpiIcmsCalcST is "S") raised by the margin
        ///     (percentualMargemLucro), or only the average tax burden when PctCargaTribMedia is set;
        /// 'B' the base given in baseIcmsRetido;
        /// 'P' the rate difference: the own-operation base times (aliquotaIcms - icmsInterestadual);
        /// anything else gives no ST.
        /// pctBaseIcmsRetido (when above 0) is the share of the ST base that is taxed. The own
        /// ICMS is the own-operation base (valorTotalItemIcmsNormal, or the item value) times
        /// aliquotaIcms, and the ST is the base times aliquotaIcmsRetido less the own ICMS, never
        /// below zero. When ufCliente is given the caller has found that the state charges the
        /// ST through the DIFAL: the base is then the "base dupla", (value - own ICMS) / (1 -
        /// internal rate), the internal rate including the FCP rate when fcpCompoeDifal is 'S'.
        /// ValorFCP is the FCP-ST (aliqFCPST, or pctFECP when that is 0) over the ST base. The
        /// values are rounded to cents.
        /// </summary>
        public static ValoresIcmsRetidoModel CalculaValorICMSRetido(char? paraIcmsRetido, double valorIpi, double percentualMargemLucro, double baseIcmsRetido, double valorTotalItem, double aliquotaIcms, double aliquotaIcmsRetido, double icmsInterestadual, string ufRevenda, string suframa = "", double valorTotalItemIcmsNormal = 0, double PctCargaTribMedia = 0, bool utilizaSuframaNordeste = false, string somaIpiIcmsCalcST = "", double pctBaseIcmsRetido = 0, string ufCliente = "", double pctFECP = 0, char ehOrgaoPublico = 'N', bool somaICMSSTBasePCC = false, char fcpCompoeDifal = 'N', double aliqFCPST = 0)
        {
            var retorno = new ValoresIcmsRetidoModel();

            var baseOperacaoPropria = valorTotalItemIcmsNormal > 0 ? valorTotalItemIcmsNormal : valorTotalItem;
            var icmsProprio = baseOperacaoPropria * aliquotaIcms / 100;
            var valorOperacao = valorTotalItem + (string.Equals(somaIpiIcmsCalcST?.Trim(), "S", StringComparison.OrdinalIgnoreCase) ? valorIpi : 0);
            var aliquotaFcp = aliqFCPST > 0 ? aliqFCPST : pctFECP;

            double baseSt;
            double valorSt;

            switch (paraIcmsRetido)
            {
                case 'V':
                case 'B':
                    if (!string.IsNullOrWhiteSpace(ufCliente))
                    {
                        // DIFAL: base dupla, with the own ICMS taken out and the internal rate put in.
                        var aliquotaInterna = aliquotaIcmsRetido + (fcpCompoeDifal == 'S' ? aliquotaFcp : 0);
                        baseSt = aliquotaInterna < 100 ? (valorOperacao - icmsProprio) / (1 - aliquotaInterna / 100) : 0;
                        valorSt = baseSt * aliquotaIcmsRetido / 100 - icmsProprio;
                        break;
                    }

                    if (paraIcmsRetido == 'B')
                        baseSt = baseIcmsRetido;
                    else if (PctCargaTribMedia > 0)
                        baseSt = valorOperacao;
                    else
                        baseSt = valorOperacao * (1 + percentualMargemLucro / 100);

                    if (pctBaseIcmsRetido > 0)
                        baseSt = baseSt * pctBaseIcmsRetido / 100;

                    valorSt = paraIcmsRetido == 'V' && PctCargaTribMedia > 0
                        ? baseSt * PctCargaTribMedia / 100
                        : baseSt * aliquotaIcmsRetido / 100 - icmsProprio;
                    break;

                case 'P':
                    baseSt = baseOperacaoPropria;
                    valorSt = baseSt * (aliquotaIcms - icmsInterestadual) / 100;
                    icmsProprio = baseOperacaoPropria * icmsInterestadual / 100;
                    break;

                default:
                    return retorno;
            }

            if (valorSt < 0)
                valorSt = 0;

            retorno.BaseFIcmsRetido = RoundToCNP(baseSt, -2);
            retorno.ValorIcmsRetido = RoundToCNP(valorSt, -2);
            retorno.ValorIcmsOperacaoPropria = RoundToCNP(icmsProprio, -2);
            retorno.ValorFCP = RoundToCNP(baseSt * aliquotaFcp / 100, -2);

            return retorno;
        }

        /// <summary>
        /// ICMS retido of the own operation (SAC-6513): the base is the own-operation unit base
        /// (or, when it is 0, the item value) times the quantity, raised by the margin; the value
        /// is that base times the ST rate less the same rate over the own-operation base, never
        /// below zero. Rounded to cents.
        /// </summary>
        public static DadosIcmsRetidoOP CalculaValorICMSRetidoOP(double quantidade, double baseIcmsOperacaoPropria, double valorTotalItem, double pctMargemLucro, double aliquotaIcmsRetido)
        {
            var baseOperacao = baseIcmsOperacaoPropria > 0 ? baseIcmsOperacaoPropria * quantidade : valorTotalItem;
            var baseSt = baseOperacao * (1 + pctMargemLucro / 100);
            var valor = baseSt * aliquotaIcmsRetido / 100 - baseOperacao * aliquotaIcmsRetido / 100;

            return new DadosIcmsRetidoOP
            {
                BaseIcmsRetido = RoundToCNP(baseSt, -2),
                ValorIcmsRetido = RoundToCNP(Math.Max(valor, 0), -2)
            };
        }

        /// <summary>
        /// Whether the state (GER_ESTADO.ICMSST_PELA_DIFAL = 'S') charges the ST through the DIFAL.
        /// </summary>
        public static bool RetornaICMSSTPelaDIFAL(string uf)
        {
            return LeIndicadorEstado(uf, "select ICMSST_PELA_DIFAL from GER_ESTADO where UF = :uf") == 'S';
        }

        /// <summary>
        /// 'S' when the state's FCP rate makes part of the internal rate of the ST by DIFAL
        /// (GER_ESTADO.FCP_COMPOE_ICMSST_DIFAL), else 'N'.
        /// </summary>
        public static char RetornaFCPCompoeICMSSTDIFAL(string uf)
        {
            return LeIndicadorEstado(uf, "select FCP_COMPOE_ICMSST_DIFAL from GER_ESTADO where UF = :uf") == 'S' ? 'S' : 'N';
        }

        private static char LeIndicadorEstado(string uf, string sql)
        {
            if (string.IsNullOrWhiteSpace(uf))
                return 'N';

            using var dbContext = new MelveLinDbContextBuilder().Build();
            var valor = dbContext.ExecuteScalar<string>(sql, new { uf = uf.Trim() });

            return string.IsNullOrWhiteSpace(valor) ? 'N' : char.ToUpperInvariant(valor.Trim()[0]);
        }

        #endregion
    }
}
