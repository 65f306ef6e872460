/*
 * Returns an optional department number and whether its field is editable.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class BuscaDepTransacaoResult
    {
        public bool DepartamentoEnabled { get; set; }
        public int? Departamento { get; set; }
    }
}
