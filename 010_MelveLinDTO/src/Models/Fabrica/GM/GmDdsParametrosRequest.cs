namespace MelveLin.DTO.Models.Fabrica.GM
{
    /// <summary>
    /// The dealer whose GM DDS outbound files are fetched: its GMC_PARAMETRO row gives the URLs,
    /// keys and folders.
    /// </summary>
    public class GmDdsParametrosRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
    }
}
