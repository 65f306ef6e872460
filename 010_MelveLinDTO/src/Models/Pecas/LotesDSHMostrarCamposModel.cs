/*
 * Holds two boolean flags that stay false unless they are set.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class LotesDSHMostrarCamposModel
    {
        public bool DesabilitarLoteCompras { get; set; }

        public bool DesabilitarQuantidadeMultimarcas { get; set; }
    }
}
