/*
 * Carries a MultiplaEscolha switch, Selecionados as one string, and Empresa.
 */
namespace MelveLin.DTO.Models.CRM.Cadastros
{
    public class SelRegistroCacTipoTrafegoRequest
    {
        public bool MultiplaEscolha { get; set; }
        public string Selecionados { get; set; }
        public int Empresa { get; set; }
    }
}
