/*
 * Flat record joining invoice fields (NumeroNotaFiscal, SerieNotaFiscal, NfseChaveAcesso) with
 * Titulo, Duplicata and amount fields. ValTitulo is a non-nullable decimal, while ValPagamento,
 * ValDevolucao and Saldo are nullable, so a missing amount stays distinct from zero. Operacao is
 * also optional.
 */
namespace MelveLin.DTO.Models.Fabrica.Lorneren
{
    public class HonDuplicataModel
    {
        public int Empresa { get; set; }

        public int Revenda { get; set; }

        public int? Operacao { get; set; } 

        public int NumeroNotaFiscal { get; set; }

        public string SerieNotaFiscal { get; set; }

        public string NfseChaveAcesso { get; set; }

        public string TipoTransacao { get; set; }

        public int Contador { get; set; }

        public long Titulo { get; set; }

        public string Duplicata { get; set; }

        public string Tipo { get; set; }

        public string Status { get; set; }

        public decimal ValTitulo { get; set; }

        public decimal? ValPagamento { get; set; }

        public decimal? ValDevolucao { get; set; }

        public decimal? Saldo { get; set; }

        public string Historico { get; set; }

        public int Cliente { get; set; }

        public int Departamento { get; set; }
    }
}
