/*
 * Header data for a vehicle-exchange report: company, dealer, trade name and an optional user.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class RelatorioVeiBolsaVeiculoCabecalho
    {
        public int Empresa { get; set; }

        public int Revenda { get; set; }

        public string NomeFantasia { get; set; }

        public string? Usuario { get; set; }
    }
}
