/*
 * Three-level report payload: the request inherits InfoRevendaModel and adds a decimal TotalGeral
 * and a list of ConsultaAtendimentoVendedorModel groups, each with its own nullable TotalUsuario
 * and list of ConsultaAtendimentoModel rows. No list has an initialiser, so an unset Vendedores or
 * Atendimentos is null rather than empty.
 */
using Beltaro.Automotivo.Relatorios.DTO.Model;

namespace Beltaro.Automotivo.Relatorios.DTO.Requests
{
    public class CancelamentoAtendimentoRelatorioRequest : InfoRevendaModel
    {
        public decimal TotalGeral { get; set; }
        public List<ConsultaAtendimentoVendedorModel> Vendedores { get; set; }
    }

    public class ConsultaAtendimentoVendedorModel
    {
        public int Vendedor { get; set; }
        public string NomeVendedor { get; set; }
        public decimal? TotalUsuario { get; set; }
        public List<ConsultaAtendimentoModel> Atendimentos { get; set; }
    }

    public class ConsultaAtendimentoModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
        public DateTime DtaContato { get; set; }
        public string Nome { get; set; }
        /// <summary>
        /// Unlike the group's non-nullable Vendedor, the row-level seller number is nullable, so a
        /// row may carry none.
        /// </summary>
        public int? Vendedor { get; set; }
        public string NomeVendedor { get; set; }
        public string Placa { get; set; }
        public string Modelo { get; set; }
        public int Situacao { get; set; }
        public DateTime? DtaValidade { get; set; }
        public int? NroDias { get; set; }
        public decimal Valor { get; set; }
        public DateTime? DtaAgendamento { get; set; }
        public bool Sel { get; set; }
    }
}
