/*
 * Represents a department row with its code, name and GerDepartamento, all held as strings.
 */
namespace MelveLin.DTO.Results.Pecas
{
    public class DepartamentoResult
    {
        public string Departamento { get; set; }

        public string Nome { get; set; }

        public string GerDepartamento { get; set; }
    }
}
