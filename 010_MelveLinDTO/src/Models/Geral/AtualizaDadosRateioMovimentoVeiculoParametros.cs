/*
 * Holds the six-field key shared with AtualizaImpostoNotaModel plus an Ordem value. All are
 * non-nullable, so unset numbers read 0 and unset strings read null.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class AtualizaDadosRateioMovimentoVeiculoParametros
    {
        public int Empresa { get; set; }

        public int Revenda { get; set; }

        public string TipoTransacao { get; set; }

        public long NumeroNotaFiscal { get; set; }

        public string SerieNotaFiscal { get; set; }

        public int Contador { get; set; }

        public int Ordem { get; set; }
    }
}
