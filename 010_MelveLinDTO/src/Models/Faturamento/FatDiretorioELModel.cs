/*
 * Holds an Empresa and Revenda pair with a CNPJ, several text fields and one nullable char, Dome.
 * None of them carries a validation attribute.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class FatDiretorioELModel
    {
        public int Empresa { get; set; }

        public int Revenda { get; set; }

        public string Cnpj { get; set; }

        public string Alterado { get; set; }

        public string Proprio { get; set; }

        public string Guarda { get; set; }

        public string Sped { get; set; }

        public string Erro { get; set; }

        public char? Dome { get; set; }
    }
}
