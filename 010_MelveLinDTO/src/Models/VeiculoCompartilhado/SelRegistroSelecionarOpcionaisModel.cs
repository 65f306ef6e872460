/*
 * Holds input for choosing optional items. The selection arrives as one string, and no member
 * carries validation attributes.
 */
namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class SelRegistroSelecionarOpcionaisModel
    {
        public int AnoMod { get; set; }
        public char? Edicao { get; set; }
        public int EmpresaContato { get; set; }
        public string CodModelo { get; set; }
        public string Selecionados { get; set; }
    }
}
