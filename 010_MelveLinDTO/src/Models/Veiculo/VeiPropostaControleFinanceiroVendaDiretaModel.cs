namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiPropostaControleFinanceiroVendaDiretaModel
    {
        public string Veiculo { get; set; }
        public int Empresa { get; set; }
        public int Departamento { get; set; }
    }
}
