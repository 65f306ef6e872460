/*
 * Checks a payment entry and throws a BeltaroException with status 412 at the first broken rule.
 * Days and date are required only when the condition type's text is not found in "FVDAT". The PAC
 * number is required only when the caller asks for it. Any given date must not be before today.
 */
using System;
using System.Linq;
using MelveLin.DTO.Interfaces.Pecas;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.Pecas.Compartilhado;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using Core = MelveLin.DTO.Models.Pecas.Compartilhado;

namespace MelveLin.Pecas.Compartilhado.Modulos
{
    public partial class FormasPagamentoModulo : BaseModulo, IFormasPagamentoModulo
    {
        #region Metodos Privados

        private void ValidaPagamento(Core.ValorPagamentoRequest item, bool requisitarNroPac)
        {
            // Substring test: a type rendered as "V" or "DA" is found and skips the day and date
            // checks.
            if (!"FVDAT".Contains(((PecConsultaCondicoesPagamentoAtendimentoBalcaoModel)item.CondicaoSelecionada).TipoPagamento.ToString()))
            {
                if (!item.NumeroDeDias.HasValue)
                    throw new BeltaroException(String.Format("O campo {0} deve ser preenchido.", "Nro.Dias"), null, 412, "", null);

                if (!item.DataPagamento.HasValue)
                    throw new BeltaroException("Data informada menor que a data de processamento.", null, 412, "", null);
            }

            if (requisitarNroPac && string.IsNullOrEmpty(item.NumeroPAC))
                throw new BeltaroException(String.Format("O campo {0} deve ser preenchido.", "Nro.PAC"), null, 412, "", null);

            if (item.DataPagamento.HasValue)
            {
                // Only the date parts are compared, so a payment dated today passes and one dated
                // yesterday fails.
                if (item.DataPagamento.Value.Date < DateTime.Now.Date)
                    throw new BeltaroException("Data informada menor que a data de processamento.", null, 412, "", null);
            }
        }

        #endregion
    }
}
