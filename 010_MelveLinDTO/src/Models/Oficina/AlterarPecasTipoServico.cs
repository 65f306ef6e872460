/*
 * Pairs a TipoServicoOs code with a PoliticaPrecoPeca integer.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class AlterarPecasTipoServico
    {
        public string TipoServicoOs { get; set; }
        public int PoliticaPrecoPeca { get; set; }
    }
}
