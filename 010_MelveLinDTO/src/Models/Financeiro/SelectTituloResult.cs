/*
 * A flat search result row for a title: key fields and operation, display texts for bank, origin,
 * customer name, department and user, then dates, value and status.
 */
namespace MelveLin.DTO.Models.Financeiro
{
    public class SelectTituloResult
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Operacao { get; set; }
        public string Duplicata { get; set; }
        public long Titulo { get; set; }
        public int Cliente { get; set; }
        public string Tipo { get; set; }
        /// <summary>
        /// Banco is a string here, unlike the int? bank of FinTituloModel.
        /// </summary>
        public string Banco { get; set; }
        public string DescricaoOrigem { get; set; }
        public string Nome { get; set; }
        public string DescricaoDepartamento { get; set; }
        public DateTime DataEmissao { get; set; }
        public DateTime DataVencimento { get; set; }
        public decimal ValorTitulo { get; set; }
        public string Status { get; set; }
        public string Usuario { get; set; }
    }
}
