/*
 * Holds FatMovimentoCapaModel's fields except DtaEntradaSaida and Contato, without its Range or
 * MaxLength limits, so negative numbers or a longer SerieNotaFiscal still validate.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Geral
{
    public class DeletaFatMovimentoCapaModel
    {

        public int Empresa { get; set; }

        public int Revenda { get; set; }

        public long NumeroNotaFiscal { get; set; }

        public string SerieNotaFiscal { get; set; }

        public string TipoTransacao { get; set; }

        public int Contador { get; set; }
    }
}
