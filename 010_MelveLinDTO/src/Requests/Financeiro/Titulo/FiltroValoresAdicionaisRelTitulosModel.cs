/*
 * Settings for additional values on the títulos report: whether to print them, their origin enum,
 * and a nested ConsiderarNoPagamentoTitulo model.
 */
using MelveLin.DTO.Models.Relatorios.Titulos;

namespace MelveLin.DTO.Requests.Financeiro.Titulo
{
    public class FiltroValoresAdicionaisRelTitulosModel
    {
        public ConsiderarNoPagamentoTituloRelTitulosModel ConsiderarNoPagamentoTitulo { get; set; }
        public bool ImprimirValoresAdicionais { get; set; }
        public RelTitulosValoresAdicionaisOrigemEnum ValoresAdicionaisOrigem { get; set; }
    }
}
