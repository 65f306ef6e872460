namespace MelveLin.DTO.Models.VeiCoresInternas
{
    /// <summary>
    /// A colour of the DENATRAN table: two-digit code and name.
    /// </summary>
    public class CodigoDenatram
    {
        public string CodigoCor { get; set; }
        public string Descricao { get; set; }
    }
}
