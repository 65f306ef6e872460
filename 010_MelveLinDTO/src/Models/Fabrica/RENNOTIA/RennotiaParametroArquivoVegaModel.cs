/*
 * Carries the Vega settings pair: the code is capped at 5 characters and the counter may be null.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    public class RennotiaParametroArquivoVegaModel
    {
        [MaxLength(5)]
        public string CodigoConcessaoVega { get; set; }

        public int? ContadorArquivoVega { get; set; }
    }
}
