/*
 * Returns a TipoServico, an int Kit and a Maodeobra value together.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class RetornaInfoTipoRevisaoResult
    {
        public string TipoServico { get; set; }
        public int Kit { get; set; }
        public string Maodeobra { get; set; }
    }
}
