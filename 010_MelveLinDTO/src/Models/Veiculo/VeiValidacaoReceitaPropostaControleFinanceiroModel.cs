/*
 * Carries a company, a dealership and a list of proposal numbers for checking proposal revenues;
 * no attribute stops the list being null or empty.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiValidacaoReceitaPropostaControleFinanceiroModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public List<int> ListaPropostas { get; set; }

    }
}
