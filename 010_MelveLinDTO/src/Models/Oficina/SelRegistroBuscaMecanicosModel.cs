/*
 * Two strings, EmpresaRevenda and Selecionados, for a mechanic search selection.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class SelRegistroBuscaMecanicosModel
    {
        public string EmpresaRevenda { get; set; }
        public string Selecionados { get; set; }
    }
}
