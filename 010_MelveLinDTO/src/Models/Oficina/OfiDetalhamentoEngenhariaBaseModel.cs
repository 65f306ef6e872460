/*
 * The key of an engineering detail: the company plus the detail code.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class OfiDetalhamentoEngenhariaBaseModel
    {
        public int Empresa { get; set; }
        public string DetalhamentoEngenharia { get; set; }
    }
}
