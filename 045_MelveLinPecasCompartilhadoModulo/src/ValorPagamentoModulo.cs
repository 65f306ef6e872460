/*
 * Supports a payment-value screen in three ways: it decides which inputs are enabled for a payment
 * condition, reads the base date of a movement, and converts between a percentage of an
 * outstanding difference and an amount. RetornaValorAlterado(request) adds any additional fee to
 * the difference and then delegates to the decimal overload. That overload returns a two-decimal
 * invariant string, which the caller turns back into a double. RetornaNumeroDiasDeAcordoComAData
 * converts between a payment date and a day count relative to today.
 */
using MelveLin.DTO.Requests.BeltaroPromo.Motor;
using MelveLin.DTO.Results.BeltaroPromo.Motor;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System;
using System.Net;
using MelveLin.Utils.CNPComponentes;
using MelveLin.DTO.Models.Pecas.Compartilhado;
using MelveLin.Faturamento.Modulo;

namespace MelveLin.Pecas.Compartilhado.Modulos
{
    public class ValorPagamentoModulo : BaseModulo
    {
        /// <summary>
        /// The PAC flag is looked up once and copied into every returned model. A TipoPagamento
        /// letter outside FVDAT, N and P is replaced by the condition's type before the checks, and
        /// that replacement is written back into item. Letters in FVDAT disable both the day and
        /// date inputs. Every other case enables them with Percentual 100, and the TEF-homologated
        /// or 'P' case also sets NumeroDias to zero.
        /// </summary>
        public ValidacaoInputsValorPagamentoModel ValidacaoBotoes(ValorPagamentoModel item, int condicao)
        {
            var formasPagamentoModulo = new FormasPagamentoModulo();
            var fatCondicoesPagamentoModulo = new FatCondicoesPagamentoModulo();
            bool numeroPAC = formasPagamentoModulo.RequisitarNumeroPac(item.Empresa, condicao);

            if (!"FVDATNP".Contains(item.TipoPagamento.ToString()))
            {
                item.TipoPagamento = fatCondicoesPagamentoModulo.ObterTipoPagamento(item.Empresa, condicao);
            }

            if ("FVDAT".Contains(item.TipoPagamento.ToString()))
            {
                return new ValidacaoInputsValorPagamentoModel() { NumeroDiasHabilitado = false, DataPagamentoHabilitado = false, Percentual = 100, NumeroPAC = numeroPAC };
            }

            if (GerRevendaModulo.HomologadoTEF(item.Empresa, item.Revenda) || item.TipoPagamento == 'P')
            {
                return new ValidacaoInputsValorPagamentoModel() { NumeroDiasHabilitado = true, DataPagamentoHabilitado = true, Percentual = 100, NumeroDias = 00000000, NumeroPAC = numeroPAC };
            }

            if (item.TipoPagamento == 'N')
            {
                return new ValidacaoInputsValorPagamentoModel() { NumeroDiasHabilitado = true, DataPagamentoHabilitado = true, Percentual = 100, NumeroPAC = numeroPAC };
            }

            return new ValidacaoInputsValorPagamentoModel() { NumeroDiasHabilitado = true, DataPagamentoHabilitado = true, Percentual = 100, NumeroPAC = numeroPAC };
        }

        public DateTime? RetornaData(ValorPagamentoRequest item, OfiFormaPagamentoModel dadosCondicaoPagamento)
        {
            // The TIPO of the transaction type decides the path: for 'S', no date is looked up and
            // null is returned.
            char tipoMovimentoStr = DbContext.ExecuteScalar<char>($"SELECT TIPO FROM FAT_TIPO_TRANSACAO WHERE TIPO_TRANSACAO = :TipoTransacao", item);
            string? retornoData = null;

            if (tipoMovimentoStr != 'S')
            {
                // DataBasePagamento picks the column: 'D' reads DTA_DOCUMENTO, 'E' or 'P' read
                // DTA_ENTRADA_SAIDA, and any other value leaves retornoData null so the method
                // returns null. The interpolated column name comes only from these literals.
                if (dadosCondicaoPagamento.DataBasePagamento == 'D')
                {
                    retornoData = " DTA_DOCUMENTO ";
                }

                if (dadosCondicaoPagamento.DataBasePagamento == 'E' || dadosCondicaoPagamento.DataBasePagamento == 'P')
                {
                    retornoData = " DTA_ENTRADA_SAIDA ";
                }

                if (!string.IsNullOrEmpty(retornoData))
                {
                    // Empresa, Revenda and TipoTransacao are bound from item; the filter has no
                    // document number.
                    return DbContext.ExecuteScalar<DateTime>($"SELECT {retornoData} from FAT_MOVIMENTO_CAPA where EMPRESA = :Empresa and REVENDA = :Revenda and TIPO_TRANSACAO = :TipoTransacao", item);
                }
            }

            return null;
        }

