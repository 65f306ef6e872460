namespace MelveLin.DTO.Models.CRM
{
    /// <summary>
    /// A client's phones, e-mails and CPF/CNPJ (FAT_CLIENTE with FAT_PESSOA_FISICA/JURIDICA), as the
    /// contact screens check them before a new contact is sent to the maker.
    /// </summary>
    public class DadosCliente
    {
        public long? Telefone { get; set; }
        public long? Celular { get; set; }
        public string EmailCasa { get; set; }
        public string EmailTrabalho { get; set; }
        public string FJ { get; set; }
        public string CPFCNPJ { get; set; }
    }
}
