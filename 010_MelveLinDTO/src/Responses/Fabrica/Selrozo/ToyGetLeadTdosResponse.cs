namespace MelveLin.DTO.Responses.Fabrica.Selrozo
{
    public class ToyGetLeadTdosResponse
    {
        public string Veiculos { get; set; }
        public string Id { get; set; }
        public string Telefone { get; set; }
        public DateTime DataCriacao { get; set; }
        public string Ofertas { get; set; }
        public string MidiaAtracao { get; set; }
        public int IdVendedor { get; set; }
        public string NomeCompleto { get; set; }
        public string Email { get; set; }
        public string Comentarios { get; set; }
        public string Celular { get; set; }
        public string CpfCnpj { get; set; }
        public bool ClienteSelrozo { get; set; }
        public string Endereco { get; set; }
        public string Fornecedor { get; set; }
    }
}
