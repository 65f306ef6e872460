/*
 * Pairs a TipoUso code with its DesTipoUso text as two strings.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class ComboVeiTipoUsoModel
    {
        public string TipoUso { get; set; }

        public string DesTipoUso { get; set; }
    }
}
