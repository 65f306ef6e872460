

/*
 * Holds a formatted code and company name together with the selected Empresa and Revenda.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class RetornaEmpresasFiliaisImportacaoNotaFiscalResult
    {
        public int CodigoSelecaoFormatado { get; set; }
        public string RazaoSocialFormatada { get; set; }
        public int EmpresaSelecionada { get; set; }
        public int RevendaSelecionada { get; set; }
    }
}
