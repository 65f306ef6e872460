/*
 * Carries the selected entries as one Selecionados string, plus Empresa.
 */
namespace MelveLin.DTO.Models.Fabrica.Ford
{
    public class SelRegistroForFornecedorModel
    {
        public string Selecionados { get; set; }
        public int Empresa { get; set; }
    }
}