        /// <summary>
        /// A positive Percentual means an amount is computed from it; otherwise Valor is used to
        /// compute a percentage. Example: Percentual 10, Diferenca 200 and a fee of 50 give
        /// Diferenca 250, and the result is Valor 25 with Percentual 0.
        /// </summary>
        public BeltaroPromoMotorPagamentoResult RetornaValorAlterado(BeltaroPromoMotorPagamentoRequest request)
        {
            //Verificação se será calculado o valor com base no percentual ou valor
            bool isPercentual = request.Percentual > 0;

            //Verificação de qual valor será usado.
            double valor = isPercentual ? request.Percentual : request.Valor;

            var dadosTaxaAdicional = request.CondicaoSelecionada;
            // The fee is added to request.Valores.Diferenca in place, and that same Valores object
            // is returned, so the caller also sees the increased difference.
            if (!(dadosTaxaAdicional is null) && dadosTaxaAdicional.ValorTaxaAdicional > 0)
                request.Valores.Diferenca += (decimal)dadosTaxaAdicional.ValorTaxaAdicional!.Value;

            double valorRetorno = new ValorPagamentoModulo().RetornaValorAlterado((decimal)valor, request.Valores.Diferenca, isPercentual).Replace(".", ",").ToDouble();
            return new BeltaroPromoMotorPagamentoResult()
            {
                Valores = request.Valores,
                Percentual = isPercentual ? 00000000 : valorRetorno,
                Valor = isPercentual ? valorRetorno : 00000000
            };
        }

        /// <summary>
        /// With percentual true, valor is a percentage and an amount comes back. With false, valor
        /// is an amount and a percentage comes back. Both results are rounded to two decimals with
        /// a dot as separator.
        /// </summary>
        public string RetornaValorAlterado(decimal valor, decimal diferenca, bool percentual)
        {
            if (percentual)
            {
                return MudaValorDeAcordoComPercentual(valor, diferenca);
            }

            return MudaPercentualDeAcordoComValor(valor, diferenca);
        }

        public string MudaValorDeAcordoComPercentual(decimal percentual, decimal diferenca)
        {
            return ((decimal)(diferenca * percentual) / 100).ToString("F2", System.Globalization.CultureInfo.InvariantCulture);
        }

        public string MudaPercentualDeAcordoComValor(decimal valor, decimal diferenca)
        {
            // Example: valor 50 over diferenca 200 gives 25.00. A diferenca of zero makes the
            // decimal division throw DivideByZeroException.
            return ((decimal)(valor * 100) / diferenca).ToString("F2", System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The result is an int day count when a date is given, or a DateTime when only the day
        /// count is given, hence the object return type. A date wins when both arrive, dates before
        /// today are rejected, and with neither an exception is thrown. Example: a date three days
        /// ahead returns 3, while numeroDias 3 returns now plus three days, keeping the current
        /// time of day.
        /// </summary>
        public object? RetornaNumeroDiasDeAcordoComAData(DateTime? dataPagamento, int? numeroDias)
        {
            if (dataPagamento.HasValue)
            {
                if (dataPagamento.Value.Date < DateTime.Now.Date)
                {
                    throw new BeltaroException($"Data informada menor que a data de processamento.", HttpStatusCode.PreconditionFailed);
                }

                return (int)dataPagamento.Value.Subtract(DateTime.Today).TotalDays;
            }
            else if (numeroDias.HasValue)
                return DateTime.Now.AddDays(numeroDias.Value);

            throw new BeltaroException("Necessário enviar a data do pagamento ou o número de dias");
        }
    }
}
