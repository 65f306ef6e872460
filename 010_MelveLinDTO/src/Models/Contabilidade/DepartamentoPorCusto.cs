namespace MelveLin.DTO.Models.Contabilidade
{
    /// <summary>
    /// Link of a department to a cost centre (CTB_REL_CCUSTO_DEPTO).
    /// </summary>
    public class DepartamentoPorCusto
    {
        public int Departamento { get; set; }
        public int CentroCusto { get; set; }
    }
}
