/*
 * An engineering detail that adds its full and short descriptions to the key.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class OfiDetalhamentoEngenhariaModel : OfiDetalhamentoEngenhariaBaseModel
    {
        public string DesDetalhamentoCompleta { get; set; }
        public string DesDetalhamentoresumida { get; set; }
    }
}
