namespace MelveLin.DTO.Models.Contabilidade
{
    /// <summary>
    /// Departments chosen for one cost centre of a company and branch; the centre's links are
    /// rebuilt from this list.
    /// </summary>
    public class Departamentos
    {
        public int empresa { get; set; }
        public int revenda { get; set; }
        public int centroCusto { get; set; }
        public int[] departamento { get; set; }
    }
}
