/*
 * Groups five parameter sets. StarClassVendaPecas, StarClassVendaPecasVans and DecaVendaVeiculos
 * share one type, and none of the five is initialized, so each is null until assigned.
 */
namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    public class DadosPadraoParametrosModel
    {
        public ParametrosWebServiceConcenssionariaModel StarClassVendaPecas { get; set; }
        public ParametrosWebServiceConcenssionariaModel StarClassVendaPecasVans { get; set; }
        public ParametrosWebServiceConcenssionariaModel DecaVendaVeiculos { get; set; }
        public ParametrosSwtVarejoModel SwtVarejo { get; set; }
        public ParametrosPosVendaPesquisaMercadoMraModel PosVendaPesquisaMercadoMra { get; set; }
    }
}
