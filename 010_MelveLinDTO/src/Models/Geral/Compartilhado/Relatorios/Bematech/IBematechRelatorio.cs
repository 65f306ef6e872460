/*
 * Groups a Bematech report's payment lines, parts and services as three sequences of the
 * interfaces beside it.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Geral.Compartilhado.Relatorios.Bematech;

public interface IBematechRelatorio
{
    IEnumerable<IFormaPagamento> FormaPagamentos { get; set; }

    IEnumerable<IPeca> Pecas { get; set; }

    IEnumerable<IServico> Servicos { get; set; }
}
