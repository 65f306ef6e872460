/*
 * Carries Empresa, a MultiplaEscolha switch and Selecionados as one string.
 */
namespace MelveLin.DTO.Models.CRM.Cadastros
{
    public class SelRegistroCacStatusContato
    {
        public int Empresa { get; set; }
        public bool MultiplaEscolha { get; set; }
        public string Selecionados { get; set; }
    }
}
