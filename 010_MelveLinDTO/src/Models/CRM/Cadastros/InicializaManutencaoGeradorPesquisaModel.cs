/*
 * Carries a CheckResgate string and a FontePagadora bool.
 */
namespace MelveLin.DTO.Models.CRM.Cadastros
{
    public class InicializaManutencaoGeradorPesquisaModel
    {
        public string CheckResgate { get; set; }
        public bool FontePagadora { get; set; }
    }
}
