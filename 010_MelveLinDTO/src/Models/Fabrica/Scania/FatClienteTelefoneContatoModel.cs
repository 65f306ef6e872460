namespace MelveLin.DTO.Models.Fabrica.Scania
{
    /// <summary>
    /// The contact phone FatClienteModulo.BuscaTelefoneContato reads: name, area code and number
    /// (with the extension after " - " when it is the landline of a FAT_CLIENTE_CONTATO row).
    /// </summary>
    public class FatClienteTelefoneContatoModel
    {
        public string NomeContato { get; set; }
        public int? DddContato { get; set; }
        public string TelefoneContato { get; set; }
    }
}
