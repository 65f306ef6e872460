namespace MelveLin.DTO.Models.Geral
{
    public class FatClienteEnderecoCompletoModel
    {
        public int Cliente { get; set; }
        public int NroEndereco { get; set; }
    }
}
