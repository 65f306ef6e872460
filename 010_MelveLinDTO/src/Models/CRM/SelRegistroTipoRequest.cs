namespace MelveLin.DTO.Models.CRM
{
    /// <summary>
    /// Type selection request carrying only the Empresa code.
    /// </summary>
    public class SelRegistroTipoRequest
    {
        public int Empresa { get; set; }
    }
}
