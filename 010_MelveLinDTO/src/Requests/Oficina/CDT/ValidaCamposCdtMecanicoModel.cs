/*
 * GravarServico, NroLancamento and HoraMaquina, with no validation attributes.
 */
namespace MelveLin.DTO.Requests.Oficina.CDT
{
    public class ValidaCamposCdtMecanicoModel
    {
        public bool GravarServico { get; set; }

        public int NroLancamento { get; set; }

        public string HoraMaquina { get; set; }
    }
}
