/*
 * One kit service priced by time: ValorTotal is UnidadeTempo times ValorUnitario, so 1.5 units at
 * 80 give 120.0.
 */
namespace MelveLin.DTO.Models.Fabrica.DRARORO
{
    public class ServicoMobileModel
    {
        public int Servico { get; set; }
        public string MaoDeObra { get; set; }
        public decimal UnidadeTempo { get; set; }
        public decimal ValorUnitario { get; set; }
        public string Descricao { get; set; }
        public decimal ValorTotal => UnidadeTempo * ValorUnitario;
    }
}
