/*
 * Search result row for an atendimento, with keys, dates, situation, vehicle data and money
 * values. The three computed totals treat a missing parts or service value as zero, so they never
 * return null.
 */
namespace MelveLin.DTO.Results.Oficina.Atendimento
{
    public class ProcurarAtendimentoResult
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Contato { get; set; }
        public int Cliente { get; set; }
        public string Placa { get; set; }
        public string Vendedor { get; set; }
        public int Situacao { get; set; }
        public string DescricaoSituacao { get; set; }
        public DateTime Data { get; set; }
        public DateTime? DataAgendamento { get; set; }
        public decimal? ValorPecas { get; set; }
        public decimal? CustoPecas { get; set; }
        public decimal? ValorServicos { get; set; }
        public decimal? CustoServicos { get; set; }
        /// <summary>
        /// A service type of 'I' leaves the service value out, while a null type counts it.
        /// Example: parts 200 and services 80 give 280 for type 'B' and 200 for type 'I'.
        /// </summary>
        public decimal? ValorTotal => (ValorPecas ?? 0) + (TipoServicoOs == 'I' ? 0 : (ValorServicos ?? 0));
        /// <summary>
        /// Applies the same 'I' rule to costs, so that type also drops the service cost.
        /// </summary>
        public decimal? CustoTotal => (CustoPecas ?? 0) + (TipoServicoOs == 'I' ? 0 : (CustoServicos ?? 0));
        /// <summary>
        /// Continuing the example with costs of 120 for parts and 50 for services, type 'B' gives
        /// 280 - 170 = 110.
        /// </summary>
        public decimal? Lucro => (ValorTotal ?? 0) - (CustoTotal ?? 0);
        public int? NroOs { get; set; }
        public int? NroOrcamento { get; set; }
        public string DesModelo { get; set; }
        public long? Kilometragem { get; set; }
        public string SituacaoChecklist { get; set; }
        public bool Finalizado { get; set; }
        public char? TipoServicoOs { get; set; }
        public char Origem { get; set; }
        public string Nome { get; set; }
        public int UsuarioAbriu { get; set; }
        public string UsuarioAbriuNome { get; set; }
        public DateTime? DtaOrcamento { get; set; }
        public bool OperacaoPresencial { get; set; }
        public decimal? ValorDescontoPecas { get; set; }
        public decimal? ValorDescontoServicos { get; set; }
        public decimal? ValorUnit { get; set; }
        public decimal? ValorServicosSemDesconto { get; set; }
    }
}
