namespace MelveLin.DTO.Models.CRM
{
    public class SelRegistroCacQuestionarioRequest
    {
        public int Empresa { get; set; }
        public string MultiplaEscolha { get; set; }
    }
}
