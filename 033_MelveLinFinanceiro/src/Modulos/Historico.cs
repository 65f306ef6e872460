/*
 * Holds the values of one title and formats them two ways: a readable summary of the title and a
 * semicolon-separated line that also includes company, branch and Tipo, which the constructor sets
 * to "CR".
 */
using MelveLin.DTO.Models.Veiculo;

namespace MelveLin.Financeiro.Modulos
{
    public class Historico
    {
        public int Empresa { get; set; }
        public int RevendaPagamento { get; set; }
        public decimal Titulo { get; set; }
        public string Duplicata { get; set; }
        public string NomeCliente { get; set; }
        public decimal dLcVal { get; set; }
        public int Cliente { get; set; }
        public string HistoricoTituloString => $"Nr.:{Titulo}-{Duplicata} - {NomeCliente} - Val.: {dLcVal}";
        /// <summary>
        /// Values are joined in fixed order; with Empresa 1, RevendaPagamento 2, Titulo 100,
        /// Duplicata "A", NomeCliente "X", Tipo "CR" and dLcVal 50 the result is
        /// "1;2;100;A;X;CR;50".
        /// </summary>
        public string HistoricoString => $"{Empresa};{RevendaPagamento};{Titulo};{Duplicata};{NomeCliente};{Tipo};{dLcVal}";
        public Historico() => Tipo = "CR";

        public string Tipo { get; set; }
    }
}
