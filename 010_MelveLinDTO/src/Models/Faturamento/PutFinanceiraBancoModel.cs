namespace MelveLin.DTO.Models.Faturamento
{
    public class PutFinanceiraBancoModel
    {
        public string Banco { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
    }
}
