/*
 * FiltroInicializaModel adds Usuario to Empresa and Revenda and is the base of AlterarCdtModel.
 * InicializaModel holds three independent bool flags.
 */
namespace MelveLin.DTO.Requests.Oficina.CDT
{
    public class FiltroInicializaModel : BaseManutencaoCdtModel
    {
        [System.ComponentModel.DataAnnotations.Required]
        public int Usuario { get; set; }
    }

    public class InicializaModel
    {
        public bool ValidaEngAdc { get; set; }

        public bool ValidaSeq { get; set; }

        public bool ValidaTpr { get; set; }
    }
}
