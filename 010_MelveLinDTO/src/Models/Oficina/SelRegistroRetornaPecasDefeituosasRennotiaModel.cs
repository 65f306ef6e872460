/*
 * Carries Empresa and Revenda codes plus a Selecionados string listing the selected records.
 */
namespace MelveLin.DTO.Models.Oficina
    {
    public class SelRegistroRetornaPecasDefeituosasRennotiaModel
        {
        
        public int Empresa { get; set; }
        
        public int Revenda { get; set; }

        public string Selecionados { get; set; }
        }
    }
