namespace MelveLin.DTO.Models.VeiCoresInternas
{
    /// <summary>
    /// Which brand-specific inputs the interior colour screen shows: MarcaMITS is true only for a
    /// branch of brand "MITS".
    /// </summary>
    public class VeiMarcaCorInterna
    {
        public bool MarcaMITS { get; set; }
    }
}
