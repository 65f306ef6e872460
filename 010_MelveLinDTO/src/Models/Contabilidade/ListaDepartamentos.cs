namespace MelveLin.DTO.Models.Contabilidade
{
    /// <summary>
    /// Active department of a branch (GER_DEPARTAMENTO): number and name.
    /// </summary>
    public class ListaDepartamentos
    {
        public int departamento { get; set; }
        public string nome { get; set; }
    }
}
