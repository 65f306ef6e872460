/*
 * Groups an AutoShop report's payment lines, parts and services as three sequences.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Oficina.Relatorios.AutoShop;

public interface IAutoShopRelatorio
{
    IEnumerable<IFormaPagamento> FormaPagamentos { get; set; }

    IEnumerable<IPeca> Pecas { get; set; }

    IEnumerable<IServico> Servicos { get; set; }
}
