/*
 * Defines a filter by Empresa with optional NumeroNotaFiscal, SerieNotaFiscal or Chassi, plus
 * input shapes for individual note lines. ResultadoNotaVei extends the input shape with Modelo,
 * NovoUsado and ValorVeiculo. No class here has validation attributes.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class AlteraRevendaFiltro
    {
        public int Empresa { get; set; }

        /// <summary>
        /// NumeroNotaFiscal is nullable so a filter can leave the number out. The input models
        /// below hold it as non-nullable int.
        /// </summary>
        public int? NumeroNotaFiscal { get; set; }

        public string SerieNotaFiscal { get; set; }

        public string Chassi { get; set; }
    }

    public class VeiAlteraRevendaEntradaModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int NumeroNotaFiscal { get; set; }
        public string SerieNotaFiscal { get; set; }
        public string Transacao { get; set; }
        public int Contador { get; set; }
        public string Chassi { get; set; }
        public int Operacao { get; set; }
        public int? FatOperacao { get; set; }
        public int? RevendaCompromisso { get; set; }
    }

    /// <summary>
    /// Shares its first six properties with VeiAlteraRevendaEntradaModel but has Ordem in place of
    /// Chassi and the operation fields. It is not that class's base; ResultadoNotaVei derives from
    /// VeiAlteraRevendaEntradaModel instead.
    /// </summary>
    public class VeiAlteraRevendaEntradaBaseModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int NumeroNotaFiscal { get; set; }
        public string SerieNotaFiscal { get; set; }
        public string Transacao { get; set; }
        public int Contador { get; set; }
        public int Ordem { get; set; }
    }

    public class ResultadoNotaVei : VeiAlteraRevendaEntradaModel
    {
        public string Modelo { get; set; }
        public char? NovoUsado { get; set; }
        public double? ValorVeiculo { get; set; }
    }
}
