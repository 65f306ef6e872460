namespace MelveLin.DTO.Models.Geral
{
    /// <summary>
    /// Key of a customer address in FAT_CLIENTE_ENDERECO: customer and address number.
    /// </summary>
    public class FatClienteEnderecoBaseModel
    {
        public int Cliente { get; set; }
        public int NroEndereco { get; set; }
    }
}
