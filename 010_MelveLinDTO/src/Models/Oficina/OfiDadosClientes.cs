namespace MelveLin.DTO.Models.Oficina
{
    /// <summary>
    /// The current owner of a chassis (OFI_FICHA_PROPRIETARIO joined to FAT_CLIENTE): code and name.
    /// </summary>
    public class OfiDadosClientes
    {
        public string Cliente { get; set; }
        public string Nome { get; set; }
    }
}
