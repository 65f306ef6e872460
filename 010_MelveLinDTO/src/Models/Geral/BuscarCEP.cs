namespace MelveLin.DTO.Models.Geral
{
    /// <summary>
    /// A postal code (CEP) to look up in FAT_CEP.
    /// </summary>
    public class BuscarCEP
    {
        public string Cep { get; set; }
    }
}
