/*
 * Carries one model's accessories at a company and Revenda, both as one string and as a list, plus
 * a flag that disables editing.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Veiculo
{
    public class LDVAcessorioPropostaModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string Modelo { get; set; }
        public string Selecionados { get; set; }
        public bool DesabilitadoEditar { get; set; }
        public List<ObjetoAcessorioModel> AcessoriosSelecionados { get; set; }
    }
}
