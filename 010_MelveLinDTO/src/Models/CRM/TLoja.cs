namespace MelveLin.DTO.Models.CRM
{
    /// <summary>
    /// The company and branch whose telephone exchange settings are in use.
    /// </summary>
    public class TLoja
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
    }
}
