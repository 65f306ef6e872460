/*
 * Filter for company and branch records by brand, holding a selection string, a multiple-choice
 * flag, an optional index and a user.
 */
namespace MelveLin.DTO.Models.Fabrica.Renault
{
    public class SelRegistroEmpresaRevendaMarcaModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string Selecionados { get; set; }
        public bool MultiplaEscolha { get; set; }
        public string Marca { get; set; }
        public int? Indice { get; set; }
        public int Usuario { get; set; }
    }
}
