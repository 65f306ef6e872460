/*
 * TipoServico, ModeloServico and Chassi strings with an optional PoliticaPreco that is null when
 * absent.
 */
namespace MelveLin.DTO.Requests.Oficina.CDT
{
    public class RetornoServicoCdtMecanico
    {
        public string TipoServico { get; set; }

        public string ModeloServico { get; set; }

        public int? PoliticaPreco { get; set; }

        public string Chassi { get; set; }
    }
}
